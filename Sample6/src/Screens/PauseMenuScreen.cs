/*
 * A pop-up pause menu with resume and quit entries. Resume closes it through the cancel handler.
 * Quit exits the game. Draw dims the back buffer to black before the base class draws the menu, so
 * the screen underneath shows through darkened.
 */
using System;
using MinimizeEngine.Menu_System;
using MinimizeEngine.Screens;
using MinimizeEngine.Managers;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace MinimizeEngineDemo.Screens
{
    internal class PauseMenuScreen : MinimizeEngine.Menu_System.MEMenuScreen
    {
        public PauseMenuScreen()
            : base("Paused", true)
        {
            IsPopup = true;
            MEMenuEntry resumeGameMenuEntry = new MEMenuEntry("Resume Game");
            MEMenuEntry quitGameMenuEntry = new MEMenuEntry("Quit Game");
            // Resume reuses the cancel handler; Quit ends the game.
            resumeGameMenuEntry.Selected += new EventHandler<EventArgs>(OnMenuScreenCanceled);
            quitGameMenuEntry.Selected += new EventHandler<EventArgs>(QuitGameMenuEntrySelected);
            MenuEntries.Add(resumeGameMenuEntry);
            MenuEntries.Add(quitGameMenuEntry);
        }
        private void QuitGameMenuEntrySelected(object sender, EventArgs eventArgs)
        {
            MEEngineManager.Game.Exit();
        }
        public override void Draw(Microsoft.Xna.Framework.GameTime gameTime)
        {
            // The fade strength is two thirds of TransitionAlpha, so the darkening grows as the
            // menu transitions in and never becomes fully opaque.
            MEScreenManager.FadeBackBufferToColour(Color.Black, TransitionAlpha * 2 / 3);
            base.Draw(gameTime);
        }
    }
}
