/*
 * Turns keyboard and gamepad state into named actions. Update saves this frame's keyboard and all
 * four pads and keeps the previous frame's copies. Poll is true only on the frame an input goes
 * down, and PollPushed is true for as long as it is held. The keyboard counts only for player One.
 * Update must run once per frame before any polling.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Parkza.Engine
{
    /// <summary>
    /// Maps actions to keys and gamepad buttons. The keyboard plays player One.
    /// </summary>
    public class InputManager
    {
        public readonly string MOVE_LEFT = "MOVE_LEFT";
        public readonly string MOVE_RIGHT = "MOVE_RIGHT";
        public readonly string MOVE_UP = "MOVE_UP";
        public readonly string MOVE_DOWN = "MOVE_DOWN";
        public readonly string JUMP = "JUMP";
        public readonly string CHEAT = "CHEAT";
        public readonly string SHOOT = "SHOOT";
        public readonly string PAUSE = "PAUSE";
        public readonly string CONSOLE = "CONSOLE";
        public readonly string SOUND = "SOUND";
        public readonly string MUSIC = "MUSIC";
        public readonly string F1 = "F1";
        public readonly string F6 = "F6";
        public readonly string START = "START";

        public const string BACK = "BACK";
        public const string MENY_NEXT = "MENY_NEXT";
        public const string MENY_PREVIOUS = "MENY_PREVIOUS";
        public const string MENY_SELECT = "MENY_SELECT";
        public const string MENY_SKIP_UP = "MENY_SKIP_UP";
        public const string MENY_SKIP_DOWN = "MENY_SKIP_DOWN";

        /// <summary>
        /// Both maps are filled together by RegisterAction; an action that was never registered
        /// reads as not pressed.
        /// </summary>
        private Dictionary<string, Keys[]> keys = new Dictionary<string, Keys[]>();
        private Dictionary<string, Buttons[]> buttons = new Dictionary<string, Buttons[]>();

        private KeyboardState keyboard;
        private KeyboardState lastKeyboard;
        /// <summary>
        /// Indexed by (int)PlayerIndex, One through Four giving 0 through 3.
        /// </summary>
        private GamePadState[] pads = new GamePadState[4];
        private GamePadState[] lastPads = new GamePadState[4];
        private bool updated;

        /// <summary>
        /// The bool arguments are the callers' own; they change nothing here.
        /// </summary>
        public void RegisterAction(string action, Keys[] keys, Buttons[] buttons = null, bool option = false)
        {
            // Registering an action again replaces its earlier keys and buttons.
            this.keys[action] = keys;
            // Null becomes an empty array, so ButtonDown can call Any without a null check.
            this.buttons[action] = buttons ?? new Buttons[0];
        }

        public void RegisterAction(string action, Keys key, Buttons[] buttons, bool option = false, bool option2 = false)
        {
            // The option flags are dropped here.
            RegisterAction(action, new[] { key }, buttons);
        }

        public void Update(KeyboardState ks, MouseState m)
        {
            // On the first call the previous state is set to the current one, so keys already held
            // at start do not count as new presses.
            lastKeyboard = updated ? keyboard : ks;
            keyboard = ks;
            foreach (var player in Utility.AllPlayerIndex)
            {
                // Pads are read here, while the keyboard state comes from the caller.
                var pad = GamePad.GetState(player);
                lastPads[(int)player] = updated ? pads[(int)player] : pad;
                pads[(int)player] = pad;
            }
            updated = true;
        }

        public bool Poll(string action)
        {
            // Down now and up last frame gives true; held across both frames gives false.
            return KeyDown(action, keyboard) && !KeyDown(action, lastKeyboard);
        }

        public bool Poll(string action, PlayerIndex player)
        {
            // For player One either a key or a button counts; for the other players only their pad
            // counts.
            return (player == PlayerIndex.One && Poll(action))
                || (ButtonDown(action, pads[(int)player]) && !ButtonDown(action, lastPads[(int)player]));
        }

        public bool Poll(string action, IEnumerable<PlayerIndex> players)
        {
            // Any stops at the first player who pressed.
            return players.Any(p => Poll(action, p));
        }

        public bool PollPushed(string action, PlayerIndex player)
        {
            return (player == PlayerIndex.One && KeyDown(action, keyboard)) || ButtonDown(action, pads[(int)player]);
        }

        private bool KeyDown(string action, KeyboardState state)
        {
            // The ContainsKey check makes an unknown action false instead of throwing.
            return keys.ContainsKey(action) && keys[action].Any(state.IsKeyDown);
        }

        private bool ButtonDown(string action, GamePadState state)
        {
            return buttons.ContainsKey(action) && buttons[action].Any(state.IsButtonDown);
        }
    }
}
