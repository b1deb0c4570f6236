/*
 * Runs the lobby menu, player naming and a full two-player deathmatch round through the shared
 * GameFixture, using key presses, pad presses and direct changes to the current level. State
 * changes are awaited with the fixture's Until helpers, and the current state is passed as the
 * failure message.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Parkza.Model;
using Xunit;

namespace Parkza.Tests
{
    [Collection("game")]
    public class StandInTests
    {
        readonly GameFixture game;

        public StandInTests(GameFixture game)
        {
            this.game = game;
        }

        [Fact]
        public void QuitFromTheLobbyMenuEmptiesTheStateMachine()
        {
            game.Lobby();
            game.Press(Keys.Up);
            game.Press(Keys.Space);
            // Up then Space from the lobby chooses the menu entry that leaves the state machine
            // empty.
            Assert.True(game.Get(() => Global.StateMachine.Empty));
            // A new IntroState is pushed so that later tests in the shared collection do not start
            // on an empty machine.
            game.Do(() => Global.StateMachine.ChangeState(new IntroState()));
        }

        [Fact]
        public void PlayerNamesFallBackToPlayerAndTheirNumber()
        {
            game.Do(() =>
            {
                Global.PlayerFactory.UpdatePlayerNames();
                Assert.All(Global.Players, p => Assert.Equal("Player " + p.PlayerID, p.Name));
            });
        }

        [Fact]
        public void ADeathmatchRoundOfTwoRunsFromTheLobbyToTheWinnersSplash()
        {
            game.Lobby();
            game.Do(() => Global.StateChangeHandler.StartDeathMatchStartState());
            Assert.True(game.UntilState<DeathMatchStartState>(), game.State);
            // Player two joins with A and then leaves with X; the next check confirms the leave.
            game.Pad(PlayerIndex.Two, Buttons.A);
            game.Pad(PlayerIndex.Two, Buttons.X);
            Assert.False(game.Get(() => Global.Players.Any(p => p.PlayerIndex == PlayerIndex.Two && p.InGame)));
            game.Pad(PlayerIndex.Two, Buttons.A);
            game.Pad(PlayerIndex.Three, Buttons.A);
            // Player two joins again, but player three's A press must not add it: only One and Two
            // are expected in game.
            Assert.Equal(new[] { PlayerIndex.One, PlayerIndex.Two }, game.Get(() => Global.GetInGamePlayerIndexes()));

            game.Press(Keys.Enter);
            Assert.True(game.UntilState<PlayState>(), game.State);
            Assert.Equal("Speed hell", game.Get(() => Global.Universe.CurrentLevel.LevelName));
            var two = game.Get(() => Global.Players.Single(p => p.PlayerIndex == PlayerIndex.Two));
            // On each poll, every ball except the first is removed, and that ball is stopped 16
            // pixels to the right of player two. This forces repeated hits until the round ends on
            // the splash screen.
            Assert.True(game.Until(() =>
            {
                var level = Global.Universe.CurrentLevel;
                level.Balls.RemoveAll(b => b != level.Balls[0]);
                level.Balls[0].Position = two.Position + new Vector2(16, 0);
                level.Balls[0].MovementVector = Vector2.Zero;
                return Global.StateMachine.CurrentState is SplashScreenState;
            }), game.State);
            Assert.Equal(0, two.Life);
            Assert.True(game.PlayerOne.AliveAndInGame);
            // Space is pressed until the next round's start state returns.
            Assert.True(game.PressUntil(Keys.Space, () => Global.StateMachine.CurrentState is DeathMatchStartState), game.State);
        }
    }
}
