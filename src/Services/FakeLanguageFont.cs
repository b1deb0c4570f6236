/*
 * Gives each character a glyph texture picked at random from the numbered StrangeLang textures,
 * and stores the pick so a character keeps the same glyph for the life of the instance. The
 * constructor loads index 0, 1, 2 and so on, stopping at the first index the content does not
 * contain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;
using Parkza.Model;

namespace Parkza.Services
{
    class FakeLanguageFont
    {
        Dictionary<string, Texture2D> textures = new Dictionary<string, Texture2D>();
        List<Texture2D> allTextures = new List<Texture2D>();
        public FakeLanguageFont()
        {
            var i = 0;
            bool running = true;
            while (running)
            {
                var next = @"StrangeLang\" + i;
                if (Global.Content.Contains(next))
                {
                    allTextures.Add(Global.Content.GetTexture(next));
                    i++;
                }
                else
                {
                    running = false;
                }
            }
        }

        public Texture2D Get(string character)
        {
            // Null or whitespace input returns the first texture; indexing it throws if no
            // textures were loaded.
            if (character == null ||  character.Trim().Length == 0)
                return allTextures[0];
            if (textures.ContainsKey(character))
                return textures[character];
            // After the pick is stored, the recursive call finds it in the map and returns it.
            textures.Add(character, allTextures.GetRandom(1));
            return Get(character);
        }
    }
}
