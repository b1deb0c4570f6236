/*
 * Moves one bouncing ball each frame. Update adds a downward pull scaled by Speed squared and
 * moves the ball, then resolves at most one platform hit, checking the nearest platforms first.
 * After that it bounces the ball off the floor at 720, stops it at the top edge and reflects it at
 * the side walls at 0 and 1280, and caps the velocity last. Sleeping and Exploding freeze movement
 * until the effect timer runs out. A finished explosion sets the larger balls it touches exploding
 * too and hands every touched ball back to the level. Update and Render both switch to flickering
 * once two thirds of the timer's span has elapsed.
 */
using System;
using Parkza.Engine;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using System.Linq;

namespace Parkza
{
	public class Ball : GameObject
	{
		/// <summary>
		/// Downward velocity added each frame before Speed scaling. At Speed 1.1 it becomes 0.152 ×
		/// 1.21 ≈ 0.184.
		/// </summary>
		internal const float DRAGNINGS_KRAFT = 0.152f;
		internal const float EXTREME_BOUNCE = 9.7f;
		/// <summary>
		/// Upward floor-bounce speeds that bounceFactor picks by size, before multiplying by Speed.
		/// </summary>
		internal const float BALL1_BOUNCE = 12.5f;
		internal const float BALL2_BOUNCE = 10f;
		internal const float BALL3_BOUNCE = 9f;
		internal const float BALL4_BOUNCE = 6.5f;

		/// <summary>
		/// Size values compared by bounceFactor, DoBounceEffects and the explosion chain.
		/// LargestSize equals NormalSize, so a size-32 ball counts as largest.
		/// </summary>
		internal static int LargestSize = 32;
		internal static int ExtremeSize = 64;
		internal static int NextLargestSize = 24;
		internal static int ThirdLargestSize = 8;
		internal static int MinimumSize = 4;

		/// <summary>
		/// Size at which the texture is drawn at scale 1. Scale and GetWidthFromSize divide by it.
		/// </summary>
		internal const float NormalSize = 32f;

		public Vector2 MovementVector;

		internal Player ShotBy { get; set; }

		public float Speed { get; set; }

		internal Color Color { get; set; }

		/// <summary>
		/// Pixel width a ball of the given size would have. It uses another ball's texture, so it
		/// works before Size is set. Size 24 with a 64-pixel texture gives 48.
		/// </summary>
		internal static int GetWidthFromSize(int size, Ball AnyBall)
		{
			return (int)((size/NormalSize)*AnyBall.texture.Width);
		}

		internal int Size = (int)NormalSize;

		private Vector2 dragningsKraft = new Vector2(0,DRAGNINGS_KRAFT);

		public Metronome FlickerMetronome = new Metronome(2, -1);

		private Level level;

		public Ball(Vector2 startPosition, Level level)
		{
			this.level = level;
			Position = startPosition;
			MovementVector = new Vector2(2, 2);
			Speed = 1.1f;
			Color = Color.White;
		}

		public Ball(Vector2 startPosition, Vector2 startMovementVector, Level level, Texture2D texture, int size) : this(startPosition, level)
		{
			Size = size;
			this.texture = texture;
			MovementVector = startMovementVector;

			// A ball created overlapping a platform is flagged so Update ignores platform hits
			// until it has moved clear.
			if (IsInsidePlatform())
			{
				spawnedInsidePlatform = true;
			}
		}

		private bool IsInsidePlatform()
		{
			return (level.Platform.Any(p => Rectangle.Intersects(p.Rectangle)));
		}

		/// <summary>
		/// Picks the floor-bounce speed by exact Size match. Sizes not listed, such as MinimumSize
		/// 4, fall through to BALL4_BOUNCE. A size-32 ball at Speed 1.1 gets 12.5 × 1.1 = 13.75.
		/// This value is also the velocity cap when CapAtBounceFactor is set.
		/// </summary>
		private float bounceFactor()
		{
			if (Size == Ball.ExtremeSize)
			{
				return EXTREME_BOUNCE*Speed;
			}
			if (Size == NormalSize)
			{
				return BALL1_BOUNCE*Speed;
			}
			if (Size == NextLargestSize)
			{
				return BALL2_BOUNCE*Speed;
			}
			if (Size == ThirdLargestSize)
			{
				return BALL3_BOUNCE*Speed;
			}
			return BALL4_BOUNCE*Speed;
		}

