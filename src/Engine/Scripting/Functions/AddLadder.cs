/*
 * Script command that places a ladder in the current level from an x, a y and an optional upper
 * stop value, then reports the new ladder's ID.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Parkza.Model;
using Scripting;

namespace Parkza.Engine.Scripting.Functions
{
    public class AddLadder : IFunction
    {
        #region IFunction Members

        public List<string> Alias
        {
            get
            {
                List<string> list = new List<string>();
                list.Add("ladder");
                list.Add("addladder");
                return list;
            }
        }

        public object Run(List<object> p)
        {
            float x;
            p.TryGetNumber(0, out x, 0);
            float y;
            p.TryGetNumber(1, out y, 0);
            float upper;
            bool hasOptionalUpper = p.TryGetNumber(2, out upper, 0);

            // Both coordinates must be small for scaling to happen: 3,2 becomes 240,144, while
            // 20,2 is left as given because x is not below 17.
            if ((x < 17 && y < 11))
            {
                x = 80 * x;
                y = 72 * y;
            }

            // This runs even when no upper value was given (upper is then 0), but that result is
            // not used below; a given 5 becomes 72*5-10 = 350.
            if (upper < 11)
            {
                upper = 72 * upper;
                upper -= 10; 
            }

            Ladder ladder = new Ladder();
            ladder.Position = new Vector2(x, y);
            // Without a third parameter, StopY falls back to 720.
            ladder.StopY = hasOptionalUpper ? (int)upper : 720;
            Universe.CurrentLevel.Ladders.Add(ladder);
            ScriptEngine.Output(string.Format("Ladder {0} added", ladder.ID));
            return null;
        }

        public Universe Universe
        {
            get; set;
        }

        public ScriptEngine ScriptEngine
        {
            get; set;
        }

        #endregion
    }
}
