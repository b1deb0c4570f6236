/*
 * Drives a platform back and forth between MaxLeft and MaxRight, reversing the horizontal movement
 * of any ball it runs into. The level is taken from Global.Universe.CurrentLevel when the platform
 * is built, so the platform only sees balls of the level current at that moment.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Linq;
using Parkza.Engine;

namespace Parkza.Model
{
    public class MovingPlatform : Platform
    {
        public Vector2 movementVector;
        Level currentLevel;
        public float MaxLeft { get; set; }
        public float MaxRight { get; set; }
        public bool StartMovingLeft { get; set; }
        public float MovementSpeed { get; set;}
        public MovingPlatform(BrickTextureData texture, bool shootable):base(texture, shootable)
        {
            this.currentLevel = Global.Universe.CurrentLevel;
        }
        public override void Update()
        {
            // movementVector starts at zero, so the first Update picks the direction from
            // StartMovingLeft. With a MovementSpeed of 0 it stays zero and the platform never
            // moves.
            if (this.movementVector.X == 0)
            {
                this.movementVector.X = StartMovingLeft ? -MovementSpeed : MovementSpeed;
            }
            this.Position += this.movementVector;
            var ballsAffected = currentLevel.Balls
                .Where(ball =>
                {
                    return ball.Rectangle.Intersects(this.Rectangle);
                });
            foreach(var ball in ballsAffected)
            {

                // Only a ball on the side the platform is heading toward is bounced. It is also
                // pushed one step further that way so it clears the platform.
                if ((this.movementVector.X > 0) && ball.Position.X > this.Position.X)
                {
                    ball.MovementVector.X = -ball.MovementVector.X;
                    ball.Position += new Vector2(MovementSpeed, 0);
                    
                }
                else if ((this.movementVector.X < 0) && ball.Position.X < (this.Position.X + this.Width))
                {
                       ball.MovementVector.X = -ball.MovementVector.X;
                        ball.Position -= new Vector2(MovementSpeed, 0);
                }          
            }
            // Bounds are checked after moving, so the platform can pass a bound by up to one step.
            // For example, with MaxRight 500 and width 100, X going from 395 to 405 puts the right
            // edge at 505, and the platform then reverses.
            if (this.movementVector.X > 0)
            {
                if (this.Position.X + this.Width > MaxRight)
                {
                    this.movementVector = new Vector2(this.movementVector.X * -1, 0);
                }
            }
            else if (this.movementVector.X < 0)
            {
                if (this.Position.X < MaxLeft)
                {
                    this.movementVector = new Vector2(this.movementVector.X * -1, 0);
                }
            }
        }
    }
}
