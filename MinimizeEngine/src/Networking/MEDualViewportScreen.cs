using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using MinimizeEngine.Managers;

namespace MinimizeEngine.Networking
{
    /// <summary>
    /// Game component that only passes Initialize and Update through to the base class; it holds no
    /// state of its own.
    /// </summary>
    public class MEDualViewportScreen : GameComponent
    {
       public MEDualViewportScreen(Game game)
            : base(game)
        {
        }

        /// <summary>
        /// Allows the game component to perform any initialization it needs to before starting
        /// to run.  This is where it can query for any required services and load content.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
        }
    }
}
