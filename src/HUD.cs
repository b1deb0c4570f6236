/*
 * Abstract base for an overlay that draws level info and optionally updates.
 */
using Microsoft.Xna.Framework.Graphics;
using Parkza.Model;

namespace Parkza.View
{
    abstract class HUD
    {
        public abstract void Render(SpriteBatch sb, Level level);
        public virtual void Update(Level level)
        {
        }
    }
}
