// Stand-in for XNA 3.1's Microsoft.Xna.Framework.Input: keyboard and mouse states come from the
// game window's events (GameWindow), and a test may set them; no game pad is ever connected.
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.Xna.Framework.Input
{
    /// <summary>XNA's key values, which are the Windows virtual-key codes (as Windows Forms' are).</summary>
    public enum Keys
    {
        None = 0, Back = 8, Tab = 9, Enter = 13, Pause = 19, CapsLock = 20, Escape = 27, Space = 32,
        PageUp = 33, PageDown = 34, End = 35, Home = 36, Left = 37, Up = 38, Right = 39, Down = 40,
        Insert = 45, Delete = 46,
        D0 = 48, D1, D2, D3, D4, D5, D6, D7, D8, D9,
        A = 65, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        NumPad0 = 96, NumPad1, NumPad2, NumPad3, NumPad4, NumPad5, NumPad6, NumPad7, NumPad8, NumPad9,
        Multiply = 106, Add = 107, Separator = 108, Subtract = 109, Decimal = 110, Divide = 111,
        F1 = 112, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        LeftShift = 160, RightShift = 161, LeftControl = 162, RightControl = 163, LeftAlt = 164, RightAlt = 165,
        OemSemicolon = 186, OemPlus = 187, OemComma = 188, OemMinus = 189, OemPeriod = 190, OemQuestion = 191,
        OemTilde = 192, OemOpenBrackets = 219, OemPipe = 220, OemCloseBrackets = 221, OemQuotes = 222,
        OemBackslash = 226
    }

    public enum ButtonState { Released, Pressed }

    public enum Buttons
    {
        DPadUp = 1, DPadDown = 2, DPadLeft = 4, DPadRight = 8, Start = 16, Back = 32,
        A = 4096, B = 8192, X = 16384, Y = 32768, LeftThumbstickUp = 268435456, LeftThumbstickDown = 536870912
    }

    public struct KeyboardState
    {
        private readonly Keys[] mPressed;
        public KeyboardState(params Keys[] keys) { mPressed = keys == null ? new Keys[0] : keys.Distinct().OrderBy(k => k).ToArray(); }
        /// <summary>The held keys in ascending key value, as XNA gives them.</summary>
        public Keys[] GetPressedKeys() { return mPressed == null ? new Keys[0] : (Keys[])mPressed.Clone(); }
        public bool IsKeyDown(Keys key) { return mPressed != null && mPressed.Contains(key); }
        public bool IsKeyUp(Keys key) { return !IsKeyDown(key); }
    }

    public static class Keyboard
    {
        private static readonly List<Keys> sDown = new List<Keys>();
        public static KeyboardState GetState() { lock (sDown) return new KeyboardState(sDown.ToArray()); }
        /// <summary>Sets the keys that are held down (the game window does this from its key events).</summary>
        public static void SetState(KeyboardState state) { lock (sDown) { sDown.Clear(); sDown.AddRange(state.GetPressedKeys()); } }
        internal static void SetKey(Keys key, bool down)
        {
            lock (sDown) { sDown.Remove(key); if (down) sDown.Add(key); }
        }
    }

    public struct MouseState
    {
        public MouseState(int x, int y, int scrollWheel, ButtonState leftButton, ButtonState middleButton, ButtonState rightButton,
                          ButtonState xButton1, ButtonState xButton2) : this()
        {
            X = x; Y = y; ScrollWheelValue = scrollWheel; LeftButton = leftButton; RightButton = rightButton;
        }
        public int X { get; private set; }
        public int Y { get; private set; }
        public int ScrollWheelValue { get; private set; }
        public ButtonState LeftButton { get; private set; }
        public ButtonState RightButton { get; private set; }
    }

    public static class Mouse
    {
        private static MouseState sState;
        public static MouseState GetState() { return sState; }
        /// <summary>Sets the mouse state (the game window does this from its mouse events).</summary>
        public static void SetState(MouseState state) { sState = state; }
    }

    public struct GamePadState
    {
        public bool IsButtonDown(Buttons button) { return false; }
        public bool IsButtonUp(Buttons button) { return true; }
    }

    public static class GamePad
    {
        public static GamePadState GetState(PlayerIndex playerIndex) { return new GamePadState(); }
    }
}
