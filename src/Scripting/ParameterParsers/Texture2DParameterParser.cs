/*
 * Turns parameter text into a Texture2D by looking the name up in the global content store.
 */
using Microsoft.Xna.Framework.Graphics;
using Parkza.Model;

namespace Scripting.ParameterParsers
{
    public class Texture2DParameterParser : ParameterParserBase<Texture2D>
    {
        #region ParameterParserBase overrides

        protected override Texture2D parse(string text)
        {
            return Global.Content.GetTexture(text);
        }

        #endregion
    }
}
