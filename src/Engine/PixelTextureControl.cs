/*
 * Fixes the base control's type argument to MovingPixelObject and passes the texture and area
 * straight to the base.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using Parkza.Engine;

namespace Parkza.Engine 
{ 
    class PixelTextureControl : PixelTextureControlBase<MovingPixelObject>
    {
        public PixelTextureControl(Texture2D texture2D, Rectangle area) : base(texture2D, area)
        {
        }
    }
}
