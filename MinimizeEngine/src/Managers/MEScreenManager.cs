using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using MinimizeEngine.Screens;
using BraleVex;
using System.Diagnostics;

namespace MinimizeEngine.Managers
{
    /// <summary>
    /// Screens are kept in static lists, so every instance shares them. The last screen in mScreens
    /// is the topmost. Update walks from the top down, and Draw paints from the bottom up.
    /// </summary>
    public class MEScreenManager : DrawableGameComponent
    {
        // List of Screens
        private static List<MEBaseScreen> mScreens = new List<MEBaseScreen>();
        // Screens to be updated this frame
        private static List<MEBaseScreen> mScreensToBeUpdated = new List<MEBaseScreen>();
        // SpriteBatch, Font and blank Texture used for drawing
        private static SpriteBatch mSpriteBatch;
        private static SpriteFont mSpriteFont;
        private static Texture2D mBlankTexture;

        /// <summary>
        /// AddScreen loads content only after this is set. Screens added earlier are loaded by this
        /// component's own LoadContent instead.
        /// </summary>
        private static bool m_bIsInitialised; // defensive coding
        // Trace Enabled?
        private static bool m_bTraceEnabled = false;

        #region Properties and Accessor Methods
        // Spritebatch and font accessors
        public static SpriteBatch SpriteBatch
        {
            get { return mSpriteBatch; }
        }
        public static SpriteFont Font
        {
            get { return mSpriteFont; }
        }
        // Tracing enabled accessors
        public static bool TraceEnabled
        {
            get { return m_bTraceEnabled; }
            set { m_bTraceEnabled = value; }
        }
        #endregion

        #region Standard Game Loop
        public MEScreenManager(Game game)
            : base(game)
        {
            // enable updating
            this.Enabled = true;
        }

        public override void Initialize()
        {
            // This base.Initialize is before the bIsInitialized so the non existant screens aren't loaded
            base.Initialize();
            // Set Initialized
            m_bIsInitialised = true;
        }

        protected override void LoadContent()
        {
            // Add SpriteBatch and Font
            mSpriteBatch = new SpriteBatch(MinimizeEngine.DeviceManager.GraphicsDevice);
            mSpriteFont = MinimizeEngine.ContentManager.Load<SpriteFont>("Content/Fonts/MenuFont");
            mBlankTexture = MinimizeEngine.ContentManager.Load<Texture2D>("Content/Textures/blank");

            // Load Content for all screens
            foreach (MEBaseScreen screen in mScreens)
            {
                screen.LoadContent();
            }
        }

        protected override void UnloadContent()
        {
            // Unload all screens
            foreach (MEBaseScreen screen in mScreens)
            {
                screen.UnloadContent();
            }
        }

        /// <summary>
        /// Screens are copied into a separate list first. A screen's Update or HandleInput can then
        /// add or remove screens without changing the list being walked.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            // Read input from mouse and keyboard
            MinimizeEngine.Input.Update();
            // Clear screen List
            mScreensToBeUpdated.Clear();
            // Convert screens into a list for updating
            foreach (MEBaseScreen screen in mScreens)
            {
                mScreensToBeUpdated.Add(screen);
            }
            // is window active?
            bool otherScreenHasFocus = !this.Game.IsActive;
            // This starts false each frame. Once an active screen that is not a popup has been
            // updated, every screen below it sees true.
            bool coveredByOtherScreen = false;

