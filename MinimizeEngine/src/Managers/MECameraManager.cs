using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

using MinimizeEngine.Entities;
using MinimizeEngine.Components;

namespace MinimizeEngine.Managers
{
    /// <summary>
    /// All camera state is static, so every instance of this manager shares one dictionary and one
    /// active camera.
    /// </summary>
    public sealed class MECameraManager : GameComponent
    {
        // Default camera, active camera, and a dictionary of cameras keyed by name
        private static Dictionary<string, MECameraComponent> mCameraList = new Dictionary<string,MECameraComponent>();

        private static MECameraComponent mDefaultCamera { get; set;}

        public static MECameraComponent mActiveCamera { get; private set;}

        // Function to add a new camera to the dictionary of cameras
        public static void AddCamera(string name, MECameraComponent camera)
        {
            // Duplicate names are ignored, and the first camera registered under a name keeps it.
            if (!mCameraList.ContainsKey(name))
            {
                mCameraList.Add(name, camera);
            }
        }

        // Function to set the active camera, if the key is in the dictionary
        public static void SetActiveCamera(string name)
        {
            // An unknown name leaves the active camera unchanged.
            if (mCameraList.ContainsKey(name))
            {
                mActiveCamera = mCameraList[name];
            }
        }

        // Function to set the projections for all cameras
        public static void SetAllProjections(float aspectRatio)
        {
            // Meant for when the aspect ratio changes. Each camera keeps its FOV and planes, and
            // the matrix is written to its parent entity.
            foreach (MECameraComponent camera in mCameraList.Values)
            {
                // Set the projection matrix with the new aspect ratio
                camera.Parent.Projection = Matrix.CreatePerspectiveFieldOfView(camera.FOV, aspectRatio, camera.NearPlane, camera.FarPlane);
            }
        }

        public MECameraManager(Game game) : base(game)
        {
            // Creates main camera
            MEBaseEntity entity = new MEBaseEntity("MainCamera", Vector3.Zero, Matrix.Identity);
            // 45° field of view, near plane 0.5 and far plane 100000.
            mDefaultCamera = new MECameraComponent(entity,MathHelper.PiOver4, MinimizeEngine.DeviceManager.GraphicsDevice.Viewport.AspectRatio, 0.5f, 100000f);

            // Sets the position of the camera
            mDefaultCamera.Parent.Position = new Vector3(0, 500, 300);

            // Points the camera at the origin
            mDefaultCamera.Parent.LookAt(new Vector3(0, 0, 0));

            // Must be registered before SetActiveCamera, which only accepts names already in the
            // dictionary.
            AddCamera("DefaultCamera", mDefaultCamera);

            //Set the active camera to render
            SetActiveCamera("DefaultCamera");
        }

        public override void Initialize()
        {
            base.Initialize();
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            // Only the active camera is updated each frame.
            mActiveCamera.Update(gameTime);
        }
    }
}
