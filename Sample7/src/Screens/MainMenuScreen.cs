using System;

using Microsoft.Xna.Framework;

using MinimizeEngine.Menu_System;
using MinimizeEngine.Managers;
using MinimizeEngine.Networking;

namespace MinimizeEngineDemo.Screens
{
    /// <summary>
    /// this is the main menu screen presented to the user for the demo (sample)
    /// </summary>
    public class MainMenuScreen : MEMenuScreen
    {
        #region Constructor

        /// <summary>
        /// MainMenuScreen Constructor
        /// </summary>
        public MainMenuScreen() : base("Sample 7 - Networking", true)
        {
            MEMenuEntry menuEntryP2P = new MEMenuEntry("Load Sample 7 - Networking");

            MEMenuEntry menuCancel = new MEMenuEntry("Exit Game");

            // The exit entry reuses the cancel override, so choosing it and cancelling the menu
            // both close the game.
            menuEntryP2P.Selected += P2PMenuEntrySelected;

            menuCancel.Selected += OnMenuScreenCanceled;

            // Entries are shown in the order they are added, so the networking entry comes first
            // and Exit Game last.
            MenuEntries.Add(menuEntryP2P);

            MenuEntries.Add(menuCancel);
        }

        #endregion

        #region Menu Entry Selected Handlers

        private void P2PMenuEntrySelected(object sender, EventArgs eventArgs)
        {
            // The peer-to-peer screen is added on top for player one, leaving this menu underneath
            // to return to.
            MEScreenManager.AddScreen(new MEPeerToPeerScreen(), PlayerIndex.One);
        }
        #endregion

        #region Protected Functions

        /// <summary>
        /// Utility Function: Called when the menu is cancelled to handle the game shutdown properly
        /// </summary>
        protected override void OnMenuScreenCanceled()
        {
            // Exiting through the shared game instance ends the Run loop started at startup.
            MEEngineManager.Game.Exit();
        }

        #endregion
    }
}
