using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using MinimizeEngine.Managers;
using MinimizeEngine.Menu_System;
using MinimizeEngine.Screens;
using Microsoft.Xna.Framework;

namespace MinimizeEngineDemo.Screens
{
    /// <summary>
    /// Screen that waits for every other screen to finish exiting before it adds the screens it was
    /// given, so the old and new screens are never on screen together.
    /// </summary>
    public class LoadingScreen : MEBaseScreen
    {
        private bool mLoadingIsSlow;
        private bool mOtherScreensAreGone;

        private MEBaseScreen[] mScreensToLoad;

        #region Constructor, Load & Initialise

        /// <summary>
        /// Private so the only way in is Load, which exits the existing screens first.
        /// </summary>
        private LoadingScreen(bool loadingIsSlow, MEBaseScreen[] screensToLoad)
        {
            mLoadingIsSlow = loadingIsSlow;
            mScreensToLoad = screensToLoad;

            // enables the window to fade in
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
        }

        /// <summary>
        /// Exits every current screen, then adds a loading screen that adds screensToLoad once
        /// those screens are gone.
        /// </summary>
        public static void Load(bool loadingIsSlow, params MEBaseScreen[] screensToLoad)
        {
            foreach (MEBaseScreen screen in MEScreenManager.GetScreens())
            {
                screen.ExitScreen();
            }

            LoadingScreen loadingScreen = new LoadingScreen(loadingIsSlow, screensToLoad);
            MEScreenManager.AddScreen(loadingScreen, PlayerIndex.One);
        }

        #endregion

        #region Update & Draw

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // Update this screen to load the other in
            if (mOtherScreensAreGone)
            {
                // removes this loading screen
                MEScreenManager.RemoveScreen(this);

                // enables all screens
                foreach (MEBaseScreen screen in mScreensToLoad)
                {
                    // Null entries in screensToLoad are skipped rather than added.
                    if (screen != null)
                    {
                        MEScreenManager.AddScreen(screen, PlayerIndex.One);
                    }
                }

                // resets time to a normal stop to continue smooth gameplay
                MEEngineManager.Game.ResetElapsedTime();
            }
        }

        public override void Draw(GameTime gameTime)
        {
            // If we are the only active screen, that means all the previous screens
            // must have finished transitioning off. We check for this in the Draw
            // method, rather than in Update, because it isn't enough to just test
            // ScreenState == TransitionOff: we only want to do it when the screen is
            // fully off. When the screen is exiting, but hasn't yet reached
            // TransitionOff, it will still be returned by ScreenManager.GetScreens.

            if ((ScreenState == ScreenState.Active) && (MEScreenManager.GetScreens().Length == 1))
            {
                // Update reads this flag, so the new screens are added on the Update after the
                // last old screen is seen to be gone.
                mOtherScreensAreGone = true;
            }

            // the loading screen will only display if the loading takes a lot of time to show progress
            // otherwise its really unnecessary to show
            if (mLoadingIsSlow)
            {
                Viewport viewport = MinimizeEngine.MinimizeEngine.DeviceManager.GraphicsDevice.Viewport;
                Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);

                string message = "Loading...";
                Vector2 textSize = MEScreenManager.Font.MeasureString(message);
                // Centres the text. For example, an 800x600 viewport and 100x20 text give a
                // position of (350, 290).
                Vector2 textPosition = (viewportSize - textSize) / 2;

                // Alpha follows the transition, so the text fades in over the 0.5 second
                // TransitionOnTime.
                Color colour = new Color(255, 255, 255, TransitionAlpha);

                // Draw the text.
                MEScreenManager.SpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.SaveState);
                MEScreenManager.SpriteBatch.DrawString(MEScreenManager.Font, message, textPosition, colour);
                MEScreenManager.SpriteBatch.End();
            }
        }

        #endregion
    }
}
