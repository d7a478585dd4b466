using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using MinimizeEngine.Managers;
using MinimizeEngine.Screens;

namespace MinimizeEngineDemo.Screens
{
    /// <summary>
    /// A simple game play screen, shown as a separate state
    /// after the main menu and the loading screen.
    /// </summary>
    public class GameScreenTest : MEBaseScreen
    {
        #region Methods

        /// <summary>
        /// Default constructor
        /// </summary>
        public GameScreenTest()
        {
            
            // It fades in over 1.5 seconds, three times the loading screen's 0.5 seconds.
            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);

        }

        /// <summary>
        /// Load the content for the screen
        /// </summary>
        public override void LoadContent()
        {
            
        }

        /// <summary>
        /// Gets called before a Screen is Removed from the Screen Manager
        /// Generally from an Exit Screen Call
        /// </summary>
        public override void UnloadContent()
        {
            // The scene graph's content is unloaded when this screen is removed. LoadContent here
            // loads nothing.
            MESceneGraphManager.UnloadContent();
        }

        /// <summary>
        /// Handle any input
        /// </summary>
        /// <param name="inputManager"></param>
        public override void HandleInput(MEInputManager inputManager)
        {
            // The pause key exits the whole game, not just this screen.
            if(inputManager.IsPause()) MEEngineManager.Game.Exit();
        }

        /// <summary>
        /// Update the main game screen.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        /// <summary>
        /// Draws the main game screen.
        /// </summary>
        /// <param name="gameTime"></param>
        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);

            // Messages are stacked 25 pixels apart at x = 10.
            MEScreenManager.DrawMessage("This is the Game Play Screen.",
                new Vector2(10,10), Color.Black);
            MEScreenManager.DrawMessage(
                "Each Screen is a different 'state' in the Minimize Engine.",
                new Vector2(10, 35), Color.Black);
            MEScreenManager.DrawMessage("You can Exit by pressing the Escape key.",
                new Vector2(10, 60), Color.Black);
        }
        #endregion
    }
}
