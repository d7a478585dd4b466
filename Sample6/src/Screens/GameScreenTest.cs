/*
 * Runs the grid-system demo: it positions the active camera, builds a grid system when content
 * loads, and each frame draws help text, the scene graph and three coloured axis rays. Keyboard,
 * game pad and mouse input drive the camera by calling its Move, Strafe, Pitch and Yaw. The static
 * deltaTime links the methods: Update stores each frame's elapsed seconds and HandleInput scales
 * every camera step by it, so speed does not depend on frame rate. Left Shift switches the speed
 * between two fixed values.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using MinimizeEngine.Entities.Grid_System;
using MinimizeEngine.Managers;
using MinimizeEngine.Screens;
using MinimizeEngine.Components.Render;
namespace MinimizeEngineDemo.Screens
{
    public class GameScreenTest : MEBaseScreen
    {
        /// <summary>
        /// Camera speed in units per second; it holds either mCameraSlow or mCameraFast, because
        /// the Shift toggle tests for exact equality with the slow value.
        /// </summary>
        float mCameraMove = 0;

        float mCameraSlow = 400;
        float mCameraFast = 1500;

        /// <summary>
        /// Static, so every instance shares it; it stays zero until the first Update, and until
        /// then the camera does not move.
        /// </summary>
        static float deltaTime = 0;

        public GameScreenTest()
        {
            TransitionOnTime = System.TimeSpan.FromSeconds(1.5);
            TransitionOffTime = System.TimeSpan.FromSeconds(0.5);

            mCameraMove = mCameraSlow;
            // Puts the camera 500 units along +Z, facing the origin, where the grid is created and
            // the axis rays start.
            MECameraManager.mActiveCamera.Parent.Position = new Vector3(0, 0, 500);
            MECameraManager.mActiveCamera.Parent.LookAt(new Vector3(0, 0, 0));
            MinimizeEngine.MinimizeEngine.DisplaySceneGraphForm = true;
        }

        public override void LoadContent()
        {
            // The on-screen text describes this grid as 30x30, which it counts as 900 entities.
            MEGridSystem gridSystem = new MEGridSystem("GridSystemTest", new Vector3(0), Matrix.Identity, 30, 30, 5f, 100, 100, "Content/Textures/GridSectionTexture");
        }

        public override void UnloadContent()
        {
            // Unloading is done by the scene graph manager, not by this screen.
            MESceneGraphManager.UnloadContent();
        }

        public override void HandleInput(MEInputManager inputManager)
        {
            // Pause exits the whole game here rather than opening a menu.
            if (inputManager.IsPause())
            {
                MEEngineManager.Game.Exit();
            }


            // IsNewKeyPress makes a held Shift toggle only once: 400 becomes 1500, and the next
            // press returns it to 400.
            if (inputManager.IsNewKeyPress(Keys.LeftShift))
            {
                if (mCameraMove == mCameraSlow)
                {
                    mCameraMove = mCameraFast;
                }
                else
                {
                    mCameraMove = mCameraSlow;
                }
            }

            // Worked example: at 1500 units per second and deltaTime of about 0.0167 s (60 frames
            // per second), Move receives about 25 units for that frame; at 400 it receives about
            // 6.7.
            if (inputManager.CurrentKeyboardState.IsKeyDown(Keys.W) || inputManager.CurrentGamePadState.IsButtonDown(Buttons.DPadUp))
            {
                MECameraManager.mActiveCamera.Parent.Move(mCameraMove * deltaTime * 1);
            }

            if (inputManager.CurrentKeyboardState.IsKeyDown(Keys.S) || inputManager.CurrentGamePadState.IsButtonDown(Buttons.DPadDown))
            {
                MECameraManager.mActiveCamera.Parent.Move(-mCameraMove * deltaTime * 1);
            }

            if (inputManager.CurrentKeyboardState.IsKeyDown(Keys.A) || inputManager.CurrentGamePadState.IsButtonDown(Buttons.DPadLeft))
            {
                MECameraManager.mActiveCamera.Parent.Strafe(-mCameraMove * deltaTime * 1);
            }

            if (inputManager.CurrentKeyboardState.IsKeyDown(Keys.D) || inputManager.CurrentGamePadState.IsButtonDown(Buttons.DPadRight))
            {
                MECameraManager.mActiveCamera.Parent.Strafe(mCameraMove * deltaTime * 1);
            }


            // Mouse look works only while the right button is held; a 10-pixel move at 0.0167 s
            // becomes a turn of about 0.033.
            if (inputManager.CurrentMouseState.RightButton == ButtonState.Pressed)
            {
                MECameraManager.mActiveCamera.Parent.Pitch(inputManager.MouseMoved.Y * deltaTime * .2f);
                MECameraManager.mActiveCamera.Parent.Yaw(inputManager.MouseMoved.X * deltaTime * .2f);
            }
        }



        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                               bool coveredByOtherScreen)
        {
            // The base update runs first, then the elapsed time is stored for the next HandleInput
            // call to use.
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            deltaTime = (float)gameTime.ElapsedGameTime.TotalSeconds;
        }


        /// <summary>
        /// Draws the gameplay screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
            MEScreenManager.DrawMessage("This sample contains a single Grid System of size 30x30.", new Vector2(10, 10), Color.Black);
            MEScreenManager.DrawMessage("This means that there are 900 Entities within the Grid System.", new Vector2(10, 35), Color.Black);
            MEScreenManager.DrawMessage("Note: Culling and Instancing has not been implemented. These features would ", new Vector2(10, 60), Color.Black);
            MEScreenManager.DrawMessage("improve the Engines FPS by a significant amount, and plans have been made to do", new Vector2(10, 85), Color.Black);
            MEScreenManager.DrawMessage("this at a later stage.", new Vector2(10, 110), Color.Black);

            // The scene graph is drawn after the help messages.
            MESceneGraphManager.Draw();

            // Three 500-unit rays from the origin mark the axes: Y red, X yellow, Z green. Each
            // uses the active camera's current view and projection.
            RayRenderer.Render(new Ray(Vector3.Zero, Vector3.UnitY), 500.0f, MinimizeEngine.MinimizeEngine.DeviceManager.GraphicsDevice, MECameraManager.mActiveCamera.Parent.View, MECameraManager.mActiveCamera.Parent.Projection, Color.Red);
            RayRenderer.Render(new Ray(Vector3.Zero, Vector3.UnitX), 500.0f, MinimizeEngine.MinimizeEngine.DeviceManager.GraphicsDevice, MECameraManager.mActiveCamera.Parent.View, MECameraManager.mActiveCamera.Parent.Projection, Color.Yellow);
            RayRenderer.Render(new Ray(Vector3.Zero, Vector3.UnitZ), 500.0f, MinimizeEngine.MinimizeEngine.DeviceManager.GraphicsDevice, MECameraManager.mActiveCamera.Parent.View, MECameraManager.mActiveCamera.Parent.Projection, Color.Green);
        }

    }
}