		long SLEEP_TIME = 3000;

		public Boolean Exploding { get; set; }

		public Boolean Sleeping { get; set; }

		public Boolean ForceFlicker { get; set; }

		private int rotation;

		internal void StartExplosion()
		{
			Exploding = true;
			effectTimeStamp = new TimeStamp();
			// Adds a random offset in steps of 50 around 1000. For example, a random 1 gives 1000
			// + (1 − 3) × 50 = 900.
			effectTimeStamp.Start(1000 + (Utility.GetRandom(1, 5) - 3)*50);
		}

		internal void StartSleep()
		{
			Sleeping = true;
			effectTimeStamp = new TimeStamp();
			effectTimeStamp.Start(SLEEP_TIME);
		}

		bool spawnedInsidePlatform = false;

		TimeStamp effectTimeStamp;

		public void Update(Action<Vector2, int> CreateExplosion)
		{

			// Cleared every frame, so Render flickers from it only if something sets it again
			// after this Update.
			ForceFlicker = false;

			// Spins 4 degrees per frame. After 360 the next step resets to 0 instead of reaching
			// 364.
			rotation+=4;
			if (rotation > 360)
			{
				rotation = 0;
			}

			if (Sleeping || Exploding)
			{
				// Advances the flicker beat only after two thirds of the effect span, e.g. after
				// 2000 of a 3000 ms sleep. Render makes the same test.
				if (effectTimeStamp != null && effectTimeStamp.Initialized && effectTimeStamp.MSEllapsed(effectTimeStamp.GetTimeStampTime - (effectTimeStamp.GetTimeStampTime/3)))
				{
					FlickerMetronome.Tick();
				}
			}

			if (Exploding)
			{
				if (effectTimeStamp.TimePassed())
				{
					CreateExplosion(Center, Size);
					// StartExplosion must run before DecreaseEffectTimer, because it creates the
					// timer that the second call adjusts.
					var collidedBalls = level.Collide(this, null);
					collidedBalls.Where(p => p.Size > MinimumSize).ForEach(p =>
					{
						p.StartExplosion();
					});
					collidedBalls.Where(p=> p.Size > MinimumSize).ForEach(x => x.DecreaseEffectTimer(200));
					// Every collided ball is queued, including minimum-size ones that were not set
					// exploding.
					level.QueueBalls(collidedBalls);
				}
				// An exploding ball skips all movement and collision.
				return;
			}

			if (Sleeping)
			{
				if (effectTimeStamp.TimePassed())
				{
					Sleeping = false;
				}
				return;
			}

			var oldPosition = Position;
			// Gravity grows with Speed squared.
			var dragningExtraKraft = Utility.Multiply(dragningsKraft, Speed*Speed);

			MovementVector += dragningExtraKraft;

			Position = Position + MovementVector;

			if (spawnedInsidePlatform)
			{
				// Re-checked only while set, so once the ball is clear of every platform this
				// exemption never returns.
				spawnedInsidePlatform = IsInsidePlatform();
			}

			if (!spawnedInsidePlatform)
			{
				if (TestBrickCollision())
				{
					// Undoes this frame's move and redoes it with the direction TestBrickCollision
					// just reflected. It then caps the velocity and skips the floor and wall
					// checks this frame.
					Position = oldPosition;
					Position = Position + MovementVector;
					MovementVector = Utility.Clamp(MovementVector, Parkza.Model.Global.CapAtBounceFactor ? bounceFactor() : Parkza.Model.Global.CapMovementVector);
					return;
				}
			}

			// The new upward speed comes from bounceFactor rather than mirroring the incoming
			// speed, so bounce height depends on size.
			if ((Position.Y + Height) > 720 && MovementVector.Y > 0)
			{
				DoBounceEffects();
				Position = oldPosition;
				MovementVector = new Vector2(MovementVector.X, -bounceFactor());
				Position = Position + MovementVector;
			}

			if(Position.Y < 0 && MovementVector.Y < 0)
			{
				// At the top edge only Y is restored and the vertical speed is zeroed, so gravity
				// pulls the ball back down.
				Position.Y = oldPosition.Y;
				MovementVector = new Vector2(MovementVector.X, 0);
				Position = Position + MovementVector;
			}

			// The right wall reverses X without moving the ball back. The left wall also snaps X
			// to 0.
			if((Position.X + Width) > 1280 && MovementVector.X > 0)
			{
				MovementVector = new Vector2(MovementVector.X * -1, MovementVector.Y);
			}

			if(Position.X < 0 && MovementVector.X < 0)
			{
				Position = new Vector2(0, Position.Y);
				MovementVector = new Vector2(MovementVector.X * -1, MovementVector.Y);
			}

			// Caps the velocity at this size's bounce speed, or at CapMovementVector (15 by
			// default) when CapAtBounceFactor is off.
			MovementVector = Utility.Clamp(MovementVector, Parkza.Model.Global.CapAtBounceFactor ? bounceFactor() : Parkza.Model.Global.CapMovementVector);
		}

