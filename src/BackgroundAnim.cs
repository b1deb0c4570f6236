/*
 * Cycles a background through a fixed list of textures. Update moves one frame forward each time
 * the ticker's Tick returns true and wraps to the first frame after the last. Get returns the
 * current frame.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Parkza.Engine;
using Microsoft.Xna.Framework;
using System.Linq;
using System.Collections.Generic;

namespace Parkza
{
	public class BackgroundAnim
	{
		private Metronome ticker;
		private int frameCount;

		List<Texture2D> frames = new List<Texture2D>();

		public BackgroundAnim(int takt, params Texture2D[] textures)
		{
			ticker = new Metronome(takt, -1);
			frames = textures.ToList();
		}
		public void Update()
		{
			if (ticker.Tick())
			{
				frameCount++;
				if (frameCount >= frames.Count)
				{
					frameCount = 0;
 				}
			}
		}

		public Texture2D Get()
		{
			return frames[frameCount];
		}
	}
}
