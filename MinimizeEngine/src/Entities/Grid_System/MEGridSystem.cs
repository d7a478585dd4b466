using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using MinimizeEngine;
using MinimizeEngine.Entities;
using MinimizeEngine.Managers;
using MinimizeEngine.Components.Render;
using MinimizeEngine.Components.Render.Grid_System;

namespace MinimizeEngine.Entities.Grid_System
{
    // Grid System, centred around the (0, 0) axis, not the grid selection (0, 0)
    public class MEGridSystem : MEBaseEntity
    {
        // Vars
        int mRows, mColumns;
        float mGSWidth, mGSHeight, mPadding;
        String mTextureName;

        // Accessors and mutators
        public int Rows
        {
            set { mRows = value; }
            get { return mRows; }
        }
        public int Columns
        {
            set { mColumns = value; }
            get { return mColumns; }
        }

        /// <summary>
        /// All rows × cols sections are built inside the constructor. The texture is registered
        /// under name + "_Texture". If that key already exists, the earlier texture is kept and
        /// texturePath is ignored.
        /// </summary>
        public MEGridSystem(String name, // Entity name
                            Vector3 position, Matrix rotation,
                            int rows, int cols, // Rows and Columns
                            float padding, float gridSectionWidth, float gridSectionHeight, // Grids
                            string texturePath) // Texture path
            : base(name, position, rotation)
        {
            mRows = rows;
            mColumns = cols;

            mGSWidth = gridSectionWidth;
            mGSHeight = gridSectionHeight;
            mPadding = padding;

            // When Grid System is initialised, then adding the texture asset also
            METextureManager.AddTexture2D(name + "_Texture", texturePath);
            // Grid System Name + Grid Texture + its the texture2D

            mTextureName = name + "_Texture"; // Addes name in data type for later use

            InitializeGridSections();
        }

        private void InitializeGridSections()
        {
            // Section (r, c) ends up at Position + (c × (width + padding), 0, r × (height +
            // padding)). For example, width 2, padding 0.5 and column 3 give X = 7.5.
            float height = 0.0f; // Starting positions for each grid section
            float width = 0.0f;
            float paddingHeight = 0.0f; // Optional spacing between each section
            float paddingWidth = 0.0f;

            MEGridSection section = null; // Collects entities temporarily
            MEGridSectionRenderComponent sectionRenderComponent = null; // Collects components temporarily
            // One effect is shared by every section, so changing it changes all of them. If the
            // texture is not found, the effect gets a null texture.
            BasicEffect sectionEffect = new BasicEffect(
                MinimizeEngine.DeviceManager.GraphicsDevice, null);
            sectionEffect.TextureEnabled = true;
            sectionEffect.Texture = METextureManager.GetTexture2D(mTextureName); // Load Texture

            // Zero or negative rows or columns produce no sections.
            for (int rows = 0; rows < mRows; height += mGSHeight, paddingHeight += mPadding, rows++)
            {
                for (int cols = 0; cols < mColumns; width += mGSWidth, paddingWidth += mPadding, cols++)
                {
                    Vector3 sectionPosition = Position +
                        new Vector3(width + paddingWidth, 0.0f, height + paddingHeight); //position of each grid

                    // Each section's Vector2 holds the row in X and the column in Y.
                    section = new MEGridSection(this.Name + "_" + rows + "_" + cols, // Name of each grid
                        sectionPosition, // Positon of each grid
                        new Vector2(rows, cols), // Coordinates for each grid
                        mGSWidth, mGSHeight, // Width and Height for each section
                        this.Rotation); // Rotation of each grid
                    // New Grid
                    sectionRenderComponent = new MEGridSectionRenderComponent(section, mTextureName, Vector3.Backward, Vector3.Up);
                    // Shared effect for each section
                    sectionRenderComponent.BasicEffect = sectionEffect;
                    // Add grid section as child entity
                    this.AddChildEntity(section);
                    // Add component (render) the grid section
                    this.AddComponent(sectionRenderComponent);
                }
                // When moving up in grid, each grid iterations must be set to origin
                width = 0.0f;
                paddingWidth = 0.0f;
            }
        }
    }
}
