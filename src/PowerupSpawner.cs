/*
 * Spawns a power-up of a fixed type at its own position in the current level every
 * framesBetweenSpawn updates. It draws nothing itself.
 */
using Microsoft.Xna.Framework;
using Parkza.Engine;
using Parkza.Model;
using System;

namespace Parkza
{
    public class PowerupSpawner : GameObject, Updatable
    {
        int framesBetweenSpawn;
        int ticker;
        String type;

        public PowerupSpawner(Vector2 position, int framesBetweenSpawn, String type)
        {
            this.type = type;
            Position = position;

            this.framesBetweenSpawn = framesBetweenSpawn;
        }

        public virtual void Update()
        {
            ticker++;

            // With a value of 300, the first spawn happens on the 300th update and then every 300
            // updates after that.
            if (ticker >= framesBetweenSpawn)
            {
                ticker = 0;

                Level l = Global.Universe.CurrentLevel;
                l.SpawnPowerup(32, this.Position, type);
            }
        }

        public override void Render(RenderSystem sb)
        {
            
        }
    }
}