		/// <summary>
		/// Plays no sound at MinimumSize or below, and a louder one above size 24. Sizes 32 and up
		/// also shake the level (20 for extreme size, otherwise 5) and spawn 40 dust particles near
		/// the floor.
		/// </summary>
		private void DoBounceEffects()
		{
			if (Size > MinimumSize)
			{
				Game1.SoundSystem.PlaySound("sounds\\ball_bounce", Size > NextLargestSize ? 0.6f: 0.3f);
			}
			if (Size >= LargestSize && level != null)
			{
				level.StartShake(3, 12, Size == ExtremeSize ? 20 : 5);
				Parkza.Model.Global.SpawnDustParticles(40, new Vector2(Center.X, 700+15));
			}
		}

		/// <summary>
		/// Needs a timer from StartExplosion, StartSleep or CopyEffectTimer.
		/// </summary>
		private void DecreaseEffectTimer(int p)
		{
			effectTimeStamp.AddTime(p);
		}

		/// <summary>
		/// Reflects MovementVector off the first overlapping platform, checking platforms in order
		/// of Manhattan distance between centers, and reports whether it did. A hit needs both the
		/// bounding rectangle and the circle of Radius around Center to overlap.
		/// </summary>
		private bool TestBrickCollision()
		{
			if (level == null)
			{
				return false;
			}
			var ballRectangle = new Rectangle((int)Position.X, (int)Position.Y, Width, Height);
			var ballPosition = Center;
			var collided = false;
			var sortedByClosestToBall = level.Platform.OrderBy(zz => Utility.ManhattanDistance(ballPosition.ToPoint(), zz.Center.ToPoint())).ToList();
			for (var i=0;i<sortedByClosestToBall.Count;i++)
			{
				var othr = sortedByClosestToBall[i];
				{
					var othrRec = new Rectangle((int)othr.Position.X, (int)othr.Position.Y, othr.Width, othr.Height);
					if (ballRectangle.Intersects(othrRec) && Utility.Intersects(othrRec, Center, Radius))
					{
						//this is quite ugly, but it basically checks the intersection explict first, if there is a collision where
						//both were different, only algo assuming the ball is a lower resolution rectangle
						ballRectangle = new Rectangle((int)(Position.X+(MovementVector.X*-1)), (int)Position.Y, Width, Height);
						// If undoing only the X step clears the overlap, the hit came from the
						// side, so X reverses.
						if (!ballRectangle.Intersects(othrRec) || !Utility.Intersects(othrRec, Utility.Offset(Center, MovementVector.X*-1, 0), Radius))
						{
							MovementVector = Utility.Multiply(MovementVector, -1, 1);
							return true;
						}
				
						// If undoing only the Y step clears it, the ball hit a top or bottom face.
						ballRectangle = new Rectangle((int)Position.X, (int)(Position.Y + (MovementVector.Y*-1)), Width, Height);
						if (!ballRectangle.Intersects(othrRec) || !Utility.Intersects(othrRec, Utility.Offset(Center, 0, MovementVector.Y*-1), Radius))
						{
							if (Parkza.Model.Global.BrickBounceStyleSameAsFloorStyle)
							{
								MovementVector = new Vector2(MovementVector.X, -bounceFactor());
							}
							else
							{
								MovementVector = Utility.Multiply(MovementVector, 1, -1);
							}
							return true;
						}
				
						// If only undoing both steps clears it, the hit was on a corner, so both
						// axes turn.
						ballRectangle = new Rectangle((int)(Position.X+(MovementVector.X*-1)), (int)(Position.Y + (MovementVector.Y*-1)), Width, Height);
						if (!ballRectangle.Intersects(othrRec) || !Utility.Intersects(othrRec, Utility.Offset(Center, MovementVector.X*-1, MovementVector.Y*-1), Radius))
						{
							if (Parkza.Model.Global.BrickBounceStyleSameAsFloorStyle)
							{
								MovementVector = new Vector2(-MovementVector.X, -bounceFactor());
							}
							else
							{
								MovementVector = Utility.Multiply(MovementVector, -1, -1);
							}
							return true;
						}
				
						System.Console.WriteLine("FOUND COLLISION!!!");
				
						// Still overlapping after every undo, so the code falls back to edge
						// tests. Y flips when the ball's top or bottom lies within the brick's
						// height. X flips when the ball straddles the brick's left or right edge.
						// If neither holds, both flip.
						var left = othr.Position.X;
						var right = othr.Position.X+othr.Width;
						var top = othr.Position.Y;
						var bottom = othr.Position.Y+othr.Height;
				
						var ball_left = ballPosition.X-Radius;
						var ball_right = ballPosition.X+Radius;
						var ball_top = ballPosition.Y-Radius;
						var ball_bottom = ballPosition.Y+Radius;
				
						var shouldFlipX = false;
				
						// if we are "inside" the bounds of the brick
						var shouldFlipY = (ball_top <= bottom && ball_top >= top) || (ball_bottom >= top && ball_bottom <= bottom);
						shouldFlipX = ((ball_right >= left && ball_right <= right) && ball_left <= left) || ((ball_left <= right && ball_left >= left) && ball_right >= right);
				
						if (!(shouldFlipX || shouldFlipY))
						{
							shouldFlipX = true;
							shouldFlipY = true;
						}
						if (shouldFlipY)
						{
							if (Parkza.Model.Global.BrickBounceStyleSameAsFloorStyle)
							{
								// In floor style, a ball whose top is below the brick's top is
								// pushed down at 2. Otherwise it launches up as it would from the
								// floor.
								if (ball_top > top)
								{
									MovementVector = new Vector2(MovementVector.X, 2);
								}
								else
								{
									MovementVector = new Vector2(MovementVector.X, -bounceFactor());
								}
							}
							else
							{
								MovementVector = new Vector2(MovementVector.X, MovementVector.Y * -1);
							}
							collided = true;
						}
						if (shouldFlipX)
						{
							MovementVector = new Vector2(MovementVector.X * -1, MovementVector.Y);
							collided = true;
						}
				
						if (collided)
						{
							break;
						}
					}
				}
			}

			return collided;
		}

