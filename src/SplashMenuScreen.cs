/*
 * Implements the title screen: the constructor replaces the menu with a single Press Start entry
 * and starts the menu music, and Draw slides and fades a background and a tag line before the base
 * menu draws its entries. Selecting an entry goes through OnCancel, which leaves the screen, asks
 * for a storage device, stops the music and adds a HighScoreScreen.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;


namespace Billy_The_Kidney_Bean
{
    class SplashMenuScreen : MenuScreen
    {
        Texture2D titleTexture;
        Texture2D tagLineTexture;

        IAsyncResult result;

        private enum SplashMenuState
        {
            Empty,
            SignedOut,
            SignedInLocal,
            SignedInLive
        }
        /// <summary>
        /// Kept so OnCancel can stop the cue the constructor started.
        /// </summary>
        Cue musicCue;

        public SplashMenuScreen()
            : base("Splash Screen")
        {
            TransitionOnTime = TimeSpan.FromSeconds(WorldRules.menuTransOnTime);
            TransitionOffTime = TimeSpan.FromSeconds(WorldRules.menuTransOffTime);
            // Clearing first makes Press Start the only entry.
            MenuEntries.Clear();
            // Create our menu entries.
            MenuEntry PressStartMenuEntry = new MenuEntry("Press Start");

            PressStartMenuEntry.Selected += PressStartMenuEntrySelected;

            // Add entries to the menu.
            MenuEntries.Add(PressStartMenuEntry);
            musicCue = AudioManager.GetCue("MUM_Music_Menu01");
            // Music starts when the screen is constructed, before LoadContent or any transition.
            musicCue.Play();
            
        }

        public override void LoadContent()
        {
            titleTexture = ScreenManager.Game.Content.Load<Texture2D>("Screens/BillyScene01");
            tagLineTexture = ScreenManager.Game.Content.Load<Texture2D>("Titles/BTKBTitle");

            base.LoadContent();
        }

        protected override void OnCancel(PlayerIndex playerIndex)
        {
            // The guard keeps a second press during the transition off from prompting again or
            // adding another HighScoreScreen.
            if (!IsExiting)
            {
                ExitScreen();
                PlatformerGame.deviceManager.PromptForDevice();
                musicCue.Stop(AudioStopOptions.Immediate);
                ScreenManager.AddScreen(new HighScoreScreen("", -1, 0, 0), playerIndex);
            }
        }


        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // make title go away during transition
            menuYOffset = -100;
        }


        /// <summary>
        /// The base is not called, so selecting any entry takes the OnCancel path.
        /// </summary>
        protected override void OnSelectEntry(int entryIndex, PlayerIndex playerIndex)
        {
            OnCancel(playerIndex);
        }


        void PressStartMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            LoadingScreen.Load(ScreenManager, true, e.PlayerIndex, new MainMenuScreen());
        }

        /// <summary>
        /// Draws the menu.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Center the title text in the viewport.
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);
            Vector2 titleOrigin = new Vector2(viewportSize.X / 2, viewportSize.Y * 0.12f);
            // Squaring eases the slide: at TransitionPosition 0.5 the factor is 0.25, moving the
            // background up and the tag line down by 64 pixels.
            float transitionOffset = (float)Math.Pow(TransitionPosition, 2);

            if (ScreenState == ScreenState.TransitionOn)
                titleOrigin.Y += transitionOffset * 256;
            else
                titleOrigin.Y += transitionOffset * 512;

            // The background is centered horizontally at the top edge; the tag line sits at 76% of
            // the viewport height.
            Vector2 titleHelperOrigin = new Vector2((viewportSize.X - titleTexture.Width) / 2, viewportSize.Y * 0);
            Vector2 tagLineOrigin = new Vector2((viewportSize.X - tagLineTexture.Width) / 2, viewportSize.Y * 0.76f);

            titleHelperOrigin.Y -= transitionOffset * 256;
            tagLineOrigin.Y += transitionOffset * 256;

            Color color = Color.White;

            // Draw the Title
            ScreenManager.SpriteBatch.Begin();
            // color.R / byte.MaxValue is integer division, 255 / 255 = 1, so each channel equals
            // TransitionAlpha; the tag line below keeps full RGB and fades only its alpha.
            Color titleColor = new Color(color.R / byte.MaxValue * TransitionAlpha,
                                    color.G / byte.MaxValue * TransitionAlpha,
                                    color.B / byte.MaxValue * TransitionAlpha,
                                    TransitionAlpha);

            ScreenManager.SpriteBatch.Draw(titleTexture, titleHelperOrigin, titleColor);
            // Draw the title tag line
            ScreenManager.SpriteBatch.Draw(tagLineTexture,
                                       tagLineOrigin,
                                       new Color(color.R, color.G, color.B,
                                                  TransitionAlpha));
            ScreenManager.SpriteBatch.End();
            // Drawing the base menu after End puts its entries above both images.
            base.Draw(gameTime);
        }
    }
}
