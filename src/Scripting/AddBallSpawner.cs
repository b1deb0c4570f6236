/*
 * Script command that builds a ball spawner from up to nine positional numbers, gives it the
 * "ballspawner" texture and adds it to the current level. The order is x, y, x speed, y speed, max
 * active, acceleration, interval, total and max balls. Missing or unparsable values keep the
 * defaults set above.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Parkza;
using Parkza.Model;

namespace Scripting
{
    public class AddBallSpawner : IFunction
    {
        public List<string> Alias
        {
            get
            {
                List<string> list = new List<string>();
                list.Add("ballspawner");
                list.Add("spawner");
                return list;
            }
        }

        public object Run(List<object> p)
        {
            int maxActive = 4;
            int total = 1;
            int maxBalls = 50;
            float x, y;
            float vx = 2;
            float vy = 2;
            float acc = 1;
            float interval = 1f / 60f;

            vy = 0;

            p.TryGetNumber(0, out x);
            p.TryGetNumber(1, out y);

            // Same scaling rule as for ladders: 3,2 becomes 240,144, but if x reaches 17 or y
            // reaches 11, both are used as given.
            if (x < 17 && y < 11)
            {
                x = 80 * x;
                y = 72 * y;
            }

            p.TryGetNumber(2, out vx, vx);
            p.TryGetNumber(3, out vy);
            p.TryGetNumber(4, out maxActive, maxActive);
            p.TryGetNumber(5, out acc, acc);
            p.TryGetNumber(6, out interval, interval);
            p.TryGetNumber(7, out total, total);
            p.TryGetNumber(8, out maxBalls, 50);
                       

            // The constructor takes total before the speeds, which differs from the script
            // parameter order.
            var spawner = new BallSpawner(new Vector2(x, y), total, vx, vy, maxActive, acc, interval);
            spawner.max_balls = maxBalls;

            spawner.texture = Global.Content.GetTexture("ballspawner");

            Universe.CurrentLevel.AddBallSpawner(spawner);           

            return null;
        }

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
