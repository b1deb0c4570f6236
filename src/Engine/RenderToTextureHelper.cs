/*
 * Renders text into an offscreen target and copies the result into a new texture. Calls must go
 * Start, then any WriteToTexture or SpriteBatch draws, then End. End ends the batch, restores the
 * back buffer and copies the pixels through a CPU array into a fresh Texture2D. The same render
 * target is reused across rounds.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using Parkza.Engine;
using System;

namespace Parkza.Engine
{
    class RenderToTextureHelper
    {
        private GraphicsDevice graphicsDevice;
        private RenderTarget2D renderTarget;
        private readonly SpriteBatch spriteBatch;
        private SpriteFont Font;
        private float size;

        public RenderToTextureHelper(int width, int height, SpriteFont font, float size = 1.0f)
        {
            this.size = size;
            Font = font;
            graphicsDevice = Parkza.Model.Global.GraphicsDevice;
            renderTarget = new RenderTarget2D(graphicsDevice, width, height, false, graphicsDevice.DisplayMode.Format, DepthFormat.None);
            spriteBatch = new SpriteBatch(graphicsDevice);

        }

        public void Start()
        {
            graphicsDevice.SetRenderTarget(renderTarget);
            // Color.Black multiplied by 0 has every channel at zero, so the target starts fully
            // transparent.
            graphicsDevice.Clear(Color.Black * 0f);
            spriteBatch.Begin();
        }

        public Texture2D End()
        {
            spriteBatch.End();
            graphicsDevice.SetRenderTarget(null);

            // Each End allocates a new texture the size of the target, so repeated rounds produce
            // separate textures that belong to the caller.
            var texture = new Texture2D(graphicsDevice, renderTarget.Width, renderTarget.Height);
            var data = new Color[renderTarget.Width * renderTarget.Height];

            renderTarget.GetData(data);
            texture.SetData(data);
            return texture;
        }

        public void WriteToTexture(int x, int y, String text, Color color, float size = 1.0f, SpriteFont font = null)
        {
            WriteToTexture(new Vector2(x, y), text, color, size, font);
        }

        public SpriteBatch SpriteBatch
        {
            get { return spriteBatch; }
        }

        public GraphicsDevice GraphicsDevice
        {
            get { return graphicsDevice; }
            set { graphicsDevice = value; }
        }


        public void WriteToTexture(Vector2 pos, String text, Color color, float size = 1.0f, SpriteFont font = null)
        {
            // A null font falls back to the font given to the constructor.
            if (font == null)
                font = Font;
            Utility.DrawString(spriteBatch, font, text, pos, size, color);
        }
    }
}
