/*
 * Draws a string through NumberRenderer at a fixed point until its timer expires, then flags
 * itself for removal. The timer starts on the first Update rather than in the constructor, so the
 * lifetime counts from then. Glyphs are 16 × fontSize pixels square, e.g. 24 at 1.5.
 */
using System.Linq;
using Parkza.Engine;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Parkza.Services;
using Parkza.Model;

namespace Parkza
{
	public class FloatingText : Updatable
	{
		public bool WantsToBeRemoved { get; set; }

		private string _text;
		private Point _position;
		private TimeStamp _timeStamp;
		private long _timeInMs;
		private float _fontSize;
		private NumberRenderer numberRenderer;
		public Color Color;
		private char[] _textAsArray;

		public FloatingText(string text, Point position, long timeInMs, float fontSize)
		{
			numberRenderer = new NumberRenderer(null);
			Color = Color.White;
			_fontSize = fontSize;
			_timeStamp = new TimeStamp();
			_timeInMs = timeInMs;
			_text = text;
			_textAsArray = _text.ToArray();
			_position = position;
		}

		public void Update()
		{
			if (!_timeStamp.Initialized)
			{
				_timeStamp.Start(_timeInMs);
			}
			if (_timeStamp.TimePassed())
			{
				WantsToBeRemoved = true;
			}
		}

		public void Render(RenderSystem sb)
		{
			numberRenderer.Render(sb.SpriteBatch, _textAsArray, _position, (int)(16*_fontSize), (int)(16*_fontSize), Color);
		}
	}
}
