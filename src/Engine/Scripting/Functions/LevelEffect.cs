/*
 * Script command that switches on a named level effect; only "snow" is recognised, and it adds the
 * Snow state to the current level.
 */
using System.Collections.Generic;

namespace Parkza.Engine.Scripting.Functions
{
    public class LevelEffect : FunctionImpl
    {
        public LevelEffect() : base(new string[] { "effect", "leveleffect" }) 
        {

        }

        public override object Run(List<object> Parameters)
        {
            var t = Parameters[0] as string;

            if (t == "snow") Universe.CurrentLevel.EffectStates.Add(EffectState.Snow);

            // The confirmation is returned for any name, including one that started nothing.
            return "started: " + t;
        }
    }
}
