/*
 * Helpers that read one positional script parameter as an int, a float, a bool or a raw typed
 * value. Each writes its default first and returns false on any exception: an index out of range,
 * an element that is not a string, or text that does not parse.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Scripting
{
    public static class FunctionExtensions
    {
        public static bool TryGetNumber(this List<object> l, int index, out int value, int def = 0)
        {
            value = def;
            try
            {
                value = int.Parse(l[index] as string);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public static bool TryGetNumber(this List<object> l, int index, out float value, float def = 0)
        {
            value = def;
            try
            {
                var par = l[index] as string;                
                // The invariant culture makes "1.5" parse the same under every machine locale.
                value = float.Parse(par, CultureInfo.InvariantCulture);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public static bool TryGetBool(this List<object> l, int index, out bool value)
        {
            value = false;
            try
            {
                // Accepts "true" or "false" in any letter case; there is no caller default, so
                // failure gives false.
                value = bool.Parse(l[index] as string);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public static bool TryGet<T>(this List<object> l, int index, out T value)
        {
            value = default(T);
            try
            {
                // A direct cast, not parsing: a string "5" requested as int fails and yields the
                // default.
                value = (T)l[index];
                return true;
            }
            catch (Exception)
            {
                return false;
            }
           
        }
    }
}
