/*
 * Script command that changes a current-level setting by name. "onice" sets the level's ice flag
 * and copies it to every player, and "speed" sets the level's player speed offset. Names are
 * matched without regard to case, and unknown names are ignored.
 */
using Parkza;
using System;
using System.Collections.Generic;
using Parkza.Model;
using Scripting;

namespace Parkza.Engine.Scripting.Functions
{
    public class LevelSet : IFunction
    {
        #region IFunction Members

        public List<string> Alias
        {
            get
            {
                List<string> list = new List<string>();
                list.Add("levelset");
                list.Add("universe");
                return list;
            }
        }
        
        public object Run(List<object> p)
        {

            var name = p[0] as string;
            if (name.ToLower() == "onice")
            {

                bool value = false;
                // A missing or unparsable value becomes false, which turns ice off.
                p.TryGetBool(1, out value);
                Universe.CurrentLevel.OnIce = value;

                Global.Players.ForEach(x => { x.OnIce = value; });
            }

            if (name.ToLower() == "speed")
            {
                int speed;
                // Defaults to 0 when missing.
                p.TryGetNumber(1, out speed);
                Universe.CurrentLevel.PlayerSpeedOffset = speed;
            }
            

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
