using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace MinimizeEngine.Tests
{
    public class ConsoleTests
    {
        /// <summary>A game that adds the console as a game does, driven frame by frame.</summary>
        class ConsoleGame : Game
        {
            public BraleVex.Console Console;
            public ConsoleGame(BraleVex.UsageLevel level)
            {
                new GraphicsDeviceManager(this).ApplyChanges();
                Console = new BraleVex.Console(this, null, null);
                Console.UserLevel = level;
                Console.DrawConsole = false;
                Components.Add(Console);
                RunOneFrame();
            }

            public void Press(params Keys[] keys)
            {
                Keyboard.SetState(new KeyboardState(keys));
                RunOneFrame();
                Keyboard.SetState(new KeyboardState());
                RunOneFrame();
            }

            public void Type(string line)
            {
                foreach (char c in line)
                    Press(c == ' ' ? Keys.Space : (char.IsDigit(c) ? Keys.D0 + (c - '0') : Keys.A + (char.ToUpper(c) - 'A')));
                Press(Keys.Enter);
            }

            public List<string> Lines { get { return (List<string>)Field("m_lConsoleText"); } }
            public string Input { get { return (string)Field("m_sCommandText"); } }
            public object Field(string name)
            {
                return typeof(BraleVex.Console).GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(Console);
            }
        }

        [Fact]
        public void TildeOpensTypedLineRunsAndEchoes() { Fresh.Run(TildeOpensTypedLineRunsAndEchoesBody); }
        static void TildeOpensTypedLineRunsAndEchoesBody()
        {
            ConsoleGame game = new ConsoleGame(BraleVex.UsageLevel.NORMAL);
            game.Press(Keys.OemTilde);
            Assert.True(game.Console.DrawConsole);
            game.Type("help cls");
            Assert.True(game.Lines.Contains("User >> help cls"), string.Join("|", game.Lines) + " input=" + game.Input);
            Assert.Contains("cls: Clears the console output", game.Lines);
        }
    }
}
