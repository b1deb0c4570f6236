/*
 * Static collision helpers for play: shot hits on balls and ball spawners, a shot-versus-platform
 * test, and getting players on and off ladders. Ball hits are resolved first, and the balls they
 * produce are added to the level only after the loop over existing balls ends, so that list is not
 * changed while it is being walked. Each ball or spawner is matched with the first shot in the
 * level's list that collides with it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace Parkza.Services
{
    class CollisionService
    {
        /// <summary>
        /// A scratch list reused on every call; it is cleared at the start of each check.
        /// </summary>
        public static List<Ball> newBalls = new List<Ball>(2);
        public static void CheckForShotBallCollisions(Level currentLevel, Action<Vector2, int> renderExplosion)
        {
            newBalls.Clear();
            foreach (Ball ball in currentLevel.Balls)
            {
                var startX = ball.Position.X;
                var endX = ball.Position.X + ball.Width;

                // The ball's horizontal extent is passed in so each shot can test its own sample
                // points against it.
                Shot firstOrDefaultShot = currentLevel.Shots.FirstOrDefault(shot => Collide(ball, startX, endX, shot));

                if (firstOrDefaultShot != null)
                {
                    renderExplosion.Invoke(ball.Center, ball.Size);
                    // The level decides what the hit produces. The balls it returns are held back
                    // until the loop ends.
                    newBalls.AddRange(currentLevel.Collide(ball, firstOrDefaultShot));
                }
            }

            currentLevel.AddBalls(newBalls);

            foreach (BallSpawner spawner in currentLevel.Ballspawners)
            {
                var startX = spawner.Position.X;
                var endX = spawner.Position.X + spawner.Width;
                var firstOrDefaultShot = currentLevel.Shots.FirstOrDefault(shot => Collide(spawner, startX, endX, shot));
                if (firstOrDefaultShot != null)
                {
                    spawner.ReduceLife();
                    // Unlike ball hits, a spawner hit removes the shot here with ballCollision
                    // true. The explosion uses a fixed size of 12.
                    firstOrDefaultShot.Remove(true);
                    renderExplosion.Invoke(spawner.Position, 12);
                }
            }
        }

        private static bool Collide(GameObject ball, float startX, float endX, Shot shot)
        {
            return shot.TryCollisionAgaintsBall(ball, startX, endX);
        }

        public static bool ShotCollidedWithPlatform(Platform platform, Shot shot)
        {
            // The shot rectangle is narrowed by 50 before the overlap test. The shot must also
            // reach above the platform's lower edge while its StartY lies below that edge, meaning
            // the column passes through the platform from underneath.
            if (!shot.WantsToBeRemoved && 
                Utility.ShrinkHorizontal(shot.Rectangle, 50).Intersects(platform.Rectangle)
                && shot.Position.Y < platform.Position.Y + platform.Height
                && shot.StartY > platform.Bottom)
            {
                return true;
            }
            return false;
        }

        public static bool OkToLeaveLadder(Player player)
        {
            // Leaving is allowed only when the player's feet are within 16 of the ladder top. The
            // player is then placed to stand exactly on it.
            if (Utility.FuzzyEquals(player.CurrentLadder.Top, player.Bottom,
                                    16))
            {
                player.Position.Y = player.CurrentLadder.Top - player.Height;
                player.LeaveLadder();
                return true;
            }
            return false;
        }

        public static void FindLadder(Direction direction, Player player, Level currentLevel)
        {
            // Only Up or Down is accepted; any other direction throws.
            if (direction != Direction.Up && direction != Direction.Down)
                throw new Exception("Wrong ladder direction");

            var collidingLadder = currentLevel.Ladders.FirstOrDefault(
                        p => p.NearPlayer(player, direction == Direction.Up));
            if (collidingLadder != null)
            {
                player.CurrentLadder = collidingLadder;
                player.Position = new Vector2(collidingLadder.Position.X, player.Position.Y);
            }
        }
    }
}
