/*
 * Fluent helpers that wrap a state in a transition (a fade, a flash or a timed picture), each
 * leading to the wrapped state. WantsUpdateDuringTransition decides which states keep updating
 * under a fade and is false only for PlayState.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Parkza.Model;
using Parkza.States;

namespace Parkza.States
{
  internal static class IStateExtensions
  {
    public static bool WantsUpdateDuringTransition(this IState state)
    {
      if (state is PlayState)
      {
        return false;
      }

      return true;
    }

    internal static IState WithFadeOutPreviousState(this IState state, int fadeTime = 50)
    {
      return new FadeState(fadeTime, state, Global.StateMachine, false);
    }

    internal static IState WithFlash(this IState state, int flashTime = 5, string sound = null, string texture = "ball", int flashInterval = 2)
    {
      return new FlashState(state, flashTime, texture) { Sound = sound, flashInterval = flashInterval };
    }

    internal static IState WithShow(this IState state, int lifeTime, Texture2D texture, string sound = null)
    {
      return new ShowState(state, texture, lifeTime){ Sound = sound }.WithFadeOutPreviousState();
    }

    /// <summary>
    /// Sets the screen's next state only when fade is true, and returns next rather than the
    /// screen, so further calls chain on the following state.
    /// </summary>
    internal static IState Then(this FlickscreenState state, IState next, bool fade = false)
    {
      if (fade) state.nextState = next;
      return next;
    }

    internal static IState Then(this FlickscreenState state, Action next, bool fade = false)
    {
      state.action = next;
      return state;
    }
  }
}
