/*
 * Plays the campaign end to end on the shared game fixture. Tests reach a state by pressing keys
 * or calling state handlers on the game thread, then wait frame by frame for the expected state.
 * They check level numbers, score, lives, the trial ending, world skip, ball splitting and two
 * drawing results. Every read of game state goes through game.Get or game.Do, so it runs on the
 * game's own thread.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Input;
using Parkza.Model;
using Parkza.States;
using Xunit;

namespace Parkza.Tests
{
    /// <summary>
    /// Shares the one GameFixture with the other test classes in this collection, and tests run one
    /// at a time.
    /// </summary>
    [Collection("game")]
    public class CampaignTests
    {
        readonly GameFixture game;

        public CampaignTests(GameFixture game)
        {
            this.game = game;
        }

        [Fact]
        public void NewGamePlaysTheIntroScenesAndTheCutsceneThenLevelOne()
        {
            game.Lobby();
            // The names of every visited state are collected for the failure message, so a wrong
            // path through the intro shows up in the output.
            bool sawScenes = false, sawCutscene = false;
            string seen = "";
            // Space is pressed until play begins, and each check also records whether flickscreen
            // scenes and a cutscene came along the way.
            Assert.True(game.PressUntil(Keys.Space, () =>
            {
                var state = Global.StateMachine.CurrentState;
                seen += state.GetType().Name + " ";
                sawScenes |= state is FlickscreenState;
                sawCutscene |= state is CutsceneState;
                return state is PlayState;
            }), game.State);
            Assert.True(sawScenes && sawCutscene, seen);
            Assert.Equal("Level 1", game.Get(() => Global.Universe.CurrentLevel.LevelName));
            Assert.Equal(1, game.Get(() => Global.CurrentLevelNumber));
        }

        [Fact]
        public void AnIntroSceneShowsEveryLetterOfItsText()
        {
            var pixels = game.Drawn(sb =>
            {
                var scene = new FlickscreenState("introscenes\\intro1", "abcdefghijklmnopqrstuvwxyz1234");
                // 400 updates are run before drawing so that the whole text has appeared.
                for (int i = 0; i < 400; i++)
                    scene.Update();
                scene.Render(sb);
            });
            // letters are 40 wide, 22 to a line, from (200, 610) of the 1280x720 screen drawn into (120, 62, 1040, 585)
            Func<int, int, Color> cell = (line, column) => pixels[(int)(62 + (630 + 40 * line) * 0.8125f) * 1280 + (int)(120 + (220 + 40 * column) * 0.8125f)];
            // The last letter is drawn like the first, and the cell after it stays different, so
            // no letter is missing and nothing extra is drawn.
            Assert.Equal(cell(0, 0), cell(1, 7));
            Assert.NotEqual(cell(0, 0), cell(1, 8));
        }

        [Fact]
        public void ClearingALevelShowsTheSplashAndLeadsToTheNextLevel()
        {
            game.Level(2);
            // Emptying the ball list is enough to count as clearing the level.
            game.Do(() => Global.Universe.CurrentLevel.Balls.Clear());
            Assert.True(game.UntilState<SplashScreenState>(), game.State);
            Assert.True(game.Get(() => Global.Score) > 0);
            Assert.True(game.PressUntil(Keys.Space, () => Global.StateMachine.CurrentState is PlayState), game.State);
            Assert.Equal(3, game.Get(() => Global.CurrentLevelNumber));
            Assert.Equal("Level 3", game.Get(() => Global.Universe.CurrentLevel.LevelName));
        }

        [Fact]
        public void TheTrialEndsAfterLevelNineBackInTheLobbyWhereBuyAsksToSignIn()
        {
            // Console output is captured because message boxes are written to the console, and the
            // purchase prompt's text is checked there.
            var output = new StringWriter();
            var console = Console.Out;
            Console.SetOut(output);
            try
            {
                game.Level(9);
                game.Do(() => Global.Universe.CurrentLevel.Balls.Clear());
                Assert.True(game.UntilState<SplashScreenState>(), game.State);
                Assert.True(game.PressUntil(Keys.Space, () => Global.StateMachine.CurrentState is Lobby), game.State);
            }
            finally
            {
                // The console is put back even if an assertion fails, so later tests still write
                // to the real console.
                Console.SetOut(console);
            }
            Assert.True(game.Get(() => Global.IsTrialMode));
            Assert.Contains("Sign in", output.ToString());
            // The trial lobby's menu holds 5 items at this point.
            Assert.Equal(5, game.Get(() => ((Lobby)Global.StateMachine.CurrentState).meny.Items.Count));
        }

        [Fact]
        public void AHitCostsALifeAndRetriesTheLevelAndTheLastLifeEndsTheGame()
        {
            game.Level(2);
            game.Do(() =>
            {
                // Only the first ball is kept, and Player One gets 2 lives, so two hits use up
                // every life.
                Global.Universe.CurrentLevel.Balls.RemoveRange(1, Global.Universe.CurrentLevel.Balls.Count - 1);
                game.PlayerOne.Life = 2;
            });
            Func<bool> hitByBall = () =>
            {
                var level = Global.Universe.CurrentLevel;
                if (level.Balls.Count > 0)
                {
                    // Each time the condition runs, before a frame, the ball is parked 16 pixels
                    // beside Player One and stopped, so the next frames bring a hit. After the
                    // hit, Balls may be empty, hence the guard.
                    level.Balls[0].Position = game.PlayerOne.Position + new Vector2(16, 0);
                    level.Balls[0].MovementVector = Vector2.Zero;
                }
                return Global.StateMachine.CurrentState is SplashScreenState;
            };
            Assert.True(game.Until(hitByBall), game.State);
            Assert.True(game.PressUntil(Keys.Space, () => Global.StateMachine.CurrentState is PlayState), game.State);
            // After the first hit one life is left and the same level, 2, is retried.
            Assert.Equal(1, game.PlayerOne.Life);
            Assert.Equal(2, game.Get(() => Global.CurrentLevelNumber));

            Assert.True(game.Until(hitByBall), game.State);
            // With the last life gone, Space leads back to the Lobby and not to play.
            Assert.True(game.PressUntil(Keys.Space, () => Global.StateMachine.CurrentState is Lobby), game.State);
        }

        [Fact]
        public void AShotThatHitsABallSplitsItAndScores()
        {
            var level = game.Level(2);
            game.Do(() => level.Balls.RemoveRange(1, level.Balls.Count - 1));
            Assert.True(game.PressUntil(Keys.Space, () =>
            {
                if (level.Balls.Count == 1)
                {
                    // The lone ball is held still 100 pixels above Player One while Space is
                    // pressed, so a shot rises into it. The loop ends as soon as the ball count
                    // changes.
                    level.Balls[0].Position = game.PlayerOne.Position + new Vector2(16, -100);
                    level.Balls[0].MovementVector = Vector2.Zero;
                }
                return level.Balls.Count != 1;
            }), game.State);
            // The hit ball becomes two balls of size 24, and the hit scores 100.
            Assert.Equal(new[] { 24, 24 }, game.Get(() => level.Balls.Select(b => b.Size).ToArray()));
            Assert.Equal(100, game.Get(() => Global.Score));
        }

        [Fact]
        public void BallsSplitDownTheSizesAndTheSmallestVanishes()
        {
            game.Do(() =>
            {
                var level = new Level();
                // A fresh Level with one ball is used, and Collide is called directly with no
                // shooter. The texture is loaded because ball halves are built from it.
                var ball = new Ball(new Vector2(600, 300), level) { texture = Global.Content.GetTexture("ball") };
                // Each split marks the old ball for removal and returns two halves of the listed
                // size, moving apart in X (their X speeds have opposite signs). The walk follows
                // the first half down through sizes 24, 8 and 4.
                foreach (var size in new[] { 24, 8, 4 })
                {
                    var halves = level.Collide(ball, null);
                    Assert.True(ball.WantsToBeRemoved);
                    Assert.Equal(new[] { size, size }, halves.Select(b => b.Size).ToArray());
                    Assert.True(halves[0].MovementVector.X * halves[1].MovementVector.X < 0);
                    ball = halves[0];
                }
                // A size-4 ball splits into nothing.
                Assert.Empty(level.Collide(ball, null));
            });
        }

        [Fact]
        public void FinishingAWorldWithoutLosingALifeUnlocksTheNextInWorldSkip()
        {
            game.Lobby();
            game.Do(() =>
            {
                // World skip starts at 1, and the campaign starts at level 3 so that a single
                // clear finishes the world with no life lost.
                Global.SkipWorld = 1;
                Global.StateChangeHandler.StartSinglePlayerCampaign(3, PlayerIndex.One);
            });
            Assert.True(game.UntilState<PlayState>(), game.State);
            game.Do(() => Global.Universe.CurrentLevel.Balls.Clear());
            Assert.True(game.UntilState<SplashScreenState>(), game.State);
            Assert.True(game.PressUntil(Keys.Space, () => Global.StateMachine.CurrentState is ShowState), game.State);
            // Finishing the world this way raised SkipWorld to 2.
            Assert.Equal(2, game.Get(() => Global.SkipWorld));

            // SkipWorld is lowered in memory, and opening the lobby then shows it back at 2.
            game.Do(() => Global.SkipWorld = 1);
            var lobby = game.Lobby();
            Assert.Equal(2, game.Get(() => Global.SkipWorld));
            // Down then Space picks the lobby's second item, which opens the world skip menu.
            game.Press(Keys.Down);
            game.Press(Keys.Space);
            Assert.True(game.UntilState<WorldSkipState>(), game.State);
            Assert.Equal(3, game.Get(() => ((WorldSkipState)Global.StateMachine.CurrentState).meny.Items.Count));
            // Right moves to the next world, and starting it shows a cutscene with level 4
            // current.
            game.Press(Keys.Right);
            game.Press(Keys.Space);
            Assert.True(game.UntilState<CutsceneState>(), game.State);
            Assert.Equal(4, game.Get(() => Global.CurrentLevelNumber));
        }

        [Fact]
        public void ASaveEndsWhenTheStorageSelectorIsCancelled()
        {
            var saver = new SaveAndLoad { Finished = false };
            // The private SaveToDevice is called by reflection with a completed result whose value
            // is null, and the save must still report Finished.
            typeof(SaveAndLoad).GetMethod("SaveToDevice", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(saver, new object[] { new CompletedAsyncResult(null, null) });
            Assert.True(saver.Finished);
        }

        [Fact]
        public void TheSelectedMenuItemsFrameIsAnOutlineOfItsThickness()
        {
            // A 50×40 outline, 2 pixels thick, is drawn at (100, 100). Its far corner pixel is
            // (149, 139), and on the left edge at row 120 columns 100 and 101 are white while
            // column 102 is inside the frame and left clear.
            var pixels = game.Drawn(sb => sb.DrawRect(new Rectangle(100, 100, 50, 40), 2, true));
            Assert.Equal(Color.White, pixels[100 * 1280 + 100]);
            Assert.Equal(Color.White, pixels[139 * 1280 + 149]);
            Assert.Equal(Color.White, pixels[120 * 1280 + 101]);
            Assert.Equal(Color.Transparent, pixels[120 * 1280 + 102]);
        }
    }
}
