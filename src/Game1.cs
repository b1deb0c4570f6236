/*
 * Runs the 1280x720 game loop. Loading picks the first state: the intro, a one-player play state
 * in debug, or the intro with a fixed player name in map test mode. Each frame, Update tracks lost
 * pads of in-game players and pauses or resumes a running PlayState. While nobody is active
 * outside the intro, it waits for A or Start on any pad to create a player. Input, update and
 * drawing are then handed to the current state of the shared state machine, and the game exits on
 * Escape or when the machine runs out of states.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System.Xml.Linq;
using System.Diagnostics;
using Parkza.Model;
using Parkza.States;

namespace Parkza
{
  public class Game1: Game
  {
    GraphicsDeviceManager graphics;
    SpriteBatch spriteBatch;
    public static GraphicsDevice Graphics;

    Effect mainEffect;
    EffectParameter time;
    float codetime;

    RenderTarget2D renderTarget;
    EffectParameter counterParam;

    public Game1()
    {
      graphics = new GraphicsDeviceManager(this);
      graphics.PreferredBackBufferWidth = 1280;
      graphics.PreferredBackBufferHeight = 720;
      Content.RootDirectory = "Content";
      Graphics = graphics.GraphicsDevice;
      Microsoft.Xna.Framework.GamerServices.GamerServicesComponent gamerServices = new GamerServicesComponent(this);
      Components.Add(gamerServices);
    }

    Metronome invertMet = new Metronome(2);
    /// <summary>
    /// Starts true, so a pad already missing on the first frame counts as a fresh disconnect and
    /// pauses play.
    /// </summary>
    bool _previousAllCurrentlyPlayingActive = true;

    internal static StateMachine stateMachine
    {
      get
      {
        return Global.StateMachine;
      }
    }

    
    internal static SoundSystem SoundSystem { get; set; }

    /// <summary>
    /// base.Initialize runs LoadContent, so Global.GraphicsDevice is assigned only after content,
    /// Global and the first state are set up.
    /// </summary>
    protected override void Initialize()
    {
      base.Initialize();
      Global.GraphicsDevice = GraphicsDevice;
    }

    protected override void LoadContent()
    {
      spriteBatch = new SpriteBatch(GraphicsDevice);
      // IntroState's constructor reads content through ContentRepository, so this must come before
      // any state is created.
      ContentRepository.Initialize(new MyContentManager(Content));
      Global.Init(Window, this);
      if (Program.MapTestMode)
      {
        PlayerName = "Server player";
        stateMachine.ChangeState(new IntroState());
      }
      else if (Global.Debug)
      {
        // Debug shortcut: pad one's player joins, is marked as playing, is reset against the new
        // play state and gets the starting life before the switch.
        PlayState playState = new PlayState(1);
        Global.PlayerFactory.CreatePlayerAndAddToGlobalPlayers(PlayerIndex.One).JoinGame().CurrentlyPlaying = true;
        Global.Players.ForEach(p => p.Reset(playState));
        Global.Players.ForEach(p => p.Life = Player.StartLife);

        Global.StateMachine.ChangeState(playState);
      }
      else
      {
        stateMachine.ChangeState(new IntroState());
      }
      mainEffect = Content.Load<Effect>("bnw");

      time = mainEffect.Parameters["time"];


      this.counterParam = mainEffect.Parameters["scale"];

      world.CurrentState = WorldState.Normal;
      SoundSystem = new SoundSystem(Content);
    }

    protected override void UnloadContent()
    {
    }

    protected override void Update(GameTime gameTime)
    {
      if (Keyboard.GetState().IsKeyDown(Keys.Escape))
      {
        Exit();
      }
      // Cleared when a currently playing player's pad is missing this frame, and compared with
      // last frame's value so that pausing happens only on the change.
      bool allCurrentlyPlayingActive = true;
      foreach (var item in Global.Players.Where(p => p.InGame))
      {
        GamePadState state = GamePad.GetState(item.PlayerIndex);
        if (!state.IsConnected)
        {
          item.Disconnected = true;
          if (item.CurrentlyPlaying) allCurrentlyPlayingActive = false;
          // The flag is saved only after the loop, so several pads dropping in one frame each
          // reach this call. With more than one player playing, a drop pause is used; otherwise
          // the play state is simply paused.
          if (_previousAllCurrentlyPlayingActive && Global.StateMachine.CurrentState is PlayState)
          {
            if (Global.Players.Count(z => z.CurrentlyPlaying) > 1)
            {
              Global.StateMachine.GetCurrent<PlayState>().SetDropPause();
            }
            else
            {
              Global.StateMachine.GetCurrent<PlayState>().Paused = true;
            }
          }
          // A joined player who was not yet playing leaves the game instead of holding a pause.
          if (!item.CurrentlyPlaying)
            item.InGame = false;
        }
        else
        {
          item.Disconnected = false;
        }
      }
      // Resumes only on the first frame when every playing player is back.
      if (allCurrentlyPlayingActive && !_previousAllCurrentlyPlayingActive && Global.StateMachine.CurrentState is PlayState)
      {
        Global.StateMachine.GetCurrent<PlayState>().StopDropPause();
      }
      _previousAllCurrentlyPlayingActive = allCurrentlyPlayingActive;

      // With no active player outside the intro, the first connected pad in One-to-Four order that
      // presses A or Start becomes active and gets a new Player.
      if (!Global.AnyActivePlayer && !(Global.StateMachine.CurrentState is IntroState))
      {
        //Check players connections if any players are ready
        for (PlayerIndex i = PlayerIndex.One; i <= PlayerIndex.Four; i++)
        {
          var state = GamePad.GetState(i);
          if (!state.IsConnected)
            continue;

          if (state.IsButtonDown(Buttons.A) || state.IsButtonDown(Buttons.Start))
          {
            Global.ActivePlayer = i;
            Player player = Global.PlayerFactory.CreatePlayerAndAddToGlobalPlayers(i);
            player.Disconnected = false;
            break;
          }
        }

        // If nobody is active yet, the frame ends here, skipping the state machine and
        // base.Update.
        if (!Global.AnyActivePlayer && !(Global.StateMachine.CurrentState is IntroState))
          return;
      }
      //If we are in a game, and one of the players quit without us clicking start again,
      //Allow another player to activate and take the players place
      if (Global.Players.Count(p => p.InGame) == 1)
      {
        //Check if all palyers are quit
        if (!Global.Players.Any(p => !p.Disconnected))
        {
          // When the single in-game player and every other player have lost their pads, the first
          // pad that presses A or Start takes over that player by changing its PlayerIndex.
          for (PlayerIndex i = PlayerIndex.One; i <= PlayerIndex.Four; i++)
          {
            var state = GamePad.GetState(i);
            if (!state.IsConnected)
              continue;

            if (state.IsButtonDown(Buttons.A) || state.IsButtonDown(Buttons.Start))
            {
              Player p = Global.Players.FirstOrDefault(player => player.InGame);
              if (p != null)
              {
                Global.ActivePlayer = i;
                p.PlayerIndex = i;
                p.Disconnected = false;
                break;
              }
            }
          }
        }
      }
      if (!Global.Saving)
      {
        // HandleInput can remove the last state, so emptiness is checked again before Update; an
        // empty machine at either point closes the game.
        if (!stateMachine.Empty)
        {
          stateMachine.CurrentState.HandleInput(Keyboard.GetState(), Mouse.GetState());
          if (!stateMachine.Empty)
          {
            stateMachine.CurrentState.Update();
          }
          else
          {
            Exit();
          }
        }
        else
        {
          Exit();
        }

        codetime += 0.1f;
      }

      base.Update(gameTime);
    }
    /// <summary>
    /// Sums the absolute left-stick axes against 0.3, so (0.2, -0.15) gives 0.35 and counts as
    /// moved.
    /// </summary>
    bool ThumbStickMoved(GamePadState state)
    {
      GamePadThumbSticks sticks = state.ThumbSticks;
      return Math.Abs(sticks.Left.X) + Math.Abs(state.ThumbSticks.Left.Y) > 0.3f;
    }
    protected override void Draw(GameTime gameTime)
    {
      GraphicsDevice.Clear(Color.Black);
      RenderShaderstyle();
      base.Draw(gameTime);
    }
    public static short PlayerID
    {
      get;
      set;
    }

    public static string PlayerName
    {
      get;
      set;
    }

    /// <summary>
    /// Uses a default Begin and draws only the current state, so an empty machine leaves just the
    /// black clear.
    /// </summary>
    public void RenderShaderstyle()
    {
      spriteBatch.Begin();
      if (!stateMachine.Empty)
      {
      stateMachine.CurrentState.Render(spriteBatch);
      }
      spriteBatch.End();
    }

  }
}
