/*
 * Script command that can move the level's start positions and then resets every player and places
 * each at a start position. Numeric parameter i sets the x of start position i, with y fixed at
 * 624. Reset receives the current state only when it is a PlayState; otherwise it receives null.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Parkza.Model;
using Scripting;

namespace Parkza.Engine.Scripting.Functions
{
    public class PlacePlayersAtStartPost : IFunction
    {
        #region IFunction Members

        public List<string> Alias
        {
            get
            {
                var list = new List<string>();
                list.Add("placeplayers");
                list.Add("spawnplayers");
                list.Add("initpos");
                return list;
            }
        }

        public object Run(List<object> p)
        {
            // A call without numbers keeps the existing start positions.
            if (!IsEmpty(p))
            {
                // The level needs at least as many start positions as there are parameters; an
                // unparsable value gives x = 0.
                for (int i = 0; i < p.Count; i++)
                {
                    int param;
                    p.TryGetNumber(i, out param);
                    Global.Universe.CurrentLevel.StartPositions[i].Position = new Point(param, 624);
                }
            }
            
            foreach (Player plr in Global.Players)
            {
                Global.Players.ForEach(z => { z.Reset(Global.StateMachine.CurrentState as PlayState); });
                Global.Players.ForEach(z => { z.OnIce = Global.Universe.CurrentLevel.OnIce; });
                Global.Universe.CurrentLevel.SetPlayerStartPositon(plr);
                
            }
            return null;
        }

        /// <summary>
        /// A single empty string counts as no arguments.
        /// </summary>
        private static bool IsEmpty(List<object> p)
        {
            return p.Count == 1 && p[0] as string == string.Empty;
        }

        #endregion        

        public Parkza.Universe Universe
        {
            get; set;
        }

        public ScriptEngine ScriptEngine
        {
            get; set;
        }
    }
}
