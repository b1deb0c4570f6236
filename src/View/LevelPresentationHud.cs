/*
 * Shows a level's name as a title that rises, grows and fades during the first 400 ticks of a
 * level. Update counts the ticks and restarts the count whenever a different Level object is
 * passed in. Render derives scale, position and opacity from that count.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Parkza.Engine;
using Parkza.View;
using Utility = Parkza.Utility;
namespace Parkza.View
{
    internal class LevelPresentationHud : HUD
    {
        /// <summary>
        /// Counts up to 400 and then stays there, and Render draws nothing once it is at 400.
        /// </summary>
        private int tick = 0;
        private char[] charArray = new char[0];
        private Level lastKnownLevel;
        private string lastKnownLevelName = string.Empty;
        private Parkza.Engine.StringRenderer stringRenderer;

        public LevelPresentationHud()
        {
            stringRenderer = new Parkza.Engine.StringRenderer(Parkza.Engine.RenderSystem.GetWholeScreen());
            Reset();
        }

        public override void Update(Level level)
        {
            if (lastKnownLevel != level)
            {
                Reset();
            }
            lastKnownLevel = level;
            if (tick < 400)
            {
                tick++;
            }
        }

        public void Reset()
        {
            tick = 0;
        }

        public override void Render(SpriteBatch sb, Level level)
        {
            string levelName = level.LevelName;
            if (lastKnownLevelName != levelName)
            {
                charArray = levelName.ToUpper().ToCharArray();
            }
            if (Utility.IsNullOrWhiteSpace(levelName))
                return;
            if (tick < 400)
            {
                // At tick 0 with a three letter name, scale is 3, width is 3*16*3 = 144 and x is
                // 568, which centres the text on x = 640; the y origin starts at 650 and moves up
                // 2 pixels per tick.
                float scale = 3f + tick / 100f;
                float pixelWidth = levelName.Length * 16 * scale;
                int xOffset = 0;
                int yOffset = 2;
                Color color = Color.LawnGreen;
                float x = 640 - pixelWidth / 2f;

                // Opacity falls from 0.6 at tick 0 to zero at tick 210, and the four draws placed
                // one pixel apart thicken the glyphs sideways.
                stringRenderer.Render(sb, charArray, (new Vector2(x - tick * xOffset, 650 - tick * yOffset)).ToPoint(),scale, color * (.6f - tick / 350f));
                stringRenderer.Render(sb, charArray, (new Vector2(x+1 - tick * xOffset, 650 - tick * yOffset)).ToPoint(), scale, color * (.6f - tick / 350f));
                stringRenderer.Render(sb, charArray, (new Vector2(x+2 - tick * xOffset, 650 - tick * yOffset)).ToPoint(), scale, color * (.6f - tick / 350f));
                stringRenderer.Render(sb, charArray, (new Vector2(x+3 - tick * xOffset, 650 - tick * yOffset)).ToPoint(), scale, color * (.6f - tick / 350f));
            }
        }
    }
}
