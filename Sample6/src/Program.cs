using Microsoft.Xna.Framework;
using MinimizeEngine.Managers;
using MinimizeEngineDemo.Screens;


namespace MinimizeEngineDemo
{
#if WINDOWS || XBOX
    static class Sample6
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        public static void Main()
        {
            StartEngine();
        }

        static void StartEngine()
        {
            // create the Minimize Engine instance
            MEEngineManager game = new MEEngineManager("Sample 6 - Grid System");
            MEEngineManager.Game = game;
            SetupScreens();
            game.Run();
        }

        static void SetupScreens()
        {
            // add the main menu
            MEScreenManager.AddScreen(new MainMenuScreen(), PlayerIndex.One);
        }
    }
#endif
}
