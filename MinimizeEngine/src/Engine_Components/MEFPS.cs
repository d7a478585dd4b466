/*
 * Counts frames as a game component and, once more than a second of real time has built up, turns
 * the count into a frames-per-second figure exposed through FPS and announced through the Updated
 * event.
 */
using System;
using Microsoft.Xna.Framework;

namespace MinimizeEngine.Engine_Components
{
    /// <summary>
    /// A custom FPS counter class for Minimize Engine
    /// </summary>
    public class MEFPS : GameComponent
    {
        float mFPS = 0.0f;
        float mUpdateInterval = 1.0f;
        float mTimeSinceLastUpdate = 0.0f;
        float mFrameCount = 0;

        public float FPS
        {
            get { return mFPS; }
        }

        public event EventHandler<System.EventArgs> Updated;

        public MEFPS(Game game)
               : base(game)
        {
            Enabled = true;
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            float elapsed = (float)gameTime.ElapsedRealTime.TotalSeconds;

            ++mFrameCount;
            mTimeSinceLastUpdate += elapsed;

            // Example: 61 updates over 1.02 s give 61 / 1.02 ≈ 59.8 FPS. The 0.02 s past the
            // interval is carried into the next window, while the frame count restarts at zero.
            if (mTimeSinceLastUpdate > mUpdateInterval)
            {
                mFPS = mFrameCount / mTimeSinceLastUpdate;
                mFrameCount = 0;
                mTimeSinceLastUpdate = mTimeSinceLastUpdate - mUpdateInterval;

                if (Updated != null)
                {
                    Updated(this, new System.EventArgs());
                }
            }
        }

    }
}
