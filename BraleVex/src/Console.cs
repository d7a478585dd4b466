using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.GamerServices;

using System.Threading;

using System.IO;

namespace BraleVex
{
    /// <summary>
    /// Flags values are powers of two so levels can be combined; TXTFILE is NORM + DEBUG = 12,
    /// which matches no single case in GetColour and so is drawn in the NORM colour.
    /// </summary>
    [Flags]
    public enum ConsoleLevel
    {
        FAIL = 1,
        WARN = 2,
        NORM = 4,
        DEBUG = 8,
        /// <summary>
        /// TXTFILE is not equal to DEBUG, so Print never hides it by user level; the typed command
        /// is always echoed.
        /// </summary>
        TXTFILE = NORM + DEBUG
    }

    public class Console : DrawableGameComponent
    {
        #region Members
        #region CONST's
        private const int HISTORY_SIZE = 5; //Size of the input history
        private const int INPUT_MAX = 250; //Maximum Input Characters (255 MAX per MSDN)
        /// <summary>
        /// One interval in milliseconds serves as the key repeat delay and as the grace period
        /// after opening, during which the tilde that opened the console cannot also close it.
        /// </summary>
        private const long KEYSTROKE_SPEED = 115; //Keycheck interval in milliseconds
        #endregion
        #region Game Variables
        private Game m_pGame;
        private object m_pGameManager;
       
        private ContentManager m_pContent; //Content Manager
        private SpriteBatch m_pSpriteBatch; //Sprite Renderer
        private StorageContainer m_pContainer;

        private List<string> m_lConsoleText; //List of console output
        private List<string> m_lHistoryText; //List of console input history

        private List<Color> m_lLineColour; //List of console output Colours.
        #endregion
        #region Command parser
        private Dictionary<string, Command> m_dCommands; //List of Commands
        #endregion
        #region CVar parser
        private Dictionary<string, CVar> m_dCVars; //List of Cvars
        #endregion
        #region Keyboard Input vars
        private string m_sCommandText; //Command Buffer
        private int m_iHistoryIndex; //Iterator varaible for history
        private int m_iCurrentLine; //Scroll offset of the console output
        private int m_iCursorPos;
        #endregion
        #region Console vars
        private double m_dTimeOpened;
        private bool m_bJustOpened;
        private Vector2 m_vConsoleSize;
        private Texture2D m_tBlankTexture; //Blank

        //console background
        private RectangleSprite m_pBackground;

        private SpriteFont m_fFont; //Console Font

        private KeyboardState m_pKeyboardState;
        private KeyboardState m_pLastKeyboardState;

        private MouseState m_pMouseState;
        private MouseState m_pLastMouseState;


        private Color[] m_aTextColours; //Holds colours for logging

        private string m_sConfig; //name of config
        private string m_sConfigFolder; //name of config folder

        private int m_iConsoleLines; //How many lines the console can show
        /// <summary>
        /// Oldest output lines beyond this count are dropped by ResizeMessages; it starts at
        /// INPUT_MAX, so 250 lines.
        /// </summary>
        private int m_iMaxLines; //The maximum number of lines a user can output
        private int m_iFontHeight; //measured height of a font letter
        /// <summary>
        /// Game time in milliseconds of the last accepted key press, used to space out repeats of a
        /// held key.
        /// </summary>
        private double m_dLastKeyPress; //Last time a key was pressed
        private bool m_bShowCursor; //toggle for '|'
        private bool m_bShowBackground; //toggle to show black background
        private  UsageLevel m_eUsageLevel = UsageLevel.NORMAL; //Show level

        //Log lines kept until the log file is available
        List<string> m_lFileBuffer;

        private StreamWriter m_LogWriter; //Writer
        private string m_sLog; //Filename
        #endregion
        #region Key Input
        /// <summary>
        /// Key names are matched against Keys.ToString(), and the first entry with a matching name
        /// wins, so only the first of two entries with the same name ever takes effect.
        /// </summary>
        AllowedInput[] m_aAllowedInput =
        {
		    // Row 1
            new AllowedInput("D1", "1", "!"),
            new AllowedInput("D2", "2", "\""),
            new AllowedInput("D3", "3", "£"),
            new AllowedInput("D4", "4", "$"),
            new AllowedInput("D5", "5", "%"),
            new AllowedInput("D6", "6", "^"),
            new AllowedInput("D7", "7", "&"),
            new AllowedInput("D8", "8", "*"),
            new AllowedInput("D9", "9", "("),
            new AllowedInput("D0", "0", ")"),

		    // Number Pad
            new AllowedInput("NumPad1", "1", "1"),
            new AllowedInput("NumPad2", "2", "2"),
            new AllowedInput("NumPad3", "3", "3"),
            new AllowedInput("NumPad4", "4", "4"),
            new AllowedInput("NumPad5", "5", "5"),
            new AllowedInput("NumPad6", "6", "6"),
            new AllowedInput("NumPad7", "7", "7"),
            new AllowedInput("NumPad8", "8", "8"),
            new AllowedInput("NumPad9", "9", "9"),
            new AllowedInput("NumPad0", "0", "0"),

		    // QWERTY
            new AllowedInput("A", "a", "A"),
            new AllowedInput("B", "b", "B"),
            new AllowedInput("C", "c", "C"),
            new AllowedInput("D", "d", "D"),
            new AllowedInput("E", "e", "E"),
            new AllowedInput("F", "f", "F"),
            new AllowedInput("G", "g", "G"),
            new AllowedInput("H", "h", "H"),
            new AllowedInput("I", "i", "I"),
            new AllowedInput("J", "j", "J"),
            new AllowedInput("K", "k", "K"),
            new AllowedInput("L", "l", "L"),
            new AllowedInput("M", "m", "M"),
            new AllowedInput("N", "n", "N"),
            new AllowedInput("O", "o", "O"),
            new AllowedInput("P", "p", "P"),
            new AllowedInput("Q", "q", "Q"),
            new AllowedInput("R", "r", "R"),
            new AllowedInput("S", "s", "S"),
            new AllowedInput("T", "t", "T"),
            new AllowedInput("U", "u", "U"),
            new AllowedInput("V", "v", "V"),
            new AllowedInput("W", "w", "W"),
            new AllowedInput("X", "x", "X"),
            new AllowedInput("Y", "y", "Y"),
            new AllowedInput("Z", "z", "Z"),
            
		    // Random Extras
            new AllowedInput("OemPipe", "\\", "|"),
            new AllowedInput("OemQuestion", "/", "?"),

            new AllowedInput("OemMinus", "-", "_"),
            new AllowedInput("OemPlus", "=", "+"),

            new AllowedInput("OemOpenBrackets", "[", "{"),
            new AllowedInput("OemCloseBrackets", "]", "}"),

            new AllowedInput("OemTilde", "'", "@"),
            new AllowedInput("OemQuotes", "#", "~"),

            new AllowedInput("OemComma", ",", "<"),
            new AllowedInput("OemPeriod", ".", ">"),

            new AllowedInput("Divide", "/", "/"),
            new AllowedInput("Multiply", "*", "*"),

            new AllowedInput("OemSemicolon", ";", ":"),

            new AllowedInput("Decimal", ".", "."),
            new AllowedInput("Add", "+", "+"),
            new AllowedInput("Subtract", "-", "-"),

            // Uhh Mizz Keyz ?
            new AllowedInput("OemQuestion", "/", "?"),
            new AllowedInput("Space", " ", " "),
        };
        #endregion
        #endregion
        #region Accessors/Mutators
        //Singleton (Not much use)
        public static Console Singleton
        {
            get { return m_pSingleton; }
            set { m_pSingleton = value; }
        }
        public UsageLevel UserLevel
        {
            get { return m_eUsageLevel; }
            set { m_eUsageLevel = value; }
        }
        public Color BackgroundColour
        {
            get {
                if (m_pBackground != null)
                    return m_pBackground.Colour;
                else return Color.Black;
            }
            set {
                if (m_pBackground != null)
                    m_pBackground.Colour = value;
            }
        }

