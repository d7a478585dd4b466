// Stand-in for XNA 3.1's Microsoft.Xna.Framework.Net (SystemLink sessions only): a small working
// replacement between processes on this machine. A host listens on a TCP port of 127.0.0.1 and
// announces its session as a file in the temp folder ("xna-systemlink"); Find lists the announced
// sessions that still answer, Join connects, and Update exchanges the gamer lists.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Microsoft.Xna.Framework.GamerServices;

namespace Microsoft.Xna.Framework.Net
{
    public enum NetworkSessionType { Local, SystemLink, PlayerMatch, Ranked }
    public enum NetworkSessionEndReason { ClientSignedOut, HostEndedSession, RemovedByHost, Disconnected }

    public class NetworkException : Exception
    {
        public NetworkException(string message) : base(message) { }
    }

    public class PacketReader : BinaryReader
    {
        public PacketReader() : base(new MemoryStream()) { }
    }

    public class PacketWriter : BinaryWriter
    {
        public PacketWriter() : base(new MemoryStream()) { }
    }

    public class NetworkGamer
    {
        internal NetworkGamer(string gamertag, bool isHost, bool isLocal) { Gamertag = gamertag; IsHost = isHost; IsLocal = isLocal; }
        public string Gamertag { get; private set; }
        public bool IsHost { get; private set; }
        public bool IsLocal { get; private set; }
    }

    public class LocalNetworkGamer : NetworkGamer
    {
        internal LocalNetworkGamer(string gamertag, bool isHost) : base(gamertag, isHost, true) { }
        /// <summary>No program sends data (there is no SendData caller), so none ever arrives.</summary>
        public bool IsDataAvailable { get { return false; } }
        public int ReceiveData(PacketReader data, out NetworkGamer sender) { throw new InvalidOperationException("No data is available."); }
    }

    public class GamerJoinedEventArgs : EventArgs
    {
        internal GamerJoinedEventArgs(NetworkGamer gamer) { Gamer = gamer; }
        public NetworkGamer Gamer { get; private set; }
    }

    public class NetworkSessionEndedEventArgs : EventArgs
    {
        internal NetworkSessionEndedEventArgs(NetworkSessionEndReason endReason) { EndReason = endReason; }
        public NetworkSessionEndReason EndReason { get; private set; }
    }

    public class AvailableNetworkSession
    {
        internal int Port;
    }

    public class AvailableNetworkSessionCollection : ReadOnlyCollection<AvailableNetworkSession>, IDisposable
    {
        internal AvailableNetworkSessionCollection(IList<AvailableNetworkSession> sessions) : base(sessions) { }
        /// <summary>The list holds no connection of its own, so there is nothing to release.</summary>
        public void Dispose() { }
    }

    /// <summary>One line-based TCP link to a peer; ReadLines gives the complete lines that have arrived.</summary>
    internal class Link
    {
        private readonly TcpClient mClient;
        private readonly StringBuilder mPending = new StringBuilder();
        public Link(TcpClient client) { mClient = client; mClient.NoDelay = true; }
        public bool Closed { get; private set; }
        public string Gamertag;

        public void Send(string line)
        {
            try { byte[] bytes = Encoding.UTF8.GetBytes(line + "\n"); mClient.GetStream().Write(bytes, 0, bytes.Length); }
            catch (IOException) { Closed = true; }
        }

        public List<string> ReadLines()
        {
            List<string> lines = new List<string>();
            try
            {
                Socket socket = mClient.Client;
                while (!Closed && socket.Poll(0, SelectMode.SelectRead))
                {
                    byte[] buffer = new byte[4096];
                    int read = socket.Available == 0 ? 0 : socket.Receive(buffer);
                    if (read == 0) { Closed = true; break; }
                    mPending.Append(Encoding.UTF8.GetString(buffer, 0, read));
                }
            }
            catch (SocketException) { Closed = true; }
            string text = mPending.ToString();
            int end = text.LastIndexOf('\n');
            if (end >= 0)
            {
                lines.AddRange(text.Substring(0, end).Split('\n'));
                mPending.Remove(0, end + 1);
            }
            return lines;
        }

        public void Close() { Closed = true; mClient.Close(); }
    }

    public class NetworkSession : IDisposable
    {
        private static readonly string sAnnounceFolder = Path.Combine(Path.GetTempPath(), "xna-systemlink");
        private readonly List<NetworkGamer> mAllGamers = new List<NetworkGamer>();
        private readonly List<LocalNetworkGamer> mLocalGamers = new List<LocalNetworkGamer>();
        private readonly List<Link> mPeers = new List<Link>();
        private readonly Queue<EventArgs> mEvents = new Queue<EventArgs>();
        private TcpListener mListener;
        private string mAnnouncement;
        private int mMaxGamers;

        public event EventHandler<GamerJoinedEventArgs> GamerJoined;
        public event EventHandler<NetworkSessionEndedEventArgs> SessionEnded;

        public ReadOnlyCollection<NetworkGamer> AllGamers { get { return mAllGamers.AsReadOnly(); } }
        public ReadOnlyCollection<LocalNetworkGamer> LocalGamers { get { return mLocalGamers.AsReadOnly(); } }

        private NetworkSession(bool isHost)
        {
            if (Gamer.SignedInGamers.Count == 0)
                throw new InvalidOperationException("A signed-in gamer is needed for a network session.");
            LocalNetworkGamer local = new LocalNetworkGamer(Gamer.SignedInGamers[0].Gamertag, isHost);
            mLocalGamers.Add(local);
            Add(local);
        }

