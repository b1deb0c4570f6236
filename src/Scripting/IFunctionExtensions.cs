/*
 * Lets callers ask any IFunction whether it handles its own parameters; only FunctionImpl
 * subclasses can report true. The call on implFunc binds to FunctionImpl's own method, not back to
 * this extension.
 */
using Parkza.Engine.Scripting.Functions;

namespace Scripting
{
    public static  class IFunctionExtensions
    {
        public static bool HandleItsOwnParameters(this IFunction func)
        {
            var implFunc = func as FunctionImpl;
            return implFunc != null && implFunc.HandleItsOwnParameters();
        }
    }
}
