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
        private static CharEnteredHandler charEntered;

        /// <summary>
        /// Holds each handler once, however often the game starts in one process.
        /// </summary>
        public static event CharEnteredHandler CharEntered
        {
            add { charEntered -= value; charEntered += value; }
            remove { charEntered -= value; }
        }

        public static void Initialize(GameWindow window)
        {
            window.TextInput += (sender, e) =>
            {
                if (charEntered != null)
                    charEntered(sender, new CharacterEventArgs(e.Character));
            };
        }
    }
}
