// Stand-in for XNA 3.1's Game, its components, services, timing and window
// (Microsoft.Xna.Framework). The game window is a Windows Forms form: Run shows it, then runs
// Update at XNA's fixed step and Draw on that form's message loop; Exit closes it. Nothing is
// drawn in 3D; the back buffer (GraphicsDevice) is painted onto the form after each Draw.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using WinForms = System.Windows.Forms;

namespace Microsoft.Xna.Framework
{
    public interface IGameComponent { void Initialize(); }
    public interface IUpdateable { bool Enabled { get; } int UpdateOrder { get; } void Update(GameTime gameTime); }
    public interface IDrawable { bool Visible { get; } int DrawOrder { get; } void Draw(GameTime gameTime); }

    /// <summary>
    /// Has no IsRunningSlowly, which XNA's GameTime also gives.
    /// </summary>
    public class GameTime
    {
        public GameTime(TimeSpan totalRealTime, TimeSpan elapsedRealTime, TimeSpan totalGameTime, TimeSpan elapsedGameTime)
        {
            TotalRealTime = totalRealTime; ElapsedRealTime = elapsedRealTime; TotalGameTime = totalGameTime; ElapsedGameTime = elapsedGameTime;
        }
        public TimeSpan TotalRealTime { get; private set; }
        public TimeSpan ElapsedRealTime { get; private set; }
        public TimeSpan TotalGameTime { get; private set; }
        public TimeSpan ElapsedGameTime { get; private set; }
    }

    public class GameServiceContainer : IServiceProvider
    {
        private readonly Dictionary<Type, object> mServices = new Dictionary<Type, object>();
        /// <summary>
        /// A second service of the same type replaces the first, whereas XNA's AddService throws.
        /// </summary>
        public void AddService(Type type, object provider) { mServices[type] = provider; }
        public object GetService(Type type) { object service; return mServices.TryGetValue(type, out service) ? service : null; }
    }

    public class GameComponentCollection : Collection<IGameComponent>
    {
        internal event Action<IGameComponent> ComponentAdded;
        protected override void InsertItem(int index, IGameComponent item)
        {
            base.InsertItem(index, item);
            if (ComponentAdded != null)
                ComponentAdded(item);
        }
    }

    public class GameComponent : IGameComponent, IUpdateable, IDisposable
    {
        public GameComponent(Game game) { Game = game; Enabled = true; }
        public Game Game { get; private set; }
        public bool Enabled { get; set; }
        public int UpdateOrder { get; set; }
        public virtual void Initialize() { }
        public virtual void Update(GameTime gameTime) { }
        public void Dispose() { Dispose(true); }
        protected virtual void Dispose(bool disposing) { }
    }

    public class DrawableGameComponent : GameComponent, IDrawable
    {
        public DrawableGameComponent(Game game) : base(game) { Visible = true; }
        public bool Visible { get; set; }
        public int DrawOrder { get; set; }
        public GraphicsDevice GraphicsDevice { get { return Game.GraphicsDevice; } }
        public override void Initialize() { base.Initialize(); LoadContent(); }
        protected virtual void LoadContent() { }
        protected virtual void UnloadContent() { }
        public virtual void Draw(GameTime gameTime) { }
    }

    /// <summary>The game's window: a Windows Forms form, created when the game runs.</summary>
    public class GameWindow
    {
        private string mTitle = "";
        internal GameForm Form;
        internal int BackBufferWidth = 800, BackBufferHeight = 600;
        public string Title
        {
            get { return mTitle; }
            set { mTitle = value; if (Form != null) Form.Text = value; }
        }
        public Rectangle ClientBounds
        {
            get
            {
                if (Form == null)
                    return new Rectangle(0, 0, BackBufferWidth, BackBufferHeight);
                System.Drawing.Point origin = Form.PointToScreen(System.Drawing.Point.Empty);
                return new Rectangle(origin.X, origin.Y, Form.ClientSize.Width, Form.ClientSize.Height);
            }
        }
    }

