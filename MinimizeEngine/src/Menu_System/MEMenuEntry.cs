#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using MinimizeEngine.Managers;
#endregion

namespace MinimizeEngine.Menu_System
{
    /// <summary>
    /// Helper class represents a single entry in a MenuScreen. By default this
    /// just draws the entry text string, but it can be customized to display menu
    /// entries in different ways. This also provides an event that will be raised
    /// when the menu entry is selected.
    /// </summary>
    public class MEMenuEntry
    {
        /// <summary>
        /// Gets the text of this menu entry.
        /// </summary>
        public string Text
        {
            get { return mText; }
            set { mText = value; }
        }

        Color mColor;
        string mText;
        float mSelectionFade;
        bool m_bIsAnimated = false;

        /// <summary>
        /// Event raised when the menu entry is selected.
        /// </summary>
        public event EventHandler<EventArgs> Selected;

        /// <summary>
        /// Gets the current height, in pixels, of this menu entry.
        /// </summary>
        public virtual int GetHeight(MEMenuScreen menuScreen)
        {
            return MEScreenManager.Font.LineSpacing;
        }

        /// <summary>
        /// Method for raising the Selected event.
        /// </summary>
        protected internal virtual void OnMenuEntrySelected()
        {
            if (Selected != null)
                Selected(this, EventArgs.Empty);
        }

        /// <summary>
        /// Constructs a new menu entry with the specified text.
        /// </summary>
        public MEMenuEntry(string menuText)
        {
            mText = menuText;
        }

        /// <summary>
        /// Updates the menu entry.
        /// </summary>
        public virtual void Update(GameTime gameTime, bool isSelected, MEMenuScreen menuScreen)
        {
            m_bIsAnimated = menuScreen.IsAnimated;
            // Times four makes the fade run from 0 to 1 in 0.25 seconds.
            float elapsedTimeInSeconds =
                (float)gameTime.ElapsedGameTime.TotalSeconds * 4;

            // Selection fade is kept within the range 0 to 1.
            if (isSelected)
                mSelectionFade = Math.Min(mSelectionFade + elapsedTimeInSeconds, 1);
            else
                mSelectionFade = Math.Max(mSelectionFade - elapsedTimeInSeconds, 0);
        }

        /// <summary>
        /// Draws the menu entry.
        /// </summary>
        public virtual void Draw(GameTime gameTime, MEMenuScreen menuScreen, Vector2 position, bool isSelected)
        {
            mColor = isSelected ? Color.Yellow : Color.White;
            SpriteBatch spriteBatch = MEScreenManager.SpriteBatch;
            SpriteFont font = MEScreenManager.Font;

            // Modify the alpha to fade text out during transitions.
            mColor = new Color(mColor.R, mColor.G, mColor.B, menuScreen.TransitionAlpha);
            // Half the line height is used as the origin, so the text is vertically centred on the
            // position only in the animated branch; the plain call uses the default origin.
            Vector2 origin = new Vector2(0, font.LineSpacing / 2);

            if (m_bIsAnimated)
            {
                double time = gameTime.TotalGameTime.TotalSeconds;
                // Sine plus one ranges from 0 to 2, so the scale ranges from 1 to 1.1 at full
                // selection fade and stays at 1 when not selected.
                float pulsate = (float)Math.Sin(time * 6) + 1;
                float scale = 1 + pulsate * 0.05f * mSelectionFade;

                // Draw text, centered on the middle of each line.
                spriteBatch.DrawString(font, mText, position, mColor, 0,
                                        origin, scale, SpriteEffects.None, 0);
            }
            else
            {
                // Draw text, centered on the middle of each line.
                spriteBatch.DrawString(font, mText, position, mColor);
            }
        }
    }
}