        public SpriteFont Font
        {
            get { return m_fFont; }
            // A null font falls back to the built-in font when content is loaded; size values are
            // then recomputed from the new glyph height.
            set 
            { 
                if (value == null)
                {
                    if (m_pContent != null)
                    {
                        m_fFont = m_pContent.Load<SpriteFont>("Courier_New_8pt");
                    }
                    else
                    {
                        m_fFont = null;
                    }
                }
                else
                    m_fFont = value;

                // Before Initialize there is no font yet; Initialize loads it and sets the sizes.
                if (m_fFont == null)
                    return;
                m_fFont.Spacing = 0;
                m_iFontHeight = (int)m_fFont.MeasureString("A").Y;
                // The console is one line taller than the output area, because the extra line
                // holds the input text.
                m_vConsoleSize = new Vector2(m_pGame.GraphicsDevice.Viewport.Width, m_iFontHeight * (m_iConsoleLines + 1));
            }
        }
        public string ConfigFolder
        {
            get { return m_sConfigFolder; }
            set { m_sConfigFolder = value; }
        }
        public string ConfigFile
        {
            get { return m_sConfig; }
            set { m_sConfig = value; }
        }
        #endregion
        protected static Console m_pSingleton;
        #region Constructors
        /// <summary>
        /// Only the first instance is initialised; any later construction returns early, leaves its
        /// fields unset, and does not replace Singleton.
        /// </summary>
        public Console(Game game, SpriteBatch spriteBatch, object gameManager) : base(game)
        {
            if (m_pSingleton != null)
                return;


            this.m_pGame = game;
            this.m_pGameManager = gameManager;
            this.m_pSpriteBatch = spriteBatch;
            this.m_lConsoleText = new List<string>();
            this.m_lHistoryText = new List<string>();
            this.m_lLineColour = new List<Color>();

            this.m_dCommands = new Dictionary<string, Command>();
            this.m_dCVars = new Dictionary<string, CVar>();

            // Index order is FAIL, WARN, DEBUG, NORM; GetColour and SetTextColour both rely on
            // this mapping.
            this.m_aTextColours = new Color[4]; //Supported types - (ERROR, WARN, DEBUG, NORM)
            m_aTextColours[0] = new Color(255, 0, 0);
            m_aTextColours[1] = new Color(255, 255, 0);
            m_aTextColours[2] = new Color(128, 128, 128);
            m_aTextColours[3] = new Color(255, 255, 255);

            m_lFileBuffer = new List<string>();

            m_pSingleton = this;
        }
        #endregion
        #region Start up
        public override void Initialize()
        {            
            #region Console Inits
            m_sLog = "Debug.log";
            m_sConfig = "CVars.conf";
            m_sConfigFolder = "BraleVex";

            m_sCommandText = ""; //The buffer starts out empty
            m_iHistoryIndex = 0;
            m_iCursorPos = 0;
            m_iCurrentLine = 0;


            m_iConsoleLines = 10;  //Initially 10 lines
            // Scrollback is capped at the same number as the input length, 250 lines.
            m_iMaxLines = INPUT_MAX; //Initial limit.
            m_bShowBackground = true;
            m_bShowCursor = true;
            #endregion
            #region graphics inits
            m_pSpriteBatch = new SpriteBatch(m_pGame.GraphicsDevice); //Create a new spriteBatch
            m_pContent = new ResourceContentManager(m_pGame.Services, Resources.ResourceManager);

            m_fFont = m_pContent.Load<SpriteFont>("Courier_New_8pt");
            m_tBlankTexture = m_pContent.Load<Texture2D>("blank");

            //no extra spacing between letters
            m_fFont.Spacing = 0;
            m_iFontHeight = (int)m_fFont.MeasureString("A").Y;
            m_vConsoleSize = new Vector2(m_pGame.GraphicsDevice.Viewport.Width, m_iFontHeight * (m_iConsoleLines + 1));

            //console background
            m_pBackground = new RectangleSprite(0, 0, 300, 300, m_tBlankTexture);
            m_pBackground.Colour = new Color(0, 0, 0, 100);
            #endregion
            #region Log File
            // The previous log is deleted, so each run starts a fresh file. If either call throws
            // IOException, the writer stays null and Print buffers log lines in memory instead.
            try
            {
                File.Delete(m_sLog);
                m_LogWriter = new StreamWriter(m_sLog);
                // AutoFlush writes every line straight to disk, so the log can be read while the
                // game runs.
                m_LogWriter.AutoFlush = true;
            }
            catch (IOException)
            {
            }
            #endregion
            #region Console Inits
            AddDefaultCommands(); //Add base commands
            AddDefaultCVars(); //Add base cvars
            #endregion

            Print("--- Intialised Console ---", ConsoleLevel.DEBUG);
            // This resets the graphics device after the console's content has loaded.
            m_pGame.GraphicsDevice.Reset();
            base.Initialize();
        }
        #endregion
        #region Device change restarts
        /* For when someone plays with the resolution settings */
        public void RestartedDevice()
        {
            // Only the width follows the new viewport; the height still comes from the font height
            // and the number of visible lines.
            m_vConsoleSize = new Vector2(m_pGame.GraphicsDevice.Viewport.Width, m_iFontHeight * (m_iConsoleLines + 1));
        }
        #endregion
        #region Print Methods
        /* Just a quick wrapper for the full Print method */
        public void Print(String str)
        {
            Print(str, ConsoleLevel.NORM);
        }
        /// <summary>
        /// Order matters here. DEBUG lines are dropped unless the user level is DEBUGDEV. At
        /// DEBUGDEV every line is written to the log before any output filtering, and then lines
        /// are shown or wrapped.
        /// </summary>
        public void Print(String str, ConsoleLevel level)
        {
            #region Level 0 filter & dev console print filter.
            // Only a plain DEBUG level is filtered; a combined level such as TXTFILE gets through.
            if (level == ConsoleLevel.DEBUG && UserLevel != UsageLevel.DEBUGDEV)
            {
                return;
            }
            if (UserLevel == UsageLevel.DEBUGDEV)
            {
                //The log writer is our only access to the log file
                //If it's null the file could not be opened, so lines are buffered instead
                if (m_LogWriter == null)
                {
                    // Add to buffer if no file
                    m_lFileBuffer.Add(GetTime() + " " + str);
                    m_lConsoleText.Add(str);
                    m_lLineColour.Add(GetColour(level));
                    // While the file is unavailable, lines are added unwrapped and ResizeMessages
                    // is skipped, so long lines are not split and the line cap is not applied on
                    // this path.
                    return;
                }
                // File opened - clear out buffer.
                if (m_lFileBuffer.Count > 0)
                {
                    foreach (string s in m_lFileBuffer)
                    {
                        m_LogWriter.WriteLine(s);
                    }
                    m_lFileBuffer.Clear();
                }

                //The file is flushed after every print to make live viewing logs possible
                //without having to close the console.
                m_LogWriter.WriteLine(GetTime() + " " + str);
            }

            // A level of zero is logged at DEBUGDEV but never shown.
            if (level == 0)
            {
                return;
            }

            List<string> toPrint;

            #endregion

            //Quick optimisation here, instead of checking every character, let's just check if
            //Our string is over the X limit
            #region If message exceeds console limit split it.
            if (m_fFont.MeasureString(str).X > m_vConsoleSize.X)
            {
                // Every wrapped piece keeps the colour of the original message.
                toPrint = SplitString(str);

                foreach (string line in toPrint)
                {
                    m_lConsoleText.Add(line);
                    m_lLineColour.Add(GetColour(level));
                }
            }
            else
            {
                m_lConsoleText.Add(str);
                m_lLineColour.Add(GetColour(level));
            }
            // Trimming runs after each message, so the output never stays above m_iMaxLines.
            ResizeMessages();
            #endregion
        }
        /// <summary>
        /// This greedy wrap assumes a fixed-width font. maxLength is the viewport width divided by
        /// the width of "a". For example, an 800 pixel viewport and a 7 pixel glyph give 114
        /// characters per line. The loop runs until the remainder fits and always appends the last
        /// remainder, even when it is empty.
        /// </summary>
        private List<String> SplitString(string str)
        {
            List<string> list = new List<string>();

            //Determine the maximum number of characters a string can hold based on the font size
            int maxLength = (int)m_vConsoleSize.X / (int)m_fFont.MeasureString("a").X;

            //General algorithm similar to a greedy linebreaking algorithm
            while (m_fFont.MeasureString(str).X > m_vConsoleSize.X)
            {
                //Lastn - character before the character at the maximum length index
                //Char1 - character after the maximum length index
                char lastn = str[maxLength - 1];
                char char1 = maxLength + 1 < str.Length ? str[maxLength + 1] : ' ';

                //If the next character while at maximum length is NOT a whitespace
                //Append a '-' at the end of the line increment maximum length by 1
                if (Char.IsLetterOrDigit(lastn) && Char.IsLetterOrDigit(char1))
                {
                    // The empty loop walks from space to space. It stops when a space lies at or
                    // beyond maxLength - 1, or when IndexOf returns -1. At that point previousSpace holds
                    // the last space before that index, or -1 if there is none.
                    int last = -1;
                    int previousSpace = -2;
                    for (; last < maxLength - 1 && last > previousSpace; previousSpace = last, last = str.IndexOf(' ', last + 1))
                    {
                    }

                    //Get the next closest space after the maximum length index
                    int next = str.IndexOf(' ', maxLength + 1);
                    
                    //If there are no whitespaces to break at
                    //Add the string up until the max length
                    if (previousSpace <= 0 || next - previousSpace > maxLength)
                    {
                        list.Add(str.Substring(0, maxLength));
                        str = str.Remove(0, maxLength);
                    }
                    //Otherwise break the string at the last whitespace before the maximum length index
                    else 
                    {
                        // The break is made at the space, and the space itself stays at the start
                        // of the next piece.
                        list.Add(str.Substring(0, previousSpace));
                        str = str.Remove(0, previousSpace);
                    }
                }
                else
                {
                    //Cut the string off after the maximum length index and add it to the list
                    list.Add(str.Substring(0, maxLength));
                    str = str.Remove(0, maxLength);
                }
            }
            //Add any left over parts to the list
            list.Add(str);

            //Return the list
            return list;
        }
        /// <summary>
        /// The fields are not zero-padded, so five past nine reads as 9:5:3:7 rather than
        /// 09:05:03:007.
        /// </summary>
        private string GetTime()
        {
            DateTime now = DateTime.Now;
            return now.Hour + ":" + now.Minute + ":" + now.Second + ":" + now.Millisecond;
        }
        #endregion
        #region Command Parsing
        //The parser and command keeps track of errors and th CVar or command will get the info on what exactly went wrong
        private void HandleCommand(string cmd)
        {
            // The typed command is echoed before parsing, so even invalid input appears in the
            // output and the log.
            Print("User >> " + cmd, ConsoleLevel.TXTFILE);
            String commandInQuestion;
            List<String> arguments;
            CommandParser cp = new CommandParser(cmd);
            if (cp.Parse(out commandInQuestion, out arguments))
            {
                //Command was valid
                Dispatch(commandInQuestion, arguments);
            }
            else
            {
                //Incorrect argument... handle
                Print("Command " + commandInQuestion + " has incorrect parameters.", ConsoleLevel.WARN);
            }
        }
        #endregion
        #region Housekeeping
        public void Clear()
        {
            m_lConsoleText.Clear();
            m_lLineColour.Clear();
            // Nothing is left to scroll back through, so the view returns to the newest lines.
            m_iCurrentLine = 0;
        }

