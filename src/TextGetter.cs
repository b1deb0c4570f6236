using Parkza.Engine;
using Microsoft.Xna.Framework;
using System;
using Microsoft.Xna.Framework.Input;

namespace Parkza
{
    /// <summary>
    /// Collects typed text in static state shared by all callers. Initialize must run once to
    /// subscribe to KeyboardReader; each further call adds another subscription. Entered characters
    /// are filtered into the buffer, and Enter sets a flag that GetEnter reports once and then
    /// clears. EnableDisable pauses collection without clearing anything.
    /// </summary>
    public static class TextGetter
    {
        static string text = "";
        static bool enterPressed = false;
        static bool enabled = true;

        internal static void Initialize()
        {
            KeyboardReader.CharEntered += new CharEnteredHandler(KeyboardReader_CharEntered);
            
        }

        static void KeyboardReader_CharEntered(object sender, CharacterEventArgs e)
        {
            if (!enabled) { return; }
            // Character 8 is backspace and removes the last character, if there is one. Characters
            // 13 and 10 both count as Enter. Only letters, digits, spaces, punctuation, '+' and
            // '-' are appended.
            if (e.Character == (char)8)
            {
                if (text.Length > 0)
                    text = text.Substring(0, text.Length - 1);
            }
            if (Char.IsLetter(e.Character) || e.Character == ' ' || Char.IsDigit(e.Character) || Char.IsPunctuation(e.Character) || e.Character == '+' || e.Character == '-')
            {
                text += e.Character;
            }
            if (e.Character == (char)13 || e.Character == (char)10)
            {
                enterPressed = true;
            }
        }

        internal static string GetText()
        {
            return text;
        }

        public static void EnableDisable(bool enable) { enabled = enable; }

        internal static bool GetEnter()
        {
            if (enterPressed)
            {
                enterPressed = false;
                return true;
            }
            return false;
        }

        internal static void Clear()
        {
            enterPressed = false;
            TextGetter.text = "";
        }

        internal static void SetText(string p)
        {
            TextGetter.text = p;
        }
    }
}
