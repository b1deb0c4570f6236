/*
 * Declares game rule hooks that receive a PlayState: one checks it for state changes, the other
 * removes a given ball.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Parkza.Engine;
namespace Parkza.States
{
    interface IGameRules
    {
        void CheckForStateChanges(PlayState state);
        void RemoveBall(PlayState playState,Ball p);
    }
}
