// Stand-in for XNA 3.1's Microsoft.Xna.Framework.GamerServices and .Storage: the Guide's
// storage-device selector gives a device whose containers are real folders on disk
// (SavedGames in the user's documents folder), and sign-in signs in one local gamer at once (no sign-in
// service: the gamertag is the user's name and the process id).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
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

        /// <summary>Signs in one local gamer at once, named after the user and this process (and its AppDomain, past the first).</summary>
        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
            string domain = AppDomain.CurrentDomain.IsDefaultAppDomain() ? "" : "-" + AppDomain.CurrentDomain.Id;
            if (Gamer.SignedInGamers.Count == 0)
                Gamer.SignIn(new SignedInGamer { Gamertag = Environment.UserName + "-" + Process.GetCurrentProcess().Id + domain, PlayerIndex = PlayerIndex.One });
        }
    }
}

namespace Microsoft.Xna.Framework.Storage
{
    public class StorageDevice
    {
        internal StorageDevice() { }

        /// <summary>Opens (creating it if needed) the folder &lt;documents&gt;/SavedGames/&lt;program&gt;/&lt;titleName&gt;.</summary>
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

namespace Microsoft.Xna.Framework.GamerServices
{
    public class Gamer
    {
        public string Gamertag { get; internal set; }
        private static readonly List<SignedInGamer> sSignedIn = new List<SignedInGamer>();
        public static ReadOnlyCollection<SignedInGamer> SignedInGamers { get { return sSignedIn.AsReadOnly(); } }
        internal static void SignIn(SignedInGamer gamer) { sSignedIn.Add(gamer); }
    }

    public class SignedInGamer : Gamer
    {
        public PlayerIndex PlayerIndex { get; internal set; }
    }
}