        //Upon aquiring new text, we need to make sure we're not storing excess text
        //This function does exactly that
        private void ResizeMessages()
        {
            int lineHeight, fontHeight;
            if (CalculateLimits(out lineHeight, out fontHeight))
            {
                //To ensure user can't overrun, we have to know the upper limit for input
                //USER INPUT HAS TO CAP OFF AT m_iMaxLines
                //after that messages will be deleted
                int totalConsole = m_lConsoleText.Count;

                if (totalConsole > m_iMaxLines)
                {
                    m_lConsoleText.RemoveRange(0, totalConsole - m_iMaxLines);
                    // The text and colour lists are trimmed by the same amount so that index i in
                    // one always matches index i in the other.
                    m_lLineColour.RemoveRange(0, totalConsole - m_iMaxLines);
                }
            }
        }

        //Self explanitory, it calculates a font and line measure for resizeMessage() to use
        //to determine how many messages we really should "have" upon a console resize event
        private bool CalculateLimits(out int lineHeight, out int fontHeight)
        {
            if (m_fFont != null)
            {
                fontHeight = (int)(m_fFont.MeasureString("a").Y);
                lineHeight = m_fFont.LineSpacing;
                return true;
            }

            lineHeight = 0;
            fontHeight = 0;
            return false;
        }

