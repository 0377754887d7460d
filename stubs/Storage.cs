// Stand-in for Microsoft.Xna.Framework.Storage (XNA 4.0), which MonoGame does not ship.
// A small working replacement: the one storage device is a folder of this machine
// (LocalApplicationData/SavedGames), and each container is a subfolder of it.
using System;
using System.IO;
using System.Threading;

namespace Microsoft.Xna.Framework.Storage
{
    public sealed class StorageDevice
    {
        readonly string root;

        StorageDevice(string root) { this.root = root; }

        /// <summary>
        /// Always true in this stub, while in XNA it turns false once the storage device is
        /// removed.
        /// </summary>
        public bool IsConnected { get { return true; } }

        // There is no selector to show: the machine's folder is picked and the callback runs at once.
        public static IAsyncResult BeginShowSelector(PlayerIndex player, AsyncCallback callback, object state)
        {
            string root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SavedGames");
            Done result = new Done(state, new StorageDevice(root));
            if (callback != null) callback(result);
            return result;
        }

        public static StorageDevice EndShowSelector(IAsyncResult result)
        {
            return (StorageDevice)((Done)result).Value;
        }

        public IAsyncResult BeginOpenContainer(string displayName, AsyncCallback callback, object state)
        {
            string path = Path.Combine(root, displayName);
            Directory.CreateDirectory(path);
            Done result = new Done(state, new StorageContainer(path));
            if (callback != null) callback(result);
            return result;
        }

        public StorageContainer EndOpenContainer(IAsyncResult result)
        {
            return (StorageContainer)((Done)result).Value;
        }

        sealed class Done : IAsyncResult
        {
            public readonly object Value;
            readonly object state;
            readonly ManualResetEvent handle = new ManualResetEvent(true);

            public Done(object state, object value) { this.state = state; Value = value; }
            public object AsyncState { get { return state; } }
            public WaitHandle AsyncWaitHandle { get { return handle; } }
            public bool CompletedSynchronously { get { return true; } }
            public bool IsCompleted { get { return true; } }
        }
    }

    public sealed class StorageContainer : IDisposable
    {
        readonly string path;

        internal StorageContainer(string path) { this.path = path; }

        public bool FileExists(string file) { return File.Exists(Path.Combine(path, file)); }

        public void DeleteFile(string file) { File.Delete(Path.Combine(path, file)); }

        public Stream CreateFile(string file) { return File.Create(Path.Combine(path, file)); }

        public Stream OpenFile(string file, FileMode mode) { return File.Open(Path.Combine(path, file), mode); }

        public void Dispose() { }
    }
}
