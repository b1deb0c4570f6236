/*
 * Lists ten powerup kinds backed by short, numbered zero to nine in declaration order.
 */
using System;
using Microsoft.Xna.Framework;
using Parkza.Engine;
using Utility = Parkza.Utility;
namespace Parkza
{
    public enum PowerUpType : short
    {
        Sticky,
        Time,
        Double,
        Cannon,
        Shield,

        Explosion,

        Sleep,

        Lazer,

        Claymore,

        She

    }
}
