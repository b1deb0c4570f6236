/*
 * Declares content lookup: plain, powerup and particle textures, a check whether an asset name
 * exists, and a generic lookup by name.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;
namespace Parkza
{
    public interface ContentSystem
    {
        Texture2D GetTexture(string name);
        Texture2D GetPowerupTexture(PowerUpType p);
        Texture2D GetParticleTexture(string p);
        bool Contains(string asset);
        T Get<T>(string name);
    }
}
