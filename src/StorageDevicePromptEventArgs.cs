using System;

namespace Billy_The_Kidney_Bean
{
    /// <summary>
    /// Storage device prompt event args passed when requesting or receiving a storage device prompt
    /// </summary>
    public class StorageDevicePromptEventArgs : System.EventArgs
    {
        /// <summary>
        /// Gets/Sets whether to call the storage device selection prompt
        /// </summary>
        public bool PromptForDevice { get; set; }
    }
}
