/*
 * Defines the first menu shown. Choosing the load entry passes a new GameScreenTest to
 * LoadingScreen.Load, which tells every current screen to exit and adds the game screen once they
 * are gone. Both the exit entry and cancelling the menu end the game.
 */
using System;
using MinimizeEngine.Menu_System;
namespace MinimizeEngineDemo.Screens
{
    public class MainMenuScreen : MinimizeEngine.Menu_System.MEMenuScreen
    {
        public MainMenuScreen()
            : base("Sample 6 - Grid System", true){
            MEMenuEntry beginGameMenuEntry = new MEMenuEntry("Load Sample 6 - Grid System");
            MEMenuEntry exitGameMenuEntry = new MEMenuEntry("Exit Game");
            beginGameMenuEntry.Selected += new EventHandler<EventArgs>(PlayGameMenuEntrySelected);
            exitGameMenuEntry.Selected += new EventHandler<EventArgs>(OnMenuScreenCanceled);
            MenuEntries.Add(beginGameMenuEntry);
            MenuEntries.Add(exitGameMenuEntry);
        }
        #region Event Handlers
        /// <summary>
        /// Event handler for when the Play Game menu entry is selected.
        /// </summary>
        private void PlayGameMenuEntrySelected(object sender, EventArgs eventArgs)
        {
            // Passing true makes the loading screen show its centred "Loading..." text while the
            // previous screens fade out.
            LoadingScreen.Load(true, new GameScreenTest());
        }
        protected override void OnMenuScreenCanceled()
        {
            MinimizeEngine.Managers.MEEngineManager.Game.Exit();
        }
        #endregion
    }
}
