/*
 * Builds recoloured brick textures from template images and caches one texture for each
 * combination of width, hue, saturation, value and destructable flag. GetTexture loads the
 * template for the key and computes four shades of the key's HSV colour through Create and ToRgb.
 * It then replaces each marker-coloured pixel with its shade and stores the new texture in a
 * dictionary that uses BrickTextureData as its own comparer. Reset empties that cache, so later
 * requests rebuild their textures.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Parkza.Engine
{
    /// <summary>
    /// Serves as both the cache key and its comparer; equality and hash cover all five fields, so
    /// separately built keys with equal values hit the same cache entry.
    /// </summary>
    public class BrickTextureData : IEqualityComparer<BrickTextureData>
    {
        public int width;
        public int hue;
        public int sat;
        public int value;
        /// <summary>
        /// The constructor does not set this, so it stays false unless assigned afterwards; it
        /// changes the asset name, the hue and the alpha.
        /// </summary>
        public bool destructable;

        public BrickTextureData(int width, int hue, int sat, int value)
        {
            this.width = width;
            this.hue = hue;
            this.sat = sat;
            this.value = value;
        }

        public bool Equals(BrickTextureData x, BrickTextureData y)
        {
            return x.width == y.width && x.hue == y.hue && x.destructable == y.destructable && x.sat == y.sat && x.value == y.value;
        }

        public int GetHashCode(BrickTextureData obj)
        {
            return obj.hue.GetHashCode() ^ obj.width.GetHashCode() ^ obj.destructable.GetHashCode() ^ obj.sat.GetHashCode() ^ obj.value.GetHashCode();
        }
    }
    public class PaletteSwappingTextureManager
    {
        ContentSystem content;

        public void Reset()
        {
            brickTextures.Clear();
        }

        /// <summary>
        /// The comparer instance only supplies Equals and GetHashCode, which read their arguments,
        /// so its own field values never matter.
        /// </summary>
        Dictionary<BrickTextureData, Texture2D> brickTextures = new Dictionary<BrickTextureData, Texture2D>(new BrickTextureData(0, 0, 0, 0));

        public PaletteSwappingTextureManager(ContentSystem content)
        {
            this.content = content;
        }
        public Texture2D GetTexture(BrickTextureData key)
        {
            if (brickTextures.ContainsKey(key))
            {
                return brickTextures[key];
            }
            // Shades as (saturation, value) offsets: base unchanged, top -5/+15, left -10/+25,
            // right 0/-40.
            Color base_ = Create(key, 0, 0, 0);
            Color top = Create(key, 0, -5, 15);

            Color left = Create(key, 0, -10, 25);
            Color right = Create(key, 0, 0, -40);
            // Width 3 with a destructable key loads "bricks\\hmallD3"; without the flag it loads
            // "bricks\\hmall3".
            string assetName = "bricks\\hmall"+ (key.destructable ? "D" : "") + key.width.ToString();
            Texture2D original = content.GetTexture(assetName);
            Color[] values = new Color[original.Width * original.Height];
            original.GetData(values);
            for (int w = 0; w < original.Width; w++)
            {
                for (int h = 0; h < original.Height; h++)
                {
                    // Pixels are stored row-major, so (w, h) is at h * Width + w; only exact
                    // matches of the four marker colours, alpha included, are replaced, and every
                    // other pixel is kept.
                    if (values[(h * original.Width) + w] == Color.Green)
                    {
                        values[(h * original.Width) + w] = base_;
                    }
                    else if (values[(h * original.Width) + w] == Color.Blue)
                    {
                        values[(h * original.Width) + w] = top;
                    }
                    else if (values[(h * original.Width) + w] == Color.Red)
                    {
                        values[(h * original.Width) + w] = left;
                    }
                    else if (values[(h * original.Width) + w] == Color.Lime)
                    {
                        values[(h * original.Width) + w] = right;
                    }
                }
            }
            Texture2D swapped = new Texture2D(original.GraphicsDevice, original.Width, original.Height, false, original.Format);
            swapped.SetData(values);
            brickTextures.Add(key, swapped);
            // The recursive call now finds the key in the cache and returns the texture just
            // added.
            return GetTexture(key);
        }

        private Color Create(BrickTextureData key, int hueOffset, int satOffset, int valOffset)
        {
            // Destructable bricks shift hue down by 10 and get alpha 205 instead of 255; results
            // are clamped, so hue 5 on a destructable brick becomes 0, and value 90 plus the top
            // offset of 15 becomes 100.
            int hu = (int) MathHelper.Clamp(key.hue + hueOffset - (key.destructable ? 10 : 0), 0, 360);
            int s = (int)MathHelper.Clamp(key.sat + satOffset, 0, 100);
            int v = (int)MathHelper.Clamp(key.value + valOffset, 0, 100);
            return ToRgb(hu, s, v, 255 - (key.destructable ? 50 : 0));
        }

        /// <summary>
        /// Converts hue in degrees plus saturation and value as percentages to RGB with the
        /// six-sector HSV formula; for example, hue 120, saturation 100 and value 100 give sector 2
        /// with f 0, hence (0, 255, 0).
        /// </summary>
        public Color ToRgb(int iHue, int iSat, int iValue, int iAlpha)
        {
            double r = 0, g = 0, b = 0;
            double hue = iHue;
            double sat = iSat;
            double va = iValue;
            double f, p, q, t;

            int i;
            // Hue 360 wraps to 0, so Create's upper clamp gives the same colour as hue 0.
            hue = hue % 360;
            sat = sat / 100f;
            va = va / 100f;
            if (sat == 0)
            {
                r = va;
                g = va;
                b = va;
            }
            else
            {
                double h = hue / 60;
                i = (int)System.Math.Floor(h);
                f = h - i;
                p = va * (1.0f - sat);
                q = va * (1.0f - (sat * f));
                t = va * (1.0f - (sat * (1.0f - f)));
                switch (i)
                {
                    case 0:
                        r = va;
                        g = t;
                        b = p;
                        break;
                    case 1:
                        r = q;
                        g = va;
                        b = p;
                        break;
                    case 2:
                        r = p;
                        g = va;
                        b = t;
                        break;
                    case 3:
                        r = p;
                        g = q;
                        b = va;
                        break;
                    case 4:
                        r = t;
                        g = p;
                        b = va;
                        break;
                    case 5:
                        r = va;
                        g = p;
                        b = q;
                        break;
                }
            }


            // Channels are truncated, not rounded: value 50 with saturation 0 gives 127 for each
            // channel.
            return new Color((int)(r * 255), (int)(g * 255), (int)(b * 255), iAlpha);
        }
    }
}
