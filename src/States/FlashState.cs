/*
 * Flashes the screen over the state beneath it for a given number of updates, alternating a white
 * overlay with a dark overlay plus a texture, then changes to the next state. An optional sound
 * plays on Init.
 */
using Parkza.Engine;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Parkza.Model;
using Microsoft.Xna.Framework.Input;

namespace Parkza.States
{
  class FlashState: IState
  {
    int renderTicks;
    int renderCounter;
    IState nextState;
    RenderSystem renderSystem;
    public string Sound { get; set; }
    public int flashInterval { get; set; }
    public Texture2D sunTexture;

    public FlashState(IState nextState, int renderTicks, string texture = "ball")
    {
      this.renderTicks = renderTicks;
      this.nextState = nextState;
      this.renderSystem = RenderSystem.GetRenderSystem();
      this.sunTexture = Global.Content.GetTexture(texture);
    }
    public void HandleInput(KeyboardState ks, MouseState m)
    {
    }

    public void Update()
    {
      this.renderCounter++;
    }

    public void Render(SpriteBatch sb)
    {
      // The switch happens in Render, once Update has counted past renderTicks and only while this
      // flash is still current; the rest of this frame is still drawn.
      if (renderCounter > renderTicks && Global.StateMachine.CurrentState == this)
      {
        Global.StateMachine.ChangeState(this.nextState);
      }
      renderSystem.SpriteBatch = sb;
      if (Global.StateMachine.LastState != null && Global.StateMachine.LastState != this)
      {
        Global.StateMachine.LastState.Render(sb);
      }

      // flashInterval must be nonzero, because int modulo by zero throws. With 2, even counts draw
      // white and odd counts draw black with the texture.
      if (renderCounter % flashInterval == 0)
      {
        renderSystem.Draw(Global.White, new Rectangle(0, 0, 1280, 720), Color.White * 0.7f);
      }
      else
      {
        renderSystem.Draw(Global.Black, new Rectangle(0, 0, 1280, 720), Color.White * 0.7f);
        renderSystem.Draw(sunTexture, new Point(500, 200));
      }
    }

    public void Init()
    {
      if (Sound != null) Game1.SoundSystem.PlaySound(Sound, 0.8f);
    }
  }
}
