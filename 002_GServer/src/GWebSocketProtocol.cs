using System;
using System.Globalization;
using System.Text;

namespace GCL
{
    /// <summary>
    /// Text form of a command for web sockets: FIRST id VALUE toId VALUE v1 [VALUE v2 ...] END.
    /// Inside a value the four control characters are escaped as ESC followed by the character
    /// + 0x40, so any text round-trips.
    /// </summary>
    public static class GWebSocketProtocol
    {
        public const string COM_CHAR_FIRST = "\u0002";
        public const string COM_CHAR_VALUE = "\u001F";
        public const string COM_CHAR_END = "\u0003";
        private const char ESCAPE = '\u001B';

        public static string BuildValue(string value)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in value ?? "")
            {
                if (c == ESCAPE || c == COM_CHAR_FIRST[0] || c == COM_CHAR_VALUE[0] || c == COM_CHAR_END[0])
                {
                    sb.Append(ESCAPE).Append((char)(c + 0x40));
                }
                else
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// The bytes as base64 text, which Decode turns back into bytes.
        /// </summary>
        public static string BuildValue(byte[] value)
        {
            return BuildValue(value == null ? null : Convert.ToBase64String(value));
        }

        /// <summary>
        /// Null gives the empty value, which (UIN) casts back to null.
        /// </summary>
        public static string BuildValue(UIN value)
        {
            return value == null ? "" : value.ToString();
        }

        public static string BuildValue(int value)
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Binary commands start with their id's first byte, never the FIRST character.
        /// </summary>
        public static bool IsWebSocketProtocolData(byte[] data)
        {
            return data != null && data.Length > 0 && data[0] == COM_CHAR_FIRST[0];
        }

        /// <summary>
        /// Takes the next value off the front of data (skipping a leading FIRST) up to the next
        /// VALUE or END, and leaves the rest in data.
        /// </summary>
        public static string GetNextValue(ref string data)
        {
            StringBuilder sb = new StringBuilder();
            int i = data.StartsWith(COM_CHAR_FIRST, StringComparison.Ordinal) ? 1 : 0;
            for (; i < data.Length; i++)
            {
                char c = data[i];
                if (c == ESCAPE && i + 1 < data.Length)
                {
                    sb.Append((char)(data[++i] - 0x40));
                }
                else if (c == COM_CHAR_VALUE[0] || c == COM_CHAR_END[0])
                {
                    i++;
                    break;
                }
                else
                {
                    sb.Append(c);
                }
            }
            data = data.Substring(Math.Min(i, data.Length));
            return sb.ToString();
        }
    }
}
