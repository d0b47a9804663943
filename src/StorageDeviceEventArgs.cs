using System;

namespace Billy_The_Kidney_Bean
{
    /// <summary>
    /// Storage device event args passed when receiving a storage device selector response
    /// </summary>
    public class StorageDeviceEventArgs : System.EventArgs
    {
        /// <summary>
        /// Gets/Sets the storage device selector response on event handler return
        /// </summary>
        public StorageDeviceSelectorEventResponse EventResponse { get; set; }
    }
}
