#region Using Statements
using Microsoft.Xna.Framework;
#endregion

namespace Billy_The_Kidney_Bean
{
    /// <summary>
    /// The main menu: play, options, credits, purchase and exit.
    /// </summary>
    class MainMenuScreen : MenuScreen
    {
        #region Initialization

        /// <summary>
        /// Constructor fills in the menu contents.
        /// </summary>
        public MainMenuScreen()
            : base("Main Menu")
        {
            TransitionOnTime = System.TimeSpan.FromSeconds(WorldRules.menuTransOnTime);
            TransitionOffTime = System.TimeSpan.FromSeconds(WorldRules.menuTransOffTime);

            MenuEntry playGameMenuEntry = new MenuEntry("Play Game");
            MenuEntry optionsMenuEntry = new MenuEntry("Options");
            MenuEntry creditsMenuEntry = new MenuEntry("Credits");
            MenuEntry purchaseMenuEntry = new MenuEntry("Purchase");
            MenuEntry exitMenuEntry = new MenuEntry("Exit");

            playGameMenuEntry.Selected += PlayGameMenuEntrySelected;
            optionsMenuEntry.Selected += OptionsMenuEntrySelected;
            creditsMenuEntry.Selected += CreditsMenuEntrySelected;
            purchaseMenuEntry.Selected += PurchaseMenuEntrySelected;
            exitMenuEntry.Selected += OnCancel;

            MenuEntries.Add(playGameMenuEntry);
            MenuEntries.Add(optionsMenuEntry);
            MenuEntries.Add(creditsMenuEntry);
            MenuEntries.Add(purchaseMenuEntry);
            MenuEntries.Add(exitMenuEntry);
        }

        #endregion

        #region Handle Input

        /// <summary>
        /// Play: the gameplay screen is loaded behind the loading screen, for the player
        /// who chose it.
        /// </summary>
        void PlayGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            LoadingScreen.Load(ScreenManager, true, e.PlayerIndex, new GameplayScreen());
        }

        /// <summary>
        /// Options belong to the player who opened them.
        /// </summary>
        void OptionsMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new OptionsMenuScreen(), e.PlayerIndex);
        }

        /// <summary>
        /// The credits box plays the latest video and rotates through the credit lines.
        /// </summary>
        void CreditsMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new VideoMessageBoxScreen(WorldRules.OtherCredits[0], "LatestWMV", false, true), e.PlayerIndex);
        }

        /// <summary>
        /// The purchase box writes its own message from the trial state.
        /// </summary>
        void PurchaseMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new PurchaseScreenvideoMessageBox("", "LatestWMV", false, true), e.PlayerIndex);
        }

        /// <summary>
        /// Cancelling the main menu, or choosing Exit, leaves the game.
        /// </summary>
        protected override void OnCancel(PlayerIndex playerIndex)
        {
            ScreenManager.Game.Exit();
        }

        #endregion
    }
}
