/*
 * A tinted rectangle: position, size and texture are fixed at construction, and DrawElement
 * stretches the texture over that rectangle with the current colour. It must be called between the
 * caller's SpriteBatch Begin and End.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BraleVex
{
    /// <summary>
    /// A tinted rectangle, drawn from one texture; the console's background.
    /// </summary>
    public class RectangleSprite
    {
        private Vector2 m_vPosition;
        private Vector2 m_vSize;
        private Texture2D m_tTexture;
        private Color m_cColour = Color.White;

        public Color Colour
        {
            get { return m_cColour; }
            set { m_cColour = value; }
        }
        public Vector2 Size
        {
            get { return m_vSize; }
            set { m_vSize = value; }
        }

        public RectangleSprite(int x, int y, int width, int height, Texture2D texture)
        {
            m_vPosition = new Vector2(x, y);
            m_vSize = new Vector2(width, height);
            m_tTexture = texture;
        }

        public void DrawElement(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // Position and size are cut to whole pixels, e.g. a width of 10.7 draws as 10.
            spriteBatch.Draw(m_tTexture, new Rectangle((int)m_vPosition.X, (int)m_vPosition.Y, (int)m_vSize.X, (int)m_vSize.Y), m_cColour);
        }
    }
}
