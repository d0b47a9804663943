/*
 * Drives the main menu through the shared game fixture: each test rebuilds the screen stack, lets
 * simulated time pass, sends key presses and checks the top screen. The theory maps an entry index
 * to the screen that Enter should open. It checks that the screen belongs to player one. It then
 * checks that loading reaches gameplay or that Escape returns to the menu. The exit test watches a
 * non-public flag on the game object.
 */
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Billy_The_Kidney_Bean.Tests
{
    /// <summary>
    /// Tests in one xUnit collection run one after another, not in parallel, so they can share the
    /// fixture's game state.
    /// </summary>
    [Collection("Game")]
    public class MenuTests
    {
        readonly GameFixture game;

        public MenuTests(GameFixture game)
        {
            this.game = game;
        }

        [Fact]
        public void StartShowsTheSplashOverTheMainMenu()
        {
            // The whole sequence is compared in order, so an extra or reordered screen fails the
            // test.
            Assert.Equal(new[] { "BackgroundScreen", "MainMenuScreen", "SplashMenuScreen" }, game.ScreensAtStart);
        }

        [Theory]
        [InlineData(1, typeof(OptionsMenuScreen))]
        [InlineData(2, typeof(VideoMessageBoxScreen))]
        [InlineData(3, typeof(PurchaseScreenvideoMessageBox))]
        [InlineData(0, typeof(LoadingScreen))]
        internal void EachMainMenuEntryOpensItsScreen(int entry, System.Type expected)
        {
            game.Reset(null, new BackgroundScreen(), new MainMenuScreen());
            game.Seconds(0.6);
            for (int i = 0; i < entry; i++)
                game.Press(Keys.Down);
            game.Press(Keys.Enter);

            Assert.IsType(expected, game.Top);
            // Reset was given no controlling player, so this checks that the opened screen takes
            // player one from the key press.
            Assert.Equal(PlayerIndex.One, game.Top.ControllingPlayer);
            if (expected == typeof(LoadingScreen))
            {
                // Three simulated seconds give the loading screen time to hand over to gameplay.
                game.Seconds(3);
                Assert.IsType<GameplayScreen>(game.Top);
            }
            else
            {
                game.Seconds(0.6);
                game.Press(Keys.Escape);
                game.Seconds(0.8);
                Assert.IsType<MainMenuScreen>(game.Top);
            }
        }

        [Fact]
        public void ExitAndCancelOnTheMainMenuLeaveTheGame()
        {
            // The flag is non-public, so it is read and cleared by reflection.
            FieldInfo shouldExit = typeof(Game).GetField("_shouldExit", BindingFlags.NonPublic | BindingFlags.Instance);
            game.Reset(null, new BackgroundScreen(), new MainMenuScreen());
            game.Seconds(0.6);
            // Four Down presses reach the fifth entry, one past the entries the theory covers.
            for (int i = 0; i < 4; i++)
                game.Press(Keys.Down);
            game.Press(Keys.Enter);
            Assert.True((bool)shouldExit.GetValue(game.Game));
            // Clearing the flag means the Escape check below starts from false and later tests on
            // the shared game do not see an exit request.
            shouldExit.SetValue(game.Game, false);

            game.Press(Keys.Escape);
            Assert.True((bool)shouldExit.GetValue(game.Game));
            shouldExit.SetValue(game.Game, false);
        }
    }
}
