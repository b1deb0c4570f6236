/*
 * Loads game assets through a MonoGame ContentManager. Texture lookups first probe for the asset's
 * compiled .xnb file under the content root, so a missing texture comes back as null instead of
 * throwing. Disposing unloads everything the manager has loaded.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Parkza
{
    public class MyContentManager : ContentSystem, IDisposable
    {
        private ContentManager content;

        public MyContentManager(ContentManager content)
        {
            this.content = content;
        }

        /// <summary>
        /// The texture, or null when there is no such asset.
        /// </summary>
        public Texture2D GetTexture(string name)
        {
            return Contains(name) ? content.Load<Texture2D>(name) : null;
        }

        public Texture2D GetPowerupTexture(PowerUpType p)
        {
            // The asset name is the powerups folder plus the enum member's name in lower case.
            return GetTexture("powerups\\" + p.ToString().ToLower());
        }

        public Texture2D GetParticleTexture(string p)
        {
            return GetTexture(p);
        }

        public bool Contains(string asset)
        {
            try
            {
                // Opening and at once closing the stream only probes for the file, and any
                // failure, not just a missing file, counts as absent.
                TitleContainer.OpenStream(System.IO.Path.Combine(content.RootDirectory, asset + ".xnb")).Dispose();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Unlike GetTexture, this runs no existence check, so a missing asset throws from Load.
        /// </summary>
        public T Get<T>(string name)
        {
            return content.Load<T>(name);
        }

        public void Dispose()
        {
            content.Unload();
        }
    }
}
