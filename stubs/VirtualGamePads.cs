// Stand-in for the Xbox gamepads: plugs virtual game controllers into SDL (the library MonoGame
// already loads), so MonoGame's own GamePad sees them. PARKZA_GAMEPADS=N attaches N pads,
// PlayerIndex One first. Pad One stays idle: player One plays with the keyboard. On this machine
// pad Two is pressed with Home/End/Insert/PageDown (D-pad up/down/left/right), PageUp (A), F11 (X)
// and F12 (Start): keys that type nothing into the console and that the game does not use.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Parkza
{
    public class VirtualGamePads : GameComponent
    {
        const string SdlLibrary = "libSDL2-2.0.so.0";

        [DllImport(SdlLibrary)]
        static extern int SDL_JoystickAttachVirtual(int type, int axes, int buttons, int hats);

        [DllImport(SdlLibrary)]
        static extern IntPtr SDL_JoystickOpen(int deviceIndex);

        [DllImport(SdlLibrary)]
        static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);

        // SDL's game controller button order
        static readonly Buttons[] sdlButtons = { Buttons.A, Buttons.B, Buttons.X, Buttons.Y, Buttons.Back, Buttons.BigButton, Buttons.Start,
            Buttons.LeftStick, Buttons.RightStick, Buttons.LeftShoulder, Buttons.RightShoulder, Buttons.DPadUp, Buttons.DPadDown, Buttons.DPadLeft, Buttons.DPadRight };

        static readonly Dictionary<Keys, Buttons> padTwoKeys = new Dictionary<Keys, Buttons>
        {
            { Keys.Home, Buttons.DPadUp }, { Keys.End, Buttons.DPadDown }, { Keys.Insert, Buttons.DPadLeft }, { Keys.PageDown, Buttons.DPadRight },
            { Keys.PageUp, Buttons.A }, { Keys.F11, Buttons.X }, { Keys.F12, Buttons.Start }
        };

        static readonly List<IntPtr> pads = new List<IntPtr>();
        KeyboardState previous;

        VirtualGamePads(Game game) : base(game)
        {
        }

        public static void Attach(Game game)
        {
            int count;
            if (!int.TryParse(Environment.GetEnvironmentVariable("PARKZA_GAMEPADS"), out count))
                return;
            pads.Clear();
            for (int i = 0; i < count; i++)
                pads.Add(SDL_JoystickOpen(SDL_JoystickAttachVirtual(1, 6, sdlButtons.Length, 0)));
            game.Components.Add(new VirtualGamePads(game));
        }

        public static void Press(PlayerIndex pad, Buttons button, bool down)
        {
            SDL_JoystickSetVirtualButton(pads[(int)pad], Array.IndexOf(sdlButtons, button), (byte)(down ? 1 : 0));
        }

        public override void Update(GameTime gameTime)
        {
            var keyboard = Keyboard.GetState();
            if (pads.Count > 1)
            {
                foreach (var key in padTwoKeys)
                {
                    if (keyboard.IsKeyDown(key.Key) != previous.IsKeyDown(key.Key))
                        Press(PlayerIndex.Two, key.Value, keyboard.IsKeyDown(key.Key));
                }
            }
            previous = keyboard;
        }
    }
}
