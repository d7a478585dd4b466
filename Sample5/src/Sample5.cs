using Microsoft.Xna.Framework;
using MinimizeEngine.Managers;
using MinimizeEngineDemo.Screens;

namespace MinimizeEngineDemo
{
    static class Sample5
    {
        #region Main
        
        public static void Main()
        {
            StartEngine();
        }

        #endregion

        #region Start Engine

        // Starts up the Minimize Engine
        static void StartEngine()
        {
            MEEngineManager gameEngine = new MEEngineManager("Sample 5 - Scene Graph");
            // Set before any screen is created, because screens call Exit and ResetElapsedTime
            // through this static.
            MEEngineManager.Game = gameEngine;

            SetupScreens();

            gameEngine.Run();
        }

        #endregion

        /// <summary>
        /// Adds the first screen to be displayed.
        /// </summary>
        private static void SetupScreens()
        {
            MEScreenManager.AddScreen(new MainMenuScreen(), PlayerIndex.One); // only let one game pad control the menu
        }
    }
}
