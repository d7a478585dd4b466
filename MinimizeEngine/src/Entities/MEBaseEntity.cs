using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using MinimizeEngine.Managers;
using MinimizeEngine.Components;

namespace MinimizeEngine.Entities
{
    /// <summary>
    /// A scene node with position, rotation matrix, scale, components and children. Every fully
    /// constructed entity registers itself with MESceneGraphManager.
    /// </summary>
    public class MEBaseEntity
    {
        #region Private Members

        // Matrices for the projection and view, to be overridden by the camera component
        private Matrix mProjectionMatrix = Matrix.Identity;
        private Matrix mViewMatrix = Matrix.Identity;

        // Bounding frustum for culling
        private BoundingFrustum mBoundingFrustum;

        // Vectors and Matrix for position, rotation and size
        private Vector3 mPosition = Vector3.Zero;
        private Matrix mRotation = Matrix.Identity;
        private Vector3 mScale = Vector3.One;

        // List for attaching components, can be inspected for debugging purposes
        private List<MEBaseComponent> mComponentList = new List<MEBaseComponent>();

        // Children and parent to implement a hierarchical scene graph
        private List<MEBaseEntity> mChildren = new List<MEBaseEntity>();
        private MEBaseEntity mParent;
        private bool mDrawBoundingSphere = false;
        private bool mDrawBoundingBox = false;

        // Bounding Sphere 
        private BoundingSphere mBoundingSphere;
        // Bounding Box
        private BoundingBox mBoundingBox;

        // Name, unique name and ID of the entity
        private string mName;
        private string mUniqueName;
        /// <summary>
        /// Stays -1 unless a constructor assigns an ID from mTotalIDs.
        /// </summary>
        private long mID = -1;

        private bool mIsRootEntity = false;

        // Counter used to hand out entity IDs
        private static long mTotalIDs = 0;
        #endregion

        #region Getters 'n' Setters

        public Matrix Projection
        {
            get { return mProjectionMatrix; }
            set { mProjectionMatrix = value; }

        }

        public Matrix View
        {
            get { return mViewMatrix; }
            set { mViewMatrix = value; }
        }

        /// <summary>
        /// Null until something assigns it.
        /// </summary>
        public BoundingFrustum BoundingFrustum
        {
            get { return mBoundingFrustum; }
            set { mBoundingFrustum = value; }
        }

        /// <summary>
        /// Builds an orientation facing the given target
        /// </summary>
        /// <param name="target"></param>
        public void LookAt(Vector3 target)
        {
            //The forward vector is the difference between the target and current positions
            Vector3 forward = target - mPosition;
            // If target equals the current position the vector is zero and normalizing it yields
            // NaN components.
            forward.Normalize();

            Matrix mat = Matrix.Identity;
            mat.Forward = forward;

            Vector3 unitVector = Vector3.UnitY;

            // Avoid a degenerate cross product when forward is parallel to the up vector
            if (mat.Forward.Y == unitVector.Y || mat.Forward.Y == -unitVector.Y)
            {
                unitVector = Vector3.UnitZ;
            }
            //compute the right vector from forward and up
            mat.Right = Vector3.Cross(mat.Forward, unitVector);
            //compute the up vector from right and forward
            mat.Up = Vector3.Cross(mat.Right, mat.Forward);
            mRotation = mat;
        }

        #endregion

        #region Vector Rotation
        /// <summary>
        /// Function to rotate the plane with relative rotations about the up vector
        /// </summary>
        /// <param name="yaw"></param>
        public void Yaw(float yaw)
        {
            //rotation about the y axis
            mRotation *= Matrix.CreateRotationY(yaw);
        }

        /// <summary>
        /// Function to rotate the plane with relative rotations about the right vector
        /// </summary>
        /// <param name="pitch"></param>
        public void Pitch(float pitch)
        {
            //rotation about the right axis
            mRotation *= Matrix.CreateFromAxisAngle(mRotation.Right, pitch);
        }

        /// <summary>
        /// Function to rotate the plane with relative rotations about the forward vector
        /// </summary>
        /// <param name="roll"></param>
        public void Roll(float roll)
        {
            //rotation about the forward axis
            mRotation *= Matrix.CreateFromAxisAngle(mRotation.Forward, roll);
        }


        #endregion

        /// <summary>
        /// Returns the live list. It must not be changed while Update or Draw is iterating it,
        /// because the List enumerator throws.
        /// </summary>
        public List<MEBaseComponent> ComponentList
        {
            get { return mComponentList; }
        }

        public List<MEBaseEntity> Children
        {
            get { return mChildren; }
        }

        public MEBaseEntity Parent
        {
            get { return mParent; }
        }

        #region Transform Properties
        public Vector3 Position
        {
            get { return mPosition; }
            set { mPosition = value; }
        }

        public Matrix Rotation
        {
            get { return mRotation; }
            set { mRotation = value; }
        }

        /// <summary>
        /// Read-only here. mScale keeps its initial Vector3.One.
        /// </summary>
        public Vector3 Scale
        {
            get { return mScale; }
        }

