using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using MinimizeEngine.Managers;
using MinimizeEngine.Menu_System;
using Microsoft.Xna.Framework.Input;

namespace MinimizeEngineDemo.Screens
{
    /// <summary>
    /// Popup pause menu. Its Draw darkens what lies behind it to two thirds of TransitionAlpha
    /// before drawing the menu, so a fully shown menu at alpha 255 fades the background by 170.
    /// </summary>
    class PauseMenuScreen : MEMenuScreen
    {
        #region Constructor & Initialize

        public PauseMenuScreen() : base("Paused", true)
        {
            IsPopup = true;

            // Create menu entries, allowing the gamer to select whether he
            // wants to resume the game or return to the main menu, etc.

            MEMenuEntry resumeGameMenuEntry = new MEMenuEntry("Resume Game");
            // The resume entry below reuses the cancel handler, so choosing it acts the same as
            // backing out of the menu.
            MEMenuEntry quitGameMenuEntry = new MEMenuEntry("Quit Game");  
          
            // Hook up menu event handlers,  cancel option is used for exiting/back.
            resumeGameMenuEntry.Selected += OnMenuScreenCanceled;
            quitGameMenuEntry.Selected += QuitGameMenuEntrySelected;

            // Add entries to the menu.
            MenuEntries.Add(resumeGameMenuEntry);
            MenuEntries.Add(quitGameMenuEntry);
        }

        // Quitting from the pause menu ends the game.
        void QuitGameMenuEntrySelected(object sender, System.EventArgs eventArgs)
        {
            MEEngineManager.Game.Exit();
        }

        #endregion

        #region Update & Draw

        // Custom Draw, specific to this PauseMenuScreen only - Menu screen draw is handled in base class.
        public override void Draw(GameTime gameTime)
        {
            //  When the pause menu screen is active, Darken the background.
            MEScreenManager.FadeBackBufferToColour(Color.Black, TransitionAlpha * 2 / 3);

            //Now call base.draw to display the rest of the menu items
            base.Draw(gameTime);
        }

        #endregion
    }
}
