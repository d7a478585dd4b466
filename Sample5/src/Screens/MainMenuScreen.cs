using System;
using Microsoft.Xna.Framework;
using MinimizeEngine.Managers;
using MinimizeEngine.Menu_System;
using MinimizeEngine.Networking;
using MinimizeEngine.Screens;

namespace MinimizeEngineDemo.Screens
{
    /// <summary>
    /// First screen of the sample. One entry starts the scene graph demo and the other ends the
    /// game.
    /// </summary>
    public class MainMenuScreen : MEMenuScreen
    {
        #region Constructor & Initialise

        public MainMenuScreen() : base("Sample 5 - Scene Graph", true)
        {
            // create our menu entries.
            MEMenuEntry playGameMenuEntry = new MEMenuEntry("Load Sample 5 - Scene Graph");
            MEMenuEntry exitMenuEntry = new MEMenuEntry("Exit Game");

            // hook up menu event handlers
            playGameMenuEntry.Selected += PlayGameMenuEntrySelected;
            // The exit entry reuses the cancel handler, so choosing it and cancelling the menu
            // both end the game.
            exitMenuEntry.Selected += OnMenuScreenCanceled;

            // add entries to the menu.
            MenuEntries.Add(playGameMenuEntry);
            MenuEntries.Add(exitMenuEntry);
        }

        #endregion

        #region Handle Input

        /// <summary>
        /// The Loading screen is used to load in this screen and any other screens.
        /// It uses a bool so if it the true, it should be used in loading screens which take a long time (loads textures etc).
        /// False is used for loading with a very short time (can't even visually see the loading screen).
        /// Take advantage of using a true loading screen, and display a image and a loading message, to show your users
        /// something is loading and you haven't just crashed.
        /// </summary>
        void PlayGameMenuEntrySelected(object sender, EventArgs eventArgs)
        {
            // True makes LoadingScreen draw its "Loading..." text while it waits for the old
            // screens to leave.
            bool loadingIsSlow = true;
            // Load exits this menu and every other screen before the game screen is added.
            LoadingScreen.Load(loadingIsSlow, new GameScreenTest());
        }

        void P2PMenuEntrySelected(object sender, EventArgs eventArgs)
        {
            MEScreenManager.AddScreen(new MEPeerToPeerScreen(), PlayerIndex.One);
        }

        void MainOptionsMenuEntrySelected(object sender, EventArgs eventArgs)
        {
        }

        // can be seen in any explored game - the exit event
        protected override void OnMenuScreenCanceled()
        {
            MEEngineManager.Game.Exit();
        }

        #endregion
    }
}
