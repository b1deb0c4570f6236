/*
 * Draws text as one sprite per character with a wavy vertical bob that shifts each time Update
 * runs. Letters, colon, exclamation mark and comma come from a static glyph dictionary that the
 * first constructed instance fills. Characters missing from it that NumberRenderer can draw go to
 * an embedded NumberRenderer, and anything else gets a fallback glyph. The string overloads
 * upper-case the text, the size overloads turn a size factor into cells of 16 × size pixels, and
 * every path ends in the char-array overload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Parkza.Engine;

namespace Parkza.Engine
{
    class StringRenderer
    {
        const char Space = ' ';
        RenderSystem renderSystem;
        NumberRenderer numberRenderer;
        Metronome tickSpeed = new Metronome(4);

        /// <summary>
        /// Shared by all instances and loaded once; lowercase 'q' holds the fallback glyph, a key
        /// that the upper-casing string overloads can never produce.
        /// </summary>
        static Dictionary<char, Texture2D> textures;
        int ticker = 0;
        public StringRenderer(RenderSystem renderSystem = null)
        {
            if (renderSystem == null)
            {
                renderSystem = RenderSystem.GetRenderSystem(null);
            }


            this.renderSystem = renderSystem;
            numberRenderer = new NumberRenderer(this.renderSystem);
            if (textures == null)
            {
                textures = new Dictionary<char, Texture2D>();

                textures.Add('A', Model.Global.Content.GetTexture("myfont\\A"));
                textures.Add('B', Model.Global.Content.GetTexture("myfont\\B"));
                textures.Add('C', Model.Global.Content.GetTexture("myfont\\C"));
                textures.Add('D', Model.Global.Content.GetTexture("myfont\\D"));
                textures.Add('E', Model.Global.Content.GetTexture("myfont\\E"));
                textures.Add('F', Model.Global.Content.GetTexture("myfont\\F"));
                textures.Add('G', Model.Global.Content.GetTexture("myfont\\G"));
                textures.Add('H', Model.Global.Content.GetTexture("myfont\\H"));
                textures.Add('I', Model.Global.Content.GetTexture("myfont\\I"));
                textures.Add('J', Model.Global.Content.GetTexture("myfont\\J"));
                textures.Add('K', Model.Global.Content.GetTexture("myfont\\K"));
                textures.Add('L', Model.Global.Content.GetTexture("myfont\\L"));
                textures.Add('M', Model.Global.Content.GetTexture("myfont\\M"));
                textures.Add('N', Model.Global.Content.GetTexture("myfont\\N"));
                textures.Add('O', Model.Global.Content.GetTexture("myfont\\O"));
                textures.Add('P', Model.Global.Content.GetTexture("myfont\\P"));
                textures.Add('Q', Model.Global.Content.GetTexture("myfont\\Q"));
                textures.Add('R', Model.Global.Content.GetTexture("myfont\\R"));
                textures.Add('S', Model.Global.Content.GetTexture("myfont\\S"));
                textures.Add('T', Model.Global.Content.GetTexture("myfont\\T"));
                textures.Add('U', Model.Global.Content.GetTexture("myfont\\U"));
                textures.Add('V', Model.Global.Content.GetTexture("myfont\\V"));
                textures.Add('X', Model.Global.Content.GetTexture("myfont\\X"));
                textures.Add('Y', Model.Global.Content.GetTexture("myfont\\Y"));
                textures.Add('Z', Model.Global.Content.GetTexture("myfont\\Z"));
                textures.Add('W', Model.Global.Content.GetTexture("myfont\\W"));
                textures.Add(':', Model.Global.Content.GetTexture("myfont\\colon"));
                textures.Add('!', Model.Global.Content.GetTexture("myfont\\excl"));
                textures.Add(',', Model.Global.Content.GetTexture("myfont\\comma"));
                textures.Add('q', Model.Global.Content.GetTexture("myfont\\what"));

            }

        }
        public void Update()
        {
            
              //Animate
              ticker++;
              // Resets the counter to 0 once it passes 1,000,000, so it cannot overflow.
              if (ticker > 1000000)
              {
                  ticker = 0;
              }
              
                  tickSpeed.Tick();
        }
        public void Render(SpriteBatch sb, string text, Point position, int letterWidth, int letterHeight)
        {
            Render(sb, text, position, letterWidth, letterHeight, Color.White);





        }
        public void Render(SpriteBatch sb, string text, Point position,float size, Color color)
        {
            // Size 1.5 gives 24-pixel square cells; the cast truncates.
            Render(sb, text, position, (int)(16 * size), (int)(16 * size) , color);

        }
        public void Render(SpriteBatch sb, string text, Point position, int letterWidth, int letterHeight, Color color)
        {
            text = text.ToUpper();
            char[] arrayOfToUpperChars = text.ToCharArray();
            Render(sb, arrayOfToUpperChars, position, letterWidth, letterHeight, color);
        }
        public void Render(SpriteBatch sb, char[] arrayOfToUpperChars, Point position,float size, Color color){
            Render(sb, arrayOfToUpperChars, position, (int)(16 * size), (int)(16 * size), color);
        }
        public void Render(SpriteBatch sb, char[] arrayOfToUpperChars, Point position, int letterWidth, int letterHeight, Color color)
        {
            // The sprite batch is passed on before drawing because the render system draws with
            // it.
            renderSystem.SpriteBatch = sb;
            int startx = position.X;
            int count = arrayOfToUpperChars.Length;
            int defCount = 0;
            foreach (var c in arrayOfToUpperChars)
            {
                    if (c != Space)
                    {
                        int zigzagzone = 64;
                        int halfzigzagzone = zigzagzone / 2;
                        int wordoffset = 0;
                        // A character's phase is the text length plus the animation counter plus
                        // four times its index, spaces included, modulo 64; values of 32 and up
                        // fold to 65 - value, so the phase rises and falls, and dividing by 4 and
                        // rounding gives a 0–8 pixel drop. For length 5, ticker 0 and index 7, the
                        // phase 33 folds to 32 and gives a drop of 8.
                        int zigzagAmount = (count + ticker + (defCount * 4)) % zigzagzone;
                        if (zigzagAmount >= halfzigzagzone)
                        {
                            zigzagAmount = zigzagzone - zigzagAmount + 1;
                        }
                        zigzagAmount = (int)System.Math.Round(zigzagAmount / 4f);

                        // Order matters: the letter dictionary is tried first, then the number
                        // glyphs, and the fallback glyph last.
                        if (textures.ContainsKey(c))
                        {
                            renderSystem.Draw(textures[c], new Rectangle(startx + wordoffset, position.Y + (zigzagAmount), letterWidth, letterHeight), color);
                        }
                        else if (numberRenderer.CanHandle(c))
                        {
                            numberRenderer.Render(sb, c, new Point(startx + wordoffset, position.Y + (zigzagAmount)), letterWidth, letterHeight, color, startx + wordoffset);

                        }
                        else
                        {
                            renderSystem.Draw(textures['q'], new Rectangle(startx+ wordoffset, position.Y + (zigzagAmount), letterWidth, letterHeight), color);
                        }
                        startx += letterWidth;
                    }
                    else
                    {
                        // A space moves the cursor by letterWidth / 1.5 truncated, so 10 for width
                        // 16, and draws nothing.
                        startx += (int)(letterWidth / 1.5);
                    }
                    defCount++;
            }
        }

        internal int MeasureStringWidth(string str, int letterWidth)
        {
            // Counts a full letterWidth per character minus letterWidth / 3 (truncated) per space;
            // "AB C" at width 16 gives 4 × 16 - 5 = 59.
            return ((str.Length) * letterWidth) - (int)(letterWidth/3f) * str.Count(z => z.ToString() == " ");
        }
    }
}
