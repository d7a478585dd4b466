/*
 * Console commands: each one fixes its name, usage text and usage level in the base constructor
 * and does its work in Invoke, mostly by calling back into the console. The console, game and game
 * manager sit in shared statics that only a Command_Init constructor fills. One must therefore be
 * constructed before any command runs, or m_pConsole and m_pGame are still null when Invoke uses
 * them.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace BraleVex
{
    /// <summary>
    /// A console command: Dispatch runs Invoke with the parsed arguments and prints the usage when
    /// it returns false.
    /// </summary>
    public abstract class Command
    {
        // Handed on once by Command_Init, for the commands that act on the game or the console.
        protected static Game m_pGame;
        protected static Console m_pConsole;
        protected static object m_pGameManager;

        private string m_sName;
        private string m_sUsage;
        private UsageLevel m_eUsageLevel;

        public string Name
        {
            get { return m_sName; }
        }
        public string Usage
        {
            get { return m_sUsage; }
        }
        public UsageLevel UsageLevel
        {
            get { return m_eUsageLevel; }
        }

        public Command(string name, string usage, UsageLevel level)
        {
            m_sName = name;
            m_sUsage = usage;
            m_eUsageLevel = level;
        }

        public abstract bool Invoke(List<string> args);
    }

    /// <summary>
    /// Not registered: constructing it hands the game, the console and the game manager to every command.
    /// </summary>
    public class Command_Init : Command
    {
        public Command_Init(Game game, Console console, object gameManager)
            : base("init", "", UsageLevel.NONE)
        {
            m_pGame = game;
            m_pConsole = console;
            m_pGameManager = gameManager;
        }

        /// <summary>
        /// Does nothing and succeeds, so running it after construction changes nothing.
        /// </summary>
        public override bool Invoke(List<string> args)
        {
            return true;
        }
    }

    public class Command_CVar : Command
    {
        public Command_CVar()
            : base("cvar", "cvar NAME [value]", UsageLevel.NORMAL)
        {
        }

        /// <summary>
        /// False only when no name is given or the CVar is unknown; setCVar prints its own usage.
        /// </summary>
        public override bool Invoke(List<string> args)
        {
            if (args.Count == 0 || !m_pConsole.HasCVar(args[0]))
                return false;
            // With only a name, GetRange(1, 0) passes an empty list, which CVar.Invoke answers
            // with false, so "cvar NAME" shows the variable and "cvar NAME 1" sets it. True is
            // returned whether or not the value was taken, so a rejected value never brings up
            // this command's usage.
            m_pConsole.setCVar(args[0], args.GetRange(1, args.Count - 1));
            return true;
        }
    }

    public class Command_CLS : Command
    {
        public Command_CLS()
            : base("cls", "Clears the console output", UsageLevel.NORMAL)
        {
        }

        public override bool Invoke(List<string> args)
        {
            m_pConsole.Clear();
            return true;
        }
    }

    public class Command_Quit : Command
    {
        public Command_Quit()
            : base("quit", "Exits the game", UsageLevel.NORMAL)
        {
        }

        public override bool Invoke(List<string> args)
        {
            m_pGame.Exit();
            return true;
        }
    }

    public class Command_Help : Command
    {
        public Command_Help()
            : base("help", "help NAME - shows how to use a command", UsageLevel.NORMAL)
        {
        }

        public override bool Invoke(List<string> args)
        {
            // Exactly one name is needed; none or two give false, and the usage is shown.
            if (args.Count != 1)
                return false;
            Command cmd = m_pConsole.GetCommand(args[0]);
            // An unknown name gets a warning and true, so the usage is not printed on top of it.
            if (cmd == null)
            {
                m_pConsole.Print("Command " + args[0] + " doesn't exist.", ConsoleLevel.WARN);
                return true;
            }
            // There is no level check here, so help shows the usage of commands that listCommands
            // leaves out.
            m_pConsole.Print(cmd.Name + ": " + cmd.Usage);
            return true;
        }
    }

    public class Command_ListCommands : Command
    {
        public Command_ListCommands()
            : base("listCommands", "Lists the commands you may use", UsageLevel.NORMAL)
        {
        }

        public override bool Invoke(List<string> args)
        {
            List<string> names = m_pConsole.GetCommands();
            names.Sort();
            foreach (string name in names)
            {
                Command cmd = m_pConsole.GetCommand(name);
                // Same rule as Dispatch: a level below the user's is refused.
                if (cmd.UsageLevel >= m_pConsole.UserLevel)
                    m_pConsole.Print(cmd.Name + " - " + cmd.Usage);
            }
            return true;
        }
    }

    public class Command_SaveConfig : Command
    {
        public Command_SaveConfig()
            : base("saveConfig", "Saves the CVars to the config file", UsageLevel.NORMAL)
        {
        }

        public override bool Invoke(List<string> args)
        {
            m_pConsole.SaveConfig();
            return true;
        }
    }

    public class Command_LoadConfig : Command
    {
        public Command_LoadConfig()
            : base("loadConfig", "Loads the CVars from the config file", UsageLevel.NORMAL)
        {
        }

        public override bool Invoke(List<string> args)
        {
            m_pConsole.LoadConfig();
            return true;
        }
    }
}
