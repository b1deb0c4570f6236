/*
 * Breaks a texture into one moving object per visible pixel and drives them as a group. Init must
 * run first: it scans the texture in the chosen order, keeps pixels whose channel sum exceeds 3,
 * and gives each a random start point inside the area rectangle. Update then advances the
 * unfinished pixels, Render draws every pixel, and Switch forwards to each pixel and restarts the
 * delayed count.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Parkza.Engine
{
    class PixelTextureControlBase<T> : NullSafeView where T : IMovingPixelObject, new()
    {
        private const int SPEED_START = 5;
        private const int SPEED_END = 15;
        private const int DELAY_COUNT = 400;

        private Texture2D texture;

        private int movingCount = 0;
        private bool Delay { get; set; }

        /// <summary>
        /// Only Init fills this list, and it adds pixels in scan order; that order decides which
        /// pixels move first when Delay is on.
        /// </summary>
        List<MovingPixelObject> pixels = new List<MovingPixelObject>();

        private Rectangle rectangle;

        public PixelTextureControlBase(Texture2D texture2D, Rectangle area)
        {
            texture = texture2D;
            rectangle = area;
        }

        public void Update()
        {
            // With Delay on, the active prefix grows by 400 pixels per call and is capped at the
            // list size: with 1000 pixels, successive calls update the first 400, then 800, then
            // all 1000.
            if (Delay)
            {
                movingCount += DELAY_COUNT;
                if (movingCount >= pixels.Count)
                    movingCount = pixels.Count;
                pixels.Take(movingCount).Where(p => !p.Finished).ForEach(p => { p.Update(); });
            }
            else
            {
                pixels.Where(p => !p.Finished).ForEach(p => { p.Update(); });
            }
        }

        public void Switch()
        {
            pixels.ForEach(p => p.Switch());
            // Restarts the delayed prefix so the switched pixels begin moving again from the front
            // of the list.
            movingCount = 0;
        }


        internal void Render(SpriteBatch sb)
        {
            pixels.ForEach(p => p.Render(sb));
        }

        public void Init(PixelTextureControlTypeEnum type)
        {
            // LeftToRight scans column by column, so list order runs left to right; any other
            // value scans row by row.
            if (type == PixelTextureControlTypeEnum.LeftToRight)
            {
                for (int x = 0; x < texture.Width; x++)
                {
                    for (int y = 0; y < texture.Height; y++)
                    {
                        CreateAndAddPixel(x, y);
                    }
                }
            }
            else
            {
                for (int y = 0; y < texture.Height; y++)
                {
                    for (int x = 0; x < texture.Width; x++)
                    {
                        CreateAndAddPixel(x, y);
                    }
                }
            }

            foreach (var item in pixels)
            {
                item.SetStartPosition(new Vector2(Utility.GetRandom(rectangle.X, rectangle.Width + rectangle.X),
                                                  Utility.GetRandom(rectangle.Y, rectangle.Height + rectangle.Y)));
            }
        }

        private void CreateAndAddPixel(int x, int y)
        {
            Color color = Utility.GetPixel(texture, x, y);
            // Skips near-empty pixels: fully transparent black sums to 0 and (1,1,1,0) sums to 3,
            // so neither one gets an object.
            if (color.R + color.B + color.G + color.A > 3)
            {
                MovingPixelObject movingPixel = new MovingPixelObject();
                movingPixel.Init(new Vector2(x, y), color, Utility.GetRandom(SPEED_START, SPEED_END));
                pixels.Add(movingPixel);
            }
        }


        public void updateHidden()
        {
            this.Update();
        }

        public void renderHidden(SpriteBatch sb)
        {
            this.Render(sb);
        }

        public int heightHidden
        {
            get { return rectangle.Height; }
        }

        public int widthHidden
        {
            get { return rectangle.Width; }
        }

        public bool Finished
        {
            // All returns true on an empty list, so this reads as finished before Init has added
            // any pixel.
            get { return pixels.All(p => p.Finished); }
        }
    }
}
