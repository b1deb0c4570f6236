/*
 * Ladder whose texture is drawn only down to StopY (720 by default), with Bottom clamped to the
 * same line. It also tells whether a player is placed to climb it.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Parkza.Engine;

namespace Parkza
{
	public class Ladder : GameObject
	{
		public Ladder()
		{
			texture = Parkza.Model.Global.Content.GetTexture("ladder");
			StopY = 720;
		}

		private Boolean InBetween(float p)
		{
			return p > Position.X && p < (Position.X + Width);
		}
 
		/// <summary>
		/// The player's center ±16 must lie strictly inside the ladder's width. Going up, Y + 48
		/// must FuzzyEquals the ladder's Bottom with tolerance 64. Going down, Y + 96 must match
		/// its top with tolerance 15.
		/// </summary>
		internal bool NearPlayer(Player player, bool movingUp)
		{
			if (movingUp)
			{
				var left = player.Center.X-16;
				var right = player.Center.X+16;
				if (InBetween(left) && InBetween(right) && (player.Position.Y + 48).FuzzyEquals(Bottom, 64))
				{
					return true;
				}
				return false;
			}
			else
			{
				var left = player.Center.X-16;
				var right = player.Center.X+16;
				if (InBetween(left) && InBetween(right) && (player.Position.Y + 96).FuzzyEquals(Position.Y, 15))
				{
					return true;
				}
				return false;
			}
		}

		public override void Render(RenderSystem sb)
		{
			sb.Draw(texture, Position, new Rectangle(0, 0, texture.Width, StopY - (int)Position.Y), Color.White);
		}

		public override float Bottom {
			get
			{
				var toReturn =  Position.Y + Height;
				if (toReturn > StopY)
				{
					toReturn = StopY;
				}
				return toReturn;
			}
		}

		public int StopY { get; set; }
	}
}
