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
    /// The pause menu comes up over the top of the game,
    /// giving the user a chance to resume or quit.
    /// </summary>
    class PauseMenuScreen : MEMenuScreen
    {
        #region Initialization


        /// <summary>
        /// Constructor.
        /// </summary>
        public PauseMenuScreen() : base("Paused", true)
        {
            // Marked as a popup because it is drawn as an overlay on top of the game rather than
            // replacing it.
            IsPopup = true;

            MEMenuEntry resumeGameMenuEntry = new MEMenuEntry("Resume Game");
            MEMenuEntry quitGameMenuEntry = new MEMenuEntry("Quit Game");

            // Resume uses the cancel handler, so choosing it does the same as backing out of the
            // menu.
            resumeGameMenuEntry.Selected += new EventHandler<EventArgs>(OnMenuScreenCanceled);
            quitGameMenuEntry.Selected += new EventHandler<EventArgs>(QuitGameMenuEntrySelected);

            MenuEntries.Add(resumeGameMenuEntry);
            MenuEntries.Add(quitGameMenuEntry);
        }

        /// <summary>
        /// Event handler for when the Quit Game menu entry is selected: the game ends.
        /// </summary>
        void QuitGameMenuEntrySelected(object sender, EventArgs eventArgs)
        {
            MEEngineManager.Game.Exit();
        }
        #endregion

        #region Draw
        /// <summary>
        /// Draws the pause menu screen.
        /// Calls the Draw method from MEMenuScreen, which calls each
        /// MEMenu Entry's draw cycle.
        /// </summary>
        /// <param name="gameTime"></param>
        public override void Draw(GameTime gameTime)
        {
            // Multiply before dividing: 255 * 2 / 3 gives 170, but 2 / 3 alone is 0 in integer
            // math. The result dims the frame to about two thirds and follows the fade.
            MEScreenManager.FadeBackBufferToColour(Color.Black, TransitionAlpha * 2 / 3);

            // The base draw runs after the fade, so the menu entries themselves are not dimmed.
            base.Draw(gameTime);
        }

        #endregion
    }
}
