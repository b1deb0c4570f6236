/*
 * Script command that sets the current level's background. With one parameter it sets a single
 * texture by name; with more it builds an animation from a number and a list of frame textures.
 */
using System.Collections.Generic;
using System.Linq;
using Parkza.Model;
using Scripting;
using Parkza.Engine.Scripting.Functions;

namespace Parkza.Engine.Scripting.Functions
{
    public class SetBackground : IFunction
    {
        #region IFunction Members

        public List<string> Alias
        {
            get
            {
                List<string> list = new List<string>();
                list.Add("background");
                list.Add("setbackground");
                return list;
            }
        }
        
        public object Run(List<object> p)
        {
            if (p.Count > 1)
            {

                // p[0] must parse as an integer, or int.Parse throws. Each further name is looked
                // up under animatedbackgrounds\ first and, when that returns null, as a plain
                // texture name: "4 sky1 sky2" gives 4 and two textures.
                Universe.CurrentLevel.BackgroundAnim =
                    new BackgroundAnim(int.Parse(p[0] as string),
                                       p.Skip(1).Select(z => Global.Content.GetTexture(@"animatedbackgrounds\" + (z as string))
                                                              ?? Global.Content.GetTexture(z as string)).ToArray());

            }
            else
            {
                string background = p[0] as string;
                Universe.CurrentLevel.Background = Parkza.Model.Global.Content.GetTexture(background);

                ScriptEngine.Output(string.Format("Background changed to: {0}", background));
            }
            return null;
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
