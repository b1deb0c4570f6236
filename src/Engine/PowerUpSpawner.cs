/*
 * Script function "powerupspawner" that adds a power-up spawner to the current level from x, y,
 * the frames between spawns (fallback 300) and an optional type string, then returns null.
 */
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
            int framesBetweenSpawn = 300;
            p.TryGetNumber(0, out x, 0);
            p.TryGetNumber(1, out y, 0);
            // Values with x below 17 and y below 11 are multiplied by 80 and 72, so (3, 2) becomes
            // (240, 144).
            if (x < 17 && y < 11)
            {
                x *= 80;
                y *= 72;
            }

            p.TryGetNumber(2, out framesBetweenSpawn, 300);
            string type = null;
            if(p.Count > 3)
            {
                // A fourth argument that is not a string leaves type null.
                type = p[3] as string;
            }
            Parkza.PowerupSpawner spawner = new Parkza.PowerupSpawner(new Vector2(x, y), framesBetweenSpawn, type);
            
            Universe.CurrentLevel.AddPowerupSpawner(spawner);
            return null;
        }
    }
}
