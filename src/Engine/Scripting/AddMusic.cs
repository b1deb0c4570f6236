/*
 * Script command that asks the global sound system to play the track named by the first parameter.
 * It then writes a console line saying whether the track was found. ScriptEngine must be set
 * before Run is called, because the output goes through it.
 */
using System.Collections.Generic;
using Scripting;

namespace Parkza.Engine.Scripting
{
    public class AddMusic : IFunction
    {
        #region IFunction Members

        public List<string> Alias
        {
            get
            {
                List<string> list = new List<string>();
                list.Add("music");
                list.Add("addmusic");
                list.Add("playmusic");
                return list;
            }
        }
        
        public object Run(List<object> p)
        {
            // The first parameter is the track name; a value that is not a string becomes null.
            var mus = p[0] as string;

            var found = Parkza.Game1.SoundSystem.PlayMusic(mus);

            if (found)
            {
                ScriptEngine.Output("Start music:" + mus);
            }
            else
            {
                ScriptEngine.Output(mus + " not found!");
            }

            return null;
        }

        #endregion        

        public Universe Universe
        {
            get; set;
        }

        public ScriptEngine ScriptEngine
        {
            get; set;
        }
    }
}
