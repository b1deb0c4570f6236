/*
 * Script command that changes a global setting chosen by name in the first parameter. Only "cap"
 * is handled, matched without regard to case, and it stores a number in Global.CapMovementVector;
 * any other name does nothing.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Parkza.Model;
using Parkza.Engine.Scripting.Functions;
using Scripting;

namespace Parkza.Engine.Scripting.Functions
{
    public class GlobalSet : IFunction
    {
        #region IFunction Members

        public List<string> Alias
        {
            get
            {
                List<string> list = new List<string>();
                list.Add("globalset");
                return list;
            }
        }
        
        public object Run(List<object> p)
        {
            var name = p[0] as string;
            if (name.ToLower() == "cap")
            {
                float value = 100f;
                // A missing or unparsable value gives 100, because TryGetNumber assigns its
                // default on failure.
                p.TryGetNumber(1, out value, 100f);
                Global.CapMovementVector = value;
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
