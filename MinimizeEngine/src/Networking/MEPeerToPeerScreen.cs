/*
 * Runs a system-link peer-to-peer lobby screen. While no session exists, Update and Draw take the
 * lobby path: it asks for a sign-in, then lets the A key create a session or the B key join the
 * first one found. Failures are stored as text and shown on the lobby. Once a session exists,
 * Update pumps it and reads incoming packets, and Draw lists its gamers. When the session ends,
 * its handler disposes it and sets the field back to null, which sends both paths back to the
 * lobby.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using MinimizeEngine.Screens;
using MinimizeEngine.Managers;

namespace MinimizeEngine.Networking
{
    public class MEPeerToPeerScreen : MEBaseScreen
    {
        #region Fields
        /// <summary>
        /// Default limits of 16 gamers in the session and 4 on this machine, passed to both Create
        /// and Find.
        /// </summary>
        int mMaxTotalGamers = 16;
        int mMaxLocalGamers = 4;

        /// <summary>
        /// Null means lobby mode; Update and Draw both branch on this field every frame.
        /// </summary>
        NetworkSession mP2PNetworkSession = null;
        /// <summary>
        /// One reader is reused for every received packet.
        /// </summary>
        PacketReader mP2PPacketReader = new PacketReader();
        PacketWriter mP2PPacketWriter = new PacketWriter();

        /// <summary>
        /// Set when creating or joining throws, when a search finds nothing, or to the end reason
        /// of a session. It stays on the lobby screen until another message replaces it.
        /// </summary>
        string mNetworkErrorMessage = null;
        #endregion

        #region Public Properties
        public int MaxTotalGamers
        {
            get { return mMaxTotalGamers; }
            set { mMaxTotalGamers = value; }
        }
        public int MaxLocalGamers
        {
            get { return mMaxLocalGamers; }
            set
            {
                // Clamps the local limit to 4: setting 6 stores 4, while smaller values, including
                // zero, are stored as given.
                if (value > 4)
                    mMaxLocalGamers = 4;
                else
                    mMaxLocalGamers = value;
            }
        }

        public NetworkSession P2PNetworkSession
        {
            get { return mP2PNetworkSession; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Shows a status line, then creates a system-link session. If this throws, the field stays
        /// null, so the lobby keeps running and shows the error text.
        /// </summary>
        private void CreateP2PSession()
        {
            MEScreenManager.DrawMessage(
                    "Creating a New Peer To Peer Network Session...",
                    new Vector2(10, 10),
                    Color.Black);

            try
            {
                mP2PNetworkSession = NetworkSession.Create(
                    NetworkSessionType.SystemLink,
                    mMaxLocalGamers,
                    mMaxTotalGamers);

                // Events are hooked only after Create returns a session, so the handlers always
                // refer to a live session.
                HookP2PSessionEvents();
            }
            catch (Exception e)
            {
                mNetworkErrorMessage = e.Message;
            }

        }

        private void HookP2PSessionEvents()
        {
            mP2PNetworkSession.GamerJoined +=
                new EventHandler<GamerJoinedEventArgs>(GamerHasJoinedEventHandler);

            mP2PNetworkSession.SessionEnded +=
                new EventHandler<NetworkSessionEndedEventArgs>(SessionHasEndedEventHandler);
        }

        void GamerHasJoinedEventHandler(object sender, GamerJoinedEventArgs e)
        {
        }

        /// <summary>
        /// Records why the session ended, then disposes it and clears the field, so the next Update
        /// and Draw fall back to the lobby.
        /// </summary>
        void SessionHasEndedEventHandler(object sender, NetworkSessionEndedEventArgs e)
        {
            mNetworkErrorMessage = e.EndReason.ToString();

            mP2PNetworkSession.Dispose();
            mP2PNetworkSession = null;
        }

        /// <summary>
        /// Searches for system-link sessions and joins the first one in the results.
        /// </summary>
        private void JoinP2PSession()
        {
            MEScreenManager.DrawMessage(
                    "Joining a Peer To Peer Network Session...",
                    new Vector2(10, 10),
                    Color.Black);

            AvailableNetworkSessionCollection p2pAvailableSessions = null;
            try
            {
                p2pAvailableSessions =
                    NetworkSession.Find(
                        NetworkSessionType.SystemLink,
                        mMaxLocalGamers,
                        null);

                // With no results this returns early; the finally block still disposes the search
                // collection.
                if (p2pAvailableSessions.Count == 0)
                {
                    mNetworkErrorMessage = "There are no available Peer To Peer Network Sessions. Returning...";
                    return;
                }

                mP2PNetworkSession = NetworkSession.Join(p2pAvailableSessions[0]);

                HookP2PSessionEvents();
            }
            catch (Exception e)
            {
                mNetworkErrorMessage = e.Message;
            }
            finally
            {
                // The search results are released whether or not a session was joined.
                if (p2pAvailableSessions != null)
                    p2pAvailableSessions.Dispose();
            }

        }
        #endregion

        #region Virtual Overrides

        #endregion

        #region Constructors

        public MEPeerToPeerScreen()
        {
        }
        #endregion

        #region Screen Overrides
        /// <summary>
        /// A pause input exits the whole game, not just this screen.
        /// </summary>
        public override void HandleInput(MEInputManager inputManager)
        {
            if (inputManager.IsPause())
            {
                MEEngineManager.Game.Exit();
            }
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            if (mP2PNetworkSession == null)
            {
                UpdateLobbyScreen();
            }
            else
            {
                UpdateP2PNetworkSession();
            }

        }

        /// <summary>
        /// The sign-in check comes before the key checks, so A and B are ignored until a gamer is
        /// signed in. The else-if chain allows at most one action per update, and A wins if both
        /// are pressed.
        /// </summary>
        private void UpdateLobbyScreen()
        {
            // We can only proceed if this game is the active one!
            if (MEEngineManager.Game.IsActive)
            {
                // Make sure there is at least one local gamer signed in.
                if (Gamer.SignedInGamers.Count == 0)
                {
                    // Opens the sign-in guide with one pane per allowed local gamer; false lets
                    // offline profiles sign in.
                    Guide.ShowSignIn(mMaxLocalGamers, false);
                }
                // A - Create a new Peer To Peer Session
                else if (MinimizeEngine.Input.IsNewKeyPress(Keys.A) || MinimizeEngine.Input.IsNewButtonPress(Buttons.A))
                {
                    CreateP2PSession();
                }
                // B - Join an existing Peer To Peer Session
                else if (MinimizeEngine.Input.IsNewKeyPress(Keys.B) || MinimizeEngine.Input.IsNewButtonPress(Buttons.B))
                {
                    JoinP2PSession();
                }
            }
        }

        private void UpdateP2PNetworkSession()
        {
            foreach(LocalNetworkGamer localGamer in mP2PNetworkSession.LocalGamers)
            {
            }

            // Processing the session can raise SessionEnded, which nulls the field, hence the null
            // check that follows.
            mP2PNetworkSession.Update();

            // The session may have ended during the update
            if (mP2PNetworkSession == null)
                return;

            // Check the input of any remote gamers
            foreach (LocalNetworkGamer localGamer in mP2PNetworkSession.LocalGamers)
            {
                // Keep reading until we have read every packet
                while (localGamer.IsDataAvailable)
                {
                    // Read a single network packet
                    NetworkGamer sender;

                    // Fills the shared reader with the next packet and reports which gamer sent
                    // it.
                    localGamer.ReceiveData(mP2PPacketReader, out sender);

                    if (!sender.IsLocal)
                    {

                    }
                }
            }
        }
        #endregion

        #region Drawing

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);

            if (mP2PNetworkSession == null)
            {
                DrawLobbyScreen();
            }
            else
            {
                DrawP2PNetworkSession();
            }
        }

        private void DrawLobbyScreen()
        {
            string message = string.Empty;

            if (!string.IsNullOrEmpty(mNetworkErrorMessage))
            {
                message += "Network Error:\n" + mNetworkErrorMessage + "\n\n";
            }

            message += "Press A to Create a new Peer To Peer Network Session\n" +
                           "Press B to Join an existing Peer To Peer Network Session";

            // Draw the prompts
            MEScreenManager.DrawMessage(message, new Vector2(100, 100), Color.Black);
        }

        private void DrawP2PNetworkSession()
        {
            int position = 0;

            foreach (NetworkGamer networkGamer in mP2PNetworkSession.AllGamers)
            {
                string textToBeRendered = networkGamer.Gamertag;

                if (networkGamer.IsHost)
                {
                    textToBeRendered += "(Host!)";
                }

                MEScreenManager.DrawMessage(textToBeRendered,
                    new Vector2(10, 10 + position),
                    Color.Black);
                position += 10;
            }
        }
        #endregion

    }
}
