/*
 * Reports a click of one mouse button on the call where that button goes from pressed in the
 * previous state to released in the given one.
 */
using Microsoft.Xna.Framework.Input;

namespace Parkza
{
    class MousePressed
    {
        MouseState lastMouseState;
        bool leftKey;
       public MousePressed(bool leftKey)
        {
            this.leftKey = leftKey;
        }
       public bool IsPressed(MouseState m)
       {
           bool ret;
           if (leftKey)
           {
               ret = lastMouseState.LeftButton == ButtonState.Pressed && m.LeftButton == ButtonState.Released;
           }
           else
           {
               ret = lastMouseState.RightButton == ButtonState.Pressed && m.RightButton == ButtonState.Released;
           }
           // Call once per frame; the stored state starts with both buttons released, so the first
           // call returns false.
           lastMouseState = m;
           return ret;
       }
    }
}
