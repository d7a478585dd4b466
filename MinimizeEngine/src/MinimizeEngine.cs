/*
 * Game class that builds the engine and exposes its shared objects through static properties,
 * notably DeviceManager, which other code uses to reach the graphics device. The constructor
 * creates the graphics device manager, the content manager, the engine managers and a console,
 * adding them to Components so the game loop drives them. Each Update may open the scene-graph
 * form, runs picking while the left mouse button is held inside the window, and pushes the picked
 * entity's stats to the form. Resolution requests only store preferred back-buffer sizes and set a
 * flag; Draw applies them after the frame and notifies the console.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using MinimizeEngine.Components;
using MinimizeEngine.Entities;
using MinimizeEngine.Engine_Components;
using MinimizeEngine.Engine_Components.Console;
using MinimizeEngine.Managers;
using BraleVex;
using ButtonState = Microsoft.Xna.Framework.Input.ButtonState;
#endregion

namespace MinimizeEngine
{
    /// <summary>
    /// Core class to the Minimize Engine.
    /// </summary>
    public class MinimizeEngine : Game
    {
        #region Fields

        /// <summary>
        /// Created by CreateForm; null until then.
        /// </summary>
        private static MEForm mMEForm = null;

        private static BraleVex.Console mConsole = null; 

        /// <summary>
        /// Set by ApplyScreenResChange and cleared at the end of Draw, so pending back-buffer
        /// changes are applied at most once per frame.
        /// </summary>
        private static bool mApplyChanges = false;

        private static string mWindowTitle = "";

        private static Color mBackgroundColor = Color.CornflowerBlue;

        private static ContentManager mContentManager = null;

        private static MEFPS mFPSComponent = null;

        private static MEScreenManager mScreenManager = null;

        private static MECameraManager mCameraManager = null;

        private static MEInputManager mInput = null;

        private static MESceneGraphManager mSceneGraphManager = null;

        private static METextureManager mTextureManager = null;

        private static MEAudioManager mAudioManager = null;

        private static GamerServicesComponent mGamerServicesComponent = null;

        /// <summary>
        /// True once the form has been created; Update and ViewEntityStats check it before creating
        /// the form.
        /// </summary>
        private static bool mSceneGraphFormActive = false;

        /// <summary>
        /// Request flag: when true, Initialize and each Update open the form if it is not already
        /// active.
        /// </summary>
        private static bool mDisplaySceneGraphForm = false;

        /// <summary>
        /// Viewport width divided by height, recomputed on each device reset and passed to every
        /// camera's projection.
        /// </summary>
        private float mAspectRatio;

        private static GraphicsDeviceManager mGraphicsDeviceManager;

        #endregion

        #region Properties

        public static MEForm Form
        {
            get { return MinimizeEngine.mMEForm; }
            set { MinimizeEngine.mMEForm = value; }
        }

        public static BraleVex.Console Console
        {
            get { return MinimizeEngine.mConsole; }
        }

        public static string WindowTitle
        {
            get { return MinimizeEngine.mWindowTitle; }
            set { MinimizeEngine.mWindowTitle = value; }
        }

        public static Color BackgroundColor
        {
            get { return MinimizeEngine.mBackgroundColor; }
            set { MinimizeEngine.mBackgroundColor = value; }
        }

        public static GraphicsDeviceManager DeviceManager
        {
            get { return MinimizeEngine.mGraphicsDeviceManager; }
        }

        public static ContentManager ContentManager
        {
            get { return MinimizeEngine.mContentManager; }
        }

        public static MEFPS FPSComponent
        {
            get { return MinimizeEngine.mFPSComponent; }
        }

        public static MEInputManager Input
        {
            get { return MinimizeEngine.mInput; }
        }

        public static MESceneGraphManager SceneGraphManager
        {
            get { return MinimizeEngine.mSceneGraphManager; }
        }

        public static METextureManager TextureManager
        {
            get { return MinimizeEngine.mTextureManager; }
        }

        public static MEAudioManager AudioManager
        {
            get { return MinimizeEngine.mAudioManager; }
        }

        public static bool SceneGraphViewerActive
        {
            get { return MinimizeEngine.mSceneGraphFormActive; }
            set { MinimizeEngine.mSceneGraphFormActive = value; }
        }

        public static bool DisplaySceneGraphForm
        {
            get { return MinimizeEngine.mDisplaySceneGraphForm; }
            set { MinimizeEngine.mDisplaySceneGraphForm = value; }
        }
        #endregion

        public static void CreateForm()
        {
            // The null guard makes repeated calls harmless: only the first creates and shows the
            // form.
            if (MinimizeEngine.mMEForm == null)
            {
                MinimizeEngine.mMEForm = new MEForm();
                MinimizeEngine.mMEForm.BringToFront();
                MinimizeEngine.mMEForm.Show();
                MinimizeEngine.mSceneGraphFormActive = true;
            }
        }

        public MinimizeEngine(string windowTitle)
        {
            #region Base Stuff
            MinimizeEngine.WindowTitle = windowTitle;

            this.Window.Title = windowTitle;
            this.IsMouseVisible = true;
            
            // Create and set up the graphics device.
            mGraphicsDeviceManager = new GraphicsDeviceManager(this);
            mGraphicsDeviceManager.IsFullScreen = false;
            mGraphicsDeviceManager.ApplyChanges();

            // The 1024 by 768 size is stored as the preferred back-buffer size and flagged;
            // ApplyChanges for it runs in Draw.
            ApplyScreenResChange(1024, 768);

            mContentManager = new ContentManager(Services);

            #endregion

            #region Engine Components

            mInput = new MEInputManager(this);

            mTextureManager = new METextureManager(this);

            // Its constructor resets the static entity and component collections, so it must be
            // built before any entity is created.
            mSceneGraphManager = new MESceneGraphManager(this);

            mFPSComponent = new MEFPS(this);

            mCameraManager = new MECameraManager(this);

            mScreenManager = new MEScreenManager(this);

            mAudioManager = new MEAudioManager(this);

            #endregion

            #region Gamer Components

            mGamerServicesComponent = new GamerServicesComponent(this);

            #endregion

            #region Components List
            // Registering them in Components lets the game loop call their Initialize and Update,
            // and Draw for the drawable ones.
            this.Components.Add(mInput);
            this.Components.Add(mGamerServicesComponent);
            this.Components.Add(mTextureManager);
            this.Components.Add(mSceneGraphManager);
            this.Components.Add(mFPSComponent);
            this.Components.Add(mAudioManager);
            this.Components.Add(mCameraManager);
            this.Components.Add(mScreenManager);
            #endregion

            #region Console
            // MEScreenManager.SpriteBatch is read at this point, before Initialize or LoadContent
            // have run.
            mConsole = new BraleVex.Console(this, MEScreenManager.SpriteBatch, null);
            mConsole.DrawConsole = false;
            mConsole.UserLevel = UsageLevel.DEBUGDEV;
            mConsole.SetTextColour(Color.Red, ConsoleLevel.DEBUG);

            this.Components.Add(mConsole);
            #endregion
        }


        protected override void Initialize()
        {
            // base.Initialize initializes the registered components and then calls LoadContent, so
            // the console commands are already registered when the form may be created below.
            base.Initialize();
            if (DisplaySceneGraphForm)
            {
                CreateForm();
            }

            // Subscribing and then calling the handler once computes the initial aspect ratio and
            // camera projections without waiting for a real device reset.
            mGraphicsDeviceManager.DeviceReset += GraphicsDeviceReset;
            GraphicsDeviceReset(null, EventArgs.Empty);
        }

        public void ToggleFullScreen()
        {
            mGraphicsDeviceManager.ToggleFullScreen();
        }

        protected override void LoadContent()
        {
            base.LoadContent();
            // The scene graph's static content needs the graphics device, which exists by this
            // point.
            MESceneGraphManager.LoadContent();

            // Each command and the Language variable are registered with the console once, here.
            Command command = new Command_CreateCube();
            mConsole.RegisterCommand(command);

            command = new Command_CreateShip();
            mConsole.RegisterCommand(command);

            command = new Command_CreateSphere();
            mConsole.RegisterCommand(command);

            command = new Command_PlaySong();
            mConsole.RegisterCommand(command);

            command = new Command_PauseSong();
            mConsole.RegisterCommand(command);

            command = new Command_ResumeSong();
            mConsole.RegisterCommand(command);

            command = new Command_StopSong();
            mConsole.RegisterCommand(command);

            command = new Command_OpenForm();
            mConsole.RegisterCommand(command);

            command = new Command_RestartDevice();
            mConsole.RegisterCommand(command);

            CVar_Language cvarLanguage = new CVar_Language();
            mConsole.RegisterCVar(cvarLanguage);
        }

        protected override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            if(DisplaySceneGraphForm)
            {
                // Opens the form when it is requested and not yet active.
                if (!SceneGraphViewerActive)
                {
                    CreateForm();
                    SceneGraphViewerActive = true;
                }
            }

            // Picking runs on every frame the left button is held, not only on the press, and only
            // while the cursor is inside the window.
            if (Input.CurrentMouseState.LeftButton == ButtonState.Pressed)
            {
                if(Input.IsCursorWithinWindowBounds())
                {
                    MESceneGraphManager.UpdateTrianglePicking();
                }
            }

            // Runs every frame; when a pick left an entity selected, its stats go to the form,
            // which is created first if it is not active.
            ViewEntityStats();
        }

        protected override void Draw(GameTime gameTime)
        {
            // Clearing before base.Draw lets every drawable component draw over the background
            // colour.
            mGraphicsDeviceManager.GraphicsDevice.Clear(BackgroundColor);

            base.Draw(gameTime);

            // Pending resolution changes are applied only after the frame has been drawn, and the
            // console is then told the device restarted.
            if (mApplyChanges)
            {
                mGraphicsDeviceManager.ApplyChanges();
                mConsole.RestartedDevice();
                mApplyChanges = false;
            }
        }

        private void MEFormShown(object sender, EventArgs e)
        {
            // MEFormSHown only occurs the first time the form has been shown.
            // Everytime afterwards, MEForm.Show() is called and it doesn't occur the second time.
            // Used to hide MEForm at first when it is shown and hide it again
            ((Form)sender).Hide();
        }

        private void MEFormHandleDestroyed(object sender, EventArgs e)
        {
            // Closing the form's window, which destroys its handle, ends the game.
            Exit();
        }

        private void MEFormResize(object sender, EventArgs e)
        {
            // Camera projections are rebuilt with the aspect ratio last computed in
            // GraphicsDeviceReset; the new size itself is applied later in Draw.
            ApplyScreenResChange(((MEForm)sender).Width, ((MEForm)sender).Height);

            MECameraManager.SetAllProjections(mAspectRatio);
        }

        private void MEPanelResize(object sender, EventArgs e)
        {
            ApplyScreenResChange(((Panel)sender).Width, ((Panel)sender).Height);

            MECameraManager.SetAllProjections(mAspectRatio);
        }

        private void GraphicsDeviceReset(object sender, EventArgs e)
        {
            // The cast to float avoids integer division: 1024 / 768 gives 1.333 rather than 1.
            mAspectRatio = (float)mGraphicsDeviceManager.GraphicsDevice.Viewport.Width /
                 mGraphicsDeviceManager.GraphicsDevice.Viewport.Height;

            MECameraManager.SetAllProjections(mAspectRatio);
        }

        protected override void OnExiting(object sender, EventArgs args)
        {
            base.OnExiting(sender, args);
        }

        private static void ViewEntityStats()
        {
            if (MESceneGraphManager.PickedEntity != null)
            {
                if (SceneGraphViewerActive)
                {
                    Form.ViewStats(MESceneGraphManager.PickedEntity);
                }
                else
                {
                    MinimizeEngine.CreateForm();
                    Form.ViewStats(MESceneGraphManager.PickedEntity);
                }
            }
        }

        /// <summary>
        /// Records a requested back-buffer size without applying it; Draw calls ApplyChanges on the
        /// next frame.
        /// </summary>
        public static void ApplyScreenResChange(int width, int height)
        {
            int newWidth = width;
            int newHeight = height;

            // Default to users current display Width and Height
            if (newWidth <= 0 || newHeight <= 0)
            {
                // Example: ApplyScreenResChange(0, 600) uses the desktop display mode's width and
                // height, since either dimension at zero or below replaces both.
                newWidth = GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Width;
                newHeight = GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Height;
            }

            mGraphicsDeviceManager.PreferredBackBufferHeight = newHeight;
            mGraphicsDeviceManager.PreferredBackBufferWidth = newWidth;

            mApplyChanges = true;
            
        }
    }
}
