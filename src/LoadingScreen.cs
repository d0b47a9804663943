#region Using Statements
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Content;

#endregion

namespace Billy_The_Kidney_Bean
{
    /// <summary>
    /// The loading screen coordinates transitions between the menu system and the
    /// game itself. Normally one screen will transition off at the same time as
    /// the next screen is transitioning on, but for larger transitions that can
    /// take a longer time to load their data, we want the menu system to be entirely
    /// gone before we start loading the game. This is done as follows:
    /// 
    /// - One if the menu screens knows it is about to make a transition to a new
    /// screen that is slow to load, and will create instance of the target screen.
    /// 
    /// - It calls LoadingScreen.Load, passing in the target screens.
    /// 
    /// - The LoadingScreen then transitions off the screens that already used to be
    /// there, apart from the first one.
    /// 
    /// - Once the screens finish transitioning off, the LoadingScreen removes itself
    /// and adds the target screens to the screen manager.
    /// </summary>
    class LoadingScreen : GameScreen
    {
        private Texture2D titleTexture;
        private Texture2D tagLineTexture;

        #region Fields

        bool loadingIsSlow;

        bool otherScreensAreGone;

        GameScreen[] screensToLoad;

        #endregion

        #region InitializationMercury

        /// <summary>
        /// Loads graphics content for this screen. This uses the shared ContentManager
        /// provided by the Game class, so the content will remain loaded forever.
        /// Whenever a subsequent MessageBoxScreen tries to load this same content,
        /// it will just get back another reference to the already loaded data.
        /// </summary>
        public override void LoadContent()
        {
            titleTexture = ScreenManager.Game.Content.Load<Texture2D>("Screens/BillyScene01");

          base.LoadContent();
            
        }

        /// <summary>
        /// The constructor is private: loading screens should
        /// be activated via the static Load method instead.
        /// </summary>
        private LoadingScreen(ScreenManager screenManager, bool loadingIsSlow,
                              GameScreen[] screensToLoad)
        {
            this.loadingIsSlow = loadingIsSlow;
            this.screensToLoad = screensToLoad;

            // 2.5 seconds of transition must pass before the screen becomes Active, which the
            // readiness check in Draw requires.
            TransitionOnTime = TimeSpan.FromSeconds(2.5);
        }


        /// <summary>
        /// Activates the loading screen.
        /// </summary>
        public static void Load(ScreenManager screenManager, bool loadingIsSlow, 
                                PlayerIndex? controllingPlayer, params GameScreen[] screensToLoad)
        {
            // Tell all the current screens except the first one to transition off.
            foreach(GameScreen screen in screenManager.GetScreens())
            {
                // Every screen except index 0 exits, so the first screen stays beneath the loading
                // screen.
                if (screen != screenManager.GetScreens()[0])
                {
                    screen.ExitScreen();
                }
            }

            // Create and activate the loading screen.
            LoadingScreen loadingScreen = new LoadingScreen(screenManager,
                                                            loadingIsSlow,
                                                            screensToLoad);

            // Added after the exits are requested, so only the first screen and this one remain
            // once the others finish.
            screenManager.AddScreen(loadingScreen, controllingPlayer);
        }


        #endregion

        #region Update

        /// <summary>
        /// Updates the loading screen.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // If all the previous screens have finished transitioning
            // off, it is time to actually perform the load.
            if (otherScreensAreGone)
            {
                // Removed before the targets are added, so the targets are never drawn alongside
                // the loading screen.
                ScreenManager.RemoveScreen(this);

                foreach (GameScreen screen in screensToLoad)
                {
                    // Null entries in screensToLoad are skipped.
                    if (screen != null)
                    {
                        // The targets take the loading screen's controlling player.
                        ScreenManager.AddScreen(screen, ControllingPlayer);
                    }
                }

                // Once the load has finished, we use ResetElapsedTime to tell
                // the game loop that any time taken was expected, and should not
                // be subtracted from its running total.
                ScreenManager.Game.ResetElapsedTime();
            }
        }


        #endregion

        #region Draw

        /// <summary>
        /// Draws the loading screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // If only the first screen and we are left, that means all the other
            // screens must have finished transitioning off. We check for this in the Draw
            // method, rather than in Update, because it isn't enough just for the
            // screens to be gone: in order for the transition to look good we must
            // have actually drawn a frame without them before we perform the load.
            if ((ScreenState == ScreenState.Active) &&
                (ScreenManager.GetScreens().Length == 2))
            {
                // Set in Draw and acted on in the next Update, so at least one frame is drawn
                // without the old screens. A count of 2 means the first screen plus this one.
                otherScreensAreGone = true;
            }
            // When loading is not slow, nothing is drawn.
            if (loadingIsSlow)
            {
                // The gameplay screen takes a while to load, so we display a loading
                // message while that is going on.

                SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

                Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
                Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);

                Vector2 textBlockPosition = viewportSize / 2f;

                spriteBatch.Begin();

                Color textColor = Color.Orange; 
                // The text's alpha follows the transition while the RGB stays orange.
                textColor.A = TransitionAlpha;

                Font.DrawSFScaled(
                    ScreenManager.SpriteBatch,
                    ScreenManager.BBFont,
                    (int)textBlockPosition.X,
                    (int)textBlockPosition.Y,
                    "Loading...",
                    textColor,
                    (int)FontStyle.Letterset, 1.5f, 1.5f, 1, 10, true, true, 1);

                spriteBatch.End();
            }
        }


        #endregion
    }
}
