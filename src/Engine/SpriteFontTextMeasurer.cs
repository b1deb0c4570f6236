/*
 * Adapts a SpriteFont to ITextMeasurer by passing each MeasureString call straight to the font,
 * which returns the string's drawn width and height.
 */
using Parkza.Engine;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Parkza.Engine
{
    public class SpriteFontTextMeasurer : ITextMeasurer
    {
        SpriteFont font;

        public SpriteFontTextMeasurer(SpriteFont font)
        {
            this.font = font;
        }

        #region ITextMeasurer Members

        public Vector2 MeasureString(string s)
        {
            return font.MeasureString(s);
        }

        #endregion
    }
}
