/*
 * Script function, under "addball" or "ball", that adds a ball to the current level from optional
 * x, y, vx, vy, size and speed, then returns null.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Parkza;
using Parkza.Model;

namespace Scripting
{
    public class AddBall : IFunction
    {
        /// <summary>
        /// Builds a new list on every read.
        /// </summary>
        public List<string> Alias
        {
            get
            {
                var functionAlias = new List<string>();
                functionAlias.Add("addball");
                functionAlias.Add("ball");
                return functionAlias;
            }
        }

        public object Run(List<object> p)
        {
            float x; float y;
            int size;
            // Initialised because the && below skips reading vy when vx is missing, in which case
            // movement stays unset.
            float vy = 0;
            p.TryGetNumber(0,out x,0);
            p.TryGetNumber(1, out y, 0);
            // Small values are multiplied by 80 and 72, so (3, 2) becomes (240, 144).
            if (x < 17 && y < 11)
            {
                x *= 80;
                y *= 72;
            }
           
            float vx;
            bool movementSet = p.TryGetNumber(2, out vx, 0) && p.TryGetNumber(3, out vy, 0);
            bool sizeSet = p.TryGetNumber(4, out size, 0);
            float speed;
            bool speedSet = p.TryGetNumber(5, out speed, 0);

            // With no arguments, or only an empty string, the ball starts at (500, 10); && binds
            // tighter than ||.
            if (p.Count == 0 || p.Count == 1 && p[0] as string == string.Empty)
            {
                x = 500;
                y = 10;
            }
            Ball ball = new Ball(new Vector2(x, y), this.Universe.CurrentLevel);
            ball.texture = Global.Content.GetTexture("ball");
            // Movement, speed and size replace the ball's own values only when their arguments
            // were parsed.
            if (movementSet)
            {
                ball.MovementVector = new Vector2(vx, vy);
            }
            if (speedSet)
            {
                ball.Speed = speed;
            }
            if (sizeSet)
            {
                ball.Size = size;
            }
            this.Universe.CurrentLevel.AddBall(ball);
            return null;
        }




        public Universe Universe
        {
            get;
            set;
        }


        public ScriptEngine ScriptEngine
        {
            get;
            set;
        }
    }



}
