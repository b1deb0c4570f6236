/*
 * Checks game start-up, the editor's map-test start, state-machine ordering and MovingPixelObject
 * movement. The map-test test restarts the game on the fixture and calls Program.StartGame from
 * there. A second thread watches the globals, presses Space at the intro and quits once the lobby
 * appears. The test then checks map-test mode, that content was released, and that the captured
 * white texture is disposed.
 */
using System;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Parkza.Engine;
using Parkza.Model;
using Parkza.States;
using Xunit;

namespace Parkza.Tests
{
    [Collection("game")]
    public class StartTests
    {
        readonly GameFixture game;

        public StartTests(GameFixture game)
        {
            this.game = game;
        }

        [Fact]
        public void StartingTheGameShowsTheIntroWithItsContentLoaded()
        {
            Assert.IsType<IntroState>(game.StartState);
            Assert.NotNull(game.Get(() => Global.Font));
            Assert.NotNull(game.Get(() => Game1.SoundSystem));
            Assert.NotNull(game.Get(() => Global.Content.GetTexture("logga1")));
        }

        [Fact]
        public void TheEditorsMapTestStartRunsTheGameAndReleasesTheContentWhenItIsClosed()
        {
            StateMachine before = null;
            Texture2D white = null;
            bool mapTest = false, released = false, lobby = false;
            // Every 50 ms, for up to 30 s, the thread waits for a new state machine showing
            // IntroState. It then captures Global.White and holds Space for 300 ms. It stops once
            // the lobby is current.
            var closer = new Thread(() =>
            {
                var end = DateTime.Now.AddSeconds(30);
                while (!lobby && DateTime.Now < end)
                {
                    try
                    {
                        // Comparing against "before" skips the old machine, so only the one
                        // StartGame installs is acted on.
                        if (white == null && Global.StateMachine != before && Global.StateMachine.CurrentState is IntroState)
                        {
                            white = Global.White;
                            game.Key(Keys.Space, true);
                            Thread.Sleep(300);
                            game.Key(Keys.Space, false);
                        }
                        lobby = white != null && Global.StateMachine.CurrentState is Lobby;
                    }
                    catch (Exception)
                    {
                    }
                    Thread.Sleep(50);
                }
                // Quit runs whether the lobby was reached or the 30 s ran out.
                GameFixture.Quit();
            });
            game.Restart(() =>
            {
                before = Global.StateMachine;
                closer.Start();
                Program.StartGame(new XElement("level"));
                // These are read after StartGame returns. A fresh ContentRepository with no
                // content manager shows that the content was released.
                mapTest = Program.MapTestMode;
                released = new ContentRepository().GetContentManager() == null;
            });
            closer.Join();
            Assert.NotNull(white);
            Assert.True(lobby, "Space at the intro opens the lobby: the map test's pads are attached");
            Assert.True(mapTest);
            Assert.True(released && white.IsDisposed);
        }

        [Fact]
        public void SpaceAtTheIntroJoinsPlayerOneAndOpensTheLobby()
        {
            game.Do(() => Global.StateMachine.ChangeState(new IntroState()));
            game.Lobby();
            Assert.True(game.Get(() => Global.Players.Find(p => p.PlayerIndex == Microsoft.Xna.Framework.PlayerIndex.One).InGame));
            // Thirty more frames pass to show that player one stays joined, not just joined for
            // one frame.
            game.Frames(30);
            Assert.True(game.Get(() => Global.Players.Find(p => p.PlayerIndex == Microsoft.Xna.Framework.PlayerIndex.One).InGame));
        }

        [Fact]
        public void NextInLineIsTheStateBelowTheCurrentOne()
        {
            game.Do(() =>
            {
                var machine = new StateMachine();
                // Four states are pushed with index 3 on top. NextInLine must be index 2, the
                // state directly below the top.
                var states = Enumerable.Range(0, 4).Select(i => new FadeState(1, null, machine)).ToList();
                states.ForEach(machine.PushState);
                Assert.Same(states[2], machine.NextInLine);
            });
        }

        [Fact]
        public void AMovingPixelReachesItsDestinationAndAfterASwitchComesBack()
        {
            var pixel = new MovingPixelObject();
            pixel.Init(new Vector2(100, 0), Color.White, 5);
            pixel.SetStartPosition(Vector2.Zero);
            // The loop is capped at 100 updates, so a pixel that never finishes fails the position
            // check instead of hanging the test.
            for (int i = 0; i < 100 && !pixel.Finished; i++)
                pixel.Update();
            Assert.Equal(new Vector2(100, 0), pixel.Position);
            // After Switch, the pixel must travel back to its start position, Vector2.Zero.
            pixel.Switch();
            for (int i = 0; i < 100 && !pixel.Finished; i++)
                pixel.Update();
            Assert.Equal(Vector2.Zero, pixel.Position);
        }
    }
}