        //This function may look odd, but all it does, is allows us to discard the oldest
        //history. This part is crucial, as when we keep "popping" items off, when we
        //wanna re-add an item the buffer size may have changed and the child loop would break
        private void AddToHistory(string str)
        {
            if (m_lHistoryText.Count >= HISTORY_SIZE)
            {
                m_lHistoryText.RemoveAt(0);
            }

            m_lHistoryText.Add(str);
        }
        private Color GetColour(ConsoleLevel level)
        {
            switch (level)
            {
                case ConsoleLevel.FAIL:
                    return m_aTextColours[0];
                case ConsoleLevel.WARN:
                    return m_aTextColours[1];
                case ConsoleLevel.DEBUG:
                    return m_aTextColours[2];
                default:
                    return m_aTextColours[3];
            }
        }
        /// <summary>
        /// Existing lines are recoloured by comparing against the old colour before the table entry
        /// changes, so this order must stay. Any line that happens to share that exact colour is
        /// recoloured too. Combined levels match no case and change nothing.
        /// </summary>
        public void SetTextColour(Color colour, ConsoleLevel level)
        {
            for (int i = 0; i < m_lLineColour.Count; i++)
            {
                switch (level)
                {
                    case ConsoleLevel.FAIL:
                        if (m_lLineColour[i] == m_aTextColours[0])
                        {
                            m_lLineColour[i] = colour;
                        }
                        break;
                    case ConsoleLevel.WARN:
                        if (m_lLineColour[i] == m_aTextColours[1])
                        {
                            m_lLineColour[i] = colour;
                            break;
                        }
                        break;
                    case ConsoleLevel.DEBUG:
                        if (m_lLineColour[i] == m_aTextColours[2])
                        {
                            m_lLineColour[i] = colour;
                            break;
                        }
                        break;
                    case ConsoleLevel.NORM:
                        if (m_lLineColour[i] == m_aTextColours[3])
                        {
                            m_lLineColour[i] = colour;
                        }
                        break;
                }
            }

            switch (level)
            {
                case ConsoleLevel.FAIL:
                    m_aTextColours[0] = colour;
                    break;
                case ConsoleLevel.WARN:
                    m_aTextColours[1] = colour;
                    break;
                case ConsoleLevel.DEBUG:
                    m_aTextColours[2] = colour;
                    break;
                case ConsoleLevel.NORM:
                    m_aTextColours[3] = colour;
                    break;
            }
        }
        #endregion
        #region Game loops
        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            // This returns after base.Update, so registered components still update while the
            // console is disabled.
            if (!this.Enabled)
                return;

            #region Keyboard Input

            //Get a list of all keys that are pressed
            m_pKeyboardState = Keyboard.GetState();
            Keys[] keys = m_pKeyboardState.GetPressedKeys();
            
            //Clamp Console open time.
            if (m_dTimeOpened == 0.0)
            {
                m_dTimeOpened = gameTime.TotalGameTime.TotalMilliseconds;
            }
            else if (m_bJustOpened)
            {
                if ((gameTime.TotalGameTime.TotalMilliseconds - m_dTimeOpened) > KEYSTROKE_SPEED)
                    m_bJustOpened = false;
            }

            //Temporary time variable
            double timeToCheck = gameTime.TotalGameTime.TotalMilliseconds - m_dLastKeyPress;

