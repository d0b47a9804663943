#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace Billy_The_Kidney_Bean
{
    /// <summary>
    /// The game itself: sets up the window, the shared services every screen reaches
    /// through the statics below, and the first screens.
    /// </summary>
    public class PlatformerGame : Game
    {
        #region Fields

        /// <summary>
        /// The graphics device manager, handed to the particle renderers as their
        /// graphics device service.
        /// </summary>
        public static GraphicsDeviceManager graphics;

        /// <summary>
        /// Chooses and keeps the storage device that high scores and options are saved to.
        /// </summary>
        public static StorageDeviceManager deviceManager;

        /// <summary>
        /// The bloom post-process; screens switch its preset as the mood changes.
        /// </summary>
        public static BloomComponent bloom;

        ScreenManager screenManager;

        #endregion

        #region Initialization

        /// <summary>
        /// The game lays out its screens for a 1280x720 back buffer.
        /// </summary>
        public PlatformerGame()
        {
            graphics = new GraphicsDeviceManager(this);
            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;

            Content.RootDirectory = "Content";

            screenManager = new ScreenManager(this);
            Components.Add(screenManager);

            deviceManager = new StorageDeviceManager(this, Global.controllingPlayer);
            Components.Add(deviceManager);

            bloom = new BloomComponent(this);
            Components.Add(bloom);
        }

        /// <summary>
        /// Loads the fonts and the sound banks, then opens the first screens. The splash
        /// screen sits on top; the main menu beneath it is revealed once the splash and
        /// the high score table have closed.
        /// </summary>
        protected override void LoadContent()
        {
            Font.LoadContent(Content);
            AudioManager.Initialize();

            screenManager.AddScreen(new BackgroundScreen(), null);
            screenManager.AddScreen(new MainMenuScreen(), null);
            screenManager.AddScreen(new SplashMenuScreen(), null);
        }

        #endregion

        #region Update and Draw

        /// <summary>
        /// Advances the font animation and the audio engine, then the components.
        /// </summary>
        protected override void Update(GameTime gameTime)
        {
            Font.UpdateStatic(gameTime);
            AudioManager.Update();

            base.Update(gameTime);
        }

        /// <summary>
        /// Clears the back buffer; the screen manager draws the screens over it.
        /// </summary>
        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);

            base.Draw(gameTime);
        }

        #endregion
    }
}
