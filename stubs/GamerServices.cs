// Stand-in for XNA 3.1's Microsoft.Xna.Framework.GamerServices and .Storage: the Guide's
// storage-device selector gives a device whose containers are real folders on disk
// (under the user's Documents/SavedGames), and sign-in signs in one local gamer.
using System;
using System.IO;
using System.Threading;
using Microsoft.Xna.Framework.Storage;

namespace Microsoft.Xna.Framework.GamerServices
{
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game) : base(game) { }
    }

    internal class CompletedResult : IAsyncResult
    {
        public object AsyncState { get; set; }
        public WaitHandle AsyncWaitHandle { get { return new ManualResetEvent(true); } }
        public bool CompletedSynchronously { get { return true; } }
        public bool IsCompleted { get { return true; } }
    }

    public static class Guide
    {
        public static IAsyncResult BeginShowStorageDeviceSelector(AsyncCallback callback, object state)
        {
            IAsyncResult result = new CompletedResult { AsyncState = state };
            if (callback != null)
                callback(result);
            return result;
        }

        public static StorageDevice EndShowStorageDeviceSelector(IAsyncResult result) { return new StorageDevice(); }
    }
}

namespace Microsoft.Xna.Framework.Storage
{
    public class StorageDevice
    {
        internal StorageDevice() { }

        /// <summary>Opens (creating it if needed) the folder Documents/SavedGames/&lt;program&gt;/&lt;titleName&gt;.</summary>
        public StorageContainer OpenContainer(string titleName)
        {
            string program = Path.GetFileNameWithoutExtension(AppDomain.CurrentDomain.FriendlyName);
            string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "SavedGames", program, titleName);
            Directory.CreateDirectory(path);
            return new StorageContainer(path);
        }
    }

    public class StorageContainer : IDisposable
    {
        internal StorageContainer(string path) { Path = path; }
        public string Path { get; private set; }
        public void Dispose() { }
    }
}
