using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

using MinimizeEngine.Managers;

namespace MinimizeEngine.Managers
{
    /// <summary>
    /// Keeps this frame's and last frame's states so presses can be detected as up-to-down edges.
    /// </summary>
    public class MEInputManager : GameComponent
    {
        public KeyboardState CurrentKeyboardState;
        public GamePadState CurrentGamePadState;
        public MouseState CurrentMouseState;

        public KeyboardState LastKeyboardState;
        public GamePadState LastGamePadState;
        public MouseState LastMouseState;

        private Point mLastMouseLocation;
        private Vector2 mMouseMoved;
        public Vector2 MouseMoved
        {
            get { return mMouseMoved; }
        }

        public MEInputManager(Game game) : base(game)
        {
            base.Enabled = true;

            //initialize the states completely to empty
            LastKeyboardState = CurrentKeyboardState;
            LastGamePadState = CurrentGamePadState;
            LastMouseState = CurrentMouseState;

            //initialize to the correct state
            CurrentKeyboardState = Keyboard.GetState();
            // Only player one's gamepad is read, whatever ControllingPlayer is set to on a screen.
            CurrentGamePadState = GamePad.GetState(PlayerIndex.One);
            CurrentMouseState = Mouse.GetState();

            // Last minus current, so moving the mouse right or down gives negative values. Here
            // Last is still the default state, so the first value is the negated cursor position.
            mMouseMoved = new Vector2(LastMouseState.X - CurrentMouseState.X, (LastMouseState.Y - CurrentMouseState.Y));

            mLastMouseLocation = new Point(CurrentMouseState.X, CurrentMouseState.Y);
        }

        /// <summary>
        /// This is a separate parameterless method, not GameComponent.Update(GameTime), so it must
        /// be called explicitly once per frame before any queries. A second call in the same frame
        /// makes Last equal Current and loses that frame's presses.
        /// </summary>
        public void Update()
        {
            // Input is only read while the console is not drawn
            if (!MinimizeEngine.Console.DrawConsole)
            {

                // remember where the controls were last frame
                LastKeyboardState = CurrentKeyboardState;
                LastGamePadState = CurrentGamePadState;
                LastMouseState = CurrentMouseState;

                // Set the current states to reference the states of the current frame
                CurrentKeyboardState = Keyboard.GetState();
                CurrentGamePadState = GamePad.GetState(PlayerIndex.One);
                CurrentMouseState = Mouse.GetState();

                // Same sign convention as in the constructor.
                mMouseMoved = new Vector2(LastMouseState.X - CurrentMouseState.X, (LastMouseState.Y - CurrentMouseState.Y));

                mLastMouseLocation = new Point(CurrentMouseState.X, CurrentMouseState.Y);
            }
        }


        /// <summary>
        /// Function to check if the key is pressed now and was up last frame
        /// Simulates events
        /// </summary>
        /// <param name="key">Keyboard key code</param>
        /// <returns>true if event happened, false otherwise</returns>
        public bool IsNewKeyPress(Keys key)
        {
            //Checks for if the current frame has the key pressed, and the last frame did not have the key pressed
            return (CurrentKeyboardState.IsKeyDown(key) && LastKeyboardState.IsKeyUp(key));
        }
        /// <summary>
        /// Check for button presses on the xbox controller
        /// </summary>
        /// <param name="button">Xbox 360 controller button</param>
        /// <returns>true if event happened, false otherwise</returns>
        public bool IsNewButtonPress(Buttons button)
        {
            //Checks if the button was pressed in the current frame but not present in the last frame
            return (CurrentGamePadState.IsButtonDown(button) && LastGamePadState.IsButtonUp(button));
        }

        public bool IsCursorWithinWindowBounds()
        {
            int w = MEEngineManager.Game.Window.ClientBounds.Width;
            int h = MEEngineManager.Game.Window.ClientBounds.Height;

            // Coordinates are relative to the client area, so 0 is its left or top column and w or
            // h lies just outside.
            if (CurrentMouseState.X >= 0 && CurrentMouseState.X < w && CurrentMouseState.Y >= 0 && CurrentMouseState.Y < h)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        #region Custom Button Callback Functions

        /// <summary>
        /// Function to check what button was pressed when we want to select a menu option
        /// </summary>
        /// <returns>true when the button was pressed, false if not</returns>
        public bool IsMenuOptionSelected()
        {
            // Edge-triggered, so holding Enter or A selects only once.
            return IsNewKeyPress(Keys.Enter) || IsNewButtonPress(Buttons.A);
        }

        /// <summary>
        /// Callback function to check which button was pressed when asking for cancellation
        /// </summary>
        /// <returns>true if the proper button was pressed, false otherwise</returns>
        public bool IsMenuOptionCancel()
        {
            // Escape doubles as cancel and pause (see IsPause). On the pad the two use different
            // buttons, B and Start.
            return IsNewKeyPress(Keys.Escape) || IsNewButtonPress(Buttons.B);
        }

        /// <summary>
        /// Callback function to check for an up button press, used mainly for menu navigation
        /// </summary>
        /// <returns>true if up button was pressed, false otherwise</returns>
        public bool IsMenuOptionUp()
        {
            // The up arrow key, the D-pad up button or the left thumbstick pushed up
            return IsNewKeyPress(Keys.Up) || IsNewButtonPress(Buttons.DPadUp) || IsNewButtonPress(Buttons.LeftThumbstickUp); 
        }

        /// <summary>
        /// Callback function to check for a down button press, mainly used for menu navigation
        /// </summary>
        /// <returns>true if down button was pressed, false otherwise</returns>
        public bool IsMenuOptionDown()
        {
            // The down arrow key, the D-pad down button or the left thumbstick pushed down
            return IsNewKeyPress(Keys.Down) || IsNewButtonPress(Buttons.DPadDown) || IsNewButtonPress(Buttons.LeftThumbstickDown);
        }

        /// <summary>
        /// Callback function to check which button was pressed when pausing the game
        /// </summary>
        /// <returns>true if Escape or the Start button was pressed, false otherwise</returns>
        public bool IsPause()
        {
            return IsNewKeyPress(Keys.Escape) || IsNewButtonPress(Buttons.Start);
        }

        #endregion



    }
}
