/*
 * Tests the Sample 7 peer-to-peer lobby. They check that it creates a session hosted by the
 * signed-in gamer, reports an error when nothing is hosted, and joins a session hosted from
 * another AppDomain. NetworkHost lives in a domain of its own through With, so its sign-in and
 * session are separate from the lobby's. Its pump thread updates the session under lock(this), the
 * same lock that Gamers takes. The join test puts the host proxy and gamertag into AppDomain data,
 * and Fresh.Run copies them into the domain where JoinBody reads them.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using MinimizeEngine.Managers;
using MinimizeEngine.Networking;
using Xunit;

namespace MinimizeEngine.Tests
{
    /// <summary>A second gamer hosting a session from an AppDomain of its own, pumped by a thread of its own.</summary>
    class NetworkHost : MarshalByRefObject
    {
        /// <summary>
        /// Shared by the pump thread and cross-domain callers, and touched only under lock(this)
        /// while the pump runs.
        /// </summary>
        private NetworkSession mSession;
        private Thread mPump;
        /// <summary>
        /// Volatile, so the pump loop sees End's write without taking the lock.
        /// </summary>
        private volatile bool mStop;

        public string Create()
        {
            // The gamertag returned below is read from the first signed-in gamer, so one gamer is
            // signed in before the session is created.
            Guide.ShowSignIn(1, false);
            mSession = NetworkSession.Create(NetworkSessionType.SystemLink, 1, 4);
            // Updates the session about every 10 ms, so the host keeps running while the test
            // thread waits on the lobby.
            mPump = new Thread(() => { while (!mStop) { lock (this) mSession.Update(); Thread.Sleep(10); } });
            mPump.Start();
            return Gamer.SignedInGamers[0].Gamertag;
        }

        /// <summary>
        /// Reads the count under the pump's lock so it never overlaps an Update.
        /// </summary>
        public int Gamers { get { lock (this) return mSession.AllGamers.Count; } }

        /// <summary>
        /// The flag is set and the thread joined before Dispose, so no Update runs on a disposed
        /// session. The join test expects the lobby to see this end as HostEndedSession.
        /// </summary>
        public void End()
        {
            mStop = true;
            mPump.Join();
            mSession.Dispose();
        }

        public static void With(Action<NetworkHost> test)
        {
            AppDomain domain = AppDomain.CreateDomain("host", null, AppDomain.CurrentDomain.SetupInformation);
            // NetworkHost is a MarshalByRefObject, so the test gets a proxy and every call runs
            // inside the host domain.
            NetworkHost host = (NetworkHost)domain.CreateInstanceAndUnwrap(typeof(NetworkHost).Assembly.FullName, typeof(NetworkHost).FullName);
            try { test(host); }
            finally { AppDomain.Unload(domain); }
        }
    }

    public class NetworkTests
    {
        static MEPeerToPeerScreen OpenLobby(out Sample sample)
        {
            sample = new Sample("Sample 7 - Networking", "MinimizeEngineDemo.MEDemo, Sample7");
            sample.Press(Keys.Enter);
            // Takes the last screen after Enter as the lobby; the cast throws if another screen is
            // last.
            return (MEPeerToPeerScreen)MEScreenManager.GetScreens().Last();
        }

        static string Error(MEPeerToPeerScreen lobby)
        {
            // Reads the lobby's private error text by reflection.
            return (string)typeof(MEPeerToPeerScreen).GetField("mNetworkErrorMessage", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(lobby);
        }

        [Fact]
        public void ACreatesASessionHostedByTheSignedInGamer() { Fresh.Run(CreateBody); }
        static void CreateBody()
        {
            Sample sample;
            MEPeerToPeerScreen lobby = OpenLobby(out sample);
            sample.Press(Keys.A);
            NetworkGamer gamer = lobby.P2PNetworkSession.AllGamers.Single();
            Assert.True(gamer.IsHost);
            Assert.Equal(Gamer.SignedInGamers[0].Gamertag, gamer.Gamertag);
            // Disposed before the domain is unloaded.
            lobby.P2PNetworkSession.Dispose();
        }

        [Fact]
        public void BWithNoSessionHostedReportsNone() { Fresh.Run(NoneBody); }
        static void NoneBody()
        {
            Sample sample;
            MEPeerToPeerScreen lobby = OpenLobby(out sample);
            sample.Press(Keys.B);
            Assert.Null(lobby.P2PNetworkSession);
            Assert.Equal("There are no available Peer To Peer Network Sessions. Returning...", Error(lobby));
        }

        [Fact]
        public void BJoinsTheHostsSessionAndBothListBothGamers()
        {
            NetworkHost.With(host =>
            {
                string hostTag = host.Create();
                // Fresh.Run copies only the names listed, so both values go into this domain's
                // data first.
                AppDomain.CurrentDomain.SetData("host", host);
                AppDomain.CurrentDomain.SetData("hostTag", hostTag);
                Fresh.Run(JoinBody, "host", "hostTag");
            });
        }
        static void JoinBody()
        {
            NetworkHost host = (NetworkHost)AppDomain.CurrentDomain.GetData("host");
            Sample sample;
            MEPeerToPeerScreen lobby = OpenLobby(out sample);
            sample.Press(Keys.B);
            // Runs up to 100 frames, stopping once both gamers are listed; the assertions after
            // the loop report a timeout.
            for (int i = 0; i < 100 && lobby.P2PNetworkSession.AllGamers.Count < 2; i++)
            {
                sample.Game.RunOneFrame();
                Thread.Sleep(10);
            }
            NetworkGamer hostGamer = lobby.P2PNetworkSession.AllGamers.Single(g => g.IsHost);
            Assert.Equal((string)AppDomain.CurrentDomain.GetData("hostTag"), hostGamer.Gamertag);
            Assert.Equal(2, lobby.P2PNetworkSession.AllGamers.Count);
            Assert.Equal(2, host.Gamers);

            // Ends the host, then polls until the lobby drops its session.
            host.End();
            for (int i = 0; i < 100 && lobby.P2PNetworkSession != null; i++)
            {
                sample.Game.RunOneFrame();
                Thread.Sleep(10);
            }
            Assert.Null(lobby.P2PNetworkSession);
            Assert.Equal("HostEndedSession", Error(lobby));
        }
    }
}
