using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace MinimizeEngine.Tests
{
    /// <summary>Types into a running game through the stand-in's keyboard, one frame per key state.</summary>
    static class Typist
    {
        /// <summary>Holds the keys for a frame, then lets go long enough for the console to take the same key again.</summary>
        public static void Press(Game game, params Keys[] keys)
        {
            Keyboard.SetState(new KeyboardState(keys));
            game.RunOneFrame();
            Keyboard.SetState(new KeyboardState());
            for (int i = 0; i < 8; i++)
                game.RunOneFrame();
        }

        public static void Open(Game game, BraleVex.Console console)
        {
            if (!console.DrawConsole)
                Press(game, Keys.OemTilde);
        }

        public static void Type(Game game, string text)
        {
            foreach (char c in text)
            {
                if (char.IsUpper(c)) Press(game, Keys.LeftShift, Keys.A + (c - 'A'));
                else if (char.IsLower(c)) Press(game, Keys.A + (c - 'a'));
                else if (char.IsDigit(c)) Press(game, Keys.D0 + (c - '0'));
                else if (c == '"') Press(game, Keys.LeftShift, Keys.D2);
                else if (c == '.') Press(game, Keys.OemPeriod);
                else if (c == '-') Press(game, Keys.OemMinus);
                else Press(game, Keys.Space);
            }
        }

        /// <summary>Opens the console, types the line and presses Enter.</summary>
        public static void Run(Game game, BraleVex.Console console, string line)
        {
            Open(game, console);
            Type(game, line);
            Press(game, Keys.Enter);
        }

        public static List<string> Lines(BraleVex.Console console) { return (List<string>)Field(console, "m_lConsoleText"); }

        public static object Field(BraleVex.Console console, string name)
        {
            return typeof(BraleVex.Console).GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(console);
        }
    }
}
