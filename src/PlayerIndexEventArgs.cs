using System;
using Microsoft.Xna.Framework;

namespace Billy_The_Kidney_Bean
{
    /// <summary>
    /// PlayerIndex event arguments.
    /// </summary>
    internal class PlayerIndexEventArgs : EventArgs
    {
        /// <summary>
        /// The player index for an event.
        /// </summary>
        PlayerIndex playerIndex;

        /// <summary>
        /// New player index event with the specified player index.
        /// </summary>
        /// <param name="playerIndex">The player index to use for this player index event.</param>
        public PlayerIndexEventArgs(PlayerIndex playerIndex)
        {
            this.playerIndex = playerIndex;
        }

        /// <summary>
        /// Publicly gets the player index.
        /// </summary>
        public PlayerIndex PlayerIndex
        {
            // Read-only: the index is fixed at construction, so every handler of one event sees
            // the same controller.
            get { return playerIndex; }
        }
    }
}
