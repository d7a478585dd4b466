using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using MinimizeEngine.Screens;
using MinimizeEngine.Managers;

namespace MinimizeEngineDemo.Screens
{
    /// <summary>
    /// Waits until every earlier screen has drawn its last frame off, then swaps itself for the
    /// screens to load.
    /// </summary>
    public class LoadingScreen : MEBaseScreen
    {
        #region Fields

        /// <summary>
        /// mOtherScreensAreGone is set in Draw and read in Update, so the swap happens one frame
        /// after the screen is seen alone.
        /// </summary>
        bool mLoadingIsSlow, mOtherScreensAreGone;

        MEBaseScreen[] mScreensToLoad;

        #endregion

        #region Initialization


        /// <summary>
        /// The constructor is private: loading screens should
        /// be activated via the static Load method instead.
        /// </summary>
        LoadingScreen(bool loadingIsSlow,
                                     MEBaseScreen[] screensToLoad)
        {
            mLoadingIsSlow = loadingIsSlow;
            // The array may hold nulls; Update skips them when adding.
            mScreensToLoad = screensToLoad;
            TransitionOnTime = System.TimeSpan.FromSeconds(0.5);
        }


        /// <summary>
        /// Activates the loading screen.
        /// </summary>
        public static void Load(bool loadingIsSlow,
                                           params MEBaseScreen[] screensToLoad)
        {
            // Tell all the current screens to transition off.
            foreach (MEBaseScreen screen in MEScreenManager.GetScreens())
                screen.ExitScreen();

            // Create and activate the loading screen.
            LoadingScreen loadingScreen = new LoadingScreen(loadingIsSlow, screensToLoad);

            // The loading screen is added after the old screens are told to exit, so it sits on
            // top while they transition off.
            MEScreenManager.AddScreen(loadingScreen, PlayerIndex.One);
        }


        #endregion

        #region Update and Draw


        /// <summary>
        /// Updates the loading screen.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                              bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // Removing this screen before adding the new ones keeps it out of the list they join.
            if (mOtherScreensAreGone)
            {
                MEScreenManager.RemoveScreen(this);

                foreach (MEBaseScreen screen in mScreensToLoad)
                {
                    if (screen != null)
                    {
                        MEScreenManager.AddScreen(screen, PlayerIndex.One);
                    }
                }

                // Once the load has finished, we use ResetElapsedTime to tell
                // the  game timing mechanism that we have just finished a very
                // long frame, and that it should not try to catch up.
                MEEngineManager.Game.ResetElapsedTime();

            }
        }


        /// <summary>
        /// Draws the loading screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {

            // If we are the only active screen, that means all the previous screens
            // must have finished transitioning off. We check for this in the Draw
            // method, rather than in Update, because it isn't enough just for the screens
            // to be gone: in order for the transition to look good we must have actually
            // drawn a frame without them before we perform the load.
            if ((ScreenState == ScreenState.Active) &&
                (MEScreenManager.GetScreens().Length == 1))
            {
                // Requires Active state as well as being alone, so nothing loads while this screen
                // is still fading in.
                mOtherScreensAreGone = true;
            }

            // The gameplay screen takes a while to load, so we display a loading
            // message while that is going on, but the menus load very quickly, and
            // it would look silly if we flashed this up for just a fraction of a
            // second while returning from the game to the menus. This parameter
            // tells us how long the loading is going to take, so we know whether
            // to bother drawing the message.
            if (mLoadingIsSlow)
            {
                Viewport viewport = MinimizeEngine.MinimizeEngine.DeviceManager.GraphicsDevice.Viewport;
                Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);
                Vector2 textSize = MEScreenManager.Font.MeasureString("Loading...");
                // Centres the text, e.g. an 800x600 viewport and 100x20 text gives (350, 290).
                Vector2 textPosition = (viewportSize - textSize) / 2;

                // Alpha follows the screen's transition, so the text fades in over the 0.5 second
                // TransitionOnTime.
                Color color = new Color(255, 255, 255, TransitionAlpha);

                // Draw the text.
                MEScreenManager.SpriteBatch.Begin(SpriteBlendMode.AlphaBlend,
                                            SpriteSortMode.Immediate, SaveStateMode.SaveState);

                MEScreenManager.SpriteBatch.DrawString(MEScreenManager.Font, "Loading...", textPosition, color);


                MEScreenManager.SpriteBatch.End();
            }
        }


        #endregion
    }
}
