using System;
using Microsoft.Xna.Framework;

namespace Parkza
{
    public class CharacterEventArgs : EventArgs
    {
        public CharacterEventArgs(char character)
        {
            Character = character;
        }

        public char Character { get; private set; }
    }

    public class KeyEventArgs : EventArgs
    {
    }

    /// <summary>
    /// Raises CharEntered for each character typed in the game window (Backspace and Enter too).
    /// </summary>
    public static class KeyboardReader
    {
        public static event CharEnteredHandler CharEntered;

        public static void Initialize(GameWindow window)
        {
            window.TextInput += (sender, e) =>
            {
                if (CharEntered != null)
                    CharEntered(sender, new CharacterEventArgs(e.Character));
            };
        }
    }
}
