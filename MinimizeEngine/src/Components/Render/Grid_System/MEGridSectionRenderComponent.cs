using System;
using System.Linq;
using Microsoft.Xna.Framework;
using MinimizeEngine.Entities;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using MinimizeEngine.Entities.Grid_System;
using MinimizeEngine.Managers;

namespace MinimizeEngine.Components.Render.Grid_System
{
    /// <summary>
    /// Component that allows a gridsection to be rendered into the world
    /// </summary>
    public class MEGridSectionRenderComponent : MEBaseComponent
    {
        #region Members

        /// <summary>
        /// Vertices (points) that make up the grid
        /// </summary>
        private VertexPositionNormalTexture[] mVertices;

        /// <summary>
        /// Indices (indexes of the vertices) that make up the grid. Essentially talk the rendering 
        /// program what vertices go together to make triangles
        /// </summary>
        private int[] mIndices;

        /// <summary>
        /// Origin of the grid (0,0)
        /// </summary>
        private Vector3 mOrigin;

        /// <summary>
        /// Upper left corner coordinate of the grid
        /// </summary>
        private Vector3 mUpperLeft;

        /// <summary>
        /// Upper right corner coordinate of the grid
        /// </summary>
        private Vector3 mUpperRight;

        /// <summary>
        /// Lower left corner coordinate of the grid
        /// </summary>
        private Vector3 mLowerLeft;

        /// <summary>
        /// Lower right corner coordinate of the grid
        /// </summary>
        private Vector3 mLowerRight;

        /// <summary>
        /// Normal vector of the grid
        /// </summary>
        private Vector3 mNormal;

        /// <summary>
        /// Up vector of the grid
        /// </summary>
        private Vector3 mUp;

        /// <summary>
        /// Effect that's applied to the grid section
        /// </summary>
        private static BasicEffect mBasicEffect;

        /// <summary>
        /// Vertex declaration (data about the vertices)
        /// </summary>
        private VertexDeclaration mVertexDeclaration;

        /// <summary>
        /// World transform matrix of the grid section
        /// </summary>
        private Matrix mWorldTransformMatrix;

        /// <summary>
        /// Name of the texture that is applied to the grid
        /// </summary>
        private string mTextureName;

        /// <summary>
        /// Width and height of the entity as they are needed very often
        /// </summary>
        private float mWidth, mHeight;

        #region Accessors

        /// <summary>
        /// Basic effect accessor
        /// </summary>
        public BasicEffect BasicEffect
        {
            get { return mBasicEffect; }
            set { mBasicEffect = value; }
        }

        /// <summary>
        /// World tranform matrix accessor
        /// </summary>
        public Matrix WorldTransformMatrix
        {
            get { return mWorldTransformMatrix; }
        }

        /// <summary>
        /// Vertices accessor
        /// </summary>
        public VertexPositionNormalTexture[] Vertices
        {
            get { return mVertices; }
        }

        /// <summary>
        /// Indices accessor
        /// </summary>
        public Int32[] Indices
        {
            get { return mIndices; }
        }
        #endregion

        #endregion

