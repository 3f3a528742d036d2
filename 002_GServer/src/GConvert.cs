using System;
using System.Globalization;

namespace GServer
{
    /// <summary>
    /// Text form of command fields: invariant culture, UIN as its hex text, byte[] as base64, bool
    /// as the caller's words (read back as "true" or "1"), null as the empty string.
    /// </summary>
    public static class GConvert
    {
        public static string ObjectToString(object value, string trueValue, string falseValue)
        {
            if (value == null)
            {
                return "";
            }
            if (value is bool)
            {
                return (bool)value ? trueValue : falseValue;
            }
            if (value is byte[])
            {
                return Convert.ToBase64String((byte[])value);
            }
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Empty text gives the type's default (null for UIN and byte[]), except for string.
        /// </summary>
        public static T StringToObject<T>(string value)
        {
            if (typeof(T) == typeof(string) || string.IsNullOrEmpty(value))
            {
                return typeof(T) == typeof(string) ? (T)(object)value : default(T);
            }
            if (typeof(T) == typeof(UIN))
            {
                return (T)(object)UIN.LoadFromString(value);
            }
            if (typeof(T) == typeof(byte[]))
            {
                return (T)(object)Convert.FromBase64String(value);
            }
            if (typeof(T) == typeof(bool))
            {
                return (T)(object)(value == "1" || value.Equals("true", StringComparison.OrdinalIgnoreCase));
            }
            return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
        }
    }
}
