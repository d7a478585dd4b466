using MinimizeEngine.Managers;
using Sample1_Input;

namespace Sample1_Input
{
    /// <summary>
    /// Update this to match the sample number you want.
    /// </summary>
    static class Sample2
    {
        public static void Main()
        {
            StartEngine();
        }

        /// <summary>
        /// Start the engine and tie into the sample name and main menu method.
        /// </summary>
        private static void StartEngine()
        {
            MEEngineManager gameEngine = new MEEngineManager("Sample 1 - Game States");
            // This is set before any screen is added, because screens reach the game through
            // MEEngineManager.Game. The main menu exits through it.
            MEEngineManager.Game = gameEngine;

            SetupScreens();

            // Run blocks until the game exits.
            gameEngine.Run();
        }

        /// <summary>
        /// Setup the Initial Screens to Load
        /// </summary>
        private static void SetupScreens()
        {
            // new PlayerIndex() is the enum's zero value, PlayerIndex.One.
            MEScreenManager.AddScreen(new MinimizeEngineDemo.Screens.MainMenuScreen(),
                  new Microsoft.Xna.Framework.PlayerIndex());
        }
    }
}
