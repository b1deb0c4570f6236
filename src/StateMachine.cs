/*
 * Keeps game states on a stack whose top is the active one. PushState layers a state over the
 * current one, ChangeState replaces the top, and PopState uncovers the state beneath. Every pushed
 * state has Init called right after the push. ChangeState also sets StateChanged.
 */
using System.Collections.Generic;
using System.Threading;
using Parkza.States;
using System.Linq;
namespace Parkza
{
    class StateMachine
    {
        private Stack<IState> states;

        public IState CurrentState
        {
            // Peek throws on an empty stack, so check Empty first.
            get { return states.Peek(); }
        }

        public T GetCurrent<T>() where T : class
        {
            return CurrentState as T;
        }

        public bool Empty
        {
            get { return states.Count == 0; }
        }

        public bool StateChanged { get; set; }

        public StateMachine()
        {
            states = new Stack<IState>();
        }

        public void PushState(IState state)
        {
            states.Push(state);
            state.Init();
        }

        internal void ChangeState(IState nextState, int delay)
        {
            if (states.Count > 0)
            {
                states.Pop();
            }
            states.Push(nextState);
            nextState.Init();
            StateChanged = true;
            // Blocks the calling thread for delay seconds after the switch.
            Thread.Sleep(delay*1000);
        }

        /// <summary>
        /// Changes state, if current is Fade or FadeIn,
        /// removes it, and changes last state
        /// </summary>
        /// <param name="nextState"></param>
        internal void ChangeState(IState nextState)
        {
            // A fade state on top is dropped first, and ChangeState(nextState, 0) then pops the
            // state beneath it as well. For example, [Game, Fade] becomes [next], with Game
            // recorded as LastState.
            if (!Empty)
            {
                if (CurrentState is FadeState || CurrentState is FadeInState)
                {
                    PopState();
                }
                if(!Empty)
                    LastState = CurrentState;
            }
            ChangeState(nextState, 0);
        }

        internal void PopState()
        {
            states.Pop();
        }

        public IState LastState { get; set; }
        public IState NextInLine
        {
            get
            {
                IState next;
                if (states.Count > 1)
                {
                    try
                    {
                        // Stack enumeration runs from the top down, so index 1 is the state
                        // directly below the current one.
                        next = states.ToList()[1];
                    }
                    catch
                    {
                        next = null;
                    }
                }
                else
                {
                    return null;
                }
                return next;
            }
        }

    }
}
