/*
 * Deathmatch rules. Each check hits players who touch an active ball, spends a life on each fatal
 * hit, and ends the round when one player is left, when all are dead, or when play has stalled.
 * Removing a ball restarts the stall timer and gives its shooter one point, shown as a coloured
 * floating text. The killed list is a field of the instance, so it grows across checks and is
 * handed over when a single survivor finishes the level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Parkza.Model;

namespace Parkza
{
    class DeathMatchRules : States.IGameRules
    {
        /// <summary>
        /// Players who ran out of lives, in the order they died.
        /// </summary>
        List<Player> killedPlayers = new List<Player>();

        /// <summary>
        /// Time since the last ball was removed; it drives the 30000 ms stall ending.
        /// </summary>
        TimeStamp lastBallShot = new TimeStamp();
        #region IGameRules Members

        public void CheckForStateChanges(PlayState state)
        {
            // The timer starts on the first check rather than at construction, so the stall limit
            // counts from the first check.
            if (!lastBallShot.Initialized)
                lastBallShot.Start();

            Level level = state.currentLevel;
            // With ball deaths turned off, the whole check returns here, including the survivor,
            // all-died and stall endings below.
            if (Global.CantDieByBalls)
                return;
            foreach (Ball item in level.Balls.Where(p => !p.Sleeping && !p.Exploding))
            {
                foreach (Player player in Global.Players.Where(p => p.AliveAndInGame && state.CheckPlayerCollisionAgainstBall(item, p)))
                {
                    player.Hit();
                    if (player.Dead )
                    {
                        // Dead here marks a fatal hit. For example, Life 2 drops to 1 and the
                        // player is revived with immortality, while Life 1 drops to 0 and the
                        // player stays dead and is recorded.
                        player.Life -= 1;
                        if (player.Life < 1)
                        {
                            killedPlayers.Add(player);
                        }
                        else
                        {
                            player.Dead = false;
                            player.StartImmortality();
                        }
                    }
                }
            }

            // The count is taken after this check's hits, so a player killed just now is already
            // excluded.
            var nbrAlive = Global.Players.Where(p => p.AliveAndInGame).Count();
            if (nbrAlive == 1)
                Global.StateChangeHandler.MultiplayerLevelFinished(state, Global.Players.FirstOrDefault(p => p.AliveAndInGame), killedPlayers);
            // A stall is more than 30000 ms without a removed ball, or more than 150 balls on the
            // level. It sets InactivityKills before the all-died handler runs.
            if (lastBallShot.TimeSinceStart > 30000
                || level.Balls.Count() > 150)
            {
                Global.InactivityKills = true;
                Global.StateChangeHandler.MultiplayerLevelFinishedAllDied(state);
            } 
            else if (nbrAlive == 0)
            {
                // Everyone dying in normal play clears the inactivity flag, so the handler can
                // tell this case from a stall.
                Global.InactivityKills = false;
                Global.StateChangeHandler.MultiplayerLevelFinishedAllDied(state);
            }
        }

        public void RemoveBall(PlayState playState, Ball p)
        {
            // Every removal restarts the stall timer, even for a ball with no shooter.
            lastBallShot.Start();
            if (p.ShotBy == null)
                return;
            p.ShotBy.CurrentDeathMatchScore += 1;
            // The point text uses twice the size scale, for example 6 for an extreme ball, and the
            // shooter's colour.
            playState.floatingTexts.Add(new FloatingText("1", Utility.ToPoint(p.Position), 1100, FontSize(p)*2) {Color = p.ShotBy.GetColor()});
        }

        /// <summary>
        /// Maps the five known ball sizes to a text scale, from 3 for extreme down to 1 for
        /// minimum. Any other size throws.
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

        #endregion
    }
}