        public static NetworkSession Create(NetworkSessionType sessionType, int maxLocalGamers, int maxGamers)
        {
            CheckType(sessionType);
            NetworkSession session = new NetworkSession(true) { mMaxGamers = maxGamers };
            session.mListener = new TcpListener(IPAddress.Loopback, 0);
            session.mListener.Start();
            int port = ((IPEndPoint)session.mListener.LocalEndpoint).Port;
            Directory.CreateDirectory(sAnnounceFolder);
            session.mAnnouncement = Path.Combine(sAnnounceFolder, port + ".session");
            File.WriteAllText(session.mAnnouncement, session.mLocalGamers[0].Gamertag);
            return session;
        }

        /// <summary>The announced sessions whose host still accepts a connection, oldest first.</summary>
        public static AvailableNetworkSessionCollection Find(NetworkSessionType sessionType, int maxLocalGamers, object searchProperties)
        {
            // maxLocalGamers and searchProperties are ignored here, so every answering session is
            // listed; XNA matches searchProperties against each session's properties.
            CheckType(sessionType);
            List<AvailableNetworkSession> found = new List<AvailableNetworkSession>();
            if (Directory.Exists(sAnnounceFolder))
                foreach (FileInfo file in new DirectoryInfo(sAnnounceFolder).GetFiles("*.session").OrderBy(f => f.LastWriteTimeUtc))
                {
                    int port;
                    if (!int.TryParse(Path.GetFileNameWithoutExtension(file.Name), out port))
                        continue;
                    try { using (TcpClient probe = new TcpClient()) probe.Connect(IPAddress.Loopback, port); }
                    catch (SocketException) { file.Delete(); continue; }
                    found.Add(new AvailableNetworkSession { Port = port });
                }
            return new AvailableNetworkSessionCollection(found);
        }

        public static NetworkSession Join(AvailableNetworkSession availableSession)
        {
            NetworkSession session = new NetworkSession(false);
            TcpClient client = new TcpClient();
            // A full session still accepts the connection in this stub, and its host then ignores
            // the join line; XNA's Join throws NetworkSessionJoinException when the session is
            // full.
            try { client.Connect(IPAddress.Loopback, availableSession.Port); }
            catch (SocketException e) { throw new NetworkException("The session could not be joined: " + e.Message); }
            Link host = new Link(client);
            host.Send("join " + session.mLocalGamers[0].Gamertag);
            session.mPeers.Add(host);
            return session;
        }

        private static void CheckType(NetworkSessionType sessionType)
        {
            // XNA also has Local, PlayerMatch and Ranked sessions; this stub refuses them all.
            if (sessionType != NetworkSessionType.SystemLink)
                throw new NotSupportedException("Only SystemLink sessions are supported here.");
        }

        private void Add(NetworkGamer gamer)
        {
            mAllGamers.Add(gamer);
            mEvents.Enqueue(new GamerJoinedEventArgs(gamer));
        }

        /// <summary>
        /// The host takes new peers and sends every peer the gamer list; a peer takes the list and
        /// ends the session when the host goes. Events are raised here, as XNA does.
        /// </summary>
        public void Update()
        {
            if (mListener != null)
                UpdateHost();
            else
                UpdatePeer();
            while (mEvents.Count > 0)
            {
                EventArgs e = mEvents.Dequeue();
                if (e is GamerJoinedEventArgs && GamerJoined != null)
                    GamerJoined(this, (GamerJoinedEventArgs)e);
                else if (e is NetworkSessionEndedEventArgs && SessionEnded != null)
                    SessionEnded(this, (NetworkSessionEndedEventArgs)e);
            }
        }

        private void UpdateHost()
        {
            while (mListener.Pending())
                mPeers.Add(new Link(mListener.AcceptTcpClient()));
            bool changed = false;
            foreach (Link peer in mPeers.ToList())
            {
                foreach (string line in peer.ReadLines())
                    if (line.StartsWith("join ") && peer.Gamertag == null && mAllGamers.Count < mMaxGamers)
                    {
                        peer.Gamertag = line.Substring(5);
                        Add(new NetworkGamer(peer.Gamertag, false, false));
                        changed = true;
                    }
                if (peer.Closed)
                {
                    mPeers.Remove(peer);
                    mAllGamers.RemoveAll(g => !g.IsLocal && g.Gamertag == peer.Gamertag);
                    changed = true;
                }
            }
            if (changed)
            {
                string list = "gamers " + string.Join("\t", mAllGamers.Select(g => g.Gamertag).ToArray());
                foreach (Link peer in mPeers)
                    peer.Send(list);
            }
        }

        private void UpdatePeer()
        {
            Link host = mPeers[0];
            foreach (string line in host.ReadLines())
            {
                if (!line.StartsWith("gamers "))
                    continue;
                // A peer here only ever adds gamers: one missing from a later host list stays in
                // AllGamers, whereas XNA removes a gamer who leaves.
                string[] tags = line.Substring(7).Split('\t');
                for (int i = 0; i < tags.Length; i++)
                    if (tags[i] != mLocalGamers[0].Gamertag && !mAllGamers.Any(g => g.Gamertag == tags[i]))
                        Add(new NetworkGamer(tags[i], i == 0, false));
            }
            if (host.Closed)
                mEvents.Enqueue(new NetworkSessionEndedEventArgs(NetworkSessionEndReason.HostEndedSession));
        }

        public void Dispose()
        {
            foreach (Link peer in mPeers)
                peer.Close();
            mPeers.Clear();
            if (mListener != null)
            {
                mListener.Stop();
                File.Delete(mAnnouncement);
                mListener = null;
            }
        }
    }
}