    /// <summary>The game form: paints the back buffer and turns its key and mouse events into XNA input states.</summary>
    internal class GameForm : WinForms.Form
    {
        private readonly Game mGame;
        private int mWheel;
        // Keys and buttons that went down since the last Update stay down for it, so a tap shorter than a frame is seen.
        private readonly HashSet<Keys> mNewKeys = new HashSet<Keys>(), mLetGoKeys = new HashSet<Keys>();
        private WinForms.MouseButtons mNewButtons;
        public GameForm(Game game)
        {
            mGame = game;
            KeyPreview = true;
            SetStyle(WinForms.ControlStyles.AllPaintingInWmPaint | WinForms.ControlStyles.UserPaint | WinForms.ControlStyles.Opaque, true);
        }
        protected override bool ProcessDialogKey(WinForms.Keys keyData) { return false; }
        protected override bool IsInputKey(WinForms.Keys keyData) { return true; }
        protected override void OnKeyDown(WinForms.KeyEventArgs e)
        {
            Keys key = ToXna(e.KeyCode);
            Keyboard.SetKey(key, true);
            mNewKeys.Add(key);
            mLetGoKeys.Remove(key);
            e.Handled = true;
        }
        protected override void OnKeyUp(WinForms.KeyEventArgs e)
        {
            Keys key = ToXna(e.KeyCode);
            if (mNewKeys.Contains(key))
                mLetGoKeys.Add(key);
            else
                Keyboard.SetKey(key, false);
            e.Handled = true;
        }
        protected override void OnLostFocus(EventArgs e) { mNewKeys.Clear(); mLetGoKeys.Clear(); Keyboard.SetState(new KeyboardState()); base.OnLostFocus(e); }
        protected override void OnMouseMove(WinForms.MouseEventArgs e) { SetMouse(e.X, e.Y); }
        protected override void OnMouseDown(WinForms.MouseEventArgs e) { Focus(); mNewButtons |= e.Button; SetMouse(e.X, e.Y); }
        protected override void OnMouseUp(WinForms.MouseEventArgs e) { SetMouse(e.X, e.Y); }
        protected override void OnMouseWheel(WinForms.MouseEventArgs e) { mWheel += e.Delta; SetMouse(e.X, e.Y); }
        protected override void OnPaint(WinForms.PaintEventArgs e) { mGame.GraphicsDevice.Present(e.Graphics); }
        /// <summary>After an Update: lets go of the keys and buttons that were held only for it.</summary>
        internal void Updated()
        {
            foreach (Keys key in mLetGoKeys)
                Keyboard.SetKey(key, false);
            mLetGoKeys.Clear();
            mNewKeys.Clear();
            if (mNewButtons == WinForms.MouseButtons.None)
                return;
            mNewButtons = WinForms.MouseButtons.None;
            MouseState mouse = Mouse.GetState();
            SetMouse(mouse.X, mouse.Y);
        }
        private void SetMouse(int x, int y)
        {
            WinForms.MouseButtons b = WinForms.Control.MouseButtons | mNewButtons;
            Func<WinForms.MouseButtons, ButtonState> state = m => (b & m) != 0 ? ButtonState.Pressed : ButtonState.Released;
            Mouse.SetState(new MouseState(x, y, mWheel, state(WinForms.MouseButtons.Left), state(WinForms.MouseButtons.Middle),
                state(WinForms.MouseButtons.Right), state(WinForms.MouseButtons.XButton1), state(WinForms.MouseButtons.XButton2)));
        }
        private static Keys ToXna(WinForms.Keys key)
        {
            switch (key)
            {
                // Right Shift, Control and Alt also come out as the left keys, whereas XNA reports
                // RightShift, RightControl and RightAlt.
                case WinForms.Keys.ShiftKey: return Keys.LeftShift;
                case WinForms.Keys.ControlKey: return Keys.LeftControl;
                case WinForms.Keys.Menu: return Keys.LeftAlt;
                default: return (Keys)(int)key;
            }
        }
    }

    public class Game
    {
        private readonly List<IGameComponent> mNotInitialised = new List<IGameComponent>();
        private readonly Stopwatch mClock = new Stopwatch();
        private TimeSpan mTotalGameTime, mLastRealTime, mAccumulated;
        private bool mInitialised, mExiting;
        private volatile bool mTickQueued;

        public Game()
        {
            Services = new GameServiceContainer();
            Components = new GameComponentCollection();
            Components.ComponentAdded += c => { if (mInitialised) c.Initialize(); else mNotInitialised.Add(c); };
            Window = new GameWindow();
            TargetElapsedTime = TimeSpan.FromTicks(166667);
        }

        public GameServiceContainer Services { get; private set; }
        public GameComponentCollection Components { get; private set; }
        public GameWindow Window { get; private set; }
        public TimeSpan TargetElapsedTime { get; set; }
        /// <summary>
        /// Only stored: it does not show or hide the cursor, unlike XNA.
        /// </summary>
        public bool IsMouseVisible { get; set; }
        /// <summary>True while the game window has the focus; a game without a window (under test) counts as active.</summary>
        public bool IsActive { get { return Window.Form == null || Window.Form.ContainsFocus; } }
        public GraphicsDevice GraphicsDevice
        {
            get
            {
                IGraphicsDeviceService service = (IGraphicsDeviceService)Services.GetService(typeof(IGraphicsDeviceService));
                return service == null ? null : service.GraphicsDevice;
            }
        }

