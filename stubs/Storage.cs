// Stand-in for Microsoft.Xna.Framework.Storage (the Xbox storage device), which MonoGame does not have.
// The device is a folder on this machine: PARKZA_SAVE_DIR, else "Parkza" in the user's local data folder.
// A container is a subfolder named after it. Every call completes at once.
using System;
using System.IO;
using System.Threading;

namespace Microsoft.Xna.Framework.Storage
{
    public class StorageDevice
    {
        private string folder;

        private StorageDevice(string folder)
        {
            this.folder = folder;
        }

        /// <summary>
        /// This stub always reports the device as connected, while XNA reports whether it is still
        /// attached.
        /// </summary>
        public bool IsConnected
        {
            get { return true; }
        }

        public static IAsyncResult BeginShowSelector(PlayerIndex player, AsyncCallback callback, object state)
        {
            var folder = Environment.GetEnvironmentVariable("PARKZA_SAVE_DIR");
            if (string.IsNullOrEmpty(folder))
                folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Parkza");
            var result = new CompletedAsyncResult(state, new StorageDevice(folder));
            if (callback != null)
                callback(result);
            return result;
        }

        public static StorageDevice EndShowSelector(IAsyncResult result)
        {
            return (StorageDevice)((CompletedAsyncResult)result).Value;
        }

        public IAsyncResult BeginOpenContainer(string displayName, AsyncCallback callback, object state)
        {
            var container = new StorageContainer(Directory.CreateDirectory(Path.Combine(folder, displayName)).FullName);
            var result = new CompletedAsyncResult(state, container);
            if (callback != null)
                callback(result);
            return result;
        }

        public StorageContainer EndOpenContainer(IAsyncResult result)
        {
            return (StorageContainer)((CompletedAsyncResult)result).Value;
        }
    }

    public class StorageContainer : IDisposable
    {
        private string folder;

        internal StorageContainer(string folder)
        {
            this.folder = folder;
        }

        public bool FileExists(string file)
        {
            return File.Exists(Path.Combine(folder, file));
        }

        public void DeleteFile(string file)
        {
            File.Delete(Path.Combine(folder, file));
        }

        public Stream CreateFile(string file)
        {
            return File.Create(Path.Combine(folder, file));
        }

        public Stream OpenFile(string file, FileMode mode)
        {
            return File.Open(Path.Combine(folder, file), mode);
        }

        /// <summary>
        /// This stub does nothing here, while XNA commits data written to the container only when
        /// the container is disposed.
        /// </summary>
        public void Dispose()
        {
        }
    }

    internal class CompletedAsyncResult : IAsyncResult
    {
        public CompletedAsyncResult(object state, object value)
        {
            AsyncState = state;
            Value = value;
        }

        public object Value { get; private set; }
        public object AsyncState { get; private set; }
        public WaitHandle AsyncWaitHandle { get; } = new ManualResetEvent(true);
        public bool CompletedSynchronously { get { return true; } }
        public bool IsCompleted { get { return true; } }
    }
}
