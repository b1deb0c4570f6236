/*
 * Script command that resets the global brick texture manager; any parameters are ignored.
 */
using System.Collections.Generic;

namespace Scripting.Functions
{
    public class RestTextures : IFunction
    {
        #region IFunction Members

        public List<string> Alias
        {
            get
            {
                List<string> list = new List<string>();
                list.Add("resettextures");
                return list;
            }
        }
        
        public object Run(List<object> p)
        {
            // Universe is not used; the reset goes through the global model state.
            Parkza.Model.Global.BrickTextureManager.Reset();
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
