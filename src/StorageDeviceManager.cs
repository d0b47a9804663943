#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;
#endregion

namespace Billy_The_Kidney_Bean
{
    /// <summary>
    /// Asks the player for a storage device and keeps the one chosen. The selector
    /// runs asynchronously; Update collects its answer once it has completed.
    /// </summary>
    public class StorageDeviceManager : GameComponent
    {
        #region Fields

        StorageDevice device;
        PlayerIndex player;
        IAsyncResult selectorResult;

        #endregion

        #region Properties

        /// <summary>
        /// The chosen storage device, or null until the selector has answered.
        /// </summary>
        public StorageDevice Device
        {
            get { return device; }
        }

        #endregion

        #region Initialization

        /// <summary>
        /// Creates a manager that prompts the given player.
        /// </summary>
        public StorageDeviceManager(Game game, PlayerIndex player)
            : base(game)
        {
            this.player = player;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Shows the device selector, unless one is already waiting for an answer.
        /// </summary>
        public void PromptForDevice()
        {
            if (selectorResult == null)
            {
                selectorResult = StorageDevice.BeginShowSelector(player, null, null);
            }
        }

        /// <summary>
        /// Takes the selector's answer once it is complete.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            if (selectorResult != null && selectorResult.IsCompleted)
            {
                device = StorageDevice.EndShowSelector(selectorResult);
                selectorResult = null;
            }

            base.Update(gameTime);
        }

        #endregion
    }
}
