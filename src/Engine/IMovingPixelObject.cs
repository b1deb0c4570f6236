/*
 * Declares a pixel object that is given a start position, initialized with a destination, colour
 * and speed, then updated and rendered, with a settable Finished flag; the enum names two texture
 * orders.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Parkza.Engine;
using Utility = Parkza.Utility;
namespace Parkza.Engine
{
    internal enum PixelTextureControlTypeEnum
    {
        LeftToRight,TopDown
    }

    internal interface IMovingPixelObject
    {
        Boolean Finished { get; set; }
        void Init(Vector2 destination, Color color,float speed);
        void Render(SpriteBatch sb);
        void SetStartPosition(Vector2 vector2);
        void Switch();
        void Update();
    }
}
