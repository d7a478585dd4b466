/*
 * Holds one console setting as text that has passed a type check. Invoke with arguments hands them
 * to setValue, which checks the argument count for the type and then parses each argument, storing
 * a normalised string only when every one fits; a failed set keeps the old value. getUsage builds
 * the usage line for each type, and constructing CVar_Init fills in the shared static game.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Microsoft.Xna.Framework;

namespace BraleVex
{
    /// <summary>
    /// A typed console variable. Its value is kept as the text that setValue accepted, so ToString
    /// gives back what SaveConfig writes and LoadConfig parses again.
    /// </summary>
    public class CVar
    {
        // Handed on once by CVar_Init.
        protected static Game m_pGame;

        private string m_sName;
        private string m_sDefaultValue;
        private string m_sValue;
        private CVarType m_eType;
        private UsageLevel m_eUsageLevel;
        private bool m_bSaveToFile;

        public string Name
        {
            get { return m_sName; }
        }
        public UsageLevel UsageLevel
        {
            get { return m_eUsageLevel; }
        }
        public string DefaultValue
        {
            get { return m_sDefaultValue; }
        }
        public bool SaveToFile
        {
            get { return m_bSaveToFile; }
        }

        /// <summary>
        /// The value starts as the default text without going through setValue, so a default that
        /// does not fit the type is what ToString returns until a set succeeds.
        /// </summary>
        public CVar(string name, string defaultValue, CVarType type, UsageLevel level, bool saveToFile)
        {
            m_sName = name;
            m_sDefaultValue = defaultValue;
            m_sValue = defaultValue;
            m_eType = type;
            m_eUsageLevel = level;
            m_bSaveToFile = saveToFile;
        }

        /// <summary>
        /// No arguments returns false, so setCVar shows the value, usage and default.
        /// </summary>
        public virtual bool Invoke(List<string> args)
        {
            if (args.Count == 0)
                return false;
            return setValue(args);
        }

        /// <summary>
        /// Takes the value only when the arguments fit the type, e.g. three numbers for a VECTOR3.
        /// </summary>
        protected bool setValue(List<string> args)
        {
            int count = 1;
            switch (m_eType)
            {
                case CVarType.STRING:
                    // STRING skips the count check and the parsing: the words are joined by single
                    // spaces, so the arguments hello and world become "hello world".
                    m_sValue = string.Join(" ", args.ToArray());
                    return true;
                case CVarType.VECTOR2: count = 2; break;
                case CVarType.VECTOR3: count = 3; break;
                // A colour takes three or four numbers; any other count falls back to 3, so two
                // numbers fail the check below.
                case CVarType.COLOR: count = args.Count == 4 ? 4 : 3; break;
                case CVarType.RECTANGLE: count = 4; break;
            }
            if (args.Count != count)
                return false;
            List<string> values = new List<string>();
            foreach (string arg in args)
            {
                int i;
                float f;
                bool b;
                // A bool is stored as True or False, so "1" is saved as "True", which toBool reads
                // again through bool.TryParse.
                if (m_eType == CVarType.BOOL && Parser.toBool(arg, out b))
                    values.Add(b.ToString());
                else if ((m_eType == CVarType.INT || m_eType == CVarType.COLOR || m_eType == CVarType.RECTANGLE) && Parser.toInt(arg, out i)
                    && (m_eType != CVarType.COLOR || (i >= 0 && i <= 255)))
                    values.Add(i.ToString(CultureInfo.InvariantCulture));
                else if ((m_eType == CVarType.FLOAT || m_eType == CVarType.VECTOR2 || m_eType == CVarType.VECTOR3) && Parser.toFloat(arg, out f))
                    values.Add(f.ToString(CultureInfo.InvariantCulture));
                else
                    return false;
            }
            // Parts are joined by spaces, e.g. a VECTOR3 set with 1, 2.50 and 3 is stored as "1
            // 2.5 3".
            m_sValue = string.Join(" ", values.ToArray());
            return true;
        }

        public string getUsage()
        {
            switch (m_eType)
            {
                case CVarType.INT: return "cvar " + m_sName + " <int>";
                case CVarType.FLOAT: return "cvar " + m_sName + " <float>";
                case CVarType.VECTOR2: return "cvar " + m_sName + " <x> <y>";
                case CVarType.VECTOR3: return "cvar " + m_sName + " <x> <y> <z>";
                case CVarType.COLOR: return "cvar " + m_sName + " <r> <g> <b> [a]";
                case CVarType.RECTANGLE: return "cvar " + m_sName + " <x> <y> <width> <height>";
                case CVarType.BOOL: return "cvar " + m_sName + " <true|false>";
                default: return "cvar " + m_sName + " <text>";
            }
        }

        public override string ToString()
        {
            return m_sValue;
        }
    }

    /// <summary>
    /// Not registered: constructing it hands the game to every CVar.
    /// </summary>
    public class CVar_Init : CVar
    {
        public CVar_Init(Game game)
            : base("init", "", CVarType.STRING, UsageLevel.NONE, false)
        {
            // m_pGame is static, so a later CVar_Init replaces the game for all CVars.
            m_pGame = game;
        }
    }
}
