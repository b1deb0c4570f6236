using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Parkza.Engine.Scripting.Functions;

namespace Scripting
{
    public class PowerUpSpawner : FunctionImpl
    {
        public PowerUpSpawner() : base("powerupspawner") { }
        public override object Run(List<object> p)
        {
            float x, y;
            int valueMax = 300;
            p.TryGetNumber(0, out x, 0);
            p.TryGetNumber(1, out y, 0);
            if (x < 17 && y < 11)
            {
                x *= 80;
                y *= 72;
            }

            p.TryGetNumber(2, out valueMax, 300);
            string functionBlob = null;
            if(p.Count > 3)
            {
                functionBlob = p[3] as string;
            }
            Parkza.PowerupSpawner ball = new Parkza.PowerupSpawner(new Vector2(x, y), valueMax, functionBlob);
            
            Universe.CurrentLevel.AddPowerupSpawner(ball);
            return null;
        }
    }
}
