using System;
using System.Collections.Generic;
using Scripting;

namespace Parkza.Engine.Scripting.Functions
{
    public class SetBrickText : IFunction
    {
        #region IFunction Members

        public List<string> Alias
        {
            get
            {
                List<string> list = new List<string>();
                list.Add("bricktexture");
                list.Add("tex");                
                return list;
            }
        }
       
        public object Run(List<object> p)
        {
            int w = 128;
            int x, y, z;
            if (p.Count > 1)
            {               
                p.TryGetNumber(0, out w);
                p.TryGetNumber(1, out x);
                p.TryGetNumber(2, out y);
                p.TryGetNumber(3, out z);

                                                
                Universe.CurrentLevel.BrickTexture = new Parkza.Engine.BrickTextureData(w, x, y, z);

              return null;
            }

            var brick = p[0] as string;

            var index = brick.IndexOf('-');

            var xval = brick.Substring(1, index - 1);
            var yval = brick.Substring(index + 1, (brick.Length - index) - 1);

            w = int.Parse(xval);
            x = int.Parse(yval);
            y = 94;
            z = 100;
            Universe.CurrentLevel.BrickTexture = new Parkza.Engine.BrickTextureData(w, x, y, z);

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
