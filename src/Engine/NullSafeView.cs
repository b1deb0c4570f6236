/*
 * Declares update, render and width and height members whose names all end in Hidden.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Parkza.Model;
namespace Parkza.Engine
{
    internal interface NullSafeView
    {
        void updateHidden();
        void renderHidden(SpriteBatch sb);
        int heightHidden { get; }
        int widthHidden { get; }
    }
}
