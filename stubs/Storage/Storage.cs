// Stand-in for Microsoft.Xna.Framework.Storage (Xbox storage), which MonoGame does not have.
// There is one local device with no selector to show; each container is a real folder,
// <local application data>/SavedGames/<container name>, and its files are real files there.
using System;
using System.IO;
using System.Threading;

namespace Microsoft.Xna.Framework.Storage
{
    /// <summary>
    /// The local storage device.
    /// </summary>
    public sealed class StorageDevice
    {
        StorageDevice()
        {
        }

        /// <summary>
        /// The local disk is always there.
        /// </summary>
        public bool IsConnected
        {
            get { return true; }
        }

        /// <summary>
        /// Chooses the device. With only the local disk there is nothing to ask, so the
        /// result is complete at once.
        /// </summary>
        public static IAsyncResult BeginShowSelector(PlayerIndex player, AsyncCallback callback, object state)
        {
            return Complete(new StorageDevice(), callback, state);
        }

        public static StorageDevice EndShowSelector(IAsyncResult result)
        {
            return (StorageDevice)((CompletedResult)result).Value;
        }

        /// <summary>
        /// Opens (creating if needed) the folder of the named container.
        /// </summary>
        public IAsyncResult BeginOpenContainer(string displayName, AsyncCallback callback, object state)
        {
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData,
                Environment.SpecialFolderOption.Create), "SavedGames", displayName);
            Directory.CreateDirectory(folder);
            return Complete(new StorageContainer(folder), callback, state);
        }

        public StorageContainer EndOpenContainer(IAsyncResult result)
        {
            return (StorageContainer)((CompletedResult)result).Value;
        }

        static IAsyncResult Complete(object value, AsyncCallback callback, object state)
        {
            CompletedResult result = new CompletedResult(value, state);
            if (callback != null)
                callback(result);
            return result;
        }

        /// <summary>
        /// An operation that finished before it was returned.
        /// </summary>
        sealed class CompletedResult : IAsyncResult
        {
            public readonly object Value;
            readonly object state;
            readonly ManualResetEvent done = new ManualResetEvent(true);

            public CompletedResult(object value, object state)
            {
                Value = value;
                this.state = state;
            }

            public object AsyncState { get { return state; } }
            public WaitHandle AsyncWaitHandle { get { return done; } }
            public bool CompletedSynchronously { get { return true; } }
            public bool IsCompleted { get { return true; } }
        }
    }

    /// <summary>
    /// A save container: a folder of files.
    /// </summary>
    public sealed class StorageContainer : IDisposable
    {
        readonly string folder;

        internal StorageContainer(string folder)
        {
            this.folder = folder;
        }

        public bool FileExists(string file)
        {
            return File.Exists(Path.Combine(folder, file));
        }

        public Stream OpenFile(string file, FileMode fileMode)
        {
            return File.Open(Path.Combine(folder, file), fileMode);
        }

        /// <summary>
        /// Files are written through as they are closed, so there is nothing left to commit.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
