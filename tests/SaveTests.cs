/*
 * Checks that high scores and options survive a round trip through a storage container opened by
 * the fixture. WriteSettings seeds the options file by XML-serialising a settings object. The
 * tests delete or seed files, reset the screen stack, drive it with keys and time, and then
 * inspect static WorldRules fields. Those fields and files are shared by every test in the
 * collection. For that reason most tests end by writing default settings and putting the static
 * values back.
 */
using System.IO;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Xunit;

namespace Billy_The_Kidney_Bean.Tests
{
    /// <summary>
    /// High scores and options, saved through the storage stand-in.
    /// </summary>
    [Collection("Game")]
    public class SaveTests
    {
        readonly GameFixture game;

        public SaveTests(GameFixture game)
        {
            this.game = game;
        }

        [Fact]
        public void TheStorageCheckWaitsForTheSelectorAndKeepsTheDevice()
        {
            // Clearing the device forces the check to obtain one, and the second assertion shows
            // that the device is kept afterwards.
            WorldRules.storageDevice = null;
            Assert.True(WorldRules.IsStorageDeviceOK());
            Assert.NotNull(WorldRules.storageDevice);
        }

        void WriteSettings(WorldRules.GameSettingsData settings)
        {
            // FileMode.Create replaces any earlier file, and the stream is disposed before the
            // container, so the data is written before any later read.
            using (StorageContainer container = game.OpenContainer())
            using (Stream stream = container.OpenFile("BTKBOptions.sav", FileMode.Create))
                new XmlSerializer(typeof(WorldRules.GameSettingsData)).Serialize(stream, settings);
        }

        [Fact]
        public void SplashPromptsForStorageShowsTheDefaultTableLoadsSettingsThenRevealsTheMenu()
        {
            // Without a saved table the screen falls back to the default names checked below.
            game.DeleteSave("BTKBHighscores.sav");
            // Difficulty 3 is distinctive, so the later assertion shows that this file was really
            // loaded.
            WriteSettings(new WorldRules.GameSettingsData { difficulty = 3, musicVolume = 1, sfxVolume = 1 });
            WorldRules.highScores = new WorldRules.HighScoreData(8);

            game.Reset(null, new BackgroundScreen(), new MainMenuScreen(), new SplashMenuScreen());
            // Enter on the splash opens the high-score screen rather than the menu.
            game.Press(Keys.Enter);
            Assert.IsType<HighScoreScreen>(game.Top);

            game.Seconds(4.2);
            Assert.Equal("Nacho Ned", WorldRules.highScores.PlayerName[0]);
            Assert.Equal(3, WorldRules.difficulty);

            game.Press(Keys.B);
            game.Seconds(1);
            Assert.IsType<MainMenuScreen>(game.Top);
            // IsActive confirms that the menu has focus again and is not just on top.
            Assert.True(game.Top.IsActive);
            // Difficulty goes back to 1 for the tests that follow.
            WorldRules.difficulty = 1;
        }

        [Fact]
        public void AnInsertedScoreIsHighlightedSavedAndReloaded()
        {
            game.DeleteSave("BTKBHighscores.sav");
            HighScoreScreen screen = new HighScoreScreen("Tester", 17000, 2, 1);
            game.Reset(PlayerIndex.One, new BackgroundScreen(), screen);
            game.Seconds(4.2);
            // A score of 17000 ranks fourth, so the flashing row is index 3.
            Assert.Equal(3, GameFixture.Field<int>(screen, "flashIndex"));
            game.Press(Keys.B);
            game.Seconds(1);

            // The in-memory table is replaced, so the values checked below can only come from the
            // saved file.
            WorldRules.highScores = new WorldRules.HighScoreData(8);
            game.Reset(null, new BackgroundScreen(), new HighScoreScreen("", -1, 0, 0));
            game.Seconds(1.5);
            Assert.Equal("Tester", WorldRules.highScores.PlayerName[3]);
            Assert.Equal(17000, WorldRules.highScores.Score[3]);
            // The entries below the insert shift down one place, and the table still holds eight
            // rows.
            Assert.Equal("Chilli Dog", WorldRules.highScores.PlayerName[4]);
            Assert.Equal("Salsa Sam", WorldRules.highScores.PlayerName[7]);
        }

        [Fact]
        public void OptionsAreSavedOnLeavingAndReadBackByANewScreen()
        {
            WriteSettings(new WorldRules.GameSettingsData { difficulty = 1, musicVolume = 1, sfxVolume = 1 });
            game.Reset(PlayerIndex.One, new BackgroundScreen(), new OptionsMenuScreen());
            game.Seconds(0.6);
            game.Press(Keys.Right);                 // difficulty: Normal -> Hot
            for (int i = 0; i < 3; i++)
                game.Press(Keys.Down);
            game.Press(Keys.Left);                  // music volume 5 -> 4
            // Two frames let the new volume reach the audio category before it is read.
            game.Frames(2);
            // Volume step 4 of 5 gives 0.8, compared to three decimal places.
            Assert.Equal(0.8f, GameFixture.Field<float[]>(AudioCategoryOf("Music"), "_volume")[0], 3);
            game.Press(Keys.Escape);
            game.Seconds(0.5);

            // The static values are cleared, so the assertions below prove that the new screen
            // read them back from the saved file during Reset, without any time passing.
            WorldRules.difficulty = 0;
            WorldRules.musicVolume = 1f;
            game.Reset(PlayerIndex.One, new BackgroundScreen(), new OptionsMenuScreen());
            Assert.Equal(2, WorldRules.difficulty);
            Assert.Equal(0.8f, WorldRules.musicVolume, 3);

            WriteSettings(new WorldRules.GameSettingsData { difficulty = 1, musicVolume = 1, sfxVolume = 1 });
            WorldRules.difficulty = 1;
            WorldRules.musicVolume = 1f;
        }

        /// <summary>
        /// The category is returned as object because it is only passed to the private-field
        /// reader.
        /// </summary>
        static object AudioCategoryOf(string name)
        {
            return GameFixture.AudioEngine.GetCategory(name);
        }

        [Theory]
        [InlineData(true, 2)]
        [InlineData(false, 0)]
        public void TheTrialStopsTheStartingLevelAtTwo(bool trial, int expected)
        {
            // A highest completed level of 5 would allow a starting level past 2 if nothing
            // limited it.
            WriteSettings(new WorldRules.GameSettingsData { difficulty = 1, highestLevelCompleted = 5, musicVolume = 1, sfxVolume = 1 });
            Guide.SimulateTrialMode = trial;
            try
            {
                game.Reset(PlayerIndex.One, new BackgroundScreen(), new OptionsMenuScreen());
                game.Seconds(0.6);
                // Two Down presses reach the starting-level entry, and three Right presses try to
                // raise it to 3.
                game.Press(Keys.Down);
                game.Press(Keys.Down);
                for (int i = 0; i < 3; i++)
                    game.Press(Keys.Right);
                game.Press(Keys.Escape);
                // Past level 2 there is no level file, so a full game falls back to level 0.
                Assert.Equal(expected, WorldRules.startingLevel);
            }
            finally
            {
                Guide.SimulateTrialMode = true;
                // The default settings file and static levels are restored whether or not the
                // assertion passed.
                WriteSettings(new WorldRules.GameSettingsData { difficulty = 1, musicVolume = 1, sfxVolume = 1 });
                WorldRules.startingLevel = 0;
                WorldRules.highestLevelCompleted = 0;
            }
        }
    }
}
