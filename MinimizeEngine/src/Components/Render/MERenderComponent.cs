using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using MinimizeEngine;
using MinimizeEngine.Managers;
using MinimizeEngine.Entities;
using MinimizeEngine.Components;
using BraleVex;

namespace MinimizeEngine.Components.Render
{
    /// <summary>
    /// Primitive shapes that can be created
    /// </summary>
    public enum PrimitiveShape 
    { 
        Cube,
        Sphere
    };

    /// <summary>
    /// Component that allows an entity to be drawn into the world
    /// </summary>
    public class MERenderComponent : MEBaseComponent
    {
        #region Members

        private Model mModel;

        private Matrix mScaleMatrix;

        private Matrix mWorldTransformMatrix;

        #region Accessors

        public Model Model
        {
            get { return mModel; }
        }

        public Matrix WorldTransformMatrix
        {
            get { return mWorldTransformMatrix; }
        }

        #endregion
        #endregion

        #region Private Methods

        /// <summary>
        /// Loads the bounding sphere from the tag data of the model
        /// </summary>
        private void LoadBoundingSphereAndBox()
        {
            // The tag must be a string-keyed dictionary; a tag of another type makes the cast
            // throw InvalidCastException before the null check is reached.
            Dictionary<string, object> meshData = (Dictionary<string, object>)mModel.Tag;
            if (meshData == null)
                throw new InvalidOperationException("Tag Data of the Model has not been set properly." +
                    "Please make sure that all Models are built using the Custom Model Processor!");

            // Only the sphere is read from the tag; a missing "BoundingSphere" key throws
            // KeyNotFoundException.
            Parent.BoundingSphere = (BoundingSphere)meshData["BoundingSphere"];
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Constructor for render component
        /// </summary>
        /// <param name="parent">The entity it's attatched to</param>
        /// <param name="modelPath">The path to the model in the Content Manager i.e Content/Models/model</param>
        public MERenderComponent(MEBaseEntity parent, string modelPath)
            : base(parent)
        {
            // The bounding sphere is read right after loading, so the model's tag data must
            // already be present.
            mModel = MinimizeEngine.ContentManager.Load<Model>(modelPath);
            LoadBoundingSphereAndBox();

            MESceneGraphManager.AddComponent(this);
        }

        /// <summary>
        /// Constructor for render component that uses a primitive shape
        /// </summary>
        /// <param name="parent">The entity this component is attatched to</param>
        /// <param name="shape">Enumeration to determine which shape to draw</param>
        public MERenderComponent(MEBaseEntity parent, PrimitiveShape shape)
            : base(parent)
        {
            // Any other enum value leaves mModel null, and LoadBoundingSphereAndBox would then
            // throw NullReferenceException.
            switch (shape)
            {
                case PrimitiveShape.Cube:
                    {
                        mModel = MinimizeEngine.ContentManager.Load<Model>("Content/Models/Primitives/Cube");
                    }break;
                case PrimitiveShape.Sphere:
                    {
                        mModel = MinimizeEngine.ContentManager.Load<Model>("Content/Models/Primitives/Sphere");
                    } break;
            }

            LoadBoundingSphereAndBox();

            MESceneGraphManager.AddComponent(this);
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Initializes the component with it's default states
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            // Order is important here!!
            mScaleMatrix = Matrix.CreateScale(Parent.Scale);
            // XNA uses row vectors, so the product applies scale first, then rotation, then
            // translation; swapping the order would scale or rotate the offset.
            mWorldTransformMatrix =  mScaleMatrix * Parent.Rotation * Matrix.CreateTranslation(Parent.Position);
        }

        /// <summary>
        /// Updateds the conponent with the new relative values
        /// </summary>
        /// <param name="gameTime"></param>
        public override void Update(GameTime gameTime)
        {
            // The scale matrix is cached in Initialize, so scale changes after that are not picked
            // up, while rotation and position are read every frame.
            mWorldTransformMatrix = mScaleMatrix * Parent.Rotation * Matrix.CreateTranslation(Parent.Position);
            UpdateBoundingSphere();
            UpdateBoundingBox();
        }

        private void UpdateBoundingSphere()
        {
            BoundingSphere sphere = Parent.BoundingSphere;
            // Only the center follows the entity; the radius stays as loaded and does not follow
            // Parent.Scale.
            sphere.Center = Parent.Position;
            Parent.BoundingSphere = sphere;
        }

        private void UpdateBoundingBox()
        {
        }

        /// <summary>
        /// Draws the component
        /// </summary>
        public override void Draw()
        {
            if (mModel != null)
            {
                // Set every draw because other components such as the grid turn alpha blending and
                // testing on.
                MinimizeEngine.DeviceManager.GraphicsDevice.RenderState.DepthBufferEnable = true;
                MinimizeEngine.DeviceManager.GraphicsDevice.RenderState.AlphaBlendEnable = false;
                MinimizeEngine.DeviceManager.GraphicsDevice.RenderState.AlphaTestEnable = false;

                Matrix[] transforms = new Matrix[mModel.Bones.Count];
                // Copy the bone transformations to an array. These bones are containing the transformations
                // which position the individual vertexes of the model so that it's correct
                mModel.CopyAbsoluteBoneTransformsTo(transforms);

                // Look through meshidentifer in model
                foreach (ModelMesh mesh in mModel.Meshes)
                {
                    // Look through the effect collection in the mesh
                    foreach (BasicEffect effect in mesh.Effects)
                    {
                        effect.EnableDefaultLighting();
                        // Absolute transform of the bone multiplied with the world transform matrix is the world matrix
                        // World is required because every model has a different bone position (since they are united together
                        // on the bottom) so world is required for coupling

                        // Mesh.ParentBone.Index is the way that we can index them to get the transformed matrixes
                        effect.World = transforms[mesh.ParentBone.Index] * mWorldTransformMatrix;

                        // Get the view and projection matrixes from the camera manager
                        effect.View = MECameraManager.mActiveCamera.Parent.View;
                        effect.Projection = MECameraManager.mActiveCamera.Parent.Projection;

                    }

                    mesh.Draw();
                }

                if (Parent.DrawBoundingSphere)
                {
                    BoundingSphereRenderer.Render(Parent.BoundingSphere, MinimizeEngine.DeviceManager.GraphicsDevice,
                        MECameraManager.mActiveCamera.Parent.View, MECameraManager.mActiveCamera.Parent.Projection, Color.Magenta);
                }
            }
        }
        #endregion

    }
}
