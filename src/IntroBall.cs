/*
 * Decorative intro ball. It appears at a random point at size 32 or 64 and flags itself for
 * removal once its update count exceeds counterMax. Each new instance lives two updates longer
 * than the one before, e.g. the fifth gets 60 + 2 × 5 = 70. The explosion sound plays whenever the
 * shared skip count reaches a multiple of four.
 */
using Parkza.Engine;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace Parkza.Model
{
	class IntroBall : IParticle
	{
		public Vector2 Position { get; set; }

		public int Size { get; set; }

		private Texture2D texture;
		private int counter;
		private static int count;
		private static int skip;
		private int counterMax = 100;

		public IntroBall()
		{
			var c = new ContentRepository().GetContentManager();
			texture = c.GetTexture("ball");
			count++;
			counterMax = 60 + (2*count);
			this.Position = Utility.RandomVector(-60, 1280, -60, 720);
			if (Utility.GetRandom(0,2) == 0)
			{
				Size = (int)Ball.NormalSize;
			}
			else
			{
				Size = 64;
			}
		}

		public void Update()
		{
			++counter;
			if (counter > counterMax)
			{
				++skip;
				WantsToBeRemoved = true;
				if (skip%4==0)
				{
					
					Game1.SoundSystem.PlaySound(Parkza.Model.Global.BallExplodeSound, 0.8F);
				}
			}
		}

		public void Render(RenderSystem sb)
		{
			sb.Draw(texture, Position.ToPoint(), Size/Ball.NormalSize);
		}

		public bool WantsToBeRemoved
		{
			get;
			set;
		}
	}

}
