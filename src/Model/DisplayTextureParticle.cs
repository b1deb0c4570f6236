/*
 * Shows a fixed texture at a point and size for a set number of milliseconds, then flags itself
 * for removal. The lifetime timer starts in the constructor, not at the first Update.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using Parkza.Engine;

namespace Parkza.Model
{
    class DisplayTextureParticle : IParticle
    {
        Texture2D texture;
        TimeStamp timeStamp;
        Point position;
        float size;

        public bool WantsToBeRemoved
        {
            get;
            set;
        }
        
        public DisplayTextureParticle(
            long msLifeTime, 
            Texture2D t,
            Point p,
            float size)
        {
            this.size = size;
            this.texture = t;
            this.timeStamp = new TimeStamp();
            this.timeStamp.Start(msLifeTime);
            this.position = p;
        }

        public void Update()
        {
            // Checked only in Update, so removal is flagged on the first update after the time
            // runs out.
            if (timeStamp.TimePassed())
            {
                WantsToBeRemoved = true;
            }
        }
        
        public void Render(RenderSystem sb)
        {
            sb.Draw(texture, position, size);
        }
        
    }
}
