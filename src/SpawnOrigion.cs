/*
 * Lists three spawn sources: reported by the server, spawned by a client, or a local server.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Parkza.Engine;
namespace Parkza
{
    public enum SpawnOrigion {
        ServerSays,
        ClientSpawn,
        LocalServer
    }
}
