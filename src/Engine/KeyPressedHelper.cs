/*
 * Holds one keyboard key, set once when the helper is built.
 */
using Microsoft.Xna.Framework.Input;

namespace Parkza.Engine
{
    class KeyPressedHelper
    {
        Keys key;

        public KeyPressedHelper(Keys key)
        {
            this.key = key;
        }
    }
}
