/*
 * Plays frame-based sprite animations: the constructor picks a fixed set of textures by a name
 * string, a Metronome decides on which updates the frame index advances, and the index wraps back
 * to the first frame once it runs past the list. Shield, splash and deathmatch sprites fill
 * _frames directly, while "player" fills the named animations dictionary and needs SetAnimation
 * before Render or GetTexture, since its _frames starts empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Parkza.Engine;

namespace Parkza
{
    class Sprite
    {
        Metronome takt;
        int currentFrame = 0;
        /// <summary>
        /// Frames of the current animation; SetAnimation points this at a list stored in animations
        /// rather than copying it.
        /// </summary>
        List<Texture2D> _frames = new List<Texture2D>();
        public float scale = 1;
        public Sprite(string spr)
        {
            var cm = new ContentRepository().GetContentManager();
            if (spr == "shield")
            {
                takt = new Metronome(4, -1);
                _frames.Add(cm.GetTexture("shield"));
                _frames.Add(cm.GetTexture("shield2"));
            }
            if (spr == "player")
            {
                takt = new Metronome(4, -1);

                animations.Add("shooting", new List<Texture2D> { cm.GetTexture("spriteshoot"), cm.GetTexture("spriteshoot2") });
                animations.Add("moveleft", new List<Texture2D> { cm.GetTexture("spriteleft1"), cm.GetTexture("spriteleft2"), cm.GetTexture("spriteleft3"), cm.GetTexture("spriteleft4") });
                animations.Add("moveright", new List<Texture2D> { cm.GetTexture("spriteright1"), cm.GetTexture("spriteright2"), cm.GetTexture("spriteright3"), cm.GetTexture("spriteright4") });
                animations.Add("idleleft", new List<Texture2D> { cm.GetTexture("spriteidle") });
                animations.Add("idleright", new List<Texture2D> { cm.GetTexture("spriteidleR")});
            }
            if (spr == "splash1")
            {
                takt = new Metronome(8, -1);
                _frames.Add(cm.GetTexture("hovve1"));
                _frames.Add(cm.GetTexture("hovve2"));
            }
            if (spr == "deathmatch_win")
            {
                takt = new Metronome(4, -1);
                _frames.Add(cm.GetTexture("animatedbackgrounds\\flicking1"));
                _frames.Add(cm.GetTexture("animatedbackgrounds\\flicking2"));
                _frames.Add(cm.GetTexture("animatedbackgrounds\\flicking3"));
            }
        }

        public string CurrentAnimation { get; set; }

        /// <summary>
        /// Filled only for "player", with the keys shooting, moveleft, moveright, idleleft and
        /// idleright.
        /// </summary>
        Dictionary<string,List<Texture2D>> animations = new Dictionary<string,List<Texture2D>>();

        /// <summary>
        /// Switches lists without resetting currentFrame; a shorter list is handled by the wrap,
        /// e.g. index 3 in moveleft becomes 0 after switching to two-frame shooting. An unknown key
        /// throws KeyNotFoundException.
        /// </summary>
        public void SetAnimation(string s)
        {
            CurrentAnimation = s;
            _frames = animations[s];
        }

        public void Update()
        {
            // Advances only on metronome ticks, then wraps: in a two-frame sequence the index goes
            // 0, 1, then 2 is reset to 0.
            if (takt.Tick())
            {
                currentFrame++;
                CapCurrentFrame();
            }
        }

        public void Render(RenderSystem sb, Point p)
        {
            // Wrapped again here because SetAnimation may have swapped in a shorter list since the
            // last Update.
            CapCurrentFrame();
            sb.Draw(_frames[currentFrame], new Vector2(p.X,p.Y), scale,Color.White);
        }

        internal Texture2D GetTexture()
        {
            CapCurrentFrame();
            return _frames[currentFrame];
        }

        private void CapCurrentFrame()
        {
            // Resets to the first frame instead of holding the last, which makes every sequence
            // loop.
            if(currentFrame >= _frames.Count)
            {
                currentFrame = 0;
                return;
            }
        }
    }
}
