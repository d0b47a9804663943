/*
 * Opens each video message box over the background and main menu and checks the box's private
 * message text and video player through the fixture's field reader. The credits test advances
 * frames and watches the message step through the credit list. The purchase test drives the box in
 * and out of simulated trial mode. That flag is shared state, so it is put back to true in a
 * finally block.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Billy_The_Kidney_Bean.Tests
{
    /// <summary>
    /// The video message boxes: credits and purchase.
    /// </summary>
    [Collection("Game")]
    public class MessageBoxTests
    {
        readonly GameFixture game;

        public MessageBoxTests(GameFixture game)
        {
            this.game = game;
        }

        [Fact]
        public void TheCreditsRotateUntilTheBoxIsClosed()
        {
            // The box starts on the first credit string, which the rotation checks below count
            // from.
            VideoMessageBoxScreen credits = new VideoMessageBoxScreen(WorldRules.OtherCredits[0], "LatestWMV", false, true);
            game.Reset(PlayerIndex.One, new BackgroundScreen(), new MainMenuScreen(), credits);
            // The player state is compared as text against the constant declared below the test.
            Assert.Equal(MediaStatePlaying, GameFixture.Field<VideoPlayer>(credits, "vidPlayer").State.ToString());

            // After 202 frames the message has moved to the second credit, and after 201 more
            // frames to the third.
            game.Frames(202);
            Assert.Equal(WorldRules.OtherCredits[1], GameFixture.Field<string>(credits, "message"));
            game.Frames(201);
            Assert.Equal(WorldRules.OtherCredits[2], GameFixture.Field<string>(credits, "message"));

            game.Press(Keys.Enter);
            game.Seconds(0.6);
            Assert.IsType<MainMenuScreen>(game.Top);
        }

        const string MediaStatePlaying = "Playing";

        [Fact]
        public void TheTrialPurchaseBoxRefusesWithoutRightsAndAFullGameSaysThanks()
        {
            // The message passed in is empty, and the box supplies its own starting text, as the
            // next assertion shows.
            PurchaseScreenvideoMessageBox purchase = new PurchaseScreenvideoMessageBox("", "LatestWMV", false, true);
            game.Reset(PlayerIndex.One, new BackgroundScreen(), new MainMenuScreen(), purchase);
            Assert.StartsWith("Support Indie", GameFixture.Field<string>(purchase, "message"));

            // X is pressed while trial mode is simulated, which gives the refusal text.
            game.Press(Keys.X);
            Assert.StartsWith("Sorry ... current player does not have purchase rights", GameFixture.Field<string>(purchase, "message"));

            Guide.SimulateTrialMode = false;
            try
            {
                // A single frame after leaving trial mode is enough for the box to switch to the
                // thank-you text.
                game.Frames();
                Assert.StartsWith("Thanks for Purchasing!", GameFixture.Field<string>(purchase, "message"));
            }
            finally
            {
                // Restoring trial mode in finally keeps a failed assertion from leaving later
                // tests in full-game mode.
                Guide.SimulateTrialMode = true;
            }

            game.Press(Keys.Escape);
            game.Seconds(0.6);
            Assert.IsType<MainMenuScreen>(game.Top);
        }
    }
}
