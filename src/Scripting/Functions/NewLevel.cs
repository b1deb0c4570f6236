/*
 * Script command that replaces the current level with a newly constructed Level, named by the
 * first parameter.
 */
using Parkza;
using System.Collections.Generic;
using Parkza.Engine.Scripting.Functions;

namespace Scripting.Functions
{
    public class NewLevel : FunctionImpl
    {
        public NewLevel()
            : base(new string[] { "level", "new", "newlevel" })
        {
        }

        /// <summary>
        /// Returning true makes IFunctionExtensions.HandleItsOwnParameters report true for this
        /// command.
        /// </summary>
        public override bool HandleItsOwnParameters()
        {
            return true;
        }

        public override object Run(List<object> p)
        {
            // With no parameters, the name is an empty string.
            var levelname = p.Count > 0 ? p[0] as string : string.Empty;
            Universe.CurrentLevel = new Level() { LevelName = levelname };
            ScriptEngine.Output("Level cleared");
            return null;
        }
    }
}
