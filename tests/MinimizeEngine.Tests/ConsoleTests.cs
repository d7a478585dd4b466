/*
 * Drives the BraleVex console through a real Game. Each test builds a ConsoleGame, feeds it
 * keyboard and mouse states a frame at a time, and then reads the console's shown lines, input
 * text, cursor and scroll position. Keystrokes and private-field reads go through Typist, and
 * every test but the last runs its body through Fresh.Run. Extra commands and CVars are registered
 * after construction, so they sit beside the console's own help, cvar, cls, listCommands, quit,
 * saveConfig and loadConfig. The last test checks CommandParser on its own, with no game.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using BraleVex;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace MinimizeEngine.Tests
{
    /// <summary>A game that adds the console as a game does, driven frame by frame with keystrokes.</summary>
    class ConsoleGame : Game
    {
        /// <summary>
        /// Public so that tests can call RegisterCVar, Print and Clear directly. It is qualified as
        /// BraleVex.Console because System.Console is also in scope.
        /// </summary>
        public BraleVex.Console Console;
        /// <summary>
        /// Set by OnExiting; the quit test reads it to see that the game was told to exit.
        /// </summary>
        public bool Exited;

        /// <summary>
        /// The graphics device is set up before the console is made from this game. The level
        /// decides which commands and CVars the user may reach. The console starts hidden, and the
        /// single RunOneFrame initialises the added components before any key is pressed.
        /// </summary>
        public ConsoleGame(UsageLevel level)
        {
            new GraphicsDeviceManager(this).ApplyChanges();
            Console = new BraleVex.Console(this, null, null);
            Console.UserLevel = level;
            Console.DrawConsole = false;
            Components.Add(Console);
            RunOneFrame();
        }

        protected override void OnExiting(object sender, EventArgs args) { Exited = true; }

        public void Press(params Keys[] keys) { Typist.Press(this, keys); }
        public void Open() { Typist.Open(this, Console); }
        public void Type(string text) { Typist.Type(this, text); }
        public void Run(string line) { Typist.Run(this, Console, line); }

        public List<string> Lines { get { return Typist.Lines(Console); } }
        /// <summary>
        /// These three read the console's private fields by the names given, so they must match the
        /// field names in BraleVex.Console.
        /// </summary>
        public string Input { get { return (string)Typist.Field(Console, "m_sCommandText"); } }
        public int Cursor { get { return (int)Typist.Field(Console, "m_iCursorPos"); } }
        public int ScrollLine { get { return (int)Typist.Field(Console, "m_iCurrentLine"); } }
    }

    /// <summary>
    /// A command at DEBUGDEV, above the NORMAL user most tests use. It shows that permission hides
    /// a command from completion and listing and refuses it when run. Invoke does nothing and
    /// reports success.
    /// </summary>
    class Command_Secret : Command
    {
        public Command_Secret() : base("secret", "secret", UsageLevel.DEBUGDEV) { }
        public override bool Invoke(List<string> args) { return true; }
    }

    public class ConsoleTests
    {
        [Fact]
        public void TildeOpensTheConsoleAndEnterRunsTheTypedLine() { Fresh.Run(TildeOpensTheConsoleAndEnterRunsTheTypedLineBody); }
        static void TildeOpensTheConsoleAndEnterRunsTheTypedLineBody()
        {
            ConsoleGame game = new ConsoleGame(UsageLevel.NORMAL);
            game.Press(Keys.OemTilde);
            Assert.True(game.Console.DrawConsole);
            game.Type("help lis");
            // Typed at speed: Shift goes down in the same frame as the C, one frame after the t.
            Keyboard.SetState(new KeyboardState(Keys.T));
            game.RunOneFrame();
            game.Press(Keys.LeftShift, Keys.C);
            game.Type("ommands");
            game.Press(Keys.Enter);
            // The typed line is echoed with the User >> prefix before the help text. The C is
            // upper case even though Shift and C went down together. Enter empties the input
            // field.
            Assert.Equal(new[] { "User >> help listCommands", "listCommands: Lists the commands you may use" }, game.Lines);
            Assert.Equal("", game.Input);
        }

        [Fact]
        public void EscapeOrTildeClosesTheConsole() { Fresh.Run(EscapeOrTildeClosesTheConsoleBody); }
        static void EscapeOrTildeClosesTheConsoleBody()
        {
            ConsoleGame game = new ConsoleGame(UsageLevel.NORMAL);
            game.Open();
            game.Press(Keys.Escape);
            Assert.False(game.Console.DrawConsole);
            game.Open();
            game.Press(Keys.OemTilde);
            Assert.False(game.Console.DrawConsole);
        }

        [Fact]
        public void EditingKeysMoveTheCursorAndChangeTheLine() { Fresh.Run(EditingKeysMoveTheCursorAndChangeTheLineBody); }
        static void EditingKeysMoveTheCursorAndChangeTheLineBody()
        {
            ConsoleGame game = new ConsoleGame(UsageLevel.NORMAL);
            game.Open();
            game.Type("abd");
            game.Press(Keys.Left);
            game.Type("c");
            // Left moves the cursor from 3 to 2, so c lands between b and d.
            Assert.Equal("abcd", game.Input);
            game.Press(Keys.Back);
            Assert.Equal("abd", game.Input);
            // Back removes the character before the cursor: abcd with the cursor at 3 becomes abd
            // with the cursor at 2.
            Assert.Equal(2, game.Cursor);
            game.Press(Keys.Home);
            // Home puts the cursor at 0, and Delete removes the character under it, the a.
            game.Press(Keys.Delete);
            Assert.Equal("bd", game.Input);
            // With Shift held, Right goes from 0 to the end of bd in one press rather than one
            // character, which is why X is appended. Shift+Left likewise returns to 0.
            game.Press(Keys.LeftShift, Keys.Right);
            game.Type("X");
            Assert.Equal("bdX", game.Input);
            game.Press(Keys.LeftShift, Keys.Left);
            Assert.Equal(0, game.Cursor);
            // End puts the cursor after the last of the three characters.
            game.Press(Keys.End);
            Assert.Equal(3, game.Cursor);
        }

        [Fact]
        public void UpAndDownWalkTheHistoryAndWrap() { Fresh.Run(UpAndDownWalkTheHistoryAndWrapBody); }
        static void UpAndDownWalkTheHistoryAndWrapBody()
        {
            ConsoleGame game = new ConsoleGame(UsageLevel.NORMAL);
            // Each Run adds its line to the history.
            foreach (string line in new[] { "x1", "x2", "x3", "x4", "x5", "x6" })
                game.Run(line);
            // Five entries are kept, so x1 is gone.
            game.Press(Keys.Up);
            Assert.Equal("x6", game.Input);
            game.Press(Keys.Up);
            Assert.Equal("x5", game.Input);
            // Down steps back toward newer entries.
            game.Press(Keys.Down);
            Assert.Equal("x6", game.Input);
            // Past the newest entry, Down wraps to the oldest one kept, x2.
            game.Press(Keys.Down);
            Assert.Equal("x2", game.Input);
        }

        [Fact]
        public void TabCompletesOneMatchACommonPrefixOrListsTheOptions() { Fresh.Run(TabCompletesBody); }
        static void TabCompletesBody()
        {
            ConsoleGame game = new ConsoleGame(UsageLevel.NORMAL);
            // Volume is a prefix of VolumeMusic, so completing Vo has two matches.
            game.Console.RegisterCVar(new CVar("Volume", "1", CVarType.INT, UsageLevel.NORMAL, true));
            game.Console.RegisterCVar(new CVar("VolumeMusic", "1", CVarType.INT, UsageLevel.NORMAL, true));
            // The DEBUGDEV secret command starts with s, like saveConfig, but a NORMAL user is
            // never offered it.
            game.Console.RegisterCommand(new Command_Secret());
            game.Open();
            game.Type("he");
            game.Press(Keys.Tab);
            // A single match is completed and given a trailing space, ready for the next word.
            Assert.Equal("help ", game.Input);
            game.Type("s");
            game.Press(Keys.Tab);
            // After help, the argument is completed against command names. The hidden secret
            // leaves saveConfig as the one match.
            Assert.Equal("help saveConfig ", game.Input);

            // Enter runs the completed line, which empties the input for the next case.
            game.Press(Keys.Enter);
            game.Type("cvar Vo");
            game.Press(Keys.Tab);
            // Both matches share the prefix Volume, so the text stops there, with no space,
            // because the name is still ambiguous.
            Assert.Equal("cvar Volume", game.Input);
            game.Press(Keys.Enter);
            game.Type("help c");
            game.Press(Keys.Tab);
            // cls and cvar share nothing past c, so no text is added. The options are printed
            // instead as one comma-separated line, each with the help prefix.
            Assert.Equal("Available Commands: help cls,help cvar", game.Lines.Last());
        }

        [Fact]
        public void PageKeysAndTheWheelScrollWithinTheOutput() { Fresh.Run(ScrollBody); }
        static void ScrollBody()
        {
            ConsoleGame game = new ConsoleGame(UsageLevel.NORMAL);
            // Fourteen lines are more than fit on screen, which leaves room to scroll back.
            for (int i = 0; i < 14; i++)
                game.Console.Print("line " + i);
            game.Open();
            game.Press(Keys.PageUp);
            // One PageUp moves the view one line back from 0.
            Assert.Equal(-1, game.ScrollLine);
            // The wheel value goes from 0 to 240, two notches of 120, and the view moves two more
            // lines back, from -1 to -3.
            Mouse.SetState(new MouseState(0, 0, 240, ButtonState.Released, ButtonState.Released, ButtonState.Released, ButtonState.Released, ButtonState.Released));
            game.RunOneFrame();
            Assert.Equal(-3, game.ScrollLine);
            // Going back down to 120 is one notch the other way, so the view moves one line
            // forward.
            Mouse.SetState(new MouseState(0, 0, 120, ButtonState.Released, ButtonState.Released, ButtonState.Released, ButtonState.Released, ButtonState.Released));
            game.RunOneFrame();
            Assert.Equal(-2, game.ScrollLine);
            // 14 lines, 10 shown: no further back than -4.
            for (int i = 0; i < 6; i++)
                game.Press(Keys.PageUp);
            // Six presses from -2 stop at the limit of -4.
            Assert.Equal(-4, game.ScrollLine);
            game.Press(Keys.PageDown);
            Assert.Equal(-3, game.ScrollLine);
            // Clearing while scrolled back, then printing a little more than a screen, draws the newest lines.
            game.Run("cls");
            for (int i = 0; i < 11; i++)
                game.Console.Print("again " + i);
            game.RunOneFrame();
            Assert.Equal(0, game.ScrollLine);
        }

        [Fact]
        public void CVarCommandSetsShowsAndWarns() { Fresh.Run(CVarCommandBody); }
        static void CVarCommandBody()
        {
            ConsoleGame game = new ConsoleGame(UsageLevel.NORMAL);
            CVar volume = new CVar("Volume", "1", CVarType.INT, UsageLevel.NORMAL, true);
            game.Console.RegisterCVar(volume);
            game.Console.RegisterCVar(new CVar("Hidden", "1", CVarType.INT, UsageLevel.DEV, true));
            game.Console.RegisterCommand(new Command_Secret());
            // Volume is an INT CVar, so 5 is accepted and stored.
            game.Run("cvar Volume 5");
            Assert.Equal("5", volume.ToString());
            game.Run("cvar Volume");
            Assert.Equal("CVar Volume value: 5 usage: cvar Volume <int> (default: 1)", game.Lines.Last());
            // x fails the INT type, so the reply is the usage line with no value part.
            game.Run("cvar Volume x");
            Assert.Equal("CVar Volume usage: cvar Volume <int> (default: 1)", game.Lines.Last());
            game.Run("cvar Nope 1");
            Assert.Equal("CVar Nope not found.", game.Lines.Last());
            // An unknown command name gets its own message, separate from an unknown CVar.
            game.Run("nope");
            Assert.Equal("Command nope doesn't exist.", game.Lines.Last());
            game.Run("secret");
            Assert.Equal("Don't have the required permission to use the command: secret", game.Lines.Last());
            // Hidden exists but needs DEV, above this NORMAL user, so the user gets a refusal
            // rather than not-found.
            game.Run("cvar Hidden 2");
            Assert.Equal("Don't have the required permission to use the CVar: Hidden", game.Lines.Last());
            // With no name given, the cvar command prints its own usage.
            game.Run("cvar");
            Assert.Equal("Command cvar usage: cvar NAME [value]", game.Lines.Last());
        }

        [Fact]
        public void ClsListCommandsAndQuit() { Fresh.Run(ClsListCommandsAndQuitBody); }
        static void ClsListCommandsAndQuitBody()
        {
            ConsoleGame game = new ConsoleGame(UsageLevel.NORMAL);
            game.Console.RegisterCommand(new Command_Secret());
            // The listing is in name order, each command with its description, and the DEBUGDEV
            // secret command is left out.
            game.Run("listCommands");
            Assert.Equal(new[] { "User >> listCommands", "cls - Clears the console output", "cvar - cvar NAME [value]",
                "help - help NAME - shows how to use a command", "listCommands - Lists the commands you may use",
                "loadConfig - Loads the CVars from the config file", "quit - Exits the game", "saveConfig - Saves the CVars to the config file" }, game.Lines);
            // cls empties the shown lines, including its own echo.
            game.Run("cls");
            Assert.Empty(game.Lines);
            game.Run("quit");
            Assert.True(game.Exited);
        }

        [Fact]
        public void SaveConfigThenLoadConfigBringsTheSavedValueBack() { Fresh.Run(ConfigBody); }
        static void ConfigBody()
        {
            ConsoleGame game = new ConsoleGame(UsageLevel.NORMAL);
            CVar volume = new CVar("Volume", "1", CVarType.INT, UsageLevel.NORMAL, true);
            game.Console.RegisterCVar(volume);
            game.Run("cvar Volume 5");
            // saveConfig writes the current value, 5. The later 7 is only in memory until
            // loadConfig replaces it.
            game.Run("saveConfig");
            game.Run("cvar Volume 7");
            game.Run("loadConfig");
            Assert.Equal("5", volume.ToString());
            // The config file is in the user's documents folder, under SavedGames, a folder named
            // after the running application domain, and then BraleVex.
            string file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "SavedGames", AppDomain.CurrentDomain.FriendlyName, "BraleVex", "CVars.conf");
            Assert.Contains("Volume", File.ReadAllText(file));

            // Text that is not a config makes loadConfig fail. It prints the message, and Volume
            // keeps the 5 it already had.
            File.WriteAllText(file, "not a config");
            game.Run("loadConfig");
            Assert.Equal("--- Config File Could Not Be Read ---", game.Lines.Last());
            Assert.Equal("5", volume.ToString());
        }

        [Fact]
        public void AtDebugDevPrintedLinesGoToTheLogFile() { Fresh.Run(DebugLogBody); }
        static void DebugLogBody()
        {
            // At DEBUGDEV, printed lines also go to Debug.log, and the log keeps lines that cls
            // removed from the screen.
            ConsoleGame game = new ConsoleGame(UsageLevel.DEBUGDEV);
            game.Run("cls");
            // A line at level 0 reaches the log but is not among the shown lines.
            game.Console.Print("hidden", (ConsoleLevel)0);
            game.Console.Dispose();
            string log = File.ReadAllText("Debug.log");
            // Logged lines are matched with a space before their text.
            Assert.Contains(" --- Intialised Console ---", log);
            Assert.Contains(" User >> cls", log);
            Assert.Contains(" hidden", log);
            Assert.DoesNotContain("hidden", game.Lines);
        }

        [Fact]
        public void CtrlVAndInsertPasteTheClipboardText() { Fresh.Run(PasteBody); }
        static void PasteBody()
        {
            ConsoleGame game = new ConsoleGame(UsageLevel.NORMAL);
            // Windows Forms clipboard calls need an STA thread. The text is set on one, and that
            // thread is joined before the console opens.
            Thread setter = new Thread(() => System.Windows.Forms.Clipboard.SetText("cls"));
            setter.SetApartmentState(ApartmentState.STA);
            setter.Start();
            setter.Join();
            game.Open();
            // The paste thread reads the clipboard twice, for the text and then for the cursor, so each wait
            // lasts until the cursor moves: two threads in Mono's clipboard at once crash the process.
            game.Press(Keys.LeftControl, Keys.V);
            // Up to 50 waits of 100 ms, five seconds in all, until the cursor reaches 3, the end
            // of cls.
            for (int i = 0; i < 50 && game.Cursor != 3; i++)
                Thread.Sleep(100);
            Assert.Equal("cls", game.Input);
            // Insert also pastes at the cursor, giving clscls with the cursor at 6.
            game.Press(Keys.Insert);
            for (int i = 0; i < 50 && game.Cursor != 6; i++)
                Thread.Sleep(100);
            Assert.Equal("clscls", game.Input);
        }

        [Fact]
        public void PrintHidesDebugBelowDebugDevAndWrapsLongLines() { Fresh.Run(PrintBody); }
        static void PrintBody()
        {
            ConsoleGame game = new ConsoleGame(UsageLevel.NORMAL);
            // A DEBUG line is hidden from a NORMAL user, while a TXTFILE line is shown.
            game.Console.Print("debug", ConsoleLevel.DEBUG);
            game.Console.Print("echo", ConsoleLevel.TXTFILE);
            Assert.Equal(new[] { "echo" }, game.Lines);

            game.Console.Clear();
            // perLine is how many widths of a fit in 800 pixels; with a width of 8 that is 100.
            // The line of perLine words joined by spaces is 5 × perLine − 1 characters long, so it
            // must wrap.
            int width = (int)game.Console.Font.MeasureString("a").X, perLine = 800 / width;
            string words = string.Join(" ", Enumerable.Repeat("word", perLine));
            game.Console.Print(words);
            // Joining the wrapped lines gives back the original, so no character is dropped at a
            // break.
            Assert.Equal(words, string.Concat(game.Lines));
            Assert.True(game.Lines.Count > 1);
            Assert.All(game.Lines, l => Assert.True(l.Length <= perLine));
            // The break is made before a space, not inside a word.
            Assert.EndsWith("word", game.Lines[0]);
        }

        [Fact]
        public void CommandParserHandlesQuotesEscapesAndEmptyTokens()
        {
            string name;
            List<string> args;
            // The input is cvar, two spaces, Name, a quoted pair of words, then \"q\\ with an
            // escaped quote and an escaped backslash. The double space adds no empty argument. The
            // quotes group the two words and are dropped. The escapes become a plain quote and a
            // plain backslash.
            Assert.True(new CommandParser("cvar  Name \"two words\" \\\"q\\\\").Parse(out name, out args));
            Assert.Equal("cvar", name);
            Assert.Equal(new[] { "Name", "two words", "\"q\\" }, args);
            // A backslash before b is not an accepted escape, so parsing fails.
            Assert.False(new CommandParser("cvar a\\b").Parse(out name, out args));
            // Quotes around the command name are kept, unlike quotes around arguments.
            Assert.True(new CommandParser("\"quoted\"").Parse(out name, out args));
            Assert.Equal("\"quoted\"", name);
            // A leading space ends an empty first token, which becomes the name, and x becomes the
            // only argument.
            Assert.True(new CommandParser(" x").Parse(out name, out args));
            Assert.Equal("", name);
            Assert.Equal(new[] { "x" }, args);
        }
    }
}
