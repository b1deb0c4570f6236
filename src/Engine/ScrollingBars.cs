/*
 * Fills a 1280×720 area with horizontal bars, one per colour. Each time the Metronome ticks, the
 * colour shown on each bar moves up by one bar, so the stripes appear to scroll upward.
 */
using Microsoft.Xna.Framework;
using Parkza.Engine;
using Parkza.Model;

namespace Parkza.Engine
{
    class ScrollingBars
    {
        Metronome ticker;
        Color[] colors;
        int start = 0;
        int numberOfBars = 4;
        public ScrollingBars(int takt, params Color[] colors)
        {
            ticker = new Metronome(takt, -1);
            numberOfBars = colors.Length;
            this.colors = colors;
        }

        public void Update()
        {
            if (ticker.Tick())
            {
                start++;
                if (start >= numberOfBars)
                {
                    start = 0;
                }
            }

        }

        public void Render(RenderSystem sb)
        {
            int height = 720 / numberOfBars;
            for (int i = 0; i < numberOfBars; i++)
            {
                sb.Draw(Parkza.Model.Global.White,
                    new Rectangle(0, i * height, 1280, height),
                    GetColor(i));
            }
        }

        private Color GetColor(int i)
        {
            // Wraps the index: with 4 colours and start 3, bar 2 takes colors[1]. One subtraction
            // is enough because start always stays below the bar count.
            int ind = i + start;
            if (ind >= numberOfBars)
            {
                ind -= numberOfBars;
            }
            return colors[ind];
        }
    }
}
