/*
 * A menu item drawn as a texture. When selected, it is enlarged by 20 pixels on every side, framed
 * by a 2-pixel border just outside that area and drawn at full opacity; otherwise it is drawn at
 * 60% opacity.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
namespace Parkza
{
    class TextureMenyItem : IMenyItem
    {
        public bool Selected
        {
            get;
            set;
        }

        public Action OnSelected { get; set; }
        public Action<PlayerIndex> OnSelectedBy { get; set; }

        public Microsoft.Xna.Framework.Graphics.Texture2D Texture { get; set; }

        public Microsoft.Xna.Framework.Rectangle Rectangle { get; set; }

        public void Render(Microsoft.Xna.Framework.Graphics.SpriteBatch sb)
        {
            var rec = this.Selected ? new Rectangle(this.Rectangle.X - 20, this.Rectangle.Y - 20, this.Rectangle.Width + 40, this.Rectangle.Height + 40) : this.Rectangle;
            if (this.Selected)
            {
                Utility.DrawRect(sb, new Rectangle(rec.X - 2, rec.Y - 2, rec.Width + 4, rec.Height + 4), 2, true);
            }
            sb.Draw(Texture, rec, null, Color.White * (this.Selected ? 1 : .6f));
        }
    }
}