            // Update all screens
            while (mScreensToBeUpdated.Count > 0)
            {
                // Last screen is the screen to be updated/processed this frame
                MEBaseScreen screen = mScreensToBeUpdated[mScreensToBeUpdated.Count - 1];
                // Remove the last screen from the list of screens to be updated/processed this frame
                mScreensToBeUpdated.RemoveAt(mScreensToBeUpdated.Count - 1);
                // Update screen
                screen.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
                // is screen active (showing) or transitioning into the screen (it's active when underneath)
                if (screen.ScreenState == ScreenState.TransitionOn || screen.ScreenState == ScreenState.Active)
                {
                    // if window is active and screen isn't covered, input is allowed to be processed
                    if (!otherScreenHasFocus)
                    {
                        // check for input in the screen and set otherScreenHasFocus to true to since input has been processed
                        screen.HandleInput(MinimizeEngine.Input);
                        // Only the topmost active screen receives input in a frame, and never
                        // while the game window is inactive.
                        otherScreenHasFocus = true;
                    }
                    // if screen is not a popup anyone active screen could be, set covered by other screen to true
                    // since screens beneath it will not be updated
                    if (!screen.IsPopup)
                    {
                        coveredByOtherScreen = true;
                    }
                }
            }
            // Write the names of the screens in use to the trace output
            if (m_bTraceEnabled)
            {
                TraceScreens();
            }
        }

        /// <summary>
        /// Screens are drawn in list order, so later screens paint over earlier ones.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Draw all screens
            foreach (MEBaseScreen screen in mScreens)
            {
                // if screen is hidden, do not draw it
                if(screen.ScreenState == ScreenState.Hidden)
                    continue; // skip to the next screen
                screen.Draw(gameTime);
            }
        }
        #endregion

        public static void AddScreen(MEBaseScreen baseScreen, PlayerIndex? controllingPlayer)
        {
            // pass in controlling player to MEBaseScreen
            baseScreen.ControllingPlayer = controllingPlayer;
            // Add screen to List 
            mScreens.Add(baseScreen);
            // If screen manager is initialized then LoadContent
            // if not then it will be added to List and will be loaded when screenmanager component is
            if (m_bIsInitialised)
            {
                baseScreen.LoadContent();
            }
        }

        /// <summary>
        /// Before Initialize has run, this call does nothing and the screen stays in mScreens.
        /// </summary>
        public static void RemoveScreen(MEBaseScreen baseScreen)
        {
            // if the screen manager is initialized, then unload screen and remove from List
            // of does not exist or can't be removed, then it won't be loaded in first place so won't need removing
            if (m_bIsInitialised)
            {
                baseScreen.UnloadContent();
                mScreens.Remove(baseScreen);
                // This keeps a screen removed during another screen's Update from also being
                // updated later in the same frame.
                mScreensToBeUpdated.Remove(baseScreen);
            }
        }

        public static MEBaseScreen[] GetScreens()
        {
            // This returns a copy, so callers can add or remove screens while walking the result.
            return mScreens.ToArray();
        }

        /// <summary>
        /// Alpha is cast to byte, so values outside 0-255 wrap: 256 becomes 0 and 300 becomes 44.
        /// Call this only after LoadContent, because the batch and blank texture are null before
        /// it.
        /// </summary>
        public static void FadeBackBufferToColour(Color color, int alpha)
        {
            Viewport viewport = MinimizeEngine.DeviceManager.GraphicsDevice.Viewport;

            mSpriteBatch.Begin();

            // The one-pixel blank texture is stretched over the whole viewport and tinted with the
            // given colour and alpha.
            mSpriteBatch.Draw(mBlankTexture,
                new Rectangle(0, 0, viewport.Width, viewport.Height),
                new Color(color, (byte)alpha));

            mSpriteBatch.End();
        }
        #region Utility Methods
        public static void DrawMessage(string message, Vector2 position, Color color)
        {
            // start and end are required because Draw() calls Begin() itself.
            SpriteBatch.Begin();

            SpriteBatch.DrawString(mSpriteFont, message, position, color);

            SpriteBatch.End();
        }
        #endregion

        #region Trace Screens
        private void TraceScreens()
        {
            List<string> screenNames = new List<string>();

            foreach (MEBaseScreen screen in mScreens)
                screenNames.Add(screen.GetType().Name);
            
            // Type names are written on one line per frame, in draw order with the bottom screen
            // first.
            Trace.WriteLine(string.Join(", ", screenNames.ToArray()));
        }
        #endregion
    }
}
