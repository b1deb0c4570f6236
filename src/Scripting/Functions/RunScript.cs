/*
 * Script command that loads a named script, records it as the last loaded script, executes it
 * through the engine and reports completion.
 */
using System.Collections.Generic;
using Parkza.Engine.Scripting;
using Parkza.Model;

namespace Scripting.Functions
{
    public class RunScript : IFunction
    {
        #region IFunction Members

        public List<string> Alias
        {
            get
            {
                List<string> list = new List<string>();
                list.Add("run");
                list.Add("runscript");
                return list;
            }
        }
        
        public object Run(List<object> p)
        {
            var script = p[0] as string;
            ScriptFile sf = new ScriptFile();
            // When Global.Debug is set, the script is first copied from a fixed development folder
            // over content\scripts\<name>.script, overwriting it, so the run uses that copy.
            if (Global.Debug)
            {
                System.IO.File.Copy(@"D:\Programmering\svn\devuser\ParkzaXbox\Parkza\ParkzaContent\scripts\"+script+".script", "content\\scripts\\" + script + ".script", true);
            }
            sf.Load(script);
            // Recorded before execution, so it is already set while the script's own commands run.
            Global.LastLoadedScript = script;
            ScriptEngine.ExecFile(sf);
            ScriptEngine.Output(string.Format("{0} executed", script));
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
