using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Billy_The_Kidney_Bean
{
    /// <summary>
    /// Base class for screens that contain a menu of options.
    /// </summary>
    abstract class MenuScreen : GameScreen
    {
        private List<MenuEntry> menuEntries = new List<MenuEntry>();
        private int selectedEntry = 0;
        private string menuTitle;

        public int menuXOffset;
        public int menuYOffset;

        /// <summary>
        /// Gets the list of menu entries, so derived classes can add
        /// or change the menu contents.
        /// </summary>
        protected IList<MenuEntry> MenuEntries
        {
            get { return menuEntries; }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public MenuScreen(string menuTitle)
        {
            this.menuTitle = menuTitle;

            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }


        /// <summary>
        /// Responds to user input, changing the selected entry and accepting
        /// or cancelling the menu.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            // Selection wraps in both directions: up from the first entry goes to the last, and
            // down from the last goes to the first. Up and Down in the same frame cancel out.
            if (input.IsMenuUp(ControllingPlayer))
            {
                // Move to the previous menu entry?
                selectedEntry--;

                if (selectedEntry < 0)
                    selectedEntry = menuEntries.Count - 1;
            }

            if (input.IsMenuDown(ControllingPlayer))
            {
                // Move to the next menu entry?
                selectedEntry++;

                if (selectedEntry >= menuEntries.Count)
                    selectedEntry = 0;
            }

            // Left and Right pass the selected index to hooks that do nothing here; derived
            // screens override them to change a value in place.
            if (input.IsMenuLeft(ControllingPlayer))
            {
                OnDecrementEntry(selectedEntry);
            }

            if (input.IsMenuRight(ControllingPlayer))
            {
                OnIncrementEntry(selectedEntry);
            }

            PlayerIndex playerIndex;

            // Accept or cancel the menu? We pass in our ControllingPlayer, which may
            // either be null (to accept input from any player) or a specific index.
            // If we pass a null controlling player, the InputState helper returns to
            // us which player actually provided the input. We pass that through to
            // OnSelectEntry and OnCancel, so they can tell which player triggered them.
            if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
            {
                // Select is tested first, so when select and cancel arrive in the same frame only
                // the select runs.
                OnSelectEntry(selectedEntry, playerIndex);
            }
            else if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                OnCancel(playerIndex);
            }
        }


        /// <summary>
        /// Handler for when the user has chosen a menu entry.
        /// </summary>
        protected virtual void OnSelectEntry(int entryIndex, PlayerIndex playerIndex)
        {
            // Needs at least one entry; with an empty list this index is out of range.
            menuEntries[selectedEntry].OnSelectEntry(playerIndex);
        }

        protected virtual void OnIncrementEntry(int entryIndex)
        {

        }

        protected virtual void OnDecrementEntry(int entryIndex)
        {

        }

        /// <summary>
        /// Handler for when the user has cancelled the menu.
        /// </summary>
        protected virtual void OnCancel(PlayerIndex playerIndex)
        {
            ExitScreen();
        }


        /// <summary>
        /// Helper overload makes it easy to use OnCancel as a MenuEntry event handler.
        /// </summary>
        protected void OnCancel(object sender, PlayerIndexEventArgs e)
        {
            OnCancel(e.PlayerIndex);
        }


        /// <summary>
        /// Updates the menu.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Update each nested MenuEntry object.
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            for (int i = 0; i < menuEntries.Count; i++)
            {
                // An entry is told it is selected only while IsActive holds, so a menu without
                // focus shows no highlight.
                bool isSelected = IsActive && (i == selectedEntry);

                menuEntries[i].Update(this, isSelected, gameTime);
            }
        }


        /// <summary>
        /// Draws the menu.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            // The menu starts 45% down the screen, minus 2% per entry, so longer menus start
            // higher. A 720-pixel viewport with 5 entries starts at 0.35 * 720 = 252.
            Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);

            // Center the menu vertically. Empirical value: 0.45 = 45% from the top of the screen
            Vector2 position = new Vector2(0f, viewportSize.Y*(0.45f-0.02f*menuEntries.Count));

            // make the menu slide into place during transitions, using a
            // power curve to make things look more interesting (this makes
            // the movement slow down as it nears the end).
            float transitionOffset = (float)Math.Pow(TransitionPosition, 2);

            // While entering, the menu starts up to 256 px below its resting place. While leaving,
            // it slides up to 512 px down, twice as far.
            if (ScreenState == ScreenState.TransitionOn)
                position.Y += transitionOffset * 256;
            else
                position.Y += transitionOffset * 512;

            // Draw each menu entry in turn.
            ScreenManager.SpriteBatch.Begin();
            // Font.DrawSFScaled draws into this batch, so every entry must be drawn between Begin
            // and End.
            for (int i = 0; i < menuEntries.Count; i++)
            {
                MenuEntry menuEntry = menuEntries[i];

                Color color = Color.Orange;
                float drawScale = 1f;

                // Pulsate the size of the selected menu entry.
                if (IsActive && (i == selectedEntry))
                {
                    double time = gameTime.TotalGameTime.TotalSeconds;

                    float pulsate = (float)Math.Sin(time * 6) + 1;

                    color = Color.Yellow;
                    // The selected entry's scale runs from 1.0 to 1.1, about once a second.
                    drawScale += pulsate * 0.05f;
                }

                // TransitionAlpha fades the entries with the screen. For the selected entry,
                // Font.DrawSFScaled is called with flash on, which replaces this alpha with its
                // pulse. Both calls centre the text on the viewport's middle plus menuXOffset and
                // bob it by 1 px.
                color = new Color(color.R, color.G, color.B, TransitionAlpha);

                // center each menu entry
                Vector2 textSize = ScreenManager.BBLrgFont.MeasureString(menuEntry.ToString());
                position.X = viewportSize.X / 2 - (textSize.X / 2)*drawScale;
                
                //add pulsating if selected
                if (IsActive && (i == selectedEntry))
                    Font.DrawSFScaled(this.ScreenManager.SpriteBatch, ScreenManager.BBFont, (int)(viewportSize.X/2)+menuXOffset, (int)position.Y+menuYOffset, menuEntry.Text, color, 0, drawScale, drawScale, 1, 1, true, true, 1);
                else
                    Font.DrawSFScaled(this.ScreenManager.SpriteBatch, ScreenManager.BBFont, (int)(viewportSize.X / 2) + menuXOffset, (int)position.Y + menuYOffset, menuEntry.Text, color, 0, drawScale, drawScale, 1, 1, false, true, 1);
                this.ScreenManager.TraceEnabled = true;
                // Rows step by 95% of the large font's line height, slightly tighter than a full
                // line.
                position.Y += (int)(ScreenManager.BBLrgFont.MeasureString(" ").Y * 0.95f);
            }
            ScreenManager.SpriteBatch.End();
        }
    }
}