		public float Radius { get { return Width / 2f; } }

		/// <summary>
		/// Size 24 gives Scale 0.75. Width, Height and Radius all follow from it.
		/// </summary>
		private float Scale { get { return Size/NormalSize; } }


		
		public override void Render(RenderSystem sb)
		{
			// Because || binds looser than &&, ForceFlicker alone forces flickering. While
			// flickering, the ball is drawn unrotated and skipped on frames where the flicker beat
			// ticked.
			if (ForceFlicker || (Sleeping || Exploding) && (effectTimeStamp != null && effectTimeStamp.Initialized && effectTimeStamp.MSEllapsed(effectTimeStamp.GetTimeStampTime - (effectTimeStamp.GetTimeStampTime / 3))))
			{
				if (!FlickerMetronome.TickedLastTick)
				{
					sb.Draw(texture, Position, Scale, Color);
				}
			}
			else
			{
				
				// The ball is drawn at its center with the texture center as origin, so it spins
				// in place.
				sb.Draw(texture, Position + new Vector2(Width/2f, Height/2f), null, Color.White, MathHelper.ToRadians(rotation), new Vector2(texture.Width/2f, texture.Height/2f), Scale, SpriteEffects.None, 0.5f);
			}
		}

		public override int Height
		{
			get
			{
				return (int)(texture.Height * Scale);
			}
		}

		public override int Width
		{
			get
			{
				return (int)(texture.Width * Scale);
			}
		}

		/// <summary>
		/// Uses x's effect timer, so this ball follows x's countdown instead of starting its own.
		/// </summary>
		internal void CopyEffectTimer(Ball x)
		{
			effectTimeStamp = x.effectTimeStamp;
		}
	}
}
