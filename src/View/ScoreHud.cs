/*
 * Draws Global.Score, passed through Utility.FillOutWithLeadingZeroes with width 7, at (528, 10)
 * with 32 by 32 characters on every Render call.
 */
using Microsoft.Xna.Framework;
using Parkza.Engine;
using Parkza.Model;
using Microsoft.Xna.Framework.Graphics;
using Utility = Parkza.Utility;
namespace Parkza.View
{
    internal class ScoreHud : HUD
    {
        private NumberRenderer renderer = new NumberRenderer(null);

        public override void Render(SpriteBatch sb, Level level)
        {
            string score = Utility.FillOutWithLeadingZeroes(Global.Score, 7);
            renderer.Render(sb, score, new Point(528, 10), 32, 32);
        }
    }
}
