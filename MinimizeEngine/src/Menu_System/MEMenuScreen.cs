using System;
using System.Collections.Generic;
using System.Linq;

using MinimizeEngine.Screens;
using MinimizeEngine.Managers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MinimizeEngine.Menu_System
{
    /// <summary>
    /// Base class that provides the skeleton for any customizable menu
    /// User can get the list of menu entries and edit it with the MenuEntries property
    /// Override these functions in your own custom menu
    /// - OnEntrySelected
    /// - OnMenuScreenCanceled
    /// </summary>
    public abstract class MEMenuScreen : MEBaseScreen
    {
        #region Private members
        /// <summary>
        /// List order is both the display order and the index space for mSelectedEntry.
        /// </summary>
        private List<MEMenuEntry> mMenuEntries = new List<MEMenuEntry>();
        /// <summary>
        /// Only HandleInput wraps this index. Entries added or removed through MenuEntries do not
        /// adjust it.
        /// </summary>
        private int mSelectedEntry = 0;
        private string mMenuTitleText;
        private bool m_bIsAnimated;

        #endregion
        #region Public Members
        /// <summary>
        /// Returns the live list, so changes show up on the next Update and Draw.
        /// </summary>
        public IList<MEMenuEntry> MenuEntries
        {
            get { return mMenuEntries; }
        }

        public bool IsAnimated
        {
            get { return m_bIsAnimated; }
            set { m_bIsAnimated = value; }
        }

        #endregion
        #region Constructor
        /// <summary>
        /// Constructor for the base class that takes in the Menu Title and whether the menu is animated
        /// </summary>
        /// <param name="menuTitle">Title for the top of the menu screen</param>
        /// <param name="isAnimated">Whether the menu is animated</param>
        public MEMenuScreen(string menuTitle, bool isAnimated)
        {
            mMenuTitleText = menuTitle;
            m_bIsAnimated = isAnimated;

            // Half a second to slide in and half a second to slide out.
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }
        #endregion
        #region Input Handling
        /// <summary>
        /// Overriden function that adds in the ability to handle menu screen input and toggle options with the appropriate events
        /// </summary>
        /// <param name="inputManager"></param>
        public override void HandleInput(MEInputManager inputManager)
        {
            //Menu Option up input
            if (inputManager.IsMenuOptionUp())
            {
                mSelectedEntry--;

                // Moving up from the first entry wraps to the last.
                if (mSelectedEntry < 0)
                {
                    mSelectedEntry = mMenuEntries.Count - 1;
                }
            }

            //Menu Option Down input
            if (inputManager.IsMenuOptionDown())
            {
                mSelectedEntry++;

                if (mSelectedEntry >= mMenuEntries.Count)
                {
                    //wrap back around to beginning of list
                    mSelectedEntry = 0;
                }
            }

            //Menu option selected input
            if (inputManager.IsMenuOptionSelected())
            {
                // Select is checked before cancel, so if both are pressed in the same frame only
                // the selection runs. An index left past the end by removed entries selects nothing.
                if (mSelectedEntry < mMenuEntries.Count)
                    OnEntrySelected(mSelectedEntry);
            }

            //Menu option cancel input
            else if (inputManager.IsMenuOptionCancel())
            {
                OnMenuScreenCanceled();
            }
        }
        #endregion

        #region Handle Menu Selection Events

        /// <summary>
        /// The base behaviour forwards to the entry itself. Override to react by index instead.
        /// </summary>
        protected virtual void OnEntrySelected(int selectedMenuEntry)
        {
            //notifies the selected menu entry
            mMenuEntries[selectedMenuEntry].OnMenuEntrySelected();
        }

        /// <summary>
        /// Event handler when the user wants to cancel the screen
        /// </summary>
        protected virtual void OnMenuScreenCanceled()
        {
            ExitScreen();
        }

        /// <summary>
        /// Event handler overload for when the user wants to quit the screen
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="eventArgs"></param>
        protected virtual void OnMenuScreenCanceled(object sender, EventArgs eventArgs)
        {
            OnMenuScreenCanceled();
        }
        #endregion

        #region Update and Draw

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            for (int i = 0; i < mMenuEntries.Count; i++)
            {
                // Entries are highlighted only while the screen is active, so a menu that is
                // fading out or unfocused shows no selection.
                bool isSelected = IsActive && (i == mSelectedEntry);
                mMenuEntries[i].Update(gameTime, isSelected, this);
            }
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = MEScreenManager.SpriteBatch;
            SpriteFont font = MEScreenManager.Font; 

            Vector2 position = new Vector2(100, 150);

            // Squaring eases the slide. Position 0.5 gives 0.25, which is 64 px left while fading
            // in or 128 px right while fading out.
            float transitionOffset = (float)Math.Pow(TransitionPosition, 2);

            // Slides in from the left and out to the right.
            if (ScreenState == ScreenState.TransitionOn)
                position.X -= transitionOffset * 256;
            else
                position.X += transitionOffset * 512;

            spriteBatch.Begin();

            // Draw each menu entry with highlighting if it is selected
            for (int i = 0; i < mMenuEntries.Count; i++)
            {
                MEMenuEntry menuEntry = mMenuEntries[i];

                // If the screen is active and i is the selected entry, it is highlighted
                bool isSelected = IsActive && (i == mSelectedEntry);
                menuEntry.Draw(gameTime, this, position, isSelected);

                // Entries stack downward from (100, 150), each by its own height.
                position.Y += menuEntry.GetHeight(this);
            }

            // Position, origin, colour and scale of the title
            Vector2 titlePosition = new Vector2(MinimizeEngine.DeviceManager.GraphicsDevice.Viewport.Width/ 2, 80);
            // Half the measured text size as origin centres the title on the middle of the
            // viewport, scaled by 1.25.
            Vector2 titleOrigin = font.MeasureString(mMenuTitleText) / 2;
            Color titleColor = Color.White;
            float titleScale = 1.25f;

            // Do the title screen movement
            titlePosition.Y -= transitionOffset * 100;

            // Draw the title
            spriteBatch.DrawString(font, mMenuTitleText, titlePosition, titleColor, 0, titleOrigin, titleScale, SpriteEffects.None, 0);

            spriteBatch.End();

        }
        #endregion
    }
}
