using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Xunit;

namespace Billy_The_Kidney_Bean.Tests
{
    /// <summary>
    /// One real game for the whole test run. Frames are stepped by hand at 60 per second;
    /// keys are held through MonoGame's own keyboard state, so input goes the game's way.
    /// Saves go to a temporary data folder.
    /// </summary>
    public sealed class GameFixture : IDisposable
    {
        static readonly TimeSpan Step = TimeSpan.FromTicks(TimeSpan.TicksPerSecond / 60);
        static readonly MethodInfo SetKeys = typeof(Keyboard).GetMethod("SetKeys", BindingFlags.NonPublic | BindingFlags.Static);
        static readonly MethodInfo UpdateMethod = typeof(PlatformerGame).GetMethod("Update", BindingFlags.NonPublic | BindingFlags.Instance);
        static readonly MethodInfo DrawMethod = typeof(PlatformerGame).GetMethod("Draw", BindingFlags.NonPublic | BindingFlags.Instance);

        readonly string dataFolder;
        TimeSpan total;

        internal readonly PlatformerGame Game;
        internal readonly ScreenManager Screens;
        internal readonly string[] ScreensAtStart;

        public GameFixture()
        {
            dataFolder = Path.Combine(Path.GetTempPath(), "platformer-tests-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", dataFolder);
            Directory.SetCurrentDirectory(AppContext.BaseDirectory);

            Game = new PlatformerGame();
            Game.RunOneFrame();
            Screens = Game.Components.OfType<ScreenManager>().Single();

            // No window manager gives the window focus here; the game only reads input when active.
            object platform = typeof(Game).GetField("Platform", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Game);
            platform.GetType().GetProperty("IsActive").SetValue(platform, true);

            Frames(3);
            ScreensAtStart = Screens.GetScreens().Select(screen => screen.GetType().Name).ToArray();

            // As a player does: Enter on the splash asks for the storage device and shows the
            // high-score table, B closes it once it has run.
            Press(Keys.Enter);
            Seconds(4.2);
            Press(Keys.B);
            Seconds(1);
        }

        internal string SaveFolder
        {
            get { return Path.Combine(dataFolder, "SavedGames", "BillyTheKidneyBean"); }
        }

        internal void DeleteSave(string file)
        {
            string path = Path.Combine(SaveFolder, file);
            if (File.Exists(path))
                File.Delete(path);
        }

        internal GameScreen Top
        {
            get { return Screens.GetScreens().Last(); }
        }

        /// <summary>
        /// Updates and draws the game for the given number of frames.
        /// </summary>
        internal void Frames(int count = 1)
        {
            for (int i = 0; i < count; i++)
            {
                total += Step;
                GameTime gameTime = new GameTime(total, Step);
                FrameworkDispatcher.Update();
                UpdateMethod.Invoke(Game, new object[] { gameTime });
                DrawMethod.Invoke(Game, new object[] { gameTime });
            }
        }

        internal void Seconds(double seconds)
        {
            Frames((int)Math.Ceiling(seconds * 60));
        }

        internal void Hold(params Keys[] keys)
        {
            SetKeys.Invoke(null, new object[] { new List<Keys>(keys) });
        }

        internal void Press(Keys key)
        {
            Hold(key);
            Frames();
            Hold();
            Frames();
        }

        /// <summary>
        /// Replaces the screen stack, bottom first.
        /// </summary>
        internal void Reset(PlayerIndex? player, params GameScreen[] screens)
        {
            Hold();
            foreach (GameScreen screen in Screens.GetScreens())
                Screens.RemoveScreen(screen);
            foreach (GameScreen screen in screens)
                Screens.AddScreen(screen, player);
            Frames();
        }

        /// <summary>
        /// Steps a level on its own, as GameplayScreen does each frame.
        /// </summary>
        internal void Run(Level level, int frames)
        {
            for (int i = 0; i < frames; i++)
            {
                total += Step;
                FrameworkDispatcher.Update();
                level.Update(new GameTime(total, Step));
            }
        }

        internal Level NewLevel(int index, int lives = 3, int shots = 0)
        {
            Level level = new Level(Game.Services, "", 0, index, lives, shots);
            level.Player.MovementEnabled = true;
            return level;
        }

        internal StorageContainer OpenContainer()
        {
            StorageDevice device = StorageDevice.EndShowSelector(StorageDevice.BeginShowSelector(PlayerIndex.One, null, null));
            return device.EndOpenContainer(device.BeginOpenContainer("BillyTheKidneyBean", null, null));
        }

        internal static AudioEngine AudioEngine
        {
            get { return (AudioEngine)typeof(AudioManager).GetField("audioEngine", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null); }
        }

        internal static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        internal static void SetField(object owner, string name, object value)
        {
            owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(owner, value);
        }

        public void Dispose()
        {
            Game.Dispose();
            if (Directory.Exists(dataFolder))
                Directory.Delete(dataFolder, true);
        }
    }

    [CollectionDefinition("Game")]
    public class GameCollection : ICollectionFixture<GameFixture>
    {
    }
}