            //Impose a check to determine if a SPECIFIC key was released or held for sufficient time (KEYSTROKE_SPEED)
            //To enable multiple keystrokes
            foreach (Keys key in keys)
            {
                // A key acts when it was up in the last accepted state or when more than 115 ms
                // have passed since the last accepted press. Because UpdateKeyboard runs after
                // each handled key, the state and time advance inside this loop.
                if (m_pLastKeyboardState.IsKeyUp(key) || timeToCheck > KEYSTROKE_SPEED)
                {
                    HandleKeyPress(key);
                    UpdateKeyboard(gameTime);
                }
            }
            #endregion
            #region Mouse Events
            /*hack: mouse scroll up /down to slide the text.
             * 1) Negative increments ("download mouse wheel") up the message window
             * 2) Positive increments ("upload mouse wheel") down the message window
             * 
             * These if statements ensure the current viewing window of the console
             * can only increment on the limits of the buffer, and can only "page up" when there's something to view.
             * 
             * For example, if you have 5 lines of text, but you're console opens to 10 lines, you can't scroll
             * 5 lines down because we don't have enough information.
             * 
             * If we over-stepped the wheel or scrolled past the point where there's no information, 
             * the program would crash, due to Array-Index-Out-of-Bounds
             * 
             * But we shall have none of that in this household :)
            */
            if (!this.DrawConsole)
                return;
            m_pBackground.Size = m_vConsoleSize;
            m_pMouseState = Mouse.GetState();
            // Up & Down    /
            {
                // The difference is last minus current, so scrolling the wheel up gives a negative
                // value. One notch is 120 units.
                int wheel = m_pLastMouseState.ScrollWheelValue - m_pMouseState.ScrollWheelValue;
                if (wheel < 0)
                {
                    m_iCurrentLine -= -wheel / 120;
                    // m_iCurrentLine stays within [m_iConsoleLines - line count, 0]. Zero shows
                    // the newest lines. For example, 30 lines with 10 visible allow -20 to 0. With
                    // fewer lines than fit, the lower bound is positive and the clamp to 0 wins.
                    if (m_iCurrentLine < (m_iConsoleLines - m_lConsoleText.Count))
                        m_iCurrentLine = (m_iConsoleLines - m_lConsoleText.Count);
                    if (m_iCurrentLine > 0)
                        m_iCurrentLine = 0;
                }
                if (wheel > 0)
                {
                    m_iCurrentLine += wheel / 120;
                    if (m_iCurrentLine > 0)
                        m_iCurrentLine = 0;
                }
                // The last state is only updated while the console is drawn, so wheel movement
                // made while it is hidden is counted when it reopens.
                m_pLastMouseState = m_pMouseState;
            }
            #endregion
        }


        private void UpdateKeyboard(GameTime gameTime)
        {
            m_dLastKeyPress = gameTime.TotalGameTime.TotalMilliseconds;
            m_pLastKeyboardState = m_pKeyboardState;
        }

        //Big BAD handle part. this sucker.
        private void HandleKeyPress(Keys key)
        {
            // Tilde opens the console, and that press neither closes it again nor types its
            // character into the input line.
            if (key == Keys.OemTilde && !DrawConsole)
            {
                DrawConsole = true;
                return;
            }

            if (!DrawConsole)
                return;

            //if the kill shift was pressed, close the console.
            if (key == Keys.Escape ||
                (key == Keys.OemTilde && !m_bJustOpened))
            {
                DrawConsole = false;
            }
            #region Enter (command/check)
            //if enter pressed, handle command
            else if (key == Keys.Enter)
            {
                // Empty input is ignored. Submitting resets history browsing to the oldest entry.
                if (m_sCommandText.Length > 0)
                {
                    AddToHistory(m_sCommandText);
                    HandleCommand(m_sCommandText);
                    m_sCommandText = "";
                    m_iCursorPos = 0;
                    m_iHistoryIndex = 0;
                }
            }
            #endregion
            #region Backspace / delete
            else if (key == Keys.Back)
            {
                if (m_iCursorPos > 0)
                {
                    // Backspace removes the character to the left of the cursor; Delete removes
                    // the one at the cursor and leaves the cursor in place.
                    m_sCommandText = m_sCommandText.Remove(m_iCursorPos - 1, 1);
                    m_iCursorPos--;
                }
            }
            else if (key == Keys.Delete)
            {
                if (m_sCommandText.Length > m_iCursorPos)
                {
                    m_sCommandText = m_sCommandText.Remove(m_iCursorPos, 1);
                }
            }
            #endregion
            #region cursor controlls
            // fast cursor controls
            else if (key == Keys.Left && m_pKeyboardState.IsKeyDown(Keys.LeftShift))
            {
                m_iCursorPos = 0;
            }
            else if (key == Keys.Left)
            {
                if ((m_iCursorPos = m_iCursorPos - 1) < 0)
                    m_iCursorPos = 0;
            }
            
            else if (key == Keys.Right && m_pKeyboardState.IsKeyDown(Keys.LeftShift))
            {
                m_iCursorPos = m_sCommandText.Length;
            }
            else if (key == Keys.Right)
            {
                if ((m_iCursorPos = m_iCursorPos + 1) > m_sCommandText.Length)
                    m_iCursorPos = m_sCommandText.Length;
            }
            // Home&End keys.
            else if (key == Keys.Home)
            {
                m_iCursorPos = 0;
            }
            else if (key == Keys.End)
            {
                m_iCursorPos = m_sCommandText.Length;
            }
            #endregion
            #region history controls - down and up arrow!
            //poor mans circular list
            else if (key == Keys.Down)
            {
                if (m_lHistoryText.Count > 0)
                {
                    int test = m_iHistoryIndex + 1;
                    if (test >= 0 && test < m_lHistoryText.Count)
                        m_iHistoryIndex++;
                    else
                        m_iHistoryIndex = 0;
                }
                else
                {
                    m_iHistoryIndex = 0;
                }

                if (m_lHistoryText.Count != 0)
                {
                    m_sCommandText = m_lHistoryText[m_iHistoryIndex];
                    m_iCursorPos = m_sCommandText.Length;
                }
            }
            else if (key == Keys.Up)
            {
                if (m_lHistoryText.Count > 0)
                {
                    int test = m_iHistoryIndex - 1;
                    if (test >= 0 && test < m_lHistoryText.Count)
                        m_iHistoryIndex--;
                    else
                        m_iHistoryIndex = m_lHistoryText.Count - 1;
                }
                else
                {
                    m_iHistoryIndex = 0;
                }

                if (m_lHistoryText.Count != 0)
                {
                    m_sCommandText = m_lHistoryText[m_iHistoryIndex];
                    m_iCursorPos = m_sCommandText.Length;
                }
            }
            #endregion
            #region tab auto-complete
            else if (key == Keys.Tab) //Goes through a loop
            {
                AutoComplete();
            }
            #endregion
            #region MouseWheel like movement
            else if (key == Keys.PageUp)
            {
                m_iCurrentLine--;
                if (m_iCurrentLine < (m_iConsoleLines - m_lConsoleText.Count))
                    m_iCurrentLine = (m_iConsoleLines - m_lConsoleText.Count);
                if (m_iCurrentLine > 0)
                    m_iCurrentLine = 0;
            }
            else if (key == Keys.PageDown)
            {
                m_iCurrentLine++;
                if (m_iCurrentLine > 0)
                    m_iCurrentLine = 0;
            }
            #endregion
            #region clip board paste
            else if (key == Keys.Insert ||
                (key == Keys.V && m_pKeyboardState.IsKeyDown(Keys.LeftControl)) ||
                (key == Keys.V && m_pKeyboardState.IsKeyDown(Keys.RightControl)))
            {
                // The Windows Forms clipboard needs a single-threaded apartment thread, so the
                // read runs on its own STA thread instead of the game thread.
                Thread thread = new Thread(Clipboard);
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
            }
            #endregion
            #region Charater keys.
            //General input - iterates through our chars and checks to see what we got.
            else
            {
                // Keys not in the table, and keys handled above, add nothing to the buffer.
                for(int i=0; i < m_aAllowedInput.Length; i++)
                {
                    if (key.ToString() == m_aAllowedInput[i].input)
                    {
                        if (m_pKeyboardState.IsKeyDown(Keys.RightShift) || m_pKeyboardState.IsKeyDown(Keys.LeftShift))
                        {
                            if (m_iCursorPos == m_sCommandText.Length)
                            {
                                m_sCommandText += m_aAllowedInput[i].shiftOutput;
                            }
                            else
                            {
                                m_sCommandText = m_sCommandText.Insert(m_iCursorPos, m_aAllowedInput[i].shiftOutput);
                            }
                        }
                        else
                        {
                            if (m_iCursorPos == m_sCommandText.Length)
                            {
                                m_sCommandText += m_aAllowedInput[i].output;
                            }
                            else
                            {
                                m_sCommandText = m_sCommandText.Insert(m_iCursorPos, m_aAllowedInput[i].output);
                            }
                        }
                        // The cursor moves by one because every table output is a single
                        // character.
                        m_iCursorPos++;
                        break;
                    }
                }
            }
            #endregion

            //Finally, make sure our buffer stays below our max input size setting.
            if (m_sCommandText.Length > INPUT_MAX)
            {
                m_sCommandText = m_sCommandText.Substring(0, INPUT_MAX);
                if (m_iCursorPos > m_sCommandText.Length)
                    m_iCursorPos = m_sCommandText.Length;

            }
        }

