/*
 * Single-player rules. Each check awards extra lives at score thresholds, ends the game when time
 * runs out or a player dies, finishes the level when no balls remain, and hits players who touch
 * active balls. Removing a ball scores points by its size, multiplied by a streak of consecutive
 * balls of the same size, and shows the points as floating text. The streak is kept on the
 * instance between removals.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework.Audio;
using Parkza.Model;

namespace Parkza
{
    class SinglePlayerGameRules : States.IGameRules
    {
        /// <summary>
        /// The size of the last scored ball; the next field counts how many in a row had that size.
        /// </summary>
        int lastShotBallSize = 0;
        int lastShotBallCount = 0;
        #region IGameRules Members

        public void CheckForStateChanges(PlayState state)
        {
            // The comparison is strictly greater. With a threshold of 10000 and the last award at
            // 0, a score of 10000 gives nothing and 10001 gives one life; the next life then needs
            // more than 20000. At most one life is awarded per check.
            if (Global.Score - Global.LastExtaLife > Global.ExtraLifeTreshold)
            {
                Game1.SoundSystem.PlaySound("extralife", 0.8f);
                // Every living player in the game gets the extra life.
                Global.Players.Where(p => p.AliveAndInGame).ForEach(p => p.Life += 1);
                Global.LastExtaLife += Global.ExtraLifeTreshold;
            }
            Level level = state.currentLevel;

            // Neither this check nor the empty-level check returns, so further handler calls can
            // follow in the same check.
            if (state.TimeLeft() < 1)
            {
                Global.StateChangeHandler.SinglePlayerGameOver(state, Global.Players.ToArray());
            }

            if (level.Balls.Count == 0)
            {
                Global.StateChangeHandler.SinglePlayerLevelFinished(state, state.currentLevel);
            }

            // With ball deaths turned off, collisions are skipped, but the time-out and
            // level-finished checks above still apply.
            if (Global.CantDieByBalls)
                return;

            for (int i = 0; i < level.Balls.Count; i++)
            {
                var ball = level.Balls[i];
                if (ActiveBall(ball))
                {

                    for (int j = 0; j < Global.Players.Count; j++)
                    {
                        var player = Global.Players[j];
                        if (player.AliveAndInGame && state.CheckPlayerCollisionAgainstBall(ball, player))
                        {
                            player.Hit();
                            if (player.Dead)
                            {
                                // A fatal hit ends the game at once, passing only the player who
                                // died. The remaining pairs in the loop are still checked.
                                Global.StateChangeHandler.SinglePlayerGameOver(state, new[] { player });
                            }
                        }
                    }
                }
            }
        }

        private static bool ActiveBall(Ball p)
        {
            return !p.Sleeping && !p.Exploding;
        }

        public void RemoveBall(PlayState playState, Ball p)
        {
            // The same points go to both the level score and the global score.
            var pts = GetPointsForBall(p);
            playState.currentLevel.LevelScore += pts;
            Global.Score += pts;
            playState.floatingTexts.Add(new FloatingText(pts.ToString(), Utility.ToPoint(p.Position), 1100, FontSize(p)));
        }

        /// <summary>
        /// Text scale by ball size. In RemoveBall the points are computed first, and that rewrites
        /// unknown sizes, so the throw is not reached on that path.
        /// </summary>
        private float FontSize(Ball p)
        {
            if (p.Size == Ball.ExtremeSize)
                return 3f;
            else if (p.Size == Ball.LargestSize)
                return 2f;
            else if (p.Size == Ball.NextLargestSize)
                return 1.8f;
            else if (p.Size == Ball.ThirdLargestSize)
                return 1.5f;
            else if (p.Size == Ball.MinimumSize)
                return 1f;
            else
                throw new NotImplementedException();
        }

        /// <summary>
        /// Base points rise as balls get smaller: 100 for the largest, 200, 300, 400 for the
        /// minimum, and 800 for the extreme size.
        /// </summary>
        private int GetPointsForBall(Ball p)
        {
            int pts;
            if (p.Size == Ball.LargestSize)
                pts = 100;
            else if (p.Size == Ball.NextLargestSize)
                pts = 200;
            else if (p.Size == Ball.ThirdLargestSize)
                pts = 300;
            else if (p.Size == Ball.MinimumSize)
                pts = 400;
            else if (p.Size == Ball.ExtremeSize)
                pts = 800;
            else
            {
                // An unknown size is overwritten on the ball itself to ThirdLargestSize and then
                // scored as that size.
                p.Size = Ball.ThirdLargestSize;
                return GetPointsForBall(p);
            }
            // For example, three minimum balls in a row score 400, 800 and 1200. The multiplier
            // caps at 4, so the fourth and later score 1600 each, and a change of size resets it
            // to 1.
            if (lastShotBallSize == p.Size)
                lastShotBallCount += 1;
            else
                lastShotBallCount = 1;
            if (lastShotBallCount > 4)
                lastShotBallCount = 4;
            lastShotBallSize = p.Size;
            return pts * lastShotBallCount;
        }

        #endregion
    }
}
