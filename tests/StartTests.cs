using System;
using System.Threading;
using System.Xml.Linq;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Parkza.Model;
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
            var closer = new Thread(() =>
            {
                var end = DateTime.Now.AddSeconds(30);
                while (!lobby && DateTime.Now < end)
                {
                    try
                    {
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
                GameFixture.Quit();
            });
            game.Restart(() =>
            {
                before = Global.StateMachine;
                closer.Start();
                Program.StartGame(new XElement("level"));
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
            game.Frames(30);
            Assert.True(game.Get(() => Global.Players.Find(p => p.PlayerIndex == Microsoft.Xna.Framework.PlayerIndex.One).InGame));
        }
    }
}
