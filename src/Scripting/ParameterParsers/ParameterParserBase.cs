/*
 * Generic base for parameter parsers: ParseType reports T, and the public Parse boxes the result
 * of the subclass's typed parse. Subclasses supply only parse.
 */
using System;
using Microsoft.Xna.Framework.Graphics;

namespace Scripting.ParameterParsers
{
    public abstract class ParameterParserBase<T> : ParameterParser
    {
        #region ParameterParser implementation

        public System.Type ParseType
        {
            get { return typeof(T); }
        }

        public Parkza.Universe Universe
        {
            get;
            set;
        }

        public ScriptEngine ScriptEngine
        {
            get;
            set;
        }


        public object Parse(string text)
        {
            return parse(text);
        }

        #endregion

        /// <summary>
        /// Receives the raw parameter text; no null check happens before it.
        /// </summary>
        protected abstract T parse(string text);
    }
}
