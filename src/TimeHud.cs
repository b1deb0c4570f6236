/*
 * Draws a level countdown in the top right corner: the sleep texture as a 32 by 32 icon at (1150,
 * 10), then the remaining seconds as 32 pixel digits at (1200, 10).
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Parkza.Engine;
using Parkza.Model;
using Utility = Parkza.Utility;
namespace Parkza
{
    internal class TimeHud : Parkza.View.HUD
    {
        private Texture2D timeTexture;
        private Parkza.Engine.RenderSystem renderSystem;
        private Rectangle iconPosition = new Rectangle(1150, 10, 32, 32);

        private Parkza.Engine.NumberRenderer renderer = new Parkza.Engine.NumberRenderer(null);

        public TimeHud()
        {
            timeTexture = Global.Content.GetTexture("sleep");
            renderSystem = RenderSystem.GetRenderSystem(null);
        }


        public override void Render(SpriteBatch sb, Level level)
        {
            // Elapsed time is divided by 1000 and truncated, so 12500 becomes 12 and the value
            // shown is Level.MaxTime minus 12; once MaxTime has passed it clamps to 0.
            int secondsLeft = (Level.MaxTime - (int)(level.LevelTime.TimeSinceStart / 1000f));
            if (secondsLeft < 0)
                secondsLeft = 0;

            string time = Utility.FillOutWithLeadingZeroes(secondsLeft, 2);
            renderSystem.SpriteBatch = sb;
            renderSystem.Draw(timeTexture, iconPosition, Color.White);
            renderer.Render(sb, time, new Point(1200, 10), 32, 32);
        }
    }
}