        /* Grab Clip-board */
        private void Clipboard()
        {
            if (System.Windows.Forms.Clipboard.ContainsText())
            {
                m_sCommandText += System.Windows.Forms.Clipboard.GetText();
                m_iCursorPos += System.Windows.Forms.Clipboard.GetText().Length;
            }
        }

        /* Perform auto-completion */
        public void AutoComplete()
        {

            if (m_sCommandText.Length == 0)
            {
                return;
            }

            List<string> words;
            string tline = m_sCommandText;
            bool isCVar = false;
            bool isHelp = false;

            #region SetList for compare
            if (m_sCommandText.Length > 5 && m_sCommandText.Substring(0, 5) == "cvar ")
            {
                tline = m_sCommandText.Substring(5);
                words = GetCVars();
                isCVar = true;
            }
            else if (m_sCommandText.Length > 5 && m_sCommandText.Substring(0, 5) == "help ")
            {
                tline = m_sCommandText.Substring(5);
                words = GetCommands();
                isHelp = true;
            }
            else
            {
                words = GetCommands();
            }
            #endregion

            List<string> complete = new List<string>();
            foreach (string str in words)
            {
                #region String loop checker
                // An exact match, ignoring case, stops completion entirely. Other names of the
                // same length can never be a longer match.
                if (str.Length == tline.Length)
                {
                    if (str.ToLower() == tline.ToLower())
                    {
                        //Don't do anything, command is singular
                        return;
                    }
                    continue;
                }
                if (tline.Length < str.Length)
                {
                    string option = str;
                    if (str.Substring(0, tline.Length).ToLower() == tline.ToLower())
                    {
                        if (isCVar)
                        {
                            if (GetCVar(str).UsageLevel < m_eUsageLevel)
                                continue;
                            option = "cvar " + str;
                        }
                        else if (isHelp)
                        {
                            if (GetCommand(str).UsageLevel < m_eUsageLevel)
                                continue;
                            option = "help " + str;
                        }
                        else
                        {
                            if (GetCommand(str).UsageLevel < m_eUsageLevel)
                                continue;
                        }
                        complete.Add(option);
                    }
                }
                #endregion
            }

            //complete.Count == 0 - basically no-data found
            if (complete.Count == 0)
            {
                //Nothing found, don't do anything
                return;
            }

            // A single match replaces the input with the name plus a space, ready for arguments.
            if (complete.Count == 1)
            {
                m_sCommandText = complete[0] + " ";
                m_iCursorPos = m_sCommandText.Length;
                return;
            }

            // Sorting makes the listed options alphabetical. The common prefix below is taken
            // case-sensitively from the full option strings, including any "cvar " or "help "
            // prefix.
            complete.Sort();

            //Find the string with the shortest length:
            int shortestLength = 9999;
            for (int j = 0; j < complete.Count; j++)
            {
                if (complete[j].Length < shortestLength)
                   shortestLength = complete[j].Length;
            }

            string commonPrefix = "";
            for (int i = 0; i < shortestLength; i++)
            {
                bool breakout = false;
                for(int j=0;j<complete.Count;j++)
                {
                    if (complete[0][i] != complete[j][i])
                    {
                        breakout = true;
                        break;
                    }
                }
                if (breakout)
                    break;
                commonPrefix += complete[0][i];
            }

            // If the shared prefix differs in length from the input, the input is replaced by that
            // prefix. Otherwise all the options are printed on one line.
            if (commonPrefix.Length != m_sCommandText.Length)
            {
                m_sCommandText = commonPrefix;
                m_iCursorPos = m_sCommandText.Length;
                return;
            }

            //Output "complete[]" things
            string output = "Available Commands: ";
            foreach (String str in complete)
                output += str + ",";
            output = output.Remove(output.Length - 1, 1);
            Print(output, BraleVex.ConsoleLevel.NORM);
        }
        #endregion
        #region Draw Call
        public override void Draw(GameTime gameTime)
        {
            if (!DrawConsole)
                return;

            //Console is an overlay so observe the Z rule of drawing stuff on overlays.
            m_pSpriteBatch.Begin();

            //Console Background
            if (m_bShowBackground)
            {
                m_pBackground.DrawElement(gameTime, m_pSpriteBatch);
            }

            //begin console text
            Vector2 pos = new Vector2(0, 0);
            // start is the line count plus m_iCurrentLine minus the visible lines. For example, 30
            // lines at offset -5 draw lines 15 to 24. When everything fits, all lines are drawn
            // and the offset is not used.
            int start = 0, end = m_lConsoleText.Count;
            if (m_lConsoleText.Count > m_iConsoleLines)
            {
                start = (m_iCurrentLine - m_iConsoleLines) + m_lConsoleText.Count;
                end = start + m_iConsoleLines;
            }

            //Draw the console
            for (int i = start; i < end; i++)
            {
                m_pSpriteBatch.DrawString(m_fFont, m_lConsoleText[i], pos, m_lLineColour[i]);
                pos.Y += m_iFontHeight;
            }

            //Drops a line below the Console to write user commands
            Vector2 infoPos = new Vector2(0, (float)m_iConsoleLines * m_iFontHeight);

            //Measure font size to collect at least how many letters can fit in a x pixel window
            int fontMeasure = (int)(m_fFont.MeasureString("a").X);

            //String to display
            string visibleText;
            // The input line shows at most a viewport's width of characters, ending at the cursor.
            // For example, 114 visible characters with the cursor at 150 start the text at index
            // 36.
            if (m_iCursorPos - m_vConsoleSize.X / fontMeasure < 0)
            {
                visibleText = m_sCommandText;
            }
            else
            {
                visibleText = m_sCommandText.Substring(m_iCursorPos - (int)(m_vConsoleSize.X / fontMeasure));
            }

            //Changes draw flags for cursor '|'
            if (gameTime.TotalGameTime.Ticks % 20 == 0) //Poor man circular loop
            {               
                m_bShowCursor = !(m_bShowCursor);
            }


            //Draw the font and cursor '|'
            try
            {
                m_pSpriteBatch.DrawString(m_fFont, visibleText, infoPos, m_aTextColours[3]);
            }
            catch (ArgumentException)
            {
            }

            //Draw Cursor '|'
            if (m_bShowCursor)
            {
                // The cursor is placed using the fixed glyph width, counted from the first shown
                // character, and is shifted 3 pixels left so the bar sits between characters.
                infoPos.X = fontMeasure * (m_iCursorPos - (m_sCommandText.Length - visibleText.Length)) - 3;
                m_pSpriteBatch.DrawString(m_fFont, "|", infoPos, m_aTextColours[3]);
            }

            m_pSpriteBatch.End();
            base.Draw(gameTime);
        }
        #endregion
        #region Disposal
        /* Close the log file stream */
        protected override void Dispose(bool disposing)
        {
            // The writer is closed only on explicit disposal.
            if (disposing == true && m_LogWriter != null)
            {
                m_LogWriter.Close();
            }
            base.Dispose(disposing);
        }
        #endregion
        #region Draw Accessors/mutators
        //Determines if we recieve onDraw calls. Similar to D3D's "End scene", in terms
        //Of we use it to draw or not draw. This is part of DrawableGameComponent
        public bool DrawConsole
        {
            get { return Visible; }
            // Opening resets the open time and the just-opened flag so that a tilde press has its
            // grace period. Visibility is what the Draw and Update checks read.
            set
            {
                if (value == true)
                {
                    m_bJustOpened = true;
                    m_dTimeOpened = 0.0;
                }
                Visible = value;
            }
        }
        #endregion

