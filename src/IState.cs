/*
 * Declares a game state's initialization, keyboard and mouse input handling, update and
 * SpriteBatch rendering.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
namespace Parkza
{
    internal interface IState
    {
        void HandleInput(KeyboardState ks, MouseState m);
        void Update();
        void Render(SpriteBatch sb);
        void Init();

    }
}
