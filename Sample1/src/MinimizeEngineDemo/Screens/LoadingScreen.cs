using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using MinimizeEngine.Screens;
using MinimizeEngine.Managers;

namespace MinimizeEngineDemo.Screens
{
    /// <summary>
    /// The loading screen is used when the process of loading and prepping a game screen is
    /// lengthy and a load screen should be used.
    /// </summary>
    public class LoadingScreen : MEBaseScreen
    {
        bool mLoadingIsSlow;
        /// <summary>
        /// This is set in Draw and read in Update once this is the only screen left.
        /// </summary>
        bool mOtherScreensAreGone;
        /// <summary>
        /// Null entries are skipped when the screens are added.
        /// </summary>
        MEBaseScreen[] mScreensToLoad;

        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="loadingIsSlow">Is the load time considered slow to the user</param>
        /// <param name="screensToLoad">Which screen(s) to load afterwards</param>
        private LoadingScreen(bool loadingIsSlow, MEBaseScreen[] screensToLoad)
        {
            this.mLoadingIsSlow = loadingIsSlow;
            this.mScreensToLoad = screensToLoad;

            // Only the transition-on time is set, so the text fades in over half a second.
            TransitionOnTime = System.TimeSpan.FromSeconds(0.5);
        }

        /// <summary>
        /// Tells each screen to unload content
        /// and then creates a new screen and loads its content
        /// </summary>
        /// <param name="loadingIsSlow">Is the load time considered slow to the user</param>
        /// <param name="screensToLoad">Which screen(s) to load afterwards</param>
        public static void Load(bool loadingIsSlow, params MEBaseScreen[] screensToLoad)
        {
            // Every current screen is asked to exit. The new screens wait until all of them have
            // been removed.
            foreach (MEBaseScreen screen in MEScreenManager.GetScreens())
            {
                screen.ExitScreen();
            }

            // If no screens are passed, params gives an empty array, and the loading screen just
            // removes itself.
            LoadingScreen loadingScreen = new LoadingScreen(loadingIsSlow, screensToLoad);

            MEScreenManager.AddScreen(loadingScreen, new PlayerIndex());
        }

        #region Update and Draw
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // The switch happens on the update after a draw found only this screen. Old and new
            // screens therefore never share a frame.
            if (mOtherScreensAreGone)
            {
                // This screen is removed before the new screens are added.
                MEScreenManager.RemoveScreen(this);

                foreach (MEBaseScreen screen in mScreensToLoad)
                {
                    if (screen != null)
                    {
                        MEScreenManager.AddScreen(screen, new PlayerIndex());
                    }
                }

                // This keeps the time spent loading from reaching the next update as one long
                // frame.
                MEEngineManager.Game.ResetElapsedTime();
            }
        }

        /// <summary>
        /// Draws the loading screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // The check is made in Draw, so at least one frame with only the loading screen, and
            // its message, is drawn before loading.
            if (ScreenState == ScreenState.Active &&
                MEScreenManager.GetScreens().Length == 1)
            {
                mOtherScreensAreGone = true;
            }

            // When loading is not slow, nothing is drawn and the screen only waits.
            if (mLoadingIsSlow)
            {
                const string message = "This is the Loading Screen...";

                var viewport = MinimizeEngine.MinimizeEngine.DeviceManager.GraphicsDevice.Viewport;
                Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);
                Vector2 textSize = MEScreenManager.Font.MeasureString(message);
                // This centres the text. For example, an 800x600 viewport and 200x20 text give
                // (300, 290).
                Vector2 textPosition = (viewportSize - textSize) / 2;

                // The alpha follows the transition, so the text fades in.
                Color color = new Color(255, 255, 255, TransitionAlpha);

                // SaveState restores the device state at End, leaving other drawing unaffected.
                MEScreenManager.SpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.SaveState);
                MEScreenManager.SpriteBatch.DrawString(MEScreenManager.Font, message, textPosition, color);
                MEScreenManager.SpriteBatch.End();
            }
        }
        #endregion
    }
}