        #region Shared API
        #region Registering of commands and CVars.
        private void AddDefaultCommands()
        {
            // Command_Init is constructed with the game, this console and the game manager. Its
            // instance is then replaced before anything is registered.
            Command cmd = new Command_Init(m_pGame, this, m_pGameManager);
            cmd = new Command_CVar();
            RegisterCommand(cmd);
            cmd = new Command_CLS();
            RegisterCommand(cmd);
            cmd = new Command_Quit();
            RegisterCommand(cmd);
            cmd = new Command_Help();
            RegisterCommand(cmd);
            cmd = new Command_ListCommands();
            RegisterCommand(cmd);

            cmd = new Command_SaveConfig();
            RegisterCommand(cmd);
            cmd = new Command_LoadConfig();
            RegisterCommand(cmd);
        }


        /// <summary>
        /// The first registration of a name wins. Later ones return false and leave the existing
        /// command in place.
        /// </summary>
        public bool RegisterCommand(Command cmd)
        {
            if (!HasCommand(cmd.Name))
            {
                m_dCommands[cmd.Name] = cmd; // AddScript;
                return true;
            }
            return false;
        }

        private bool HasCommand(string cmd)
        {
            if (m_dCommands.ContainsKey(cmd))
                return true;
            return false;
        }
        #endregion
        #region Handling of commands and CVars.
        protected bool Dispatch(string cmd, List<string> args)
        {
            if (m_dCommands.ContainsKey(cmd))
            {
                Command command = m_dCommands[cmd];

                //Usage level check
                if (command.UsageLevel < m_eUsageLevel)
                {
                    Print("Don't have the required permission to use the command: " + cmd, ConsoleLevel.WARN);
                    return false;
                }


                // If Invoke returns false, usage is printed. For the cvar command with arguments,
                // the first argument is reported as the missing CVar.
                if (!command.Invoke(args))
                {
                    //It's usually the cvar function that calls this kind of thing so tell the user what CVar is not found.
                    if (command.Name == "cvar" && args.Count > 0)
                    {
                        Print("CVar " + args[0] + " not found.", ConsoleLevel.WARN);
                        return false;
                    }
                    Print("Command " + cmd + " usage: " + command.Usage, ConsoleLevel.WARN);
                    return false;
                }
            }
            else
            {
                Print("Command " + cmd + " doesn't exist.", ConsoleLevel.WARN);
                return false;
            }
            return true;
        }
        public Command GetCommand(string cmdName)
        {
            if (!m_dCommands.TryGetValue(cmdName, out Command cmd))
            {
                return null;
            }
            return cmd;
        }
        public List<string> GetCommands()
        {
            List<String> list = new List<string>();
            foreach (KeyValuePair<string, Command> pair in m_dCommands)
            {
                list.Add(pair.Key);
            }
            return list;
        }
        /// <summary>
        /// CVar_Init is constructed with the game; this method does not register it.
        /// </summary>
        private void AddDefaultCVars()
        {
            CVar cvar = new CVar_Init(m_pGame);
        }
        public bool RegisterCVar(CVar cvar)
        {
            // The name is checked against the command table, not the CVar table, and the CVar is
            // then stored under that name, overwriting any CVar with the same name.
            if (!HasCommand(cvar.Name))
            {
                m_dCVars[cvar.Name] = cvar; // AddScript;
                return true;
            }
            return false;
        }
        public bool HasCVar(string cvar)
        {
            if (m_dCVars.ContainsKey(cvar))
                return true;
            return false;
        }

