/*
 * Screen kinds with explicit values: GAME_OVER is 10, GAME_FINISHED 20, MULTIPLAYER_WON 30 and
 * MULTIPLAYER_ALL_DIED 40, so all seven differ.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Parkza.Engine;
namespace Parkza
{
    public enum SplashStateEnum
    {
        LEVEL_FINISHED = 1,
        DEATH = 2,
        CUTSCENE = 4,
        GAME_OVER = 8 + 2,
        GAME_FINISHED = 16 + 4,
        MULTIPLAYER_WON = 20 +10,
        MULTIPLAYER_ALL_DIED = 20+20
    }
}
