/*
 * Shows a full-screen picture for a number of updates, then changes straight to the next state. A
 * shoot press from an in-game player ends it early with a fade, and an optional sound plays on
 * Init.
 */
using Parkza.Engine;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Parkza.Model;
using Microsoft.Xna.Framework.Input;

namespace Parkza.States
{
  class ShowState: IState
  {
    int lifetime;
    int updateCounter;
    IState nextState;
    RenderSystem renderSystem;
    public Texture2D texture;
    public string Sound { get; set; }
    InputManager inputManager;

    public ShowState(IState nextState, Texture2D texture, int lifetime)
    {
      this.nextState = nextState;
      this.lifetime = lifetime;
      this.renderSystem = RenderSystem.GetRenderSystem();
      this.texture = texture;
      inputManager = new InputManager();
      inputManager.RegisterAction(inputManager.SHOOT, Keys.Space, new[] { Buttons.A });
    }
    public void HandleInput(KeyboardState ks, MouseState m)
    {
      inputManager.Update(ks, m);
      // Skipping is allowed only past half the lifetime, using integer division: lifetime 100
      // accepts presses from update 51, and lifetime 5 from update 3.
      if (inputManager.Poll(inputManager.SHOOT, Global.GetInGamePlayerIndexes()) && updateCounter > lifetime / 2)
      {
        Global.StateMachine.ChangeState(this.nextState.WithFadeOutPreviousState(50));
      }
    }

    public void Update()
    {
      updateCounter++;
      // Reached after lifetime + 1 updates and changes state with no fade.
      if (updateCounter > lifetime)
      {
        Global.StateMachine.ChangeState(this.nextState);
      }
    }

    public void Render(SpriteBatch sb)
    {
      renderSystem.SpriteBatch = sb;
      renderSystem.Draw(texture, Point.Zero);
    }

    public void Init()
    {
      if (Sound != null) Game1.SoundSystem.PlaySound(Sound, 0.8f);
    }
  }
}
