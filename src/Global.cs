/*
 * Holds game-wide static state: physics flags read by Ball, the shared content system, the
 * players, the state machine, and the script engine with its console and universe. Init must run
 * before any of it is read. Inside Init, Content comes first because the factories and textures
 * load from it. The console is built before the script engine that takes it, and then receives
 * that engine back.
 */
using System;
using Scripting;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Parkza.Engine;
using Parkza.Services;
using System.Collections.Generic;
using Parkza.States;
using System.Linq;

namespace Parkza.Model
{
	class Global
	{
		public static bool Debug = false;
		public static bool SoundsOff = false;
		public static bool CantDieByBalls = false;
		/// <summary>
		/// When set, bricks bounce a ball up at its floor-bounce speed instead of mirroring its
		/// vertical direction.
		/// </summary>
		public static bool BrickBounceStyleSameAsFloorStyle = false;
		/// <summary>
		/// Velocity cap Ball uses when CapAtBounceFactor is false.
		/// </summary>
		public static float CapMovementVector = 15;
		public static bool CapAtBounceFactor = true;

		private static Game game;

		public static int SkipWorld = 1;

		public static bool LostLife = false;

		public static ScriptEngine ScriptEngine { get; set; }

		public static Universe Universe { get; set; }

		public static PaletteSwappingTextureManager BrickTextureManager { get; private set; }

		public static PlayerFactory PlayerFactory { get; private set; }

		internal static List<Player> Players { get; set; }

		public static int ExtraLifeTreshold = 100000;

		public static short START_LIFE = 5;

		public static string BallExplodeSound = "sounds\\ballsplode3";

		public static bool SoundOn = true;

		public static bool MusicOn = true;
		
		internal static void Init(GameWindow window, Game game)
		{
			Global.game = game;
			Players = new List<Player>();
			StateMachine = new StateMachine();
			StateChangeHandler = new StateChangeHandler(StateMachine);
			Content = new ContentRepository().GetContentManager();
			PlayerFactory = new PlayerFactory(Content);
			BrickTextureManager = new PaletteSwappingTextureManager(Content);
			White = Content.Get<Texture2D>("white");
			WhiteRect = Content.Get<Texture2D>("meny\\whiterect");
			Black = Content.Get<Texture2D>("black1x1");
			
			TextGetter.Initialize();
			KeyboardReader.Initialize(window);
			Universe = new Universe();
			Font = Content.Get<SpriteFont>("font");
			Console = new GameConsole(new Rectangle(0, 500, 1280, 220));
			LevelSkipEnabled = Content.GetTexture("buttons\\levelskipenabled");
			ScriptEngine = new ScriptEngine(Console, Universe);
			Console.Init(ScriptEngine);
			ScriptEngine.RegisterScriptFunctions(ScriptEngine, Universe);
			CurrentLevelNumber = 0;
			
			// Trial simulation is switched off before IsTrialMode is copied from Guide.
			Guide.SimulateTrialMode = false;

			IsTrialMode = Guide.IsTrialMode; 

			saverAndLoader = new SaveAndLoad();
		}
		
		/// <summary>
		/// Adds particles only while the current state is a PlayState. Otherwise it does nothing.
		/// </summary>
		public static void SpawnDustParticles(int amount, Vector2 position)
		{
			var state = StateMachine.GetCurrent<PlayState>();
			if (state == null)
			{
				return;
			}
			for (var index = 0; index < amount; index++)
			{
				state.particles.Add(new AdvancedParticle("dust", position));
			}
		}

		internal static ContentSystem Content { get; set; }

		internal static SpriteFont Font { get; set; }

		internal static PlayerIndex ActivePlayer { get; set; }

		/// <summary>
		/// False when Players is empty or nobody is in game.
		/// </summary>
		internal static Boolean AnyActivePlayer
		{
			get
			{
				return Players.Any(p => p.InGame);
			}
		}

		internal static int Score { get; set; }

		public static int BonusScore { get; set; }

		public static int CurrentLevelNumber { get; set; }

		public static GameConsole Console { get; set; }

		public static string LastLoadedScript { get; set; }

		public static int LastExtaLife { get; set; }

		public static int LevelScore { get; set; }

		public static GraphicsDevice GraphicsDevice { get; set; }

		internal static StateMachine StateMachine;

		public static StateChangeHandler StateChangeHandler { get; set; }

		public static Texture2D White;

		public static Texture2D WhiteRect;

		public static Texture2D Black;

		private static bool _isTrialMode = false;

		private static SaveAndLoad saverAndLoader;

		/// <summary>
		/// Starts false and keeps the value Init read from Guide until set again.
		/// </summary>
		public static bool IsTrialMode 
		{ 
			get { return _isTrialMode;  } 
			set 
			{
				_isTrialMode = value;
			}
		}

		internal static void SaveSkipWorld()
		{
			saverAndLoader.InitiateSave();
		}

		internal static void LoadSkipWorld()
		{
			saverAndLoader.InitiateLoad();
		}

		/// <summary>
		/// True until the save-and-load helper reports Finished. Needs Init to have created that
		/// helper.
		/// </summary>
		internal static Boolean Saving
		{
			get
			{
				return !saverAndLoader.Finished;
			}
		}

		public static bool InactivityKills { get; set; }

		public static Texture2D LevelSkipEnabled { get; set; }

		/// <summary>
		/// Indexes of in-game players, in list order.
		/// </summary>
		internal static PlayerIndex[] GetInGamePlayerIndexes()
		{
			return Players.Where(IsInGame).Select(p => p.PlayerIndex).ToArray();
		}

		internal static bool IsInGame(Player p)
		{
			return p.InGame;
		}
		
		/// <summary>
		/// Reads IsActive from the Game passed to Init.
		/// </summary>
		public static bool GameIsActive { get { return game.IsActive; }}
	}
}
