/*
 * Runs typed script lines and shows their results in a scrolling text box. Typed text is gathered
 * by the shared static TextGetter. HandleInput takes a line only on Enter, echoes it, runs it
 * through the engine set by Init and adds any string answer. DisplayMessage wraps text into the
 * history, Update trims the history to what fits, and Render draws it upward from the input row.
 * Init must come before the first Enter reaches HandleInput, because that is when Exec is called
 * on the engine.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Parkza.Model;
using Scripting;

namespace Parkza.Engine
{
    /// <summary>
    /// The script console: a typed line runs through the ScriptEngine on Enter,
    /// and the engine's answers show in the console's rectangle, newest at the bottom.
    /// </summary>
    public class GameConsole : IResponseDisplayer
    {
        private Rectangle area;
        private ScriptEngine scriptEngine;
        private List<string> lines = new List<string>();
        private LineSplitterService splitter;

        public GameConsole(Rectangle area)
        {
            this.area = area;
            splitter = new LineSplitterService(new SpriteFontTextMeasurer(Global.Font));
        }

        public bool Visible { get; set; }

        public void Init(ScriptEngine scriptEngine)
        {
            this.scriptEngine = scriptEngine;
        }

        public void ToggleShow()
        {
            Visible = !Visible;
            // Clearing on both opening and closing makes the input row start empty each time.
            TextGetter.Clear();
        }

        public void DisplayMessage(string message)
        {
            // Text is drawn at X + 10, so width - 20 leaves a 10-pixel margin on each side;
            // SelectMany flattens the pages into one run of lines, so only the wrapping is kept.
            lines.AddRange(splitter.GetPages(message, area.Width - 20, area.Height).SelectMany(p => p));
        }

        public void HandleInput(KeyboardState ks, MouseState m)
        {
            if (!TextGetter.GetEnter())
                return;
            var line = TextGetter.GetText();
            // Cleared before the blank check, so Enter on a blank line just empties the input.
            TextGetter.Clear();
            if (Utility.IsNullOrWhiteSpace(line))
                return;
            DisplayMessage("> " + line);
            var answer = scriptEngine.Exec(line) as string;
            // Answers that are not strings are never shown, and neither is an answer the line
            // starts with: for the line "a = 1", the answer "a" is skipped but "1" is shown.
            if (answer != null && !line.StartsWith(answer))
                DisplayMessage(answer);
        }

        public void Update()
        {
            // One row is held back for the input line: with a height of 200 and LineSpacing 20,
            // fit is 200 / 20 - 1 = 9, and the oldest lines beyond nine are removed.
            var fit = area.Height / Global.Font.LineSpacing - 1;
            if (lines.Count > fit)
                lines.RemoveRange(0, lines.Count - fit);
        }

        public void Render(SpriteBatch sb)
        {
            if (!Visible)
                return;
            sb.Draw(Global.Black, area, Color.White * 0.8f);
            // The input row takes the bottom line, and history is stacked above it, newest first.
            var y = area.Bottom - Global.Font.LineSpacing;
            sb.DrawString(Global.Font, "> " + TextGetter.GetText() + "_", new Vector2(area.X + 10, y), Color.White);
            for (int i = lines.Count - 1; i >= 0; i--)
            {
                y -= Global.Font.LineSpacing;
                sb.DrawString(Global.Font, lines[i], new Vector2(area.X + 10, y), Color.LightGreen);
            }
        }
    }
}
