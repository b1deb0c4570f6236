/*
 * Runs one level of play. The constructor picks single-player or deathmatch rules and HUDs, binds
 * input actions and loads the pause-screen textures, and Init then builds the level and resets
 * every player. Each frame the host calls HandleInput, Update and Render, and all three read the
 * same paused, drop-pause, leave-confirm and frozen flags to decide how much work to do. Update
 * moves the level's objects, resolves shot, ball, power-up and ground contact, lets the rules
 * decide on state changes, then drops objects flagged WantsToBeRemoved. The level is read from the
 * shared universe, and the three per-frame methods skip level work while it is null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using Parkza.Engine;
using System.Xml.Serialization;

namespace Parkza
{
	class PlayState : IState
	{
		/// <summary>
		/// Chosen once in the constructor; Update asks it to remove finished balls and to check for
		/// state changes on each started, unpaused frame outside Debug.
		/// </summary>
		Parkza.States.IGameRules gameRules;
		RenderSystem renderSystem;
		ContentSystem content;
		Universe universe;
	   
		/// <summary>
		/// Set when an alive, in-game player is disconnected; while set, HandleInput only accepts
		/// PAUSE, and Render shows the disconnect panel instead of the pause menu.
		/// </summary>
		private bool _dropPause;
		/// <summary>
		/// Returns early if already set; otherwise pauses the game first and then raises the flag.
		/// </summary>
		internal void SetDropPause()
		{
			if (_dropPause)
				return;
			Paused = true;
			_dropPause = true;
		}

		/// <summary>
		/// Clears only the flag; the game stays paused until PAUSE is pressed on the ordinary pause
		/// screen.
		/// </summary>
		internal void StopDropPause()
		{
			if (_dropPause)
				_dropPause = false;
		}

		private bool __paused;
		/// <summary>
		/// Assigning the current value does nothing, so the level clock is paused or resumed once
		/// per real change. Changing the value needs currentLevel to be non-null, because it pauses
		/// or resumes that level's LevelTime. Unpausing also clears the drop-pause flag.
		/// </summary>
		public bool Paused
		{
			get { return __paused; }
			set
			{
				if (__paused == value)
					return;

				__paused = value;
				if (!value)
				{
					_dropPause = false;
				}

				if (value)
					currentLevel.LevelTime.Pause();
				else
					currentLevel.LevelTime.UnPause();
			}
		}
		/// <summary>
		/// While true, Update stops before any level update and the rules are not consulted.
		/// </summary>
		public bool isLeavingThisState = false;
		/// <summary>
		/// Read through the shared universe on every access, so a level built by a script is seen
		/// here without being assigned again.
		/// </summary>
		public Level currentLevel
		{
			get
			{
				return universe.CurrentLevel;
			}
		}
		GameConsole console;
		public List<Parkza.Model.IParticle> particles = new List<Parkza.Model.IParticle>();
		private KeyPressedHelper spacePressed = new KeyPressedHelper(Keys.Space);
		private KeyPressedHelper f5Pressed = new KeyPressedHelper(Keys.F5);
		/// <summary>
		/// DateTime.MaxValue means the start time has not been recorded yet; Started() replaces it
		/// with the time of its first call.
		/// </summary>
		private DateTime started = DateTime.MaxValue;
		public List<FloatingText> floatingTexts = new List<FloatingText>();

		Texture2D overlay;
		private Texture2D pausedTexture;

		/// <summary>
		/// Set by Freeze. Frozen stays true until something clears it, so Update calls this
		/// callback on every frame after the delay has passed until that happens.
		/// </summary>
		Action frozenCallback;
		TimeStamp frozenStart = new TimeStamp();

		InputManager inputManager;
		List<Parkza.View.HUD> huds = new List<Parkza.View.HUD>();

		private Texture2D _dropPauseTexture;
		private Texture2D _leaveGame;

		/// <summary>
		/// Deathmatch gets only a LifeHud, while single player also gets score, time and
		/// level-presentation HUDs. The level itself is built later by Init. A drop pause starts at
		/// once if any alive, in-game player is already disconnected.
		/// </summary>
		public PlayState(int level, bool deathmatchstate = false, string script = null)
		{
			content = new ContentRepository().GetContentManager();
			renderSystem = RenderSystem.GetRenderSystem();

			DeathMatchState = deathmatchstate;

			if (deathmatchstate)
			{
				gameRules = new DeathMatchRules();
				huds.Add(new View.LifeHud(this));
			}
			else
			{

				gameRules = new SinglePlayerGameRules();

				huds.Add(new View.ScoreHud());
				huds.Add(new TimeHud());
				huds.Add(new View.LifeHud(this));
				huds.Add(new View.LevelPresentationHud());
			}

			_level = level;
			_script = script;
			universe = Model.Global.Universe;

			inputManager = new InputManager();

			Model.Global.CurrentLevelNumber = level;
			Model.Global.BonusScore = 0;
			console = Model.Global.Console;

			inputManager.RegisterAction(inputManager.MOVE_LEFT, new Keys[] { Keys.A, Keys.Left }, new Buttons[] { Buttons.LeftThumbstickLeft, Buttons.DPadLeft });
			inputManager.RegisterAction(inputManager.MOVE_RIGHT, new Keys[] { Keys.D, Keys.Right }, new Buttons[] { Buttons.LeftThumbstickRight, Buttons.DPadRight });
			inputManager.RegisterAction(inputManager.MOVE_UP, new Keys[] { Keys.W, Keys.Up }, new Buttons[] { Buttons.LeftThumbstickUp, Buttons.DPadUp });
			inputManager.RegisterAction(inputManager.MOVE_DOWN, new Keys[] { Keys.S, Keys.Down }, new Buttons[] { Buttons.LeftThumbstickDown, Buttons.DPadDown });
			// RightControl is bound to both JUMP and SHOOT, and HandlePlayerInput checks those two
			// actions separately, so one press of that key can trigger both.
			inputManager.RegisterAction(inputManager.JUMP, new Keys[] { Keys.LeftControl, Keys.RightControl }, new Buttons[] { Buttons.X });
			inputManager.RegisterAction(inputManager.CHEAT, new Keys[] { Keys.F5 }, new Buttons[] { Buttons.RightShoulder });
			inputManager.RegisterAction(inputManager.SHOOT, new Keys[] { Keys.Space, Keys.RightControl }, new Buttons[] { Buttons.A });
			inputManager.RegisterAction(inputManager.PAUSE, new Keys[] { Keys.F2 }, new Buttons[] { Buttons.Start });
			inputManager.RegisterAction(inputManager.CONSOLE, new Keys[] { Keys.Tab });

			inputManager.RegisterAction(inputManager.SOUND, new Keys[] { Keys.F7 }, new Buttons[] { Buttons.Y });
			inputManager.RegisterAction(inputManager.MUSIC, new Keys[] { Keys.F8 }, new Buttons[] { Buttons.B });

			inputManager.RegisterAction(inputManager.F6, new Keys[] { Keys.F6 });
			inputManager.RegisterAction(inputManager.F1, new Keys[] { Keys.F1 });
			inputManager.RegisterAction(InputManager.BACK, new Keys[] { Keys.F9 }, new Buttons[] { Buttons.Back }, false);

			overlay = content.GetTexture("overlay");
			pausedTexture = content.GetTexture("buttons\\paused");
			onTexture = content.GetTexture("buttons\\on");
			offTexture = content.GetTexture("buttons\\off");
			_dropPauseTexture = content.GetTexture("buttons\\drop_disconnected");
			_leaveGame = content.GetTexture("buttons\\reallyquit");

			if (Model.Global.Players.Any(p => p.AliveAndInGame && p.Disconnected))
				SetDropPause();
		}

		#region private Methods
		/// <summary>
		/// In Debug mode an empty Level is created directly. Otherwise the level is built by
		/// running a script: deathmatch runs the given script name, and single player runs "bana"
		/// plus the number, so level 3 runs "run bana3".
		/// </summary>
		private void CreateLevel(int levelnr, string deathMatchScript)
		{
			if (Model.Global.Debug)
				universe.CurrentLevel = new Level();
			else
				if (DeathMatchState)
					Model.Global.ScriptEngine.Exec("run " + deathMatchScript);
				else
					Model.Global.ScriptEngine.Exec("run bana" + levelnr);

		}

		/// <summary>
		/// Input is updated first, and the F1 reload, F6 life loss and console toggle are handled
		/// before the level and frozen checks. After that exactly one mode applies, tested in this
		/// order: leave confirmation, drop pause, pause, then normal play.
		/// </summary>
		public void HandleInput(KeyboardState ks, MouseState m)
		{
			inputManager.Update(ks, m);

			if (inputManager.Poll(inputManager.F1))
			{
				Model.Global.ScriptEngine.Exec("run " + Model.Global.LastLoadedScript);
			}
			if(inputManager.Poll(inputManager.F6))
			{
				// Needs a player whose index is ActivePlayer, because First throws when none
				// matches.
				Model.Global.Players.First(p=>p.PlayerIndex == Model.Global.ActivePlayer).Life--;
			}
			if (inputManager.Poll(inputManager.CONSOLE))
			{
				console.ToggleShow();
			}

			if (console.Visible)
				console.HandleInput(ks, m);

			if (currentLevel == null)
				return;

			if (Frozen)
				return;

			// Tested before Paused so the quit prompt keeps the input: BACK cancels the prompt,
			// and PAUSE confirms it and returns to the lobby.
			if (leaveState)
			{
				if (inputManager.Poll(InputManager.BACK, Model.Global.GetInGamePlayerIndexes()))
				{
					leaveState = false;
				}
				if (inputManager.Poll(inputManager.PAUSE, Model.Global.GetInGamePlayerIndexes()))
				{
					Model.Global.StateChangeHandler.GoToLobby(false);
				}
			}
			else if (_dropPause)
			{
				if (inputManager.Poll(inputManager.PAUSE, Model.Global.GetInGamePlayerIndexes()))
				{
					Model.Global.StateChangeHandler.KillDisconnectedPlayers();
					_dropPause = false;
				}
				// A drop pause uses up the whole frame, so no pause-menu or play input is read.
				return;
			}
			else if (Paused)
			{
				//option screen keys always work when game is paused
				if (inputManager.Poll(inputManager.PAUSE, Model.Global.GetInGamePlayerIndexes()))
				{
					Paused = false;
				}
				if (inputManager.Poll(inputManager.SOUND, Model.Global.GetInGamePlayerIndexes()))
				{
					Model.Global.SoundOn = !Model.Global.SoundOn;
				}
				if (inputManager.Poll(inputManager.MUSIC, Model.Global.GetInGamePlayerIndexes()))
				{
					Model.Global.MusicOn = !Model.Global.MusicOn;
					Game1.SoundSystem.Muted = !Model.Global.MusicOn;
				}
				if (inputManager.Poll(InputManager.BACK, Model.Global.GetInGamePlayerIndexes()))
				{
					leaveState = true;
				}
			}
			else
			{
				if (inputManager.Poll(inputManager.PAUSE, Model.Global.GetInGamePlayerIndexes()))
				{
					Paused = true;
					return;
				}

				// Pauses the game when Model.Global.GameIsActive is false.
				if (!Paused && !Model.Global.GameIsActive)
				{
					Paused = true;
					return;
				}

				if (!DeathMatchState)
				{
					//which players are not yet playing and may join the level
					var playersToJoin = Utility.AllPlayerIndex.Where(p => !Model.Global.Players.Any(z => z.PlayerIndex == p && z.CurrentlyPlaying));
					foreach (var p in playersToJoin)
					{
						CheckForPlayerJoin(p);
					}
				}

				// Players get control only while the console is hidden and after the 1.5 second
				// start delay. This call also records the start time if no earlier call has done
				// so.
				if (!console.Visible && Started())
				{
					HandlePlayerInput();
				}
			}
		}

		/// <summary>
		/// If no player exists for the index, one is created, reset against this state and placed
		/// at the level's start position. An existing player is marked as playing and joins the
		/// game if it is not already in it.
		/// </summary>
		private void CheckForPlayerJoin(PlayerIndex x)
		{
			if (inputManager.Poll(inputManager.SHOOT, x))
			{
				var p = Model.Global.Players.FirstOrDefault(z => z.PlayerIndex == x);
				if (p == null)
				{
					p = Model.Global.PlayerFactory.CreatePlayerAndAddToGlobalPlayers(x);
					p.Reset(this);
					p.CurrentlyPlaying = true;
					currentLevel.SetPlayerStartPositon(p);
				}

				p.CurrentlyPlaying = true;

				if (!p.InGame)
					p.JoinGame();
			}
		}

		private void HandlePlayerInput()
		{
			// Only one direction is acted on per frame, in the order left, right, up, down. Jump
			// and shoot are checked on their own, apart from the direction chain.
			foreach (var player in Parkza.Model.Global.Players.Where(p=>p.AliveAndInGame))
			{
				if (!player.Frozen && inputManager.PollPushed(inputManager.MOVE_LEFT, player.PlayerIndex))
				{
					if (player.OnLadder)
					{
						// On a ladder, a sideways move only happens when CollisionService allows
						// the player to leave the ladder.
						if (Services.CollisionService.OkToLeaveLadder(player))
							player.MoveLeft();
					}
					else
						player.MoveLeft();

				}
				else if (!player.Frozen && inputManager.PollPushed(inputManager.MOVE_RIGHT, player.PlayerIndex))
				{
					if (player.OnLadder)
					{
						if (Services.CollisionService.OkToLeaveLadder(player))
							player.MoveRight();
					}
					else
						player.MoveRight();
				}
				else if (!player.Frozen && inputManager.PollPushed(inputManager.MOVE_UP, player.PlayerIndex))
				{
					if (player.OnLadder)
					{
						player.MoveUp();
					}
					else
					{
						// Off a ladder, up or down asks CollisionService to look for a ladder in
						// that direction.
						Services.CollisionService.FindLadder(Direction.Up, player, currentLevel);
					}
				}
				else if (!player.Frozen && inputManager.PollPushed(inputManager.MOVE_DOWN, player.PlayerIndex))
				{
					if (player.OnLadder)
					{
						player.MoveDown();
					}
					else
					{
						Services.CollisionService.FindLadder(Direction.Down, player, currentLevel);
					}
				}
				// Jumping needs the player to be standing: not frozen, not on a ladder and not
				// falling. Falling comes from the previous frame's CheckIfOnSolidGroundOrFall.
				if (!player.Frozen && !player.OnLadder && !player.Falling &&
					inputManager.Poll(inputManager.JUMP, player.PlayerIndex))
				{
					player.Jump();
				}

				// Shooting is not gated by the player's Frozen flag.
				if (inputManager.Poll(inputManager.SHOOT, player.PlayerIndex))
				{
					SpawnShot(player);
				}
			}
		}

		void SpawnShot(Player player)
		{
			player.Shoot();
			Shot.ShotFactory(content, currentLevel, player);
		}
		#endregion

		/// <summary>
		/// Order matters. The frozen timer runs before the null, leaving and pause checks. Until
		/// Started() is true, only the level and HUDs update and balls are forced to flicker. After
		/// that the frame moves objects, resolves collisions, consults the rules, settles players
		/// on the ground, updates players, and finally removes flagged objects.
		/// </summary>
		public void Update()
		{
			console.Update();

			if (Frozen)
			{
				if (frozenStart.TimePassed())
					frozenCallback();
				return;
			}

			if (currentLevel == null)
				return;

			if (isLeavingThisState)
				return;

			if (Paused)
				return;

			currentLevel.Update();

			huds.ForEach(p => p.Update(currentLevel));

			if (!Started())
			{
				//game not started yet (ready)
				currentLevel.Balls.ForEach(p =>
				{
					p.ForceFlicker = true;
					p.FlickerMetronome.Tick();
				});
				return;
			}

			particles.ForEach(x => x.Update());

			HandleEffects();

			floatingTexts.UpdateAll();
			currentLevel.Platform.UpdateAll();
			currentLevel.Ballspawners.UpdateAll();
			currentLevel.Powerupspawners.UpdateAll();
			currentLevel.Balls.ForEach(p => p.Update(CreateExplosion));
			currentLevel.Shots.UpdateAll();
			currentLevel.PowerUps.UpdateAll();

			ShotPlatformCollisions();
			currentLevel.DequeBallQueue();
			Services.CollisionService.CheckForShotBallCollisions(currentLevel, CreateExplosion);

			if (!Model.Global.Debug && !isLeavingThisState)
				gameRules.CheckForStateChanges(this);

			foreach (var x in currentLevel.PowerUps)
			{
				foreach (var player in Parkza.Model.Global.Players.Where(p => p.AliveAndInGame))
				{
					CheckCollisionAgainstPowerUp(player, x);
				}
			}

			// Falling and feet positions are set before each player's own Update runs later in
			// this frame.
			CheckIfOnSolidGroundOrFall();

			Parkza.Model.Global.Players.Where(p => p.AliveAndInGame).ForEach(p => p.Update());

			// Balls are removed through the game rules, while shots and power-ups get OnRemoved.
			// Lists are only pruned afterwards, in RemoveDeletedObjects.
			currentLevel.Balls.Where(p => p.WantsToBeRemoved).ForEach(p => RemoveBall(p));
			currentLevel.Shots.Where(p => p.WantsToBeRemoved).ForEach(p => p.OnRemoved());
			currentLevel.PowerUps.Where(p => p.WantsToBeRemoved).ForEach(p => p.OnRemoved());

			floatingTexts.RemoveAllXbox(p => p.WantsToBeRemoved);
			particles.RemoveAllXbox(p => p.WantsToBeRemoved);
			currentLevel.RemoveDeletedObjects();
		}
		/// <summary>
		/// Returns false until 1500 ms after its first call. For example, if the first call is at
		/// time t, it returns true only after t + 1.5 s.
		/// </summary>
		bool Started()
		{
			if (started == DateTime.MaxValue)
				started = DateTime.Now;

			return (DateTime.Now - started).TotalMilliseconds > 1500;
		}
		/// <summary>
		/// While snow is active, makes three random attempts per frame to add a snow particle at a
		/// random x across the 1280-wide screen, near its top edge.
		/// </summary>
		private void HandleEffects()
		{
			if (currentLevel.EffectStates.Contains(EffectState.Snow))
			{
				for (int i = 0; i < 3; i++)
				{
					if (Utility.GetRandom(1, 10) > 7)
						particles.Add(new Parkza.Model.AdvancedParticle("snow", new Vector2(Utility.GetRandom(0, 1280), Utility.GetRandom(-10, 10))));
				}
			}
		}
		private void RemoveBall(Ball p)
		{
			gameRules.RemoveBall(this, p);
		}

		/// <summary>
		/// Uses feet sample points inset by an eighth of the width, so width 96 at X 100 gives left
		/// 112, right 184 and middle 148. A player within 5 px of y = 720 stands on the floor.
		/// Otherwise the first overlapping platform whose top is within 5 px holds the player, then
		/// ladder tops are tried, and if nothing matches the player falls. Players on a ladder are
		/// skipped.
		/// </summary>
		void CheckIfOnSolidGroundOrFall()
		{
			bool found;

			foreach (var player in Parkza.Model.Global.Players.Where(p=>p.AliveAndInGame))
			{
				// Cleared on every frame, so players on a ladder or who have just landed are never
				// left falling.
				player.Falling = false;
				found = false;

				var left = player.Position.X + player.Width / 8f;
				var right = player.Position.X + player.Width - player.Width / 8f;

				var mid_x = player.Position.X + player.Width / 2f;

				if (!player.OnLadder)
				{
					if (Utility.FuzzyEquals(player.Bottom, 720f, 5))
					{
						//player standing on the floor (5 is a buffer!)
						player.SetFeetPosition(720f);
					}
					else
					{
						player.CurrentPlatform = null;
						foreach (var pla in currentLevel.Platform)
						{
							// True when either foot point lies within the platform, or when the
							// platform lies between the two foot points.
							if (left >= pla.Position.X && left <= pla.Position.X + pla.Width || right >= pla.Position.X && right <= pla.Position.X + pla.Width || left < pla.Position.X + pla.Width && right > pla.Position.X)
							{
								if (Utility.FuzzyEquals(pla.Position.Y, player.Bottom, 5))
								{
									player.SetFeetPosition(pla.Top);
									player.CurrentPlatform = pla;

									if (pla is Model.MovingPlatform)
									{
										// A moving platform carries the player by its
										// movementVector when the platform is narrower than the
										// player or the player's middle is over it.
										if (pla.Width < player.Width || (mid_x > pla.Position.X && mid_x < pla.Position.X + pla.Width))
											player.Position += (pla as Model.MovingPlatform).movementVector;
									}

									found = true;
									break;
								}
							}
						}

						if (!found)
						{
							foreach (var l in currentLevel.Ladders)
							{
								// The ladder test uses strict bounds and does not stop at the
								// first match, so the last matching ladder sets the feet.
								if ((left > l.Position.X && left < l.Position.X + l.Width) || (right > l.Position.X && right < l.Position.X + l.Width))
								{
									if (Utility.FuzzyEquals(l.Position.Y, player.Bottom, 5))
									{
										player.SetFeetPosition(l.Top);
										found = true;
									}
								}
							}

							if (!found)
								player.Falling = true;
						}
					}
				}
			}
		}

		/// <summary>
		/// For each platform, the first shot that hits it is removed, so at most one shot per
		/// platform is handled each frame. The platform is only destroyed when it is Shootable and
		/// the shot CanShootPlatforms, and Remove gets true in exactly that case.
		/// </summary>
		private void ShotPlatformCollisions()
		{
			var shots = currentLevel.Shots;
			for (int i = 0; i < currentLevel.Platform.Count; i++)
			{
				var platform = currentLevel.Platform[i];
				Shot shotToBeRemoved = null;
				for (int j = 0; j < shots.Count; j++)
				{
					var shot = shots[j];
					if (Services.CollisionService.ShotCollidedWithPlatform(platform, shot))
					{
						shotToBeRemoved = shot;
						break;
					}
				}
				if (shotToBeRemoved != null)
				{
					if (platform.Shootable && shotToBeRemoved.CanShootPlatforms)
					{
						platform.WantsToBeRemoved = true;
						shotToBeRemoved.Remove(true);
					}
					else
						shotToBeRemoved.Remove(false);
				}
			}
		}
		/// <summary>
		/// Hit when any of seven points offset from the player's position, at (20,0), (70,0),
		/// (70,90), (20,90), (20,48), (70,48) and (48,2), lies inside the power-up's radius.
		/// </summary>
		void CheckCollisionAgainstPowerUp(Player player, PowerUp x)
		{
			if (Utility.Distance(x.Center, Utility.Offset(player.Position, 20, 0)) < x.Radius ||
				Utility.Distance(x.Center, Utility.Offset(player.Position, 70, 0)) < x.Radius ||
				Utility.Distance(x.Center, Utility.Offset(player.Position, 70, 90)) < x.Radius ||
				Utility.Distance(x.Center, Utility.Offset(player.Position, 20, 90)) < x.Radius ||
				Utility.Distance(x.Center, Utility.Offset(player.Position, 20, 48)) < x.Radius ||
				Utility.Distance(x.Center, Utility.Offset(player.Position, 70, 48)) < x.Radius ||
				Utility.Distance(x.Center, Utility.Offset(player.Position, 48, 2)) < x.Radius)
			{
				x.WantsToBeRemoved = true;
				GivePowerUp(player, x.Type);
			}
		}
		private void GivePowerUp(Player player, PowerUpType powerUpType)
		{
			currentLevel.GivePowerUp(player, powerUpType);
		}

		/// <summary>
		/// Quick rejection first: with a radius of 30, centres more than 110 apart never collide.
		/// Otherwise seven body points are tested against the ball's radius.
		/// </summary>
		public bool CheckPlayerCollisionAgainstBall(Ball x, Player player)
		{
			if (Utility.Distance(x.Center, player.Center) > x.Radius + 80)
				return false;

			return Utility.Distance(x.Center, Utility.Offset(player.Position, 23f, 10)) < x.Radius ||
				Utility.Distance(x.Center, Utility.Offset(player.Position, 68f, 10)) < x.Radius ||
				Utility.Distance(x.Center, Utility.Offset(player.Position, 68f, 90)) < x.Radius ||
				Utility.Distance(x.Center, Utility.Offset(player.Position, 23f, 90)) < x.Radius ||
				Utility.Distance(x.Center, Utility.Offset(player.Position, 20f, 48)) < x.Radius ||
				Utility.Distance(x.Center, Utility.Offset(player.Position, 70f, 48)) < x.Radius ||
				Utility.Distance(x.Center, Utility.Offset(player.Position, 48f, 2)) < x.Radius;
		}

		public void GameOver(params Player[] players)
		{
		}

		/// <summary>
		/// Passed to the ball updates and to the shot-ball collision check as the explosion
		/// callback; it adds 60 particles at the given position.
		/// </summary>
		void CreateExplosion(Vector2 position, int ballSize)
		{
			for (int i = 0; i < 60; i++)
			{
				particles.Add(new Parkza.Model.AdvancedParticle("explosion", position) { Scale = ballSize / Ball.NormalSize / (ballSize / 4f) });
			}
		}

		/// <summary>
		/// Set with BACK on the pause screen. While set, Render draws the quit prompt over the
		/// pause menu and HandleInput waits for a confirm or a cancel.
		/// </summary>
		bool leaveState;

		/// <summary>
		/// Draws from back to front: background (skipped while frozen), level objects, players,
		/// particles, the overlay, HUDs and the console, and last the drop-pause panel or the pause
		/// menu. While a shake is active the view is offset by a random amount centred on zero, so
		/// ShakeAmount 4 gives GetRandom(0, 8) - 4 on each axis.
		/// </summary>
		public void Render(SpriteBatch spriteBatch)
		{
			if (currentLevel == null)
				return;
			renderSystem.SpriteBatch = spriteBatch;

			if (currentLevel.ShakeOccured)
			{
				renderSystem.Shake(Utility.GetRandom(0, currentLevel.ShakeAmount * 2) - currentLevel.ShakeAmount,
					Utility.GetRandom(0, currentLevel.ShakeAmount * 2) - currentLevel.ShakeAmount);
			}
			else if (currentLevel.ShakeFinished)
			{
				renderSystem.ResetArea();
			}

			if (!Frozen)
				currentLevel.RenderBackground(renderSystem);
			currentLevel.Platform.ForEach(p => p.Render(renderSystem));
			currentLevel.Ladders.ForEach(p => p.Render(renderSystem));
			currentLevel.Shots.ForEach(p => p.Render(renderSystem));
			Parkza.Model.Global.Players.ForEach(p => p.Render(renderSystem));
			currentLevel.Balls.ForEach(p => p.Render(renderSystem));
			currentLevel.Ballspawners.ForEach(p => p.Render(renderSystem));
			currentLevel.PowerUps.ForEach(p => p.Render(renderSystem));
			particles.ForEach(x => x.Render(renderSystem));
			floatingTexts.ForEach(p => p.Render(renderSystem));
			Utility.Draw(spriteBatch, overlay, Point.Zero);

			huds.ForEach(p => p.Render(spriteBatch, currentLevel));

			console.Render(spriteBatch);

			if (_dropPause)
			{
				Utility.Draw(spriteBatch, _dropPauseTexture, new Point(305, 300));
			}
			else
			if (Paused)
			{
				Utility.Draw(spriteBatch, pausedTexture, new Point(440, 210));
				Utility.Draw(spriteBatch, Model.Global.MusicOn ? onTexture : offTexture, new Point(692, 338));
				Utility.Draw(spriteBatch, Model.Global.SoundOn ? onTexture : offTexture, new Point(704, 433));
				if (leaveState)
				{
					renderSystem.Draw(_leaveGame, new Point(440, 330));
				}
			}
		}
		/// <summary>
		/// Result is in seconds: elapsed milliseconds are truncated to whole seconds, so 42500 ms
		/// gives Level.MaxTime - 42. The result goes negative once MaxTime has passed.
		/// </summary>
		public int TimeLeft()
		{
			return (Level.MaxTime - (int)(currentLevel.LevelTime.TimeSinceStart / 1000f));
		}
		private int _level;
		private string _script;
		private Texture2D onTexture;
		private Texture2D offTexture;

		/// <summary>
		/// Must run before the per-frame calls, since it builds the level that currentLevel reads
		/// and then resets each player against this state.
		/// </summary>
		public void Init()
		{
			CreateLevel(_level, _script);
			Model.Global.Players.ForEach(p => p.Reset(this));
		}

		internal void Freeze(int time, Action callback)
		{
			Frozen = true;
			frozenStart.Start(time);
			frozenCallback = callback;
		}

		public bool Frozen { get; set; }

		/// <summary>
		/// Only static platforms block a move. A platform counts when it overlaps the new vertical
		/// span, allowing 10 px at its top. The leading edge, inset by width/8, must not fall
		/// inside it: with width 80 moving right to X 200, the edge is at 270. No horizontal change
		/// is treated as moving left.
		/// </summary>
		internal bool moveOk(Vector2 oldPosition, Vector2 newPos, int width, int height)
		{
			foreach (var platform in currentLevel.Platform.Where(p => !(p is Model.MovingPlatform)))
			{
				if (platform.Position.Y + 10 <= newPos.Y + height && platform.Bottom >= newPos.Y)
				{
					if (oldPosition.X < newPos.X)
					{
						//Moving right
						var right = newPos.X + (width - width / 8f);
						if (right > platform.Position.X && right < platform.Position.X + platform.Width)
							return false;
					}
					else
					{
						//Moving left
						var left = newPos.X + width / 8f;
						if (left > platform.Position.X && left < platform.Position.X + platform.Width)
							return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Set by the constructor. It chooses the script in CreateLevel and turns off mid-level
		/// joining.
		/// </summary>
		public bool DeathMatchState { get; set; }
	}
}
