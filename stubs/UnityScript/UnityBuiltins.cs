// Stand-in for UnityScript.Lang.UnityBuiltins: UnityScript's global parseInt. Also reached
// late-bound (UnityRuntimeServices.Invoke(typeof(UnityBuiltins), "parseInt", ...)), so the
// overloads are public static methods chosen by argument type.
using System;
using System.Globalization;

namespace UnityScript.Lang
{
    public class UnityBuiltins
    {
        /// <summary>The integer a text spells (surrounding white space allowed); else FormatException.</summary>
        public static int parseInt(string value)
        {
            return int.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture);
        }

        /// <summary>A number cut to its whole part.</summary>
        public static int parseInt(float value)
        {
            return (int)value;
        }

        public static int parseInt(double value)
        {
            return (int)value;
        }

        public static int parseInt(int value)
        {
            return value;
        }
    }
}
