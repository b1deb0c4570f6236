/*
 * A thrown mine that arcs sideways from the player and falls until it rests on the floor at 720 or
 * on a platform top. Each update looks for ground under its feet and moves only while none is
 * found. It catches a ball by plain rectangle overlap instead of the base shot's column test, and
 * it cannot hit platforms. CanShootBalls reports true only while it is not falling.
 */
using Microsoft.Xna.Framework;
using Parkza.Engine;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Parkza.Model.Shots
{
    class ClayMore : Shot
    {
        public ClayMore(ContentSystem content, Level currentLevel, bool left)
        {
            Left = left;
            texture = content.GetTexture("claymore");
            ShotType = ShotType.ClayMore;
            this.currentLevel = currentLevel;
            // The launch vector points up and away in the facing direction, for example (-5, -3)
            // when thrown left.
            if (left)
                movementVector = new Vector2(-5, -3);
            else
                movementVector = new Vector2(5, -3);
        }


        bool Falling = false; 
        Level currentLevel;
        Vector2 movementVector;
        public override bool CanShootPlatforms { get { return false; } }

        bool Left;
        public override void Update()
        {
            var bottom = Position.Y + Height;
            // When its bottom is within 5 of 720 it snaps to the floor and returns, so it makes no
            // further movement on that update.
            if (Utility.FuzzyEquals(bottom, 720, 5))
            {
                SetFeetPosition(720);
                return;
            }

            // The feet span is trimmed by an eighth of the width on each side. For example, a mine
            // 64 wide at X 100 spans 108 to 156.
            var left = Position.X + (Width / 8);
            var right = Position.X + (Width) - (Width / 8);

            var foundPlatform = false;

            foreach (Platform item in currentLevel.Platform)
            {
                // Horizontal overlap holds if either trimmed edge lies inside the platform, or if
                // the span straddles the platform.
                if((left >= item.Position.X && left <= item.Position.X + item.Width)
                    || (right >= item.Position.X && right <= item.Position.X + item.Width)
                    || (left < item.Position.X + item.Width && right > item.Position.X))
                {
                    // A platform counts as ground only when its top is within 5 of the mine's
                    // bottom. The mine is then snapped onto that top.
                    if (Utility.FuzzyEquals(item.Position.Y, Position.Y + Height, 5))
                    {
                        SetFeetPosition(item.Top);
                        foundPlatform = true;
                        break;
                    }
                }
            }

            if (!foundPlatform)
                Falling = true;
            else
                Falling = false;

            if (Falling)
            {
                Position += movementVector;
                // Each falling step adds 0.4 of downward speed and moves horizontal speed 0.1
                // toward zero.
                movementVector += new Vector2(Left?0.1f:-0.1f, 0.4f);
                // The clamp stops horizontal speed from reversing. For example, -5 reaches 0 after
                // 50 steps and then stays there.
                if ((movementVector.X > 0) && (Left) || (!Left && movementVector.X < 0))
                    movementVector.X = 0;
            }
        }

        internal override bool TryCollisionAgaintsBall(GameObject ball, float startX, float endX)
        {
            // A mine already marked for removal catches no further balls.
            if (WantsToBeRemoved)
                return false;

            if (ball.Rectangle.Intersects(Rectangle))
                return true;
            return false;
        }

        public override void Render(RenderSystem sb)
        {
            sb.Draw(texture, Position , Color.White);
        }

        public override bool CanShootBalls
        {
            get
            {
                return !Falling;
            }
        }
    }
}
