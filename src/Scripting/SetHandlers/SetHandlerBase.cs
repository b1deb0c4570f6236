/*
 * Typed base for set handlers. HandlerType reports T as the key the script engine files the
 * handler under, and Invoke casts the incoming object to T before calling the subclass's invoke
 * with the remaining parameters.
 */
using System;
using System.Collections.Generic;
using Parkza.Model;

namespace Scripting.SetHandlers
{
    public abstract class SetHandlerBase<T> : SetHandler
    {
        #region Overrides

        protected abstract object invoke(T obj, List<string> list);
        #endregion

        public Type HandlerType
        {
            get { return typeof(T); }
        }

        public Parkza.Universe Universe { get; set; }
        public object Invoke(object obj, List<string> list)
        {
            return this.invoke((T)obj, list);
        }

        public ScriptEngine ScriptEngine { get; set; }

        protected SetHandlerBase()
        {
            
        }
    }
}
