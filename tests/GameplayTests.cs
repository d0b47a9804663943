/*
 * Drives GameplayScreen through the fixture's full update and draw loop with simulated keys:
 * starting a level, the self-destruct warning, the pause menu, lives lost to death and time-out,
 * and what follows finishing level two. Play rebuilds the screen stack for each test, so no test
 * depends on screens an earlier one left. The static WorldRules and Guide values are shared,
 * though, and are put back after being changed.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Billy_The_Kidney_Bean.Tests
{
    /// <summary>
    /// The gameplay screen: HUD, pause, death, time-out, game over and the end of the levels.
    /// </summary>
    [Collection("Game")]
    public class GameplayTests
    {
        readonly GameFixture game;

        public GameplayTests(GameFixture game)
        {
            this.game = game;
        }

        /// <summary>
        /// startingLevel is static, so it is set only across construction and Reset's single frame,
        /// by which time the screen has taken it, and then returned to 0 for later tests.
        /// </summary>
        GameplayScreen Play(int startingLevel)
        {
            WorldRules.startingLevel = startingLevel;
            GameplayScreen gameplay = new GameplayScreen();
            game.Reset(PlayerIndex.One, new BackgroundScreen(), gameplay);
            WorldRules.startingLevel = 0;
            game.Seconds(2);
            return gameplay;
        }

        static Level LevelOf(GameplayScreen gameplay)
        {
            return GameFixture.Field<Level>(gameplay, "level");
        }

        void FinishLevel(GameplayScreen gameplay)
        {
            Level level = LevelOf(gameplay);
            // Column 57 with y on the bottom edge of row 19, as LevelTests' Place would put it;
            // four seconds let the exit register and the time left drain to zero before Space
            // moves on.
            level.Player.Position = new Vector2(57 * Tile.Width + Tile.Width / 2, 20 * Tile.Height);
            game.Seconds(4);
            Assert.True(level.ReachedExit);
            Assert.Equal(TimeSpan.Zero, level.TimeRemaining);
            game.Press(Keys.Space);
        }

        [Fact]
        public void PlayStartsTheChosenLevelWithItsPlayerAndLetsHimMove()
        {
            GameplayScreen gameplay = Play(0);
            Level level = LevelOf(gameplay);
            Assert.Equal("Basic Training", level.LevelTitle);
            Assert.Equal(3, level.Player.Lives);
            Assert.True(level.Player.MovementEnabled);

            float x = level.Player.Position.X;
            game.Hold(Keys.Right);
            game.Seconds(0.5);
            game.Hold();
            // Half a second is 30 frames of held Right; moving more than 64 pixels shows input
            // reaches the player.
            Assert.True(level.Player.Position.X > x + 64);
        }

        [Fact]
        public void ASelfDestructWarningPlaysOnceAsTheTimePassesItsMark()
        {
            GameplayScreen gameplay = Play(0);
            Level level = LevelOf(gameplay);
            level.SelfDestructSet = true;
            level.TimeRemaining = TimeSpan.FromSeconds(180);
            game.Frames(3);

            // ActiveCues is AudioEngine's private list, read by reflection; Single demands exactly
            // one Warning3Minutes across the three frames that take the clock from 180 seconds to
            // just under, not one per frame.
            List<Cue> cues = (List<Cue>)typeof(AudioEngine).GetField("ActiveCues", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(GameFixture.AudioEngine);
            Assert.Single(cues, cue => cue.Name == "Warning3Minutes");
        }

        [Fact]
        public void PauseThenResumeOrQuit()
        {
            GameplayScreen gameplay = Play(0);
            game.Press(Keys.Escape);
            Assert.IsType<PauseMenuScreen>(game.Top);
            Assert.True(GameplayScreen.PauseMenuActive);

            game.Seconds(0.6);
            // Enter on the first entry resumes; later, Down then Enter picks the second entry,
            // which quits to the main menu.
            game.Press(Keys.Enter);
            game.Seconds(0.6);
            Assert.Same(gameplay, game.Top);
            Assert.False(GameplayScreen.PauseMenuActive);

            game.Press(Keys.Escape);
            game.Seconds(0.6);
            game.Press(Keys.Down);
            game.Press(Keys.Enter);
            Assert.False(GameplayScreen.PauseMenuActive);
            game.Seconds(3);
            Assert.IsType<MainMenuScreen>(game.Top);
        }

        [Fact]
        public void DeathAndTimeOutCostLivesUntilTheGameIsOver()
        {
            GameplayScreen gameplay = Play(0);
            Level level = LevelOf(gameplay);

            level.Player.OnKilled(null);
            game.Frames(2);
            game.Press(Keys.Space);
            Assert.True(level.Player.IsAlive);
            Assert.Equal(2, level.Player.Lives);

            // A time-out costs a life just as a death does, taking 2 lives to 1, and the retry
            // restarts the clock.
            level.TimeRemaining = TimeSpan.Zero;
            game.Frames(2);
            game.Press(Keys.Space);
            Assert.Equal(1, level.Player.Lives);
            Assert.True(level.TimeRemaining > TimeSpan.Zero);

            level.TimeRemaining = TimeSpan.FromMinutes(1);
            level.Player.OnKilled(null);
            game.Frames(2);
            game.Press(Keys.Space);
            game.Frames(2);
            // The third death takes the last life, and Space no longer revives him; the next Space
            // opens the high-score table, closed with the same 4.2 seconds and B as at start-up.
            Assert.Equal(0, level.Player.Lives);
            Assert.False(level.Player.IsAlive);

            game.Press(Keys.Space);
            Assert.IsType<HighScoreScreen>(game.Top);
            game.Seconds(4.2);
            game.Press(Keys.B);
            game.Seconds(1);
            Assert.IsType<MainMenuScreen>(game.Top);
        }

        [Fact]
        public void AfterLevelTwoATrialPlaysItAgain()
        {
            GameplayScreen gameplay = Play(2);
            Level first = LevelOf(gameplay);
            FinishLevel(gameplay);

            Level again = LevelOf(gameplay);
            // In trial mode, which stays set outside the last test, finishing level two builds a
            // fresh Level for the same map and carries the score over.
            Assert.NotSame(first, again);
            Assert.Equal("Key Master", again.LevelTitle);
            Assert.Equal(first.Score, again.Score);
        }

        [Fact]
        public void AFullGameEndsAfterLevelTwoWithCongratulationsThenGameOver()
        {
            // In a full game, finishing level two records it and shows the video message box;
            // finally restores trial mode and progress for the other tests.
            Guide.SimulateTrialMode = false;
            try
            {
                GameplayScreen gameplay = Play(2);
                FinishLevel(gameplay);
                Assert.Equal(2, WorldRules.highestLevelCompleted);
                Assert.IsType<VideoMessageBoxScreen>(game.Top);

                game.Seconds(0.5);
                game.Press(Keys.Enter);
                game.Seconds(1);
                Assert.Same(gameplay, game.Top);
                game.Press(Keys.Space);
                Assert.IsType<HighScoreScreen>(game.Top);
            }
            finally
            {
                Guide.SimulateTrialMode = true;
                WorldRules.highestLevelCompleted = 0;
            }
        }
    }
}