        /// <summary>Shows the game window and runs the game loop on its message loop until Exit.</summary>
        public void Run()
        {
            Window.Form = new GameForm(this) { Text = Window.Title, ClientSize = new System.Drawing.Size(Window.BackBufferWidth, Window.BackBufferHeight) };
            Window.Form.FormClosed += (s, e) => { mExiting = true; OnExiting(this, EventArgs.Empty); };
            Window.Form.Show();
            StartUp();
            // A Windows Forms timer ticks only every 15 ms or so under Mono, so ticks would often run two
            // Updates with the same input: a thread asks the form's message loop for a tick each millisecond.
            new System.Threading.Thread(() =>
            {
                while (!mExiting)
                {
                    if (!mTickQueued)
                    {
                        mTickQueued = true;
                        try { Window.Form.BeginInvoke((Action)(() => { mTickQueued = false; Tick(); })); }
                        catch (InvalidOperationException) { return; }
                    }
                    System.Threading.Thread.Sleep(1);
                }
            }) { IsBackground = true }.Start();
            if (!mExiting)
                WinForms.Application.Run(Window.Form);
        }

        /// <summary>Runs one fixed step: Update, then Draw (starting the game first if needed).</summary>
        public void RunOneFrame()
        {
            StartUp();
            Step(TargetElapsedTime);
            DrawFrame(TargetElapsedTime);
        }

        /// <summary>Closes the game window, which ends Run; a game without a window just exits.</summary>
        public void Exit()
        {
            mExiting = true;
            if (Window.Form != null)
                Window.Form.Close();
            else
                OnExiting(this, EventArgs.Empty);
        }

        public void ResetElapsedTime() { mAccumulated = TimeSpan.Zero; mLastRealTime = mClock.Elapsed; }

        private void StartUp()
        {
            if (mInitialised)
                return;
            mClock.Start();
            Initialize();
        }

        private void Tick()
        {
            if (mExiting)
                return;
            TimeSpan now = mClock.Elapsed, elapsed = now - mLastRealTime;
            mLastRealTime = now;
            mAccumulated += elapsed;
            if (mAccumulated < TargetElapsedTime)
                return;
            for (int steps = 0; mAccumulated >= TargetElapsedTime && steps < 5 && !mExiting; steps++)
            {
                mAccumulated -= TargetElapsedTime;
                Step(elapsed);
            }
            if (mAccumulated > TargetElapsedTime)
                mAccumulated = TimeSpan.Zero;
            if (!mExiting)
                DrawFrame(elapsed);
        }

        private void Step(TimeSpan elapsedReal)
        {
            mTotalGameTime += TargetElapsedTime;
            Update(new GameTime(mClock.Elapsed, elapsedReal, mTotalGameTime, TargetElapsedTime));
            if (Window.Form != null)
                Window.Form.Updated();
        }

        private void DrawFrame(TimeSpan elapsedReal)
        {
            Draw(new GameTime(mClock.Elapsed, elapsedReal, mTotalGameTime, TargetElapsedTime));
            if (Window.Form != null && !Window.Form.IsDisposed)
                using (System.Drawing.Graphics g = Window.Form.CreateGraphics())
                    GraphicsDevice.Present(g);
        }

        protected virtual void Initialize()
        {
            mInitialised = true;
            while (mNotInitialised.Count > 0)
            {
                IGameComponent component = mNotInitialised[0];
                mNotInitialised.RemoveAt(0);
                component.Initialize();
            }
            if (GraphicsDevice != null)
                LoadContent();
        }

        protected virtual void LoadContent() { }
        /// <summary>
        /// Never called here, whereas XNA calls UnloadContent as the game shuts down.
        /// </summary>
        protected virtual void UnloadContent() { }

        protected virtual void Update(GameTime gameTime)
        {
            foreach (IUpdateable item in Components.OfType<IUpdateable>().OrderBy(c => c.UpdateOrder).ToList())
                if (item.Enabled)
                    item.Update(gameTime);
        }

        protected virtual void Draw(GameTime gameTime)
        {
            foreach (IDrawable item in Components.OfType<IDrawable>().OrderBy(c => c.DrawOrder).ToList())
                if (item.Visible)
                    item.Draw(gameTime);
        }

        public event EventHandler Exiting;
        protected virtual void OnExiting(object sender, EventArgs args) { if (Exiting != null) Exiting(sender, args); }

    }
}
