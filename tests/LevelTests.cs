/*
 * Builds Level objects straight from map indices 0 to 2 with the fixture's NewLevel and steps them
 * with Run, without any screen. Each test places the player by tile column and row, runs frames,
 * then checks scores, digit effects, keys and doors, enemies, a lift and extra lives. Private or
 * internal fields are read or set directly, some through the fixture's reflection helpers, and
 * every level is disposed at the end.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Billy_The_Kidney_Bean.Tests
{
    /// <summary>
    /// Levels loaded from the built maps, stepped as GameplayScreen steps them.
    /// </summary>
    [Collection("Game")]
    public class LevelTests
    {
        readonly GameFixture game;

        public LevelTests(GameFixture game)
        {
            this.game = game;
        }

        /// <summary>
        /// x is the middle of column x and y the bottom edge of row y; Place(level, 56, 19) gives
        /// 56.5 tile widths across and 20 tile heights down.
        /// </summary>
        static void Place(Level level, int x, int y)
        {
            level.Player.Position = new Vector2(x * Tile.Width + Tile.Width / 2, (y + 1) * Tile.Height);
        }

        [Fact]
        public void ReachingTheExitTurnsTheTimeLeftIntoPoints()
        {
            Level level = game.NewLevel(0);
            Place(level, 56, 19);
            // The loop stops as soon as the exit registers, so secondsLeft is taken before the
            // countdown has run.
            for (int i = 0; i < 10 && !level.ReachedExit; i++)
                game.Run(level, 1);
            Assert.True(level.ReachedExit);

            int secondsLeft = (int)Math.Ceiling(level.TimeRemaining.TotalSeconds);
            game.Run(level, 400);
            Assert.Equal(TimeSpan.Zero, level.TimeRemaining);
            // Each second left, rounded up, is worth 5 points: 62.3 seconds gives 63 × 5 = 315.
            // 400 frames, about 6.7 seconds, are asserted to drain it all.
            Assert.Equal(secondsLeft * 5, level.Score);
            level.Dispose();
        }

        [Fact]
        public void AGemAddsItsPointsAndReleasesItsDigits()
        {
            Level level = game.NewLevel(0);
            Place(level, 5, 19);
            game.Run(level, 1);
            // The gem at column 5 gives 50 points; the digit effects, indexed by digit, fire for 5
            // and 0 but not for 7.
            Assert.Equal(50, level.Score);
            Assert.True(level.digitFXEffect[5][0].ActiveParticlesCount > 0);
            Assert.True(level.digitFXEffect[0][0].ActiveParticlesCount > 0);
            Assert.Equal(0, level.digitFXEffect[7][0].ActiveParticlesCount);
            level.Dispose();
        }

        [Fact]
        public void AKeyOpensOnlyTheDoorOfItsColour()
        {
            Level level = game.NewLevel(0);
            Place(level, 44, 19);
            game.Run(level, 1);
            // The key at column 44 is silver and opens the first door. The second half starts
            // level 2 at column 8 with no key, and there the gold door stays shut and the player
            // stays short of column 9.
            Assert.Equal(Color.Silver, level.Player.KeyColor);
            Place(level, 48, 19);
            game.Hold(Keys.Right);
            game.Run(level, 150);
            game.Hold();
            Assert.False(level.doors[0].IsClosed);
            Assert.True(level.Player.Position.X > 51 * Tile.Width);
            level.Dispose();

            level = game.NewLevel(2);
            Place(level, 8, 19);
            game.Hold(Keys.Right);
            game.Run(level, 150);
            game.Hold();
            Assert.True(level.doors.First(door => door.doorColor == Color.Gold).IsClosed);
            Assert.True(level.Player.Position.X < 9 * Tile.Width);
            level.Dispose();
        }

        [Fact]
        public void EnemiesStunWhileFlyersAndFallingApplesKill()
        {
            Level level = game.NewLevel(0);
            Place(level, 40, 19);
            game.Run(level, 1);
            // An enemy's touch stuns without killing and sets the player's BulletDamage to that
            // enemy's TouchDanger.
            Assert.True(level.Player.IsStunned);
            Assert.True(level.Player.IsAlive);
            Assert.Equal(level.enemies[0].TouchDanger, level.Player.BulletDamage);
            level.Dispose();

            level = game.NewLevel(1);
            Flyer flyer = level.flyers[0];
            level.Player.Position = new Vector2(flyer.Position.X, flyer.BoundingRectangle.Bottom + 5);
            game.Run(level, 1);
            Assert.False(flyer.IsAlive);
            Assert.False(level.Player.IsAlive);
            level.Dispose();

            level = game.NewLevel(1);
            Place(level, 8, 19);
            // Standing at column 8 of level 1 for 90 frames, 1.5 seconds, is fatal.
            game.Run(level, 90);
            Assert.False(level.Player.IsAlive);
            level.Dispose();
        }

        [Fact]
        public void ShotsWearAnEnemyDown()
        {
            Level level = game.NewLevel(0, 3, 6);
            Enemy enemy = level.enemies[0];
            Place(level, 35, 19);
            level.cameraPosition = 800;
            game.Run(level, 1);
            // Each shot is one frame of F followed by 11 released frames, so 12 frames per shot,
            // and the last 10 frames let the final shot land. One shot is spent per point of
            // MaxBulletDamage, so 6 shots leave 6 minus that value.
            for (int shot = 0; shot < enemy.MaxBulletDamage; shot++)
            {
                Assert.True(enemy.IsAlive);
                game.Hold(Keys.F);
                game.Run(level, 1);
                game.Hold();
                game.Run(level, 11);
            }
            game.Run(level, 10);
            Assert.False(enemy.IsAlive);
            Assert.Equal(6 - enemy.MaxBulletDamage, level.Player.ShotsLeft);
            level.Dispose();
        }

        [Fact]
        public void FallingOffTheMapKills()
        {
            Level level = game.NewLevel(0);
            Place(level, 31, 19);
            game.Run(level, 120);
            Assert.False(level.Player.IsAlive);
            level.Dispose();
        }

        [Fact]
        public void ALiftCarriesThePlayerAndTurnsAtAStopper()
        {
            Level level = game.NewLevel(1);
            // The title stands first among this map's properties.
            Assert.Equal("Going Up", level.LevelTitle);
            // The lift is the first impassable movable tile with no sideways speed. With the
            // player at its top centre, after a second it is rising and carries him within a few
            // pixels of its top.
            MovableTile lift = level.movableTiles.First(tile => tile.Velocity.X == 0 && tile.Collision == TileCollision.Impassable);
            level.Player.Position = new Vector2(lift.BoundingRectangle.Center.X, lift.BoundingRectangle.Top);
            game.Run(level, 60);
            Assert.True(lift.Velocity.Y < 0);
            Assert.True(lift.PlayerIsOn);
            Assert.InRange(level.Player.Position.Y, lift.BoundingRectangle.Top - 2, lift.BoundingRectangle.Top + 10);
            Assert.True(lift.BoundingRectangle.Top < 18 * Tile.Height);

            // Four seconds later it has turned back down, and its top is at or below row 10's top
            // edge.
            game.Run(level, 240);
            Assert.True(lift.Velocity.Y > 0);
            Assert.True(lift.BoundingRectangle.Top >= 10 * Tile.Height);
            level.Dispose();
        }

        [Fact]
        public void PassingTheScoreThresholdGivesALifeUpToFive()
        {
            Level level = game.NewLevel(0);
            game.Run(level, 1);
            GameFixture.SetField(level, "score", 3600);
            game.Run(level, 1);
            // One frame runs first; then a score of 3600 crosses the first threshold on the next
            // frame, and 3 lives become 4.
            Assert.Equal(4, level.Player.Lives);
            // The next threshold is 4000 (plus the difficulty's share) past the score that passed.
            GameFixture.SetField(level, "score", 3600 + 4000 + 500 * WorldRules.difficulty + 1);
            game.Run(level, 1);
            Assert.Equal(5, level.Player.Lives);
            level.Dispose();

            level = game.NewLevel(0, 5);
            game.Run(level, 1);
            GameFixture.SetField(level, "score", 3600);
            game.Run(level, 1);
            // Starting with 5 lives, the same score adds none, since five is the cap.
            Assert.Equal(5, level.Player.Lives);
            level.Dispose();
        }
    }
}