        #region Private Methods
        /// <summary>
        /// Creates the bounding box of the grid (the collision detection calculations)
        /// </summary>
        private void CreateBoundingBox()
        {
            // The box is centered on the entity, spans Width on X and Height on Z, and is 2 units
            // thick; e.g. position (0,0,0) with 10 by 4 gives min (-5,-1,-2) and max (5,1,2).
            Vector3 max = new Vector3(Parent.Position.X + mWidth / 2.0f, Parent.Position.Y + 1.0f, Parent.Position.Z + mHeight / 2.0f);
            Vector3 min = new Vector3(Parent.Position.X - mWidth / 2.0f, Parent.Position.Y - 1.0f, Parent.Position.Z - mHeight / 2.0f);

            Parent.BoundingBox = new BoundingBox(min, max);
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Render component for the grid section (renders the grid section to the display device)
        /// </summary>
        /// <param name="parent">Parent of the component (i.e the entity this component is part of)</param>
        /// <param name="textureName">Path to the texture that should used to texture the grid</param>
        /// <param name="normal">Normal vector of the plane in which the grid is created</param>
        public MEGridSectionRenderComponent(MEGridSection parent, string textureName, Vector3 normal, Vector3 up)
            : base(parent)
        {
            // Created once per section and assigned to the device in Draw, because XNA 3.1 needs a
            // vertex declaration set before user primitives are drawn.
            mVertexDeclaration = new VertexDeclaration(MinimizeEngine.DeviceManager.GraphicsDevice, VertexPositionNormalTexture.VertexElements);

            mTextureName = textureName;

            mWidth = parent.Width;
            mHeight = parent.Height;

            mVertices = new VertexPositionNormalTexture[4];
            mIndices = new int[6];
            mOrigin = Parent.Position;
            mNormal = normal;
            mUp = up;

            // Upper left corner is minus the half-width of x and minus the half-height of y since it's a horizontal plane (using x and z)
            mUpperLeft = new Vector3(-parent.Width / 2.0f, 0.0f, -parent.Height / 2.0f);
            // Upper right corner is the half-width of x and minus the half-height of y since it's a horizontal plane (using x and z)
            mUpperRight = new Vector3(+parent.Width / 2.0f, 0.0f, -parent.Height / 2.0f);
            // Lower left corner is minus the half-width of x and the half-height of y since it's a horizontal plane (using x and z)
            mLowerLeft = new Vector3(-parent.Width / 2.0f, 0.0f, +parent.Height / 2.0f);
            // Lower right corner is the half-width of x and half-height of y since it's a horizontal plane (using x and z)
            mLowerRight = new Vector3(+parent.Width / 2.0f, 0.0f, +parent.Height / 2.0f);

            // Registered before the vertices and bounding box are built, so nothing may update or
            // draw it in between.
            MESceneGraphManager.AddComponent(this);

            // Corners are local offsets around zero; the position is applied by the world matrix,
            // not baked into the vertices.
            InitializeVertices();
            CreateBoundingBox();
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Initializes the vertices of the grid so it can be rendered
        /// </summary>
        private void InitializeVertices()
        {
            Vector2 leftTop = new Vector2(0.0f, 0.0f);
            Vector2 rightTop = new Vector2(1.0f, 0.0f);
            Vector2 leftBottom = new Vector2(0.0f, 1.0f);
            Vector2 rightBottom = new Vector2(1.0f, 1.0f);

            // Loop through the vertex collection and give each vertice a normal
            for (int i = 0; i < mVertices.Length; i++)
            {
                mVertices[i].Normal = mNormal;
            }

            // Texture V grows downward, so the lower corners take V = 1 and the upper corners V =
            // 0, mapping the whole texture once across the quad.
            mVertices[0].Position = mLowerLeft;
            mVertices[0].TextureCoordinate = leftBottom;

            mVertices[1].Position = mUpperLeft;
            mVertices[1].TextureCoordinate = leftTop;

            mVertices[2].Position = mLowerRight;
            mVertices[2].TextureCoordinate = rightBottom;

            mVertices[3].Position = mUpperRight;
            mVertices[3].TextureCoordinate = rightTop;

            // Two triangles (0,1,2) and (2,1,3) share the edge 1-2; changing the order flips
            // winding and, with back-face culling, can hide a triangle.
            mIndices[0] = 0;
            mIndices[1] = 1;
            mIndices[2] = 2;
            mIndices[3] = 2;
            mIndices[4] = 1;
            mIndices[5] = 3;
        }

        /// <summary>
        /// Updates the world transform matrix when the position changes
        /// </summary>
        /// <param name="gameTime"></param>
        public override void Update(GameTime gameTime)
        {
            // Rebuilt every frame, so scale, rotation and position changes all apply to the next
            // draw.
            mWorldTransformMatrix = Matrix.CreateScale(Parent.Scale) * Parent.Rotation * Matrix.CreateTranslation(Parent.Position);
            CreateBoundingBox();
        }

        /// <summary>
        /// Draws the grid
        /// </summary>
        public override void Draw()
        {
            MinimizeEngine.DeviceManager.GraphicsDevice.VertexDeclaration = mVertexDeclaration;
            MinimizeEngine.DeviceManager.GraphicsDevice.RenderState.DepthBufferEnable = true;
            MinimizeEngine.DeviceManager.GraphicsDevice.RenderState.AlphaBlendEnable = true;
            MinimizeEngine.DeviceManager.GraphicsDevice.RenderState.AlphaTestEnable = true;

            // Get the world, view and projection matrixes from the screen
            mBasicEffect.World = mWorldTransformMatrix;
            mBasicEffect.View = MECameraManager.mActiveCamera.Parent.View;
            mBasicEffect.Projection = MECameraManager.mActiveCamera.Parent.Projection;

            mBasicEffect.Begin();
            foreach (EffectPass pass in mBasicEffect.CurrentTechnique.Passes)
            {
                pass.Begin();
                // Draws 4 vertices as 2 triangles from the 6 indices; these counts must change
                // together with the arrays.
                MinimizeEngine.DeviceManager.GraphicsDevice.DrawUserIndexedPrimitives<VertexPositionNormalTexture>(PrimitiveType.TriangleList, mVertices, 0, 4, mIndices, 0, 2);
                pass.End();
            }
            mBasicEffect.End();

            if (Parent.DrawBoundingBox)
            {
                BoundingBoxRenderer.Render(Parent.BoundingBox, MinimizeEngine.DeviceManager.GraphicsDevice, MECameraManager.mActiveCamera.Parent.View,
                        MECameraManager.mActiveCamera.Parent.Projection, Color.Magenta);
            }
        }
        #endregion
    }
}
