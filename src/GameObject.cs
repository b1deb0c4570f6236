/*
 * Base class for placed, drawable objects. Rectangle, Center, Bottom and SetFeetPosition all
 * derive from Position and the virtual Width and Height. IDs come from one static counter starting
 * at 100, which GetNextID shares.
 */
using Parkza.Engine;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace Parkza
{
	public abstract class GameObject
	{
		private static int nextId = 100;
		protected int syncCounter;

		protected bool HasRandomedSync { get; set; }

		public Rectangle Rectangle { get { return new Rectangle((int)Position.X, (int)Position.Y, Width, Height); } }

		public GameObject()
		{
			ID = nextId;
			nextId++;
			syncCounter = Utility.GetRandom(0, SyncTime);
		}

		protected int SyncTime = 16;

		/// <summary>
		/// Returns true once every 17 calls, because the counter must exceed 16 before it resets to
		/// 0. The first call picks a random starting count, so objects created together do not all
		/// tick on the same frame.
		/// </summary>
		protected bool SyncTick()
		{
			if (!HasRandomedSync)
			{
				syncCounter = Utility.GetRandom(0, SyncTime);
				HasRandomedSync = true;
			}
			syncCounter++;
			if (syncCounter > SyncTime)
			{
				syncCounter = 0;
				return true;
			}
			return false;
		}

		public static int GetNextID()
		{
			var old = nextId;
			nextId++;
			return old;
		}

		public int ID { get; set;}

		public virtual void Render(RenderSystem sb)
		{
			sb.Draw(texture, Position, Color.White);
		}

		public Texture2D texture { get; set; }

		public Vector2 Position;

		public virtual float Top { get { return Position.Y; } }
		public virtual float Bottom { get { return Position.Y + Height; } }
		public virtual int Height { get { return texture.Height; } }
		public virtual int Width { get { return texture.Width; } }

		public virtual bool WantsToBeRemoved {
			get;
			set;
		}

		internal void SetFeetPosition(float p)
		{
			Position = new Vector2(Position.X, p - Height);
		}

		public Vector2 Center
		{
			get
			{
				return new Vector2(Position.X + (Width/2f), Position.Y + (Height/2f));
			}
		}

		public virtual void OnRemoved()
		{
			
		}
	}
}
