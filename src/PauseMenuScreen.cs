#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace Billy_The_Kidney_Bean
{
    /// <summary>
    /// The pause menu comes up over the top of the game, showing the controls and
    /// giving the player options to resume or quit. GameplayScreen.PauseMenuActive stays
    /// true while it is open, so the level's music stays paused.
    /// </summary>
    class PauseMenuScreen : MenuScreen
    {
        #region Fields

        Texture2D controlsTexture;

        #endregion

        #region Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        public PauseMenuScreen()
            : base("Paused")
        {
            // Flag that there is no need for the game to transition
            // off when the pause menu is on top of it.
            IsPopup = true;
            GameplayScreen.PauseMenuActive = true;

            MenuEntry resumeGameMenuEntry = new MenuEntry("Resume Game");
            MenuEntry quitGameMenuEntry = new MenuEntry("Quit Game");

            resumeGameMenuEntry.Selected += OnCancel;
            quitGameMenuEntry.Selected += QuitGameMenuEntrySelected;

            MenuEntries.Add(resumeGameMenuEntry);
            MenuEntries.Add(quitGameMenuEntry);
        }

        /// <summary>
        /// Loads the controls picture.
        /// </summary>
        public override void LoadContent()
        {
            controlsTexture = ScreenManager.Game.Content.Load<Texture2D>("BillyControls");
        }

        #endregion

        #region Handle Input

        /// <summary>
        /// Quit goes back to the main menu through the loading screen.
        /// </summary>
        void QuitGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            GameplayScreen.PauseMenuActive = false;
            LoadingScreen.Load(ScreenManager, false, null, new MainMenuScreen());
        }

        /// <summary>
        /// Resume, or cancelling the menu, returns to the game.
        /// </summary>
        protected override void OnCancel(PlayerIndex playerIndex)
        {
            GameplayScreen.PauseMenuActive = false;
            ExitScreen();
        }

        #endregion

        #region Draw

        /// <summary>
        /// Darkens the game, draws the controls picture, then the menu.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Vector2 controlsPosition = new Vector2((viewport.Width - controlsTexture.Width) / 2, 40);

            ScreenManager.SpriteBatch.Begin();
            ScreenManager.SpriteBatch.Draw(controlsTexture, controlsPosition, Color.White * (TransitionAlpha / 255f));
            ScreenManager.SpriteBatch.End();

            base.Draw(gameTime);
        }

        #endregion
    }
}
