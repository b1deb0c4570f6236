/*
 * Fades a wrapped state in from black. It draws that state, then a full-screen black texture whose
 * opacity falls from 1 to 0 over totalTicks updates (55 by default). When the tick count exceeds
 * totalTicks, it calls PopState on the shared state machine.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Parkza.Model;

namespace Parkza.States
{
    internal class FadeInState : IState
    {
        private int ticks;
        private int totalTicks;
        private IState stateToFadeIn;
        private StateMachine stateMachine;
        private Texture2D texture;

        public FadeInState(IState stateToFadeIn, int fadeTime = 55)
        {
            totalTicks = fadeTime;
            stateMachine = Global.StateMachine;
            texture = Global.Content.GetTexture("black1x1");
            this.stateToFadeIn = stateToFadeIn;
        }

        public void HandleInput(KeyboardState ks, MouseState m)
        {
            // The wrapped state gets input only if it asks for updates during transitions and a
            // quarter of the fade has passed; with 55 ticks, that is from tick 14.
            if (stateToFadeIn.WantsUpdateDuringTransition() && ticks > totalTicks / 4)
                stateToFadeIn.HandleInput(ks, m);
        }

        public void Update()
        {
            ticks++;

            if (ticks > totalTicks)
            {
                stateMachine.PopState();
            }

            if (stateToFadeIn.WantsUpdateDuringTransition())
                stateToFadeIn.Update();
        }

        public void Render(SpriteBatch sb)
        {
            stateToFadeIn.Render(sb);

            // For example, at tick 11 of 55 the black overlay is drawn at 0.8 opacity.
            float brightness = 1 - (float)ticks / totalTicks;
            sb.Draw(texture, new Rectangle(0, 0, 1280, 720), Color.White * brightness);
        }

        public void Init()
        {
        }
    }
}
