using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using MinimizeEngine.Entities;

namespace MinimizeEngine.Components
{
    /// <summary>
    /// Camera component that attaches to an entity and "renders" the vision
    /// </summary>
    public class MECameraComponent : MEBaseComponent
    {
        #region Private Members

        /// <summary>
        /// Specs of the camera
        /// </summary>
        private Viewport mViewport;

        /// <summary>
        /// Position of the camera
        /// </summary>
        private Vector3 mPosition = Vector3.Zero;

        /// <summary>
        /// Look at target of the camera
        /// </summary>
        private Vector3 mTarget = new Vector3(0, 0, -1);

        /// <summary>
        /// Up vector of the camera
        /// </summary>
        private Vector3 mUp = Vector3.Up;

        /// <summary>
        /// Reference to up
        /// </summary>
        private Vector3 mReference = new Vector3(0, 0, 0.1f);

        /// <summary>
        /// Relation between width and height of our screen
        /// </summary>
        private float mAspectRatio = 1.33333f;

        /// <summary>
        /// This means if it's closer than the near plane of the camera we ignore it because it's too close
        /// </summary>
        private float mNearPlane = 0.1f;

        /// <summary>
        /// Viewable distance of the camera 
        /// </summary>
        private float mFarPlane = 3000f;

        /// <summary>
        /// Vertical point of vision
        /// </summary>
        private float mFOV = MathHelper.PiOver4;

        /// <summary>
        /// Zooming
        /// </summary>
        private Int32 mZoom = 1;
        #endregion

        #region Accessors

        /// <summary>
        /// Viewport accessor
        /// </summary>
        public Viewport Viewport
        {
            get { return mViewport; }
            set { mViewport = value; }
        }

        public Vector3 Position
        {
            get { return mPosition; }
            set { mPosition = value; }
        }

        public Vector3 Target
        {
            get { return mTarget; }
            set { mTarget = value; }
        }

        public float AspectRatio
        {
            get { return mAspectRatio; }
            set { mAspectRatio = value; }
        }

        public float FOV
        {
            get { return mFOV; }
            set { mFOV = value; }
        }

        public Int32 Zoom
        {
            get { return mZoom; }
            set { mZoom = value; }
        }

        public float NearPlane
        {
            get { return mNearPlane; }
            set { mNearPlane = value; }
        }

        public float FarPlane
        {
            get { return mFarPlane; }
            set { mFarPlane = value; }
        }

        #endregion

        #region Public Methods

        public Ray CreateMouseRay()
        {
            // Mouse.GetState gives window client coordinates, which match the viewport only when
            // it starts at the window origin.
            MouseState mState = Mouse.GetState();

            // Depth 0 unprojects onto the near plane and depth 1 onto the far plane; both points
            // lie on the same screen pixel.
            Vector3 nearSource = new Vector3(mState.X, mState.Y, 0f);

            Vector3 farSource = new Vector3(mState.X, mState.Y, 1f);

            Matrix transform = Matrix.CreateTranslation(0f, 0f, 0f);

            // The ray uses the device's current viewport, not the stored mViewport, and an
            // identity world so the result is in world space.
            Vector3 nearPoint = MinimizeEngine.DeviceManager.GraphicsDevice.Viewport.Unproject(nearSource, Parent.Projection, Parent.View, transform);

            Vector3 farPoint = MinimizeEngine.DeviceManager.GraphicsDevice.Viewport.Unproject(farSource, Parent.Projection, Parent.View, transform);

            Vector3 direction = farPoint - nearPoint;

            // Normalized so distances returned by Ray intersection tests are in world units.
            direction.Normalize();

            return new Ray(nearPoint, direction);
        }
        #endregion

        #region Constructors

        public MECameraComponent(MEBaseEntity parent, float fov, float aspectRatio, float nearPlane, float farPlane)
            : base(parent)
        {
            mFOV = fov;
            mNearPlane = nearPlane;
            mFarPlane = farPlane;
            mAspectRatio = aspectRatio;

            // Built from the entity's view and projection before UpdateProjection runs, so the
            // first frustum uses whatever projection the entity already held.
            Parent.BoundingFrustum = new BoundingFrustum(Parent.View * Parent.Projection);

            UpdateProjection();
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Update the camera depending on what entity it's attatched to
        /// </summary>
        /// <param name="gameTime"></param>
        public override void Update(GameTime gameTime)
        {
            // The camera looks along the entity's forward direction from its position, so it
            // follows the entity.
            Parent.View = Matrix.CreateLookAt(
                Parent.Position, // Camera position
                Parent.Position + Parent.Rotation.Forward, // Focus target 
                Parent.Rotation.Up // Up vector
                );

            // The frustum is refreshed before the projection is rebuilt, so it uses the previous
            // frame's projection; FOV or plane changes reach the frustum one frame late.
            UpdateBoundingFrustum();
            UpdateProjection();
        }

        /// <summary>
        /// Updates the bounding frustum when the view matrix chnages
        /// </summary>
        protected void UpdateBoundingFrustum()
        {
            Parent.BoundingFrustum.Matrix = Parent.View * Parent.Projection;
        }

        /// <summary>
        /// Updates the projection when the projection matrix changes
        /// </summary>
        protected void UpdateProjection()
        {
            // The near plane must be greater than zero and less than the far plane, or XNA throws
            // ArgumentOutOfRangeException.
            Parent.Projection = Matrix.CreatePerspectiveFieldOfView(
                mFOV, 
                mAspectRatio,
                mNearPlane, 
                mFarPlane);
        }
        #endregion
    }
}
