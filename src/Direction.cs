/*
 * Lists eight movement directions, the four straight ones first and then four diagonals, numbered
 * from zero.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Utility = Parkza.Utility;
namespace Parkza
{
    public enum Direction
    {
        Left,
        Right,
        Up,
        Down,
        UpRight,
        DownRight,
        UpLeft,
        DownLeft
    }
}
