/*
 * Script command that sets the current level's brick texture data, either from four numbers or
 * from one compact text.
 */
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
            int width = 128;
            int hue, sat, value;
            // Four-number form: width, hue, saturation and value, in that order; each missing one
            // becomes 0, not 128.
            if (p.Count > 1)
            {               
                p.TryGetNumber(0, out width);
                p.TryGetNumber(1, out hue);
                p.TryGetNumber(2, out sat);
                p.TryGetNumber(3, out value);

                                                
                Universe.CurrentLevel.BrickTexture = new Parkza.Engine.BrickTextureData(width, hue, sat, value);

              return null;
            }

            // The compact form skips the first character and splits at the first '-': "x96-40"
            // gives width 96 and hue 40, with saturation 94 and value 100. The text needs a '-'
            // with digits on both sides, or Substring or int.Parse throws.
            var brick = p[0] as string;

            var index = brick.IndexOf('-');

            var widthText = brick.Substring(1, index - 1);
            var hueText = brick.Substring(index + 1, (brick.Length - index) - 1);

            width = int.Parse(widthText);
            hue = int.Parse(hueText);
            sat = 94;
            value = 100;
            Universe.CurrentLevel.BrickTexture = new Parkza.Engine.BrickTextureData(width, hue, sat, value);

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
