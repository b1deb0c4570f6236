/*
 * Shared enumerations for ball colour, weapon, visual world state, side, shot type and effect
 * state, plus two event delegates, one taking CharacterEventArgs for entered characters and one
 * taking KeyEventArgs.
 */
using System;
using Microsoft.Xna.Framework.Input;
using Parkza;
namespace Parkza
{
    public enum BallColor
    {
        Red,
        Green
    }

    public enum WeaponType
    {
        Regular,
        Sticky,
        Double,

        Cannon,
        Lazer,
        Claymore,
        ForceField
    }

    internal enum WorldState
    {
        Normal,
        BlackAndWhite,
        Shaking,
        Insane,
        Epileptic,
        UpAndDown,
        Flipped,
        Plasma,
        Zooming,
        SmallSize,
        Emboss,
        Pixelated
    }
    internal enum LeftOrRight
    {
        Left, Right
    }
    public enum ShotType
    {
        Regular,
        Sticky,
        Cannon,
        Lazer,
        ClayMore
    }
    /// <summary>
    /// Backed by short instead of the default int, like PowerUpType and PositionEnum.
    /// </summary>
    public enum EffectState : short
    {
        None,
        Snow
    }

    public delegate void CharEnteredHandler(object sender, CharacterEventArgs e);
    public delegate void KeyEventHandler(object sender, KeyEventArgs e);
}
