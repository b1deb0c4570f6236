/*
 * Declares a measurer that returns a string's drawn size as a Vector2.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
namespace Parkza.Engine
{
    public interface ITextMeasurer
    {
        Vector2 MeasureString(string s);
    }
}
