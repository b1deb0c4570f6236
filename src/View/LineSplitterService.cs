/*
 * Word-wraps a string into lines no wider than pageWidth and groups the lines into pages,
 * measuring through an ITextMeasurer.
 */
using System.Collections.Generic;
using System.Linq;

namespace Parkza.Engine
{
    public class LineSplitterService
    {
        private ITextMeasurer textMeasurer;

        public LineSplitterService(ITextMeasurer textMeasurer)
        {
            this.textMeasurer = textMeasurer;
        }

        public List<List<string>> GetPages(string s, int pageWidth, int pageHeight)
        {
            var pages = new List<List<string>> { new List<string>() };
            var words = s.Split(' ');
            
            // Line height is the measured height of the whole string; with height 16 and
            // pageHeight 200 a page holds 200 / 20 = 10 lines, while a page shorter than one line
            // gives 0 and starts a new page after every line.
            float lineHeight = textMeasurer.MeasureString(s).Y;
            int spacePerPage = (int) (pageHeight / (lineHeight + 4));

            var space = textMeasurer.MeasureString(" ");
            string currentLine = "";
            float currentLineWidth = 0;
            for (int i = 0; i < words.Length; i++)
            {
                var current = textMeasurer.MeasureString(words[i]);
                // A word wraps only when the line already holds text, so a word wider than
                // pageWidth sits alone; line width 80 plus a space of 5 plus a word of 20 exceeds
                // 100 and wraps.
                if (currentLine != string.Empty && currentLineWidth + space.X + current.X > pageWidth)
                {
                    currentLineWidth = 0;
                    pages.Last().Add(currentLine);
                    if (pages.Last().Count >= spacePerPage)
                    {
                        pages.Add(new List<string>());
                    }
                    currentLine = string.Empty;
                }

                currentLineWidth += current.X;
                if (currentLine == string.Empty)
                {
                    currentLine += words[i];
                }
                else
                {
                    currentLineWidth += space.X;

                    currentLine += " " + words[i];

                }
            }
            // Empty input returns a single empty page.
            if (currentLine != string.Empty)
                pages.Last().Add(currentLine);
            return pages;
        }
    }
}
