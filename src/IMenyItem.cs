/*
 * Declares a menu item with a Selected flag, rendering through a SpriteBatch, and two settable
 * callbacks, one without arguments and one taking the selecting PlayerIndex.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Parkza.Engine;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Parkza;
namespace Parkza
{
    internal interface IMenyItem
    {
        bool Selected { get; set; }
        System.Action OnSelected { get; set; }
        void Render(SpriteBatch sb);
        System.Action<PlayerIndex> OnSelectedBy { get; set; }
    }
}
