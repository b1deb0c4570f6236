/*
 * Drives input through the shared game fixture. One test calls a fresh InputManager's Update with
 * chosen keyboard states, and presses a virtual pad for player Two. Others use real key presses
 * and typed text, checking the text getter, lobby menu movement, and the pause, sound and leave
 * keys inside a level.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Parkza.Engine;
using Parkza.Model;
using Xunit;

namespace Parkza.Tests
{
    [Collection("game")]
    public class InputTests
    {
        readonly GameFixture game;

        public InputTests(GameFixture game)
        {
            this.game = game;
        }

        [Fact]
        public void AnActionPollsOnceAPressForItsOwnPlayerAndPushedWhileHeld()
        {
            // The manager is built on the game thread, and all its calls below run there too.
            var input = game.Get(() => new InputManager());
            game.Do(() =>
            {
                input.RegisterAction(input.SHOOT, new[] { Keys.Space }, new[] { Buttons.A });
                var space = new KeyboardState(Keys.Space);
                input.Update(space, new MouseState());
                // A key already down on the first update does not count as a press.
                Assert.False(input.Poll(input.SHOOT), "held when the state starts");
                // Releasing and then pressing again makes a fresh press, which counts for player
                // One and not for Two.
                input.Update(new KeyboardState(), new MouseState());
                input.Update(space, new MouseState());
                Assert.True(input.Poll(input.SHOOT));
                Assert.True(input.Poll(input.SHOOT, PlayerIndex.One));
                Assert.False(input.Poll(input.SHOOT, PlayerIndex.Two));
                // Held through a further update, the key no longer polls as a press, but
                // PollPushed still reports it as down for player One.
                input.Update(space, new MouseState());
                Assert.False(input.Poll(input.SHOOT, new[] { PlayerIndex.One }));
                Assert.True(input.PollPushed(input.SHOOT, PlayerIndex.One));
                Assert.False(input.PollPushed(input.SHOOT, PlayerIndex.Two));
            });
            // Pad Two's A is pressed through SDL, and three frames pass so MonoGame sees it before
            // the next Update.
            VirtualGamePads.Press(PlayerIndex.Two, Buttons.A, true);
            game.Frames(3);
            game.Do(() =>
            {
                input.Update(new KeyboardState(), new MouseState());
                // The pad press counts when player Two is asked for, but not for player One nor
                // for a Poll that names no players.
                Assert.True(input.Poll(input.SHOOT, new[] { PlayerIndex.One, PlayerIndex.Two }));
                Assert.False(input.Poll(input.SHOOT, PlayerIndex.One));
                Assert.False(input.Poll(input.SHOOT));
            });
            // A is released at the end so that no later test sees pad Two's button held.
            VirtualGamePads.Press(PlayerIndex.Two, Buttons.A, false);
            game.Frames(3);
        }

        [Fact]
        public void TypedCharactersReachTheTextGetter()
        {
            game.Do(() => TextGetter.Clear());
            // The parenthesis and digit arrive as text events. Backspace then removes the last
            // character, leaving "ab(1".
            game.Type("ab(1)");
            game.Press(Keys.Back);
            Assert.Equal("ab(1", game.Get(() => TextGetter.GetText()));
            // Enter is reported only once Enter has been pressed.
            Assert.False(game.Get(() => TextGetter.GetEnter()));
            game.Press(Keys.Enter);
            Assert.True(game.Get(() => TextGetter.GetEnter()));
        }

        [Fact]
        public void TheLobbyMenuMovesAndSelectsWithTheArrowsAndSpace()
        {
            var lobby = game.Lobby();
            game.Press(Keys.Down);
            game.Press(Keys.Down);
            game.Press(Keys.Up);
            // Down, Down, Up leaves the selection at index 1.
            Assert.Equal(1, game.Get(() => lobby.meny.SelectedIndex));
            // One more Down moves to index 2, and Space there opens the deathmatch start state.
            game.Press(Keys.Down);
            game.Press(Keys.Space);
            Assert.True(game.UntilState<DeathMatchStartState>(), game.State);
        }

        [Fact]
        public void InALevelF2PausesF7AndF8ToggleSoundAndMusicAndF9ThenF2Leaves()
        {
            var level = game.Level(2);
            var state = game.Get(() => (PlayState)Global.StateMachine.CurrentState);
            game.Press(Keys.F2);
            Assert.True(game.Get(() => state.Paused));
            // The paused level's time is read, and then 300 ms of real time and 5 frames pass. The
            // time must stay within 100 of its earlier value, since a paused level's clock should
            // not run on.
            var time = game.Get(() => level.LevelTime.TimeSinceStart);
            System.Threading.Thread.Sleep(300);
            game.Frames(5);
            Assert.InRange(game.Get(() => level.LevelTime.TimeSinceStart) - time, -100, 100);

            // One press each of F7 and F8 turns sound off and mutes the sound system; a second
            // pair brings sound, music and the sound system back on.
            game.Press(Keys.F7);
            game.Press(Keys.F8);
            Assert.False(game.Get(() => Global.SoundOn));
            Assert.True(game.Get(() => Game1.SoundSystem.Muted));
            game.Press(Keys.F7);
            game.Press(Keys.F8);
            Assert.True(game.Get(() => Global.SoundOn && Global.MusicOn && !Game1.SoundSystem.Muted));

            game.Press(Keys.F2);
            Assert.False(game.Get(() => state.Paused));
            // Pausing again, then F9 and F2, leaves the level for the lobby.
            game.Press(Keys.F2);
            game.Press(Keys.F9);
            game.Press(Keys.F2);
            Assert.True(game.UntilState<Lobby>(), game.State);
        }
    }
}
