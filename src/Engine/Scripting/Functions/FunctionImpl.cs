/*
 * Base for script functions: the constructor's arguments become the alias list, Run does the work,
 * and Universe and ScriptEngine are settable properties for subclasses.
 */
using System.Collections.Generic;
using System.Linq;

namespace Parkza.Engine.Scripting.Functions
{
    public abstract class FunctionImpl : global::Scripting.IFunction
    {
        public FunctionImpl(params string[] alias)
        {
            this._alias = alias.ToList();
        }
        private List<string> _alias { get; set; }

        public List<string> Alias
        {
            get { return _alias; }
        }

        public abstract object Run(List<object> Parameters);

        public Universe Universe { get; set; }


        public global::Scripting.ScriptEngine ScriptEngine
        {
            get;
            set;
        }

        /// <summary>
        /// Returns false unless a subclass overrides it.
        /// </summary>
        public virtual bool HandleItsOwnParameters()
        {
            return false;
        }
    }
}
