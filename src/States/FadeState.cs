/*
 * Darkens the screen over a set number of updates. Meanwhile it still draws, and for states other
 * than PlayState also updates, whatever the machine reported as LastState at Init. It then changes
 * to the next state and pushes a 55-tick fade-in on top.
 */
using Parkza.Engine;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Parkza.Model;
using Microsoft.Xna.Framework.Input;
using Parkza.States;

namespace Parkza.States
{
  /// <summary>
  /// Fade that doesnt go from next state, but existing current state
  /// </summary>
  class FadeState: IState
  {
    int ticks;
    int totalTicks;
    IState nextState;
    IState previousState;
    StateMachine stateMachine;
    Texture2D texture;

    bool fadeInNextState;

    public FadeState(int ms, IState nextState, StateMachine sm, bool fadeInNextState = false)
    {
      this.fadeInNextState = fadeInNextState;
      totalTicks = ms;
      this.nextState = nextState;
      stateMachine = sm;
      this.texture = Global.Black;
    }
    public void HandleInput(KeyboardState ks, MouseState m)
    {
    }

    public void Update()
    {
      ticks++;
      if (ticks > totalTicks)
      {
        stateMachine.ChangeState(nextState);
        stateMachine.PushState(new FadeInState(nextState, 55));
      }
      // Play states are frozen during the fade, while other states keep animating.
      if (previousState.WantsUpdateDuringTransition()) previousState.Update();
    }

    public void Render(SpriteBatch sb)
    {
      previousState.Render(sb);
      // Opacity rises linearly; for example, 25 of 50 ticks draws black at half alpha.
      float interval = (ticks / (float)totalTicks);
      sb.Draw(texture, new Rectangle(0, 0, 1280, 720), Color.White * interval);
    }

    public void Init()
    {
      previousState = stateMachine.LastState;
    }
  }
}
