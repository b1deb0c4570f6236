/*
 * Draws strings made of digits, plus, minus and parentheses as one sprite per character, each
 * scaled into a fixed-size cell through a RenderSystem. The glyphs sit in a static dictionary that
 * the first constructed instance fills from the global content system, and every later instance
 * reuses it. The string overload becomes a char array, whose overload walks the cells left to
 * right and hands each drawable character to the per-character overload.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Parkza.Engine;
using System.Linq;

namespace Parkza.Engine
{
    class NumberRenderer
    {
        RenderSystem renderSystem;
        /// <summary>
        /// Shared by all instances and null until the first constructor call, which loads all
        /// fourteen glyphs.
        /// </summary>
        static Dictionary<char, Texture2D> textures;

        public NumberRenderer(RenderSystem renderSystem = null)
        {
            // The default render system maps the 1280×720 virtual space into the screen rectangle
            // at (120, 62) sized 1040×585.
            if (renderSystem == null)
            {
                renderSystem = RenderSystem.GetRenderSystem(null);
            }
            this.renderSystem = renderSystem;
            if (textures == null)
            {

                textures = new Dictionary<char, Texture2D>();
                for (int i = 0; i < 10; i++)
                {
                    textures.Add(i.ToString().ToCharArray()[0], Model.Global.Content.GetTexture("numbers\\" + i.ToString()));
                }
                textures.Add('+', Model.Global.Content.GetTexture("numbers\\plus"));
                textures.Add('-', Model.Global.Content.GetTexture("numbers\\minus"));
                textures.Add('(', Model.Global.Content.GetTexture("numbers\\pl"));
                textures.Add(')', Model.Global.Content.GetTexture("numbers\\pr"));
            }
        }

        public void Render(SpriteBatch sb, string number, Point position, int letterWidth, int letterHeight)
        {
            Render(sb, number, position, letterWidth, letterHeight, Color.White);
        }
        public void Render(SpriteBatch sb, string number, Point position, int letterWidth, int letterHeight, Color color)
        {
            char[] numberArr = number.ToArray();
            Render(sb, numberArr, position, letterWidth, letterHeight, color);

        }
        public void Render(SpriteBatch sb, char[] numberArr, Point position, int letterWidth, int letterHeight, Color color)
        {
            int startx = position.X;
            foreach (var c in numberArr)
            {
                // Spaces and characters without a glyph are skipped but still move the cursor by a
                // full letterWidth; for "1 2" at x 100 with width 16, the digits land at 100 and
                // 132.
                if (c != SPACE)
                {
                    if (CanHandle(c))
                    {
                        Render(sb, c, position, letterWidth, letterHeight, color, startx);
                    }
                }
                startx += letterWidth;
            }
        }

        /// <summary>
        /// Draws at startX rather than position.X and requires CanHandle(character) to be true,
        /// because the dictionary lookup throws for a missing key; the sprite batch is handed over
        /// first because the render system draws with it.
        /// </summary>
        public void Render(SpriteBatch sb, Char character, Point position, int letterWidth, int letterHeight, Color color, int startX)
        {

            renderSystem.SpriteBatch = sb;
            renderSystem.Draw(textures[character], new Rectangle(startX, position.Y, letterWidth, letterHeight), color);


        }

        static char SPACE = ' ';

        internal bool CanHandle(char x)
        {
            return textures.ContainsKey(x);
        }
    }
}
