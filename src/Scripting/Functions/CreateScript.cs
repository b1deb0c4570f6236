/*
 * Script command that saves a freshly constructed ScriptFile under the given name and reports it.
 */
using System.Collections.Generic;
using Parkza.Engine.Scripting;

namespace Scripting.Functions
{
    public class CreateScript : IFunction
    {
        #region IFunction Members

        public List<string> Alias
        {
            get
            {
                List<string> list = new List<string>();
                list.Add("createscript");
                list.Add("newscript");
                return list;
            }
        }
        
        public object Run(List<object> p)
        {
            // The name is the first parameter; a value that is not a string becomes null.
            var script = p[0] as string;            
            ScriptFile sf = new ScriptFile();            
            // Nothing is read from any existing script of that name before saving.
            sf.Save(script);
            ScriptEngine.Output(string.Format("{0} created", script));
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
