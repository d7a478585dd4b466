using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using MinimizeEngine.Menu_System;
using MinimizeEngine.Managers;
using MinimizeEngine.Screens;

namespace MinimizeEngineDemo.Screens
{
    /// <summary>
    /// The main menu for this sample, available mostly for design.
    /// </summary>
    public class MainMenuScreen : MEMenuScreen
    {
        /// <summary>
        /// Constructor.
        /// Adds each Menu Entry to the Menu Entries list in the MEMenuScreen.
        /// </summary>
        public MainMenuScreen() : base("Sample 2 - Game States", true)
        {
            MEMenuEntry playGameMenuEntry = new MEMenuEntry("Load the Play Game Screen");
            MEMenuEntry exitMenuEntry = new MEMenuEntry("Exit Game");

            playGameMenuEntry.Selected += PlayGameMenuEntrySelected;
            // The exit entry shares the cancel path, so choosing it and backing out both close the
            // game.
            exitMenuEntry.Selected += OnMenuScreenCanceled;

            MenuEntries.Add(playGameMenuEntry);
            MenuEntries.Add(exitMenuEntry);
        }

        /// <summary>
        /// Event handler for when the Play Game menu entry is selected.
        /// </summary>
        void PlayGameMenuEntrySelected(object sender, EventArgs eventArgs)
        {
            // Passing true makes the loading message appear. The game screen is added only after
            // every current screen, including this menu, has gone.
            LoadingScreen.Load(true, new GameScreenTest());
        }

        /// <summary>
        /// When the user cancels the main menu, exit the game.
        /// </summary>
        protected override void OnMenuScreenCanceled()
        {
            // This closes the whole game rather than just this screen, because nothing sits
            // beneath the main menu.
            MEEngineManager.Game.Exit();
        }
    }
}
