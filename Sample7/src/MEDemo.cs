using System;

using Microsoft.Xna.Framework;

using MinimizeEngine.Managers;

using MinimizeEngineDemo.Screens;

namespace MinimizeEngineDemo
{
    /// <summary>
    /// The main class for this Sample (Demo)
    /// </summary>
    static class MEDemo
    {
        #region Main
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            StartEngine();
        }
        #endregion

        #region Functions
        /// <summary>
        /// Function that starts up the engine and the corresponding game loop
        /// </summary>
        static void StartEngine()
        {
            MEEngineManager gameInstance = new MEEngineManager("Sample 7 - Networking");
            // The static Game must be set before any screen is added, because screens reach the
            // engine through it.
            MEEngineManager.Game = gameInstance;
            
            SetupScreens();
            
            // Run blocks until the game exits, so screens must be registered before this call.
            gameInstance.Run();            
        }
        /// <summary>
        /// Function that sets up our main Flow screens in the engine
        /// </summary>
        private static void SetupScreens()
        {
            // Only player one is given the main menu, so it alone drives the first screen.
            MEScreenManager.AddScreen(new MainMenuScreen(), PlayerIndex.One);            
        }
        #endregion
    }
}
