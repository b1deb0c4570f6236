/*
 * Feeds balls into the current level. The first Update spawns one at once. After that, each Update
 * adds frequency to a counter and spawns when it passes 1, so frequency 0.25 spawns every fifth
 * update (1.0 is not above 1). The spawner asks for removal after max_balls spawns, or when
 * ReduceLife drops life below 1.
 */
using Parkza.Engine;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace Parkza
{
	public class BallSpawner : GameObject, Updatable
	{
		public Vector2 Direction { get; set; }

		private int size;
		private float speed;
		private float frequency;
		private int life;
		private float counter;

		public int max_balls = 50;
		private int spawned;
		private bool started;

		public BallSpawner(Vector2 position, int life, float vX, float vY, int size, float speed, float frequency)
		{
			Position = position;
			this.Direction = new Vector2(vX, vY);
			this.life = life;
			this.size = size;
			this.speed = speed;
			this.frequency = frequency;
		}

		public virtual void Update()
		{
			if (!started)
			{
				SpawnBall();
			}
			started = true;
			if (spawned >= max_balls)
			{
				WantsToBeRemoved = true;
				return;
			}
			counter += frequency;
			if (counter > 1)
			{
				counter = 0;
				SpawnBall();
			}
		}

		private void SpawnBall()
		{
			spawned++;
			var level = Parkza.Model.Global.Universe.CurrentLevel;
			var sideLeftOrRightState = Direction.X < 0;
			var upOrDownState = Direction.Y < 0;

			var position = new Vector2();

			// The ball is built before its position is known because the offset needs its texture
			// width. Size and texture are set by the initializer after the constructor runs.
			var ball = new Ball(position, level)
				{
					MovementVector = Direction,
					Speed= speed,
					Size = size,
					texture = Parkza.Model.Global.Content.GetTexture("ball")
				};

			// Places the ball just outside the spawner on the side it travels toward. The ball's
			// width is used on both axes.
			position.X = sideLeftOrRightState ? Position.X - Ball.GetWidthFromSize(size, ball) : Position.X + Width ;
			position.Y = upOrDownState ? Position.Y - Ball.GetWidthFromSize(size, ball) : Position.Y + Height;
			ball.Position = position;

			level.AddBall(ball);
		}

		internal void ReduceLife()
		{
			life--;
			if (life<1)
			{
				WantsToBeRemoved = true;
			}
		}
	}
}
