/*
 * A projectile that climbs by shotSpeed on each update and marks itself for removal once its top
 * passes above the screen.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Parkza
{
    public class CannonShot : Shot
    {
        public CannonShot(ContentSystem content)
        {
            texture = content.GetTexture("cannon");
            ShotType = ShotType.Cannon;
        }

        public override void Update()
        {
            if (Position.Y < 0)
            {
                SetWantsToBeRemoved();
                return;
            }
            if (ShotType == ShotType.Cannon)
            {
                Position = new Vector2(Position.X, Position.Y -
                    shotSpeed);
                // StartY climbs with the tip, so the drawn column from StartY up to Position.Y
                // keeps a roughly constant length, and Bottom, which is StartY, follows the shot
                // upward.
                StartY -= (int)shotSpeed;
            }
        }
    }
}
