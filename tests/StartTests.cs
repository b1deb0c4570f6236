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
