/*
 * A lazer beam that stays where it was placed and lasts 180 updates. It can hit balls only during
 * its first 60 updates and fades out linearly over its life. It ignores Remove calls and is not
 * removed on ball hits, so only its own update count ends it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Parkza
{
    public class LazerShot : Shot
    {
        /// <summary>
        /// Counts updates since creation, not milliseconds.
        /// </summary>
        int timeVisible;
        public LazerShot(ContentSystem content)
        {
            ShotType = ShotType.Lazer;
            texture = content.GetTexture("lazer");
        }

        public override void Update()
        {
            timeVisible++;
            if (timeVisible > 180)
            {
                SetWantsToBeRemoved();
            }
        }

        internal override void Remove(bool ballCollision)
        {
            //Do nothing
        }

        public override bool CanShootBalls
        {
            get
            {
                // Only updates 0 to 59 can hit balls. After that the beam is just a fading image.
                return timeVisible < 60;
            }
        }

        public override void Render(Engine.RenderSystem sb)
        {
            // Opacity falls from 1 at update 0 to 0.5 at update 90 and reaches 0 at update 180.
            // The beam is drawn from Position.Y down to StartY.
            float opacity = (180f - timeVisible) / 180f;
                sb.Draw(texture, Position,
                    new Rectangle(0, 0, texture.Width, StartY - (int)Position.Y),
                    Color.White * opacity);
        }


        public override bool RemoveOnBallHit
        {
            get
            {
                return false;
            }
        }
    }
}
