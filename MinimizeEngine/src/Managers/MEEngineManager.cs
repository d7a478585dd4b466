using Microsoft.Xna.Framework;
using MinimizeEngine;
using MinimizeEngine.Screens;

namespace MinimizeEngine.Managers
{
    /// <summary>
    /// Where the cycle of the game begins. Create a subclass of this Class in a
    /// project in order to utilise the Minimize Game Engine.
    /// </summary>
    public class MEEngineManager : MinimizeEngine
    {
        #region Fields

        /// <summary>
        /// Static, so all screens and the viewer form share one Game; it must be set before
        /// anything reads Game.Window or calls Exit.
        /// </summary>
        private static Game mGame;
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the game object.
        /// </summary>
        /// <value>The game object.</value>
        public static Game Game
        {
            get { return mGame; }
            set { mGame = value; }
        }

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="MEEngineManager"/> class.
        /// </summary>
        /// <param name="windowTitle">The window title.</param>
        public MEEngineManager(string windowTitle)
            : base(windowTitle)
        {
        }

        #region Methods

        /// <summary>
        /// Passes straight through to the base class, leaving subclasses a place to add drawing.
        /// </summary>
        protected override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
        }
        #endregion
    }
}