        /// <summary>
        /// This checks the usage level before invoking the CVar. If Invoke returns false, the
        /// current value (when no arguments were given), the usage and the default are printed.
        /// </summary>
        public bool setCVar(string cvarName, List<string> args)
        {
            if (!m_dCVars.TryGetValue(cvarName, out CVar cvar))
            {
                return false;
            }
            if (cvar != null)
            {
                //Usage level check
                if (cvar.UsageLevel < m_eUsageLevel)
                {
                    Print("Don't have the required permission to use the CVar: " + cvarName, ConsoleLevel.WARN);
                    return false;
                }

                if (!cvar.Invoke(args))
                {
                    String output = "CVar " + cvarName;
                    if (args.Count == 0)
                    {
                        output += " value: " + cvar.ToString();
                    }
                    output += " usage: " + cvar.getUsage();
                    output += " (default: " + cvar.DefaultValue + ")";
                    Print(output, ConsoleLevel.WARN);
                    return false;
                }
            }
            else
            {
                Print("CVar " + cvarName + " doesn't exist.", ConsoleLevel.WARN);
                return false;
            }
            return true;
        }
        /// <summary>
        /// This parses "name args" as one command line. Unlike the list overload it does no usage
        /// level check, so LoadConfig can apply saved values whatever the current user level.
        /// </summary>
        public bool setCVar(string cvarName, string strArgs)
        {
            CommandParser parse = new CommandParser(cvarName + " " + strArgs);
            if (!parse.Parse(out cvarName, out List<string> args))
            {
                return false;
            }
            if (!m_dCVars.TryGetValue(cvarName, out CVar cvar))
            {
                return false;
            }
            if (cvar != null)
            {
                if (!cvar.Invoke(args))
                {
                    String output = "CVar " + cvarName;
                    if (args.Count == 0)
                    {
                        output += " value: " + cvar.ToString();
                    }
                    output += " usage: " + cvar.getUsage();
                    output += " (default: " + cvar.DefaultValue + ")";
                    Print(output, ConsoleLevel.WARN);
                    return false;
                }
            }
            else
            {
                Print("CVar " + cvarName + " doesn't exist.", ConsoleLevel.WARN);
                return false;
            }
            return true;
        }
        public CVar GetCVar(string cvarName)
        {
            if (!m_dCVars.TryGetValue(cvarName, out CVar cvar))
            {
                return null;
            }
            return cvar;
        }
        public List<string> GetCVars()
        {
            List<String> list = new List<string>();
            foreach (KeyValuePair<string, CVar> pair in m_dCVars)
            {
                list.Add(pair.Key);
            }
            return list;
        }
        public List<CVar> GetSaveCVars()
        {
            List<CVar> list = new List<CVar>();
            foreach (KeyValuePair<string, CVar> pair in m_dCVars)
            {
                if (pair.Value.SaveToFile)
                {
                    list.Add(pair.Value);
                }
            }
            return list;
        }
        #endregion
        #region Saving and Loading of CVars

        //Gets storage container for files
        private StorageContainer GetContainer()
        {
            if (m_pContainer == null)
            {
                IAsyncResult ar = Guide.BeginShowStorageDeviceSelector(null, null);
                StorageDevice device = Guide.EndShowStorageDeviceSelector(ar);
                m_pContainer = device.OpenContainer(m_sConfigFolder);
            }
            return m_pContainer;
        }
        /// <summary>
        /// Only CVars that are registered at load time receive saved values; unknown names in the
        /// file are skipped. A missing file is reported at DEBUG level only.
        /// </summary>
        public void LoadConfig()
        {
            Config cfg = new Config();
            FileStream stream = null;
            try
            {
                StorageContainer sc = GetContainer();
                stream = new FileStream(Path.Combine(sc.Path, m_sConfig), FileMode.Open, FileAccess.Read);
                System.Xml.Serialization.XmlSerializer serialiser = new System.Xml.Serialization.XmlSerializer(cfg.GetType());
                cfg = (Config)serialiser.Deserialize(stream);
                stream.Close();
                foreach (System.Collections.DictionaryEntry cvar in cfg.m_lCvars)
                {
                    if(GetCVar((string)cvar.Key) != null)
                        setCVar((string)cvar.Key, (string)cvar.Value);
                }
                Print("--- Loaded Config ---", ConsoleLevel.DEBUG);
            }
            catch (FileNotFoundException)
            {
                Print("--- No Config File Found ---", ConsoleLevel.DEBUG);
                if (stream != null)
                {
                    stream.Close();
                }
            }
            catch (InvalidOperationException)
            {
                // A file that is not a saved config leaves every CVar as it was.
                Print("--- Config File Could Not Be Read ---", ConsoleLevel.FAIL);
                if (stream != null)
                {
                    stream.Close();
                }
            }
        }

        //Saves user customisation
        public void SaveConfig()
        {
            //create cvar<name,value> pair
            int pos = 0;
            List<CVar> cvars = GetSaveCVars();
            System.Collections.DictionaryEntry[] array = new System.Collections.DictionaryEntry[cvars.Count];
            foreach (CVar cvar in cvars)
            {
                System.Collections.DictionaryEntry pair = new System.Collections.DictionaryEntry();
                pair.Value = cvar.ToString();
                pair.Key = cvar.Name;
                array[pos] = pair;
                pos++;
            }

            //start serlizing
            StorageContainer sc = GetContainer();
            Config config = new Config(array);
            FileStream stream = new FileStream(Path.Combine(sc.Path, m_sConfig), FileMode.Create);
            System.Xml.Serialization.XmlSerializer serialiser = new System.Xml.Serialization.XmlSerializer(config.GetType());
            serialiser.Serialize(stream, config);
            stream.Close();
            Print("--- Saving Config ---", ConsoleLevel.DEBUG);
        }
        #endregion
        #endregion
    }
}
