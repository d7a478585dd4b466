/*
 * Console variable named Language, a string that defaults to English; Invoke accepts exactly one
 * argument and passes it to the base setter, returning false for zero or several arguments.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using BraleVex;
#endregion

namespace MinimizeEngine.Engine_Components.Console
{
    public class CVar_Language : CVar
    {
        public CVar_Language()
            : base("Language", "English", CVarType.STRING, UsageLevel.NORMAL, true)
        {
        }

        public override bool Invoke(List<string> args)
        {
            if (args.Count < 1 || args.Count > 1)
            {
                return false;
            }
            return base.setValue(args);
        }
    }
}
