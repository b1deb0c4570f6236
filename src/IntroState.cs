/*
 * Shows the title screen: a logo background with 60 balls that burst into explosion particles,
 * then a pulsing prompt. Space, A or Start on any pad creates and joins a player for that pad,
 * records the trial-mode flag and sends the game to the lobby.
 */
using System.Collections.Generic;
using Parkza.Engine;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Parkza.Model;
using Microsoft.Xna.Framework.GamerServices;

namespace Parkza
{
  class IntroState: IState
  {
    List<IParticle> particles = new List<IParticle>();
    Texture2D background;
    ContentSystem content;
    StringRenderer stringRenderer;
    int fadeTicker;
    KeyPressedHelper spacePressed = new KeyPressedHelper(Keys.Space);
    InputManager inputManager = new InputManager();
    RenderSystem renderSystem = new RenderSystem(1280, 720, new Rectangle(0, 0, 1280, 720));
    public IntroState()
    {
      content = new ContentRepository().GetContentManager();
      background = content.GetTexture("logga1");
      for (int i = 0; i < 60; i++)
      {
        particles.Add(new IntroBall());
      }
      inputManager.RegisterAction(inputManager.SHOOT, new[] { Keys.Space}, new [] { Buttons.A, Buttons.Start }, false);
      stringRenderer = new StringRenderer(renderSystem);
    }

    public void HandleInput(KeyboardState ks, MouseState m)
    {
      inputManager.Update(ks, m);
      // Every pad index that polls shoot in the same frame runs the whole join block, so two
      // presses create two players.
      foreach (var player in Utility.AllPlayerIndex)
      {
        if (inputManager.Poll(inputManager.SHOOT, player))
        {
          Global.ActivePlayer = player;
          Player p = Global.PlayerFactory.CreatePlayerAndAddToGlobalPlayers(player).JoinGame();
          Global.IsTrialMode = Guide.IsTrialMode;
          Global.StateChangeHandler.GoToLobby(false);
          p.Disconnected = false;
        }
      }
    }

    public void Update()
    {
      particles.ForEach(x => x.Update());
      List<IParticle> particlesToAdd = new List<IParticle>();
      // Explosions are gathered in a separate list because adding to particles while enumerating
      // it would throw. Each finished ball yields 60 explosion particles at one-eighth scale at
      // its position.
      foreach (var item in particles)
      {
        if (item.WantsToBeRemoved && item is IntroBall)
        {
          var ball = item as IntroBall;
          for (int i = 0; i < 60; i++)
          {
            particlesToAdd.Add(new AdvancedParticle("explosion", ball.Position) { Scale = 0.125f });
          }
        }
      }
      particles.AddRange(particlesToAdd);
      particles.RemoveAllXbox(x => x.WantsToBeRemoved);
      // Cycles 0 to 59 and drives the prompt's alpha.
      fadeTicker++;
      if (fadeTicker >= 60)
      {
        fadeTicker = 0;
      }
    }

    public void Render(SpriteBatch spriteBatch)
    {
      renderSystem.SpriteBatch = spriteBatch;
      renderSystem.Draw(background, Point.Zero);
      particles.ForEach(x => x.Render(renderSystem));
      // The prompt appears only after every ball and explosion has been removed.
      if (particles.Count == 0)
      {
        stringRenderer.Render(spriteBatch, "Press start to play", new Point(500, 400), 1, Color.White * (Utility.ToFluidInterval(fadeTicker, 60) / 30f));
      }
    }
    public void Init()
    {
    }
  }
}
