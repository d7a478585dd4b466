using MinimizeEngine.Entities;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace MinimizeEngine.Entities.Grid_System
{
    /// <summary>
    /// Class describing a single entity in a grid structure to organize the area based on position
    /// </summary>
    public class MEGridSection : MEBaseEntity
    {
        #region Private Members

        // Local Position within the grid by vector
        private Vector2 mLocalGridPosition;

        // Width and Height of the section
        private float mWidth;
        /// <summary>
        /// Both are set only by the constructor. Only LocalGridPosition can change later.
        /// </summary>
        private float mHeight;

        #endregion
        #region Getters 'n' Setters


        /// <summary>
        /// Grid-space coordinates, kept apart from the world position passed to the base entity.
        /// </summary>
        public Vector2 LocalGridPosition
        {
            // Retrieve the section's position in grid space
            get { return mLocalGridPosition; }
            set { mLocalGridPosition = value; }
        }

        public float Width
        {
            // How wide the section is
            get { return mWidth; }
        }

        public float Height
        {
            get { return mHeight; }
        }
        #endregion


        //Constructor for the grid section
        public MEGridSection(string name,Vector3 worldPos, Vector2 localPos, float width, float height, Matrix rotation):base(name, worldPos, rotation)
        {
            // The base constructor runs first, so the section is registered with the scene graph
            // before these fields are assigned.
            mLocalGridPosition = localPos;
            mWidth = width;
            mHeight = height;
        }
    }
}
