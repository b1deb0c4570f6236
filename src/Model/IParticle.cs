/*
 * Declares a particle that updates, draws through a RenderSystem, and carries a settable removal
 * flag.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Parkza.Engine;
namespace Parkza.Model
{
    interface IParticle
    {
        void Update();
        void Render(RenderSystem sb);
        bool WantsToBeRemoved {get; set; }
    }
}
