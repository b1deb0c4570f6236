/*
 * Maps drawing in a fixed virtual space (width × height) onto a target rectangle, area, and
 * forwards the result to the sprite batch in SpriteBatch. Positions and sizes are scaled by
 * area.Width/width horizontally and area.Height/height vertically, then offset by area's corner.
 * Rectangle draws are also pulled inside area and trimmed at its right and bottom edges, while
 * position-based draws are not. realArea keeps the resting target so that Shake can displace area
 * and ResetArea can restore it. SpriteBatch must be assigned and begun before any draw call.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Parkza.Engine
{
    public class RenderSystem
    {

        public RenderSystem(int width, int height, Rectangle drawRectangle)
        {
            this.area = drawRectangle;
            this.realArea = drawRectangle;
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// Each call builds a new instance with a 1280×720 virtual space drawn into (120, 62, 1040,
        /// 585), so virtual x 640 lands at 640 * 1040 / 1280 + 120 = 640.
        /// </summary>
        public static RenderSystem GetRenderSystem(SpriteBatch sb = null)
        {
           var gameboyScreen = new RenderSystem(1280, 720, new Rectangle(120, 62, 1040, 585));
            gameboyScreen.SpriteBatch = sb;
            return gameboyScreen;
        }

        public Rectangle realArea
        {
            get;
            set;
        }
        public Rectangle area
        {
            get;
            set;
        }
        public float width
        {
            get;
            set;
        }
        public float height
        {
            get;
            set;
        }

        public SpriteBatch SpriteBatch
        {
            get;
            set;
        }


        public void ResetArea()
        {
            this.area = new Rectangle(realArea.X, realArea.Y, realArea.Width, realArea.Height);
        }

        /// <summary>
        /// Offsets are applied to realArea, not to the current area, so successive calls do not add
        /// up.
        /// </summary>
        public void Shake(int deltax, int deltay)
        {
            area = new Rectangle(realArea.X + deltax, realArea.Y + deltay, realArea.Width, realArea.Height);
        }
        internal void Draw(Texture2D texture, Vector2 Position, float Scale, Color Color)
        {
            Utility.Draw(SpriteBatch, texture, ScaleAndOffsetPosition(Position), ScaleScale(Scale), Color);
        }

        public void Draw(Texture2D texture, Vector2 position, Rectangle? sourceRectangle, Color color, float rotation, Vector2 origin, float scale, SpriteEffects effects, float layerDepth)
        {
            SpriteBatch.Draw(texture, ScaleAndOffsetPosition(position), sourceRectangle, color, rotation, origin, ScaleScale(scale), effects, layerDepth);
        }

        internal void Draw(Texture2D Background, Point point)
        {
            Draw(Background, Utility.ToVector(point), Color.White);
        }

        internal void Draw(Texture2D texture, Rectangle rect, Color color)
        {
            SpriteBatch.Draw(texture, ScaleAndOffsetRectangle(rect), color);
        }

        /// <summary>
        /// Uses the texture's own pixel size as its virtual size.
        /// </summary>
        internal void Draw(Texture2D texture, Vector2 point, Color color)
        {
            Rectangle rect = new Rectangle((int)point.X, (int)point.Y, texture.Width, texture.Height);
            Draw(texture, rect, color);
        }

        /// <summary>
        /// Rotates 90 degrees and asks for rotated clipping, in which the rectangle's width extends
        /// down the screen and its height extends across it.
        /// </summary>
        public void DrawRotated(Texture2D texture, Rectangle destinationRectangle, Rectangle? sourceRectangle, Color color, Vector2 origin, SpriteEffects effects, float layerDepth)
        {
            SpriteBatch.Draw(texture, ScaleAndOffsetRectangle(destinationRectangle, 1, true), sourceRectangle, color, MathHelper.ToRadians(90f), origin, effects, layerDepth);
        }

        internal void Draw(Texture2D texture, Vector2 point, Rectangle? sourceRectangle, Color color)
        {
            int w = sourceRectangle.HasValue ? sourceRectangle.Value.Width : texture.Width;
            int h = sourceRectangle.HasValue ? sourceRectangle.Value.Height : texture.Height;
            Rectangle rect = new Rectangle((int)point.X, (int)point.Y, w, h);
            SpriteBatch.Draw(texture, ScaleAndOffsetRectangle(rect), sourceRectangle, color);
        }

        internal void Draw(Texture2D texture, Point point, float size)
        {
            Rectangle rect = new Rectangle(point.X, point.Y, texture.Width, texture.Height);
            SpriteBatch.Draw(texture, ScaleAndOffsetRectangle(rect, size), Color.White);
        }

        internal void Draw(Texture2D texture, Vector2 point, float Scale, float Rotation, Color _color, bool center)
        {
            Rectangle rect = new Rectangle((int)point.X, (int)point.Y, texture.Width, texture.Height);
            SpriteBatch.Draw(texture, ScaleAndOffsetRectangle(rect, Scale), null, _color, Rotation, new Vector2(texture.Width / 2, texture.Height / 2), SpriteEffects.None, 0.5f);
        }

        internal void DrawString(SpriteFont font, string _text, int x, int y, float _fontSize, Color color)
        {
            Utility.DrawString(SpriteBatch, font, _text, (int)ScaleX(x), (int)ScaleY(y), ScaleScale(ScaleScale(_fontSize)), color);

        }

        public void DrawString(SpriteFont f, string t, Vector2 pos, float scale, Color color)
        {
            Utility.DrawString(SpriteBatch, f, t, ScaleAndOffsetPosition(pos), ScaleScale(ScaleScale(scale)), color);
        }

        /// <summary>
        /// Clamps the top-left corner into area, scales the size by scale and the area ratio, then
        /// trims anything past the right or bottom edge; a rectangle starting left of or above area
        /// is moved to that edge rather than cropped. On the default area, virtual x 1200 with
        /// width 160 maps to x 1095 and width 130, which is trimmed to 1160 - 1095 = 65.
        /// </summary>
        private Rectangle ScaleAndOffsetRectangle(Rectangle rect, float scale = 1, bool rotated = false)
        {
            int x = (int)MathHelper.Clamp(ScaleX(rect.X) + area.X, area.X, area.Width + area.X);
            int y = (int)MathHelper.Clamp(ScaleY(rect.Y) + area.Y, area.Y, area.Height + area.Y);


            Rectangle ret = new Rectangle(x, y, (int)ScaleX(rect.Width * scale), (int)ScaleY(rect.Height * scale));
            if (rotated)
            {
                if (ret.Width + y > area.Height + area.Y)
                {
                    ret.Width = area.Y + area.Height - y;
                }
                if (ret.Height + x > area.Width + area.X)
                {
                    ret.Height = area.X + area.Width - x;
                }
            }
            else
            {
                if (ret.Width + x > area.Width + area.X)
                {
                    ret.Width = area.Width + area.X - x;
                }
                if (ret.Height + y > area.Height + area.Y)
                {
                    ret.Height = area.Height + area.Y - y;
                }
            }
            return ret;
        }

        /// <summary>
        /// Uses only the horizontal ratio; for example, 1 becomes 1040 / 1280 = 0.8125 on the
        /// default area.
        /// </summary>
        private float ScaleScale(float Scale)
        {
            return Scale / width * area.Width;
        }

        /// <summary>
        /// Scales and offsets a point without clamping, so position-based draws can reach outside
        /// area.
        /// </summary>
        private Vector2 ScaleAndOffsetPosition(Vector2 Position)
        {
            Vector2 v = new Vector2((Position.X / width) * area.Width, (Position.Y / height) * area.Height);
            return Utility.Offset(v, area.X, area.Y);
        }

        private float ScaleX(float x)
        {
            return (x / width) * area.Width;
        }

        private float ScaleY(float y)
        {
            return (y / height) * area.Height;
        }

        /// <summary>
        /// Area equals the full virtual space, so coordinates pass through unchanged.
        /// </summary>
        internal static RenderSystem GetWholeScreen()
        {
            return new RenderSystem(1280, 720, new Rectangle(0, 0, 1280, 720));
        }

        /// <summary>
        /// Black draws the whole sprite black; any other colour draws it white, then redraws source
        /// rows 0–10 and 41–66, 96 pixels wide, tinted, so only those bands take the colour.
        /// </summary>
        internal void DrawPlayerSprite(Texture2D texture2D, Vector2 Position, Color color)
        {
            if (color == Color.Black)
            {
                Draw(texture2D, Position, Color.Black);
            }
            else
            {
                Draw(texture2D, Position, Color.White);
                Draw(texture2D, Utility.Offset(Position, 0, 41), new Rectangle(0, 41, 96, 26), color);
                Draw(texture2D, Position, new Rectangle(0, 0, 96, 11), color);
            }
        }
    }
}
