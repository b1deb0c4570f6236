/*
 * Script command that appends the engine's most recent command as a new line of a named script
 * file.
 */
using System.Collections.Generic;
using Parkza.Engine.Scripting;

namespace Scripting.Functions
{
    public class AddLastToScript : IFunction
    {
        #region IFunction Members

        public List<string> Alias
        {
            get
            {
                // The third alias is a single symbol, which gives a one-key shortcut.
                return new List<string>() { "add2script", "addscript", "¤" };
            }
        }

        public object Run(List<object> p)
        {
            string script = p[0] as string;
            ScriptFile sf = new ScriptFile();
            // Loads the script, adds LastCommand to its lines, then saves it back under the same
            // name.
            sf.Load(script);
            sf.lines.Add(ScriptEngine.LastCommand);
            sf.Save(script);
            ScriptEngine.Output(string.Format("{0} added to {1}", ScriptEngine.LastCommand, script));
            return null;
        }

        #endregion        

        public Parkza.Universe Universe
        {
            get; set;
        }

        public ScriptEngine ScriptEngine
        {
            get; set;
        }
    }
}
