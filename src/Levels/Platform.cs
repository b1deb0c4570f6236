/*
 * A static rectangular block drawn from a brick texture, whose size is stored in WidthHeight. A
 * platform taller than it is wide is drawn through DrawRotated with its dimensions swapped. Update
 * does nothing here and is overridden by moving platforms.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Parkza.Engine;

namespace Parkza
{
    public class Platform : GameObject, Updatable
    {
        [System.ThreadStatic]
        private static ContentSystem content;

        public Vector2 WidthHeight { get; set; }
        public bool Shootable{get;set;}
        public Platform(BrickTextureData textureData, bool shootable)
        {
            this.Shootable = shootable;
            if(content == null){
                content = new ContentRepository().GetContentManager();
            }

                // A brick texture that cannot be resolved aborts construction with an exception.
                this.texture = Model.Global.BrickTextureManager.GetTexture(textureData);
                if (this.texture == null)
                {
                    throw new System.Exception();
                }
 
            // base.Width and base.Height call GameObject's own versions, not the overrides below
            // that read WidthHeight.
            this.WidthHeight = new Vector2(base.Width, base.Height);
        }




        public virtual void Update()
        {
            
        }


        public override void Render(Parkza.Engine.RenderSystem sb)
        {
            var rec = new Rectangle((int)Position.X, (int)Position.Y, (int)WidthHeight.X, (int)WidthHeight.Y);
            // A platform taller than wide is drawn with width and height swapped and X shifted
            // right by the original width. For example, 32x128 at (100, 0) becomes the rectangle
            // (132, 0, 128, 32).
            if (rec.Height > rec.Width)
            {
                rec = new Rectangle(rec.X + rec.Width, rec.Y, rec.Height, rec.Width);
                sb.DrawRotated(texture, rec, null, Color.White, Vector2.Zero, SpriteEffects.None, .5f);
            }
            else
            {
                sb.Draw(texture, rec, Color.White);
            }
        }

        public override int Width
        {
            get
            {
                return (int)WidthHeight.X;
            }
        }

        public override int Height
        {
            get
            {
                return (int)WidthHeight.Y;
            }
        }
    }
}