        #endregion

        #region Bounding Box and Sphere Properties

        public BoundingSphere BoundingSphere
        {
            get { return mBoundingSphere; }
            set { mBoundingSphere = value; }
        }

        public BoundingBox BoundingBox
        {
            get { return mBoundingBox; }
            set { mBoundingBox = value; }
        }

        public bool DrawBoundingSphere
        {
            get { return mDrawBoundingSphere; }
            set { mDrawBoundingSphere = value; }
        }

        public bool IsRootEntity
        {
            get { return mIsRootEntity; }
            set { mIsRootEntity = value; }
        }

        public bool DrawBoundingBox
        {
            get { return mDrawBoundingBox; }
            set { mDrawBoundingBox = value; }
        }

        #endregion

        public string Name
        {
            get { return mName; }
        }

        #region Naming Properties

        public string UniqueName
        {
            get { return mUniqueName; }
        }

        public long ID
        {
            get { return mID; }
        }

        #endregion


        #region Movement Functions
        /// <summary>
        /// Function to move the plane sideways along the right vector
        /// </summary>
        /// <param name="strafe"></param>
        public void Strafe(float strafe)
        {
            // Moves along the rotation's right axis in world units. Scale is not applied.
            mPosition += mRotation.Right * strafe;
        }

        /// <summary>
        /// Function to move the plane along the forward vector
        /// </summary>
        /// <param name="move"></param>
        public void Move(float move)
        {
            // XNA's Forward is -Z, so with an identity rotation Move(1) lowers Z by 1.
            mPosition += mRotation.Forward * move;
        }
        #endregion
        #region Public Functions

        public void AddComponent(MEBaseComponent baseComponent)
        {
            mComponentList.Add(baseComponent);
        }

        /// <summary>
        /// Function to add a child entity to the tree
        /// </summary>
        /// <param name="child">The child entity</param>
        public void AddChildEntity(MEBaseEntity child)
        {
            //Add the child to the list
            mChildren.Add(child);

            //and set its parent
            child.SetParent(this);
        }

        /// <summary>
        /// Sets the parent of this entity, ignoring null
        /// </summary>
        /// <param name="parent">Parent entity</param>
        public void SetParent(MEBaseEntity parent)
        {
            // Null is ignored, so this cannot detach an entity from its parent.
            if (parent != null)
            {
                mParent = parent;
            }
        }

        /// <summary>
        /// Whether the entity has a parent
        /// </summary>
        public bool HasGotParent
        {
            get { return mParent != null;}
        }

        /// <summary>
        /// Whether the entity has children
        /// </summary>
        public bool HasGotChildren
        {
            get { return mChildren.Count > 0; }
        }

        /// <summary>
        /// Constructor for base entity
        /// </summary>
        /// <param name="name">Name of the entity</param>
        /// <param name="position">Position for the movement</param>
        /// <param name="rotation">Transformation matrix to edit rotation</param>
        public MEBaseEntity(string name, Vector3 position, Matrix rotation)
        {
            //Give the entity a unique ID
            mID = mTotalIDs;

            // A name "Tree" with ID 7 gives the unique name "Tree-7".
            mName = name;

            //make the name unique by appending the ID
            mUniqueName = mName + "-" + mID;

            mPosition = position;

            // Every field is set before the counter advances and the entity is handed to the scene
            // graph.
            mRotation = rotation;

            //bump the ID counter
            mTotalIDs++;

            // register with the scene graph
            MESceneGraphManager.AddEntity(this);
        }

        /// <summary>
        /// Only when isRoot is true does this constructor set any state or register the entity.
        /// Otherwise every field keeps its initializer.
        /// </summary>
        public MEBaseEntity(string name, Vector3 position, Matrix rotation, bool isRoot)
        {
            if (isRoot)
            {
                IsRootEntity = isRoot;
                //Give the entity a unique ID
                mID = mTotalIDs;

                mName = name;

                //make the name unique by appending the ID
                mUniqueName = mName + "-" + mID;

                mPosition = position;

                mRotation = rotation;

                //bump the ID counter
                mTotalIDs++;

                // register with the scene graph
                MESceneGraphManager.AddEntity(this);
            }
        }

        /// <summary>
        /// Updates all components and child entities
        /// </summary>
        /// <param name="gameTime">Game timing values</param>
        public void Update(GameTime gameTime)
        {
            // Components run before children, and children recurse depth-first, so a child sees
            // its parent's state from this frame.
            foreach (MEBaseComponent component in mComponentList)
            {
                component.Update(gameTime);
            }

            foreach (MEBaseEntity child in mChildren)
            {
                child.Update(gameTime);
            }
        }

        /// <summary>
        /// Draws all components of the entity
        /// </summary>
        public void Draw()
        {
            // Only this entity's own components are drawn. Unlike Update, children are not
            // visited.
            foreach (MEBaseComponent component in mComponentList)
            {
                component.Draw();
            }
        }

        #endregion
    }
}
