using System;
using System.Globalization;

namespace BraleVex
{
    /// <summary>
    /// Turns console arguments into values; numbers use the invariant culture, as in the config file.
    /// </summary>
    public static class Parser
    {
        /// <summary>
        /// Text that is not a number gives 0.
        /// </summary>
        public static float toFloat(string str)
        {
            float value;
            toFloat(str, out value);
            return value;
        }

        public static bool toFloat(string str, out float value)
        {
            return float.TryParse(str, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        }

        public static bool toInt(string str, out int value)
        {
            return int.TryParse(str, NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
        }

        /// <summary>
        /// Takes true/false in any case, and 1/0.
        /// </summary>
        public static bool toBool(string str, out bool value)
        {
            if (str == "1" || str == "0")
            {
                value = str == "1";
                return true;
            }
            return bool.TryParse(str, out value);
        }
    }
}
