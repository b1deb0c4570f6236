/*
 * Runs one real Game1 on a dedicated thread that executes queued actions, and gives tests
 * synchronous helpers on top of it. Do queues work and waits for it, rethrowing any failure on the
 * caller. Frames pumps SDL events and ticks the game, and Until and PressUntil repeat that against
 * a condition. Input is injected by pushing raw 56-byte SDL events or by pressing virtual pad
 * buttons, so it travels MonoGame's normal input path. Lobby and Level build on these helpers to
 * reach a playable state from wherever the game is.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Parkza.Model;
using Parkza.States;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Parkza.Tests
{
    /// <summary>
    /// Every class marked Collection("game") receives this same fixture instance, so only one game
    /// ever runs.
    /// </summary>
    [CollectionDefinition("game")]
    public class GameCollection : ICollectionFixture<GameFixture>
    {
    }

    /// <summary>
    /// One real Game1 with three virtual pads, stepped frame by frame on a thread of its own.
    /// Keys and typed text reach it as SDL events, as a player's would.
    /// </summary>
    public class GameFixture : IDisposable
    {
        [DllImport("libSDL2-2.0.so.0")]
        static extern int SDL_PushEvent(byte[] sdlEvent);

        [DllImport("libSDL2-2.0.so.0")]
        static extern void SDL_ShowWindow(IntPtr window);

        /// <summary>
        /// Actions queued here run in order on the game thread, and adding ends only when the
        /// fixture is disposed.
        /// </summary>
        readonly BlockingCollection<Action> work = new BlockingCollection<Action>();
        readonly Thread thread;
        Action pumpEvents;

        internal Game1 Game { get; private set; }
        internal IState StartState { get; private set; }

        public GameFixture()
        {
            // Each fixture saves into a fresh temporary folder, so saves from earlier runs cannot
            // affect the tests.
            Environment.SetEnvironmentVariable("PARKZA_SAVE_DIR", Path.Combine(Path.GetTempPath(), "parkza-tests-" + Guid.NewGuid()));
            // VirtualGamePads.Attach reads this variable, so three pads (players One to Three) are
            // plugged in when Start runs.
            Environment.SetEnvironmentVariable("PARKZA_GAMEPADS", "3");
            // The thread blocks on the queue and runs each action as it arrives, until
            // CompleteAdding ends the enumeration.
            thread = new Thread(() => { foreach (var action in work.GetConsumingEnumerable()) action(); });
            thread.Start();
            Do(Start);
        }

        void Start()
        {
            Program.MapTestMode = false;
            Game = new Game1();
            VirtualGamePads.Attach(Game);
            // Without a fixed time step, each Tick runs an update at once instead of waiting for
            // the next 60 Hz slot.
            Game.IsFixedTimeStep = false;
            var platform = typeof(Game).GetField("Platform", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Game);
            // The platform's private SDL loop method is bound as a delegate, so Frames can read
            // pending SDL events (including pushed ones) before each tick.
            pumpEvents = (Action)platform.GetType().GetMethod("SdlRunLoop", BindingFlags.NonPublic | BindingFlags.Instance).CreateDelegate(typeof(Action), platform);
            // RunOneFrame initializes the game and runs its first frame without entering the
            // blocking run loop.
            Game.RunOneFrame();
            SDL_ShowWindow(Game.Window.Handle);
            // The state reached after the first frame is kept as StartState.
            StartState = Global.StateMachine.CurrentState;
        }

        /// <summary>Ends this game, runs the action on the game's thread, then starts a new game.</summary>
        public void Restart(Action between)
        {
            Do(() =>
            {
                // The whole restart runs as one queued action, so no test code runs between
                // disposing the old game and starting the new one.
                Game.Dispose();
                // MonoGame deletes a disposed game's GL context in the next game's run loop, after SDL has
                // restarted, and Mesa crashes there: this game's context is left alone instead.
                ((IList)typeof(GraphicsDevice).GetField("_disposeContexts", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
                between();
                Start();
            });
        }

        /// <summary>Asks the running game to quit, as closing its window does.</summary>
        public static void Quit()
        {
            // 56 bytes is the size of an SDL_Event. The first four bytes hold the event type, and
            // the rest stays zero.
            var sdlEvent = new byte[56];
            BitConverter.GetBytes(0x100).CopyTo(sdlEvent, 0);
            SDL_PushEvent(sdlEvent);
        }

        public void Do(Action action)
        {
            // Already on the game thread, the action runs inline, because queueing it and waiting
            // would wait on this same thread forever.
            if (Thread.CurrentThread == thread)
            {
                action();
                return;
            }
            // A failure is captured on the game thread and rethrown here with its original stack,
            // so test assertions inside Do fail the calling test.
            ExceptionDispatchInfo error = null;
            using (var done = new ManualResetEventSlim())
            {
                work.Add(() =>
                {
                    try { action(); }
                    catch (Exception e) { error = ExceptionDispatchInfo.Capture(e); }
                    done.Set();
                });
                done.Wait();
            }
            if (error != null)
                error.Throw();
        }

        public T Get<T>(Func<T> read)
        {
            T value = default(T);
            Do(() => value = read());
            return value;
        }

        public void Frames(int count)
        {
            Do(() =>
            {
                for (int i = 0; i < count; i++)
                {
                    // Events are pumped before each tick, so a key pushed just before is seen by
                    // that frame's update.
                    pumpEvents();
                    Game.Tick();
                }
            });
        }

        /// <summary>Runs frames until the condition holds; false after the timeout.</summary>
        public bool Until(Func<bool> condition, double seconds = 60)
        {
            var end = DateTime.Now.AddSeconds(seconds);
            // The condition is checked before any frame runs, so a condition that already holds
            // returns true with zero frames. The deadline is wall-clock time, not game time.
            while (!Get(condition))
            {
                if (DateTime.Now > end)
                    return false;
                Frames(1);
            }
            return true;
        }

        /// <summary>The pixels that the drawing leaves on a cleared 1280x720 target, row by row.</summary>
        internal Color[] Drawn(Action<SpriteBatch> draw)
        {
            return Get(() =>
            {
                var device = Game.GraphicsDevice;
                // The target and batch are disposed after each call, and the target is unbound
                // before reading so GetData reads finished pixels.
                using (var target = new RenderTarget2D(device, 1280, 720))
                using (var sb = new SpriteBatch(device))
                {
                    device.SetRenderTarget(target);
                    device.Clear(Color.Transparent);
                    sb.Begin();
                    draw(sb);
                    sb.End();
                    device.SetRenderTarget(null);
                    var pixels = new Color[1280 * 720];
                    // The pixels come row by row, so pixel (x, y) is at index y × 1280 + x.
                    target.GetData(pixels);
                    return pixels;
                }
            });
        }

        /// <summary>The current state's name, for failure messages.</summary>
        public string State
        {
            get
            {
                // The Empty check comes first because an empty state machine has no current state
                // to name.
                return Get(() => (Global.StateMachine.Empty ? "none" : Global.StateMachine.CurrentState.GetType().Name)
                    + ", in game: " + string.Join(" ", Global.GetInGamePlayerIndexes()) + (Global.Saving ? ", saving" : ""));
            }
        }

        internal bool UntilState<T>(double seconds = 60) where T : class
        {
            // The Empty guard lets waiting start while the state machine has no state.
            return Until(() => !Global.StateMachine.Empty && Global.StateMachine.CurrentState is T, seconds);
        }

        public void Key(Keys key, bool down)
        {
            var sdlEvent = new byte[56];
            // 0x300 is pushed for a key going down and 0x301 for it going up.
            BitConverter.GetBytes(down ? 0x300 : 0x301).CopyTo(sdlEvent, 0);
            // The down flag goes at byte 12 and the keycode at byte 20, the places SDL's keyboard
            // event uses after the type, timestamp and window id.
            sdlEvent[12] = (byte)(down ? 1 : 0);
            BitConverter.GetBytes(SdlKeycode(key)).CopyTo(sdlEvent, 20);
            SDL_PushEvent(sdlEvent);
        }

        public void Press(Keys key)
        {
            // One frame before, two while held and two after put the down and the up in separate
            // updates, so the game sees one clean press and back-to-back presses never merge.
            Frames(1);
            Key(key, true);
            Frames(2);
            Key(key, false);
            Frames(2);
        }

        /// <summary>Presses the key until the condition holds; false after the timeout.</summary>
        public bool PressUntil(Keys key, Func<bool> condition, double seconds = 60)
        {
            var end = DateTime.Now.AddSeconds(seconds);
            while (!Get(condition))
            {
                if (DateTime.Now > end)
                    return false;
                // While a fade is current, only a frame runs and no key is pressed.
                if (Get(() => Global.StateMachine.CurrentState is FadeState || Global.StateMachine.CurrentState is FadeInState))
                    Frames(1);
                else
                    Press(key);
            }
            return true;
        }

        public void Type(string text)
        {
            foreach (var c in text)
            {
                var sdlEvent = new byte[56];
                BitConverter.GetBytes(0x303).CopyTo(sdlEvent, 0);
                // A text event carries the character as UTF-8 from byte 12, so symbols such as '('
                // need no keycode. One frame per character keeps them in order.
                Encoding.UTF8.GetBytes(c.ToString()).CopyTo(sdlEvent, 12);
                SDL_PushEvent(sdlEvent);
                Frames(1);
            }
        }

        public void Pad(PlayerIndex pad, Buttons button)
        {
            // Pad presses hold for three frames on each side.
            Frames(1);
            VirtualGamePads.Press(pad, button, true);
            Frames(3);
            VirtualGamePads.Press(pad, button, false);
            Frames(3);
        }

        /// <summary>Player One joined and the lobby open, from wherever the game is.</summary>
        internal Lobby Lobby()
        {
            // From the intro screen Space leads to the lobby; from anywhere else the handler is
            // called on the game thread.
            if (Get(() => Global.StateMachine.CurrentState is IntroState))
                Press(Keys.Space);
            else
                Do(() => Global.StateChangeHandler.GoToLobby());
            Assert.True(UntilState<Lobby>());
            return Get(() => (Lobby)Global.StateMachine.CurrentState);
        }

        /// <summary>Starts the campaign at the level and waits until it plays.</summary>
        internal Level Level(int number)
        {
            Lobby();
            Do(() => Global.StateChangeHandler.StartSinglePlayerCampaign(number, PlayerIndex.One));
            // A new campaign may open on a cutscene instead of play, so either state ends this
            // first wait.
            Assert.True(Until(() => Global.StateMachine.CurrentState is PlayState || Global.StateMachine.CurrentState is CutsceneState), State);
            // Space is then pressed until PlayState, which passes any cutscene.
            Assert.True(PressUntil(Keys.Space, () => Global.StateMachine.CurrentState is PlayState), State);
            return Get(() => Global.Universe.CurrentLevel);
        }

        internal Player PlayerOne
        {
            get { return Get(() => Global.Players.Find(p => p.PlayerIndex == PlayerIndex.One)); }
        }

        static int SdlKeycode(Keys key)
        {
            // Letters become their lowercase character code: Keys.A is 65, so it sends 97.
            if (key >= Keys.A && key <= Keys.Z)
                return (int)key + 32;
            // Function keys count up from F1's keycode, so F2 sends 0x4000003B.
            if (key >= Keys.F1 && key <= Keys.F12)
                return 0x4000003A + (key - Keys.F1);
            switch (key)
            {
                case Keys.Right: return 0x4000004F;
                case Keys.Left: return 0x40000050;
                case Keys.Down: return 0x40000051;
                case Keys.Up: return 0x40000052;
                case Keys.LeftControl: return 0x400000E0;
                // For these keys the Keys value already equals the character code (Space is 32,
                // for example).
                default: return (int)key; // Back, Tab, Enter, Escape, Space
            }
        }

        public void Dispose()
        {
            // The game is disposed on its own thread. Ending the queue then lets the thread's loop
            // finish, and Join waits for it.
            Do(() => Game.Dispose());
            work.CompleteAdding();
            thread.Join();
        }
    }
}
