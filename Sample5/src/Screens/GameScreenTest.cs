/*
 * Builds a small test scene of two spheres and two cubes, gives each a primitive render component,
 * and parents one cube under the other so the scene graph viewer shows a hierarchy. The
 * constructor places and aims the active camera and turns the viewer on. HandleInput flies the
 * camera with keys, D-pad and mouse, scaling every step by deltaTime, which Update stores from the
 * frame's elapsed time. Draw puts help text on screen, draws the scene graph, and overlays three
 * coloured axis rays.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using MinimizeEngine.Components.Render;
using MinimizeEngine.Entities;
using MinimizeEngine.Managers;
using MinimizeEngine.Screens;
using System;

namespace MinimizeEngineDemo.Screens
{
    //Sample 5 shows how you would set up the scene graph manager to
    //display your objects. In this sample, we add that to  an entity
    //and is added to the SceneGraphManager to be drawn.
    public class GameScreenTest : MEBaseScreen
    {
        /// <summary>
        /// Current camera speed in units per second; it only ever holds mCameraSlow or mCameraFast,
        /// which is what lets the exact float comparison in HandleInput act as a toggle.
        /// </summary>
        private float mCameraMove;
        private float mCameraSlow = 400.0f;
        private float mCameraFast = 1500.0f;
        /// <summary>
        /// Static, so it is shared by every instance of this screen. HandleInput reads whatever
        /// Update last stored, and before the first Update it is 0, so movement and mouse look have
        /// no effect until then.
        /// </summary>
        private static float deltaTime = 0.0f;

        #region Constructor & Initialisation

        public GameScreenTest()
        {
            // enable our sliding menu motion
            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);

            //Set the camera move speed
            mCameraMove = mCameraSlow;

            //Set the camera position
            MECameraManager.mActiveCamera.Parent.Position = new Vector3(0, 500, 1500);

            //point the camera at a certain point
            MECameraManager.mActiveCamera.Parent.LookAt(new Vector3(0, 0, 0));

            //let the engine know we want to view the SceneGraph
            MinimizeEngine.MinimizeEngine.DisplaySceneGraphForm = true;

        }

        public override void LoadContent()
        {
            // The four entities sit at the corners of a 1000-unit square on the y = 0 plane,
            // centred on the origin the camera looks at.
            MEBaseEntity sphere1 = new MEBaseEntity("Sphere",
                    new Vector3(500, 0, 500),
                    Matrix.Identity);

            MERenderComponent sphereRenderComponent1 = new MERenderComponent(sphere1,
                PrimitiveShape.Sphere);

            MEBaseEntity sphere2 = new MEBaseEntity("Sphere",
                                new Vector3(-500, 0, -500),
                                Matrix.Identity);

            MERenderComponent sphereRenderComponent2 = new MERenderComponent(sphere2,
                PrimitiveShape.Sphere);

            MEBaseEntity cube1 = new MEBaseEntity("Cube",
                                new Vector3(500, 0, -500),
                                Matrix.Identity);

            MERenderComponent cubeRenderComponent1 = new MERenderComponent(cube1,
                    PrimitiveShape.Cube);

            MEBaseEntity cube2 = new MEBaseEntity("Cube",
                                new Vector3(-500, 0, 500),
                                Matrix.Identity);

            MERenderComponent cubeRenderComponent2 = new MERenderComponent(cube2,
                PrimitiveShape.Cube);

            // Makes cube2 a child of cube1; the on-screen text in Draw describes this parent link
            // as it appears in the viewer.
            cube1.AddChildEntity(cube2);
        }


        public override void UnloadContent()
        {
            // Cleanup of the entities is left to the scene graph manager rather than done per
            // entity here.
            MESceneGraphManager.UnloadContent();
        }

        #endregion

        #region Handle Input

        public override void HandleInput(MEInputManager inputManager)
        {
            // The pause input exits the whole game; no pause menu is opened from this screen.
            if (inputManager.IsPause())
            {
                MEEngineManager.Game.Exit();
            }

            // Toggle the camera
            if (inputManager.IsNewKeyPress(Keys.LeftShift))
            {
                //If the camera is slow, set to fast, vice verse
                if (mCameraMove == mCameraSlow)
                {
                    mCameraMove = mCameraFast;
                }
                else
                {
                    mCameraMove = mCameraSlow;
                }
            }

            //Forward
            if (inputManager.CurrentKeyboardState.IsKeyDown(Keys.W) ||
                inputManager.CurrentGamePadState.IsButtonDown(Buttons.DPadUp))
            {
                // Distance is speed times seconds: at 60 fps deltaTime is about 0.0167, so the
                // slow speed moves about 6.7 units per frame (400 per second) and the fast speed
                // about 25 units per frame (1500 per second).
                MECameraManager.mActiveCamera.Parent.Move(mCameraMove * deltaTime * 1f);
                //the additional factor of deltaTime exists because 
                //we want a consistent motion speed regardless of the framerate
            }

            //Backward
            if (inputManager.CurrentKeyboardState.IsKeyDown(Keys.S) ||
                inputManager.CurrentGamePadState.IsButtonDown(Buttons.DPadDown))
            {
                MECameraManager.mActiveCamera.Parent.Move(-mCameraMove * deltaTime * 1f);
            }

            //Left
            if (inputManager.CurrentKeyboardState.IsKeyDown(Keys.A) ||
                inputManager.CurrentGamePadState.IsButtonDown(Buttons.DPadLeft))
            {
                MECameraManager.mActiveCamera.Parent.Strafe(-mCameraMove * deltaTime * 1f);
            }

            //Right
            if (inputManager.CurrentKeyboardState.IsKeyDown(Keys.D) ||
                inputManager.CurrentGamePadState.IsButtonDown(Buttons.DPadRight))
            {
                MECameraManager.mActiveCamera.Parent.Strafe(mCameraMove * deltaTime * 1f);
            }

            // Mouse look only applies while the right button is held.
            if (inputManager.CurrentMouseState.RightButton == ButtonState.Pressed)
            {
                // The mouse delta is scaled by deltaTime and 0.2, so a 10-pixel move in a 1/60 s
                // frame gives 10 × 0.0167 × 0.2 ≈ 0.033. Y movement drives pitch and X movement
                // drives yaw.
                MECameraManager.mActiveCamera.Parent.Pitch(inputManager.MouseMoved.Y * deltaTime * .2f);
                MECameraManager.mActiveCamera.Parent.Yaw(inputManager.MouseMoved.X * deltaTime * .2f);
            }
        }

        #endregion

        #region Update & Draw

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            //Update the deltatime of the game.
            deltaTime = (float)gameTime.ElapsedGameTime.TotalSeconds;
        }

        public override void Draw(GameTime gameTime)
        {
            // The base draw runs first, so the text and scene are drawn after it.
            base.Draw(gameTime);

            MEScreenManager.DrawMessage(
                "To the right of this window there is a Scene Graph Viewer/Window.",
                new Vector2(10, 10), Color.Black);

            MEScreenManager.DrawMessage(
                "The window shows the Scene Graph in a visual tree to the user.",
                new Vector2(10, 35), Color.Black);

            MEScreenManager.DrawMessage(
                "It will show vital stats of each Entity within the Engine.",
                new Vector2(10, 60), Color.Black);

            MEScreenManager.DrawMessage(
                "You can see that the Cube-5 Entity has Cube-4 as its Parent.",
                new Vector2(10, 85), Color.Black);

            // Text is drawn before the scene graph, and the rays are drawn after it.
            MESceneGraphManager.Draw();

            // Each ray starts at the origin, is 500 units long, and is drawn with the active
            // camera's view and projection, so the rays mark the world axes: Y red, X yellow, Z
            // green.
            RayRenderer.Render(new Ray(Vector3.Zero, Vector3.UnitY), 500, MinimizeEngine.MinimizeEngine.DeviceManager.GraphicsDevice,
                               MECameraManager.mActiveCamera.Parent.View,
                               MECameraManager.mActiveCamera.Parent.Projection,
                               Color.Red);


            RayRenderer.Render(new Ray(Vector3.Zero, Vector3.UnitX), 500, MinimizeEngine.MinimizeEngine.DeviceManager.GraphicsDevice,
                                 MECameraManager.mActiveCamera.Parent.View,
                                 MECameraManager.mActiveCamera.Parent.Projection,
                                 Color.Yellow);

            RayRenderer.Render(new Ray(Vector3.Zero, Vector3.UnitZ), 500, MinimizeEngine.MinimizeEngine.DeviceManager.GraphicsDevice,
                                 MECameraManager.mActiveCamera.Parent.View,
                                 MECameraManager.mActiveCamera.Parent.Projection,
                                 Color.Green);
        }

        #endregion
    }
}
