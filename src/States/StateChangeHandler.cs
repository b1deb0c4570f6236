/*
 * Moves the game between states through one StateMachine and keeps Global scores, lives and player
 * flags in step with each move. Play-ending events set isLeavingThisState, freeze the PlayState,
 * and pass a callback that swaps in a SplashScreenState. The splash screen then calls back here to
 * retry, advance, return to the lobby or restart the deathmatch. StartBetweenLevelCutscene decides
 * whether the next level begins directly, after a world cutscene, or with a world being unlocked.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Parkza.Engine;
using Parkza.Model;

namespace Parkza.States
{
    class StateChangeHandler
    {
        public StateMachine stateMachine { get; set; }
        
        public StateChangeHandler(StateMachine stateMachine)
        {
            this.stateMachine = stateMachine;
        }

        /// <summary>
        /// Takes one life from each given player and clears Dead. It sets LostLife, which blocks
        /// the next world unlock, and after the freeze shows the death splash; that screen decides
        /// whether the game is over from the remaining lives.
        /// </summary>
        public void SinglePlayerGameOver(PlayState state, params Player[] players)
        {
            foreach (var player in players)
            {
                player.Life--;
                player.Dead = false;
            }
            Global.LostLife = true;
            Game1.SoundSystem.StopMusic();
            state.isLeavingThisState = true;
            state.Freeze(150, () => AddSplashState(SplashStateEnum.DEATH));
        }

        /// <summary>
        /// Resets the score and extra-life counter and gives every player full lives. Only players
        /// already in game are marked as playing.
        /// </summary>
        public void StartSinglePlayerCampaign(int levelnumber, PlayerIndex starter)
        {
            Global.CurrentLevelNumber = levelnumber;
            Global.Score = 0;
            Global.LastExtaLife = 0;
            Global.PlayerFactory.SetPlayerIDS(starter);
            Global.Players.ForEach(p =>
                                        {
                                            p.Life = Player.StartLife;
                                        });
            Global.Players.Where(z => z.InGame).ForEach(z => z.CurrentlyPlaying = true);
            if (Global.CurrentLevelNumber == 0)
            {
               
                // The intro is built last to first because each FlickscreenState takes its
                // successor: intro1, then intro2 with a fade, then intro3 with a flash and a
                // moving ball, then the between-level cutscene.
                var flickScreenState = new FlickscreenState("introscenes\\intro3", "klslkae juso jwj k uasls naksl jsn owi di", StartBetweenLevelCutscene);
                var outroState = flickScreenState.WithFlash(30, "sounds\\strange", "ball", 2);
                var movingObject = new FlickScreenMovingObject
                                                   {
                                                       Texture = Global.Content.GetTexture("ball"),
                                                       Position = new Vector2(500, 100),
                                                       Destination = new Vector2(1240, 100),
                                                       Width = 128,
                                                       Height = 128,
                                                       Speed = 2f,
                                                   };
                flickScreenState.MovingObjects.Add(movingObject);
                var thirdOne = new FlickscreenState("introscenes\\intro2", "qwer ytraz iukmnht", outroState);
                var secondOne = thirdOne.WithFadeOutPreviousState(50);
                var firstOne = new FlickscreenState("introscenes\\intro1", "blpbl abxxa sdas d sad rwqweqe fa", secondOne);
                Game1.SoundSystem.PlayMusic("intro2");
                Global.StateMachine.ChangeState(firstOne.WithFadeOutPreviousState(50));
            } else
            {
                StartBetweenLevelCutscene();
            }
            
        }

        public void StartSinglePlayerPlayState()
        {
            // Level 0 stands for the intro, so play begins at level 1.
            if (Global.CurrentLevelNumber == 0)
            {
                Global.CurrentLevelNumber = 1;
            }
            Global.PlayerFactory.UpdatePlayerNames();
            stateMachine.ChangeState(new PlayState(Global.CurrentLevelNumber).WithFadeOutPreviousState(50));
        }

        public void SinglePlayerLevelFinished(PlayState state, Level currentLevel)
        {
            Game1.SoundSystem.StopMusic();
            // Remaining time earns 100 points per unit; for example, 12 left adds 1200 to the
            // total score. LevelScore is kept for the splash screen.
            Global.BonusScore = state.TimeLeft() * 100;
            Global.Score += Global.BonusScore;
            Global.LevelScore = currentLevel.LevelScore;
            state.isLeavingThisState = true;
            state.Freeze(150, () => AddSplashState(SplashStateEnum.LEVEL_FINISHED));
        }

        public void SinglePlayerGameFinished()
        {
            var state = stateMachine.CurrentState as PlayState;
            state.Freeze(1000, () => AddSplashState(SplashStateEnum.GAME_FINISHED));
            state.isLeavingThisState = true;
        }

        public void SinglePlayerRetryLevel()
        {
            stateMachine.ChangeState(new PlayState(Global.CurrentLevelNumber).WithFadeOutPreviousState(50));
        }

        public void SinglePlayerNextLevel()
        {
            // Advances the level and lets the cutscene logic choose what comes next.
            Global.CurrentLevelNumber++;
            StartBetweenLevelCutscene();
        }

        public void StartBetweenLevelCutscene()
        {
            // Reads trial mode again on every call. In trial mode, reaching level 10 ends the run
            // at the lobby with the trial-ended notice.
            Global.IsTrialMode = Guide.IsTrialMode;
            if (Global.IsTrialMode && Global.CurrentLevelNumber > 9)
            {
                GoToLobby(true);
                return;
            }
            // Levels 0 and 1, 4, 7 and so on up to 28 start a world. Level 31 leaves 1 when
            // divided by 3 but is excluded.
            if ( ((Global.CurrentLevelNumber ) % 3 == 1 || (Global.CurrentLevelNumber) == 0) && Global.CurrentLevelNumber != 31)
            {
                var unlockedWorld = false;
                // A world is unlocked only when no life was lost and the level's world index
                // matches SkipWorld. For example, level 4 gives 4/3 = 1, so SkipWorld 1 becomes 2
                // and is saved. Level 1 and level 0 both give index 0.
                if (!Global.LostLife && (Global.CurrentLevelNumber / 3) == Global.SkipWorld)
                {
                    Global.SkipWorld++;
                    Global.SaveSkipWorld();
                    unlockedWorld = true;
                }

                // LostLife is cleared at each world start whether or not a world was unlocked.
                Global.LostLife = false;
                if (unlockedWorld)
                {
                    stateMachine.ChangeState(new CutsceneState().WithShow(120, Global.LevelSkipEnabled, "sounds\\strange"));
                    return;
                }
            }
            // This is the exact inverse of the world-start test, so non-start levels go straight
            // to play and world starts without an unlock reach the plain cutscene.
            if (((Global.CurrentLevelNumber) % 3 != 1 && (Global.CurrentLevelNumber) != 0) || Global.CurrentLevelNumber == 31)
            {
                StartSinglePlayerPlayState();
                return;
            }

            stateMachine.ChangeState(new CutsceneState().WithFadeOutPreviousState(50));
        }

        public void MultiplayerLevelFinished(PlayState state, Player winner, List<Player> killedPlayers)
        {
            Game1.SoundSystem.StopMusic();
            Global.PlayerFactory.UpdatePlayerNames();
            state.Freeze(150, () => AddSplashState(SplashStateEnum.MULTIPLAYER_WON));
            state.isLeavingThisState = true;
        }

        /// <summary>
        /// When everyone dies, each playing player loses 5 from both the round score and the
        /// running total.
        /// </summary>
        internal void MultiplayerLevelFinishedAllDied(PlayState state)
        {
            Game1.SoundSystem.StopMusic();
            Global.PlayerFactory.UpdatePlayerNames();
            foreach (var player in Global.Players.Where(p => p.CurrentlyPlaying))
            {
                player.CurrentDeathMatchScore = -5;
                player.DeathMatchScore -= 5;
            }
            state.Freeze(150, () => AddSplashState(SplashStateEnum.MULTIPLAYER_ALL_DIED));
            state.isLeavingThisState = true;
        }

        public void StartDeathMatchStartState()
        {
            // Clears the playing flag so the deathmatch setup can choose participants again.
            Global.Players.ForEach(z => z.CurrentlyPlaying = false);
            stateMachine.ChangeState(new DeathMatchStartState().WithFadeOutPreviousState(50));
        }

        public void StartWorldSkipState()
        {
            stateMachine.ChangeState(new WorldSkipState().WithFadeOutPreviousState(50));
        }

        /// <summary>
        /// Players are reset except when the trial-ended notice is shown.
        /// </summary>
        public void GoToLobby(bool showTrialEnded = false)
        {
            if (!showTrialEnded)
            {
                ResetAllPlayers();
            }
            stateMachine.ChangeState(new Lobby(showTrialEnded).WithFadeOutPreviousState(50));
        }

        /// <summary>
        /// Leaves only the active player in game, and no player playing.
        /// </summary>
        public static void ResetAllPlayers()
        {
            Global.Players.ForEach(p=>p.InGame = false);
            Global.Players.Where(p=>p.PlayerIndex == Global.ActivePlayer).ForEach(p=>p.InGame = true);
            Global.Players.ForEach(z => z.CurrentlyPlaying = false);
        }

        private void AddSplashState(SplashStateEnum ID)
        {
            stateMachine.ChangeState(new SplashScreenState(ID).WithFadeOutPreviousState(25));
        }

        internal void StartDeathMatchPlayState(int startLife, string script)
        {
            // All players get the same starting life, cast to short, and a zero round score before
            // play starts.
            Global.Players.ForEach(z => z.Life = (short)startLife);

            Global.Players.ForEach(z => z.CurrentDeathMatchScore = 0);
            Global.Players.Where(z => z.InGame).ForEach(z => z.CurrentlyPlaying = true);
            stateMachine.ChangeState(new PlayState(0, true, script).WithFadeOutPreviousState(50));
        }
        

        /// <summary>
        /// Disconnected players lose all lives. If nobody alive is in game and a PlayState is
        /// current, it goes to deathmatch setup or to the lobby by mode; otherwise nothing changes.
        /// </summary>
        internal void KillDisconnectedPlayers()
        {
            Global.Players.Where(z => z.Disconnected).ForEach(p => p.Life = 0);
            var anyPlayerAlive = Global.Players.Any(p => p.AliveAndInGame);
            if (!anyPlayerAlive)
            {
                var current = stateMachine.GetCurrent<PlayState>();
                if (current != null)
                {
                    if (current.DeathMatchState)
                    {
                        StartDeathMatchStartState();
                    }
                    else
                    {
                        GoToLobby();
                    }
                }
            }
        }
    }
}
