using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;
using Localization;

namespace Activation
{
    /// <summary>
    /// Reads and writes the key/value text of the settings file.
    /// </summary>
    internal static class SettingsParser
    {
        /// <summary>
        /// Splits a key from its value. Only the first one counts: nested values such as window
        /// geometries and task settings hold more of them.
        /// </summary>
        private const char KeyValueSeparator = '=';

        private const char PairSeparator = ',';

        private const char EscapeCharacter = '%';

        /// <summary>
        /// Times are written in UTC, behind the UTC marker, to the tick.
        /// </summary>
        private const string UtcDateTimePattern = "yyyy-MM-dd'T'HH:mm:ss.fffffff";

        /// <summary>
        /// Returns false when the text holds no key/value separator.
        /// </summary>
        internal static bool TryParseKeyValue(string part, out string key, out string value)
        {
            int index = part == null ? -1 : part.IndexOf(KeyValueSeparator);
            if (index < 0)
            {
                key = string.Empty;
                value = string.Empty;
                return false;
            }
            key = part.Substring(0, index);
            value = part.Substring(index + 1);
            return true;
        }

        internal static string ToKeyText(string key, string text)
        {
            return key + KeyValueSeparator + text;
        }

        internal static string ToKeyFlag(string key, bool flag)
        {
            return ToKeyText(key, flag.ToString());
        }

        /// <summary>
        /// Enums are written by name, sizes as width,height and points as x,y.
        /// </summary>
        internal static string ToKeyValue<T>(string key, T value)
        {
            object boxed = value;
            string text;
            if (boxed is Size size)
            {
                text = FormatPair(size.Width, size.Height);
            }
            else if (boxed is Point point)
            {
                text = FormatPair(point.X, point.Y);
            }
            else if (boxed is IFormattable formattable)
            {
                text = formattable.ToString(null, CultureInfo.InvariantCulture);
            }
            else
            {
                text = Convert.ToString(boxed, CultureInfo.InvariantCulture);
            }
            return ToKeyText(key, text);
        }

        internal static T ParseEnum<T>(string value) where T : struct
        {
            return (T)Enum.Parse(typeof(T), value);
        }

        internal static Size ParseSize(string key, string value)
        {
            int[] pair = ParsePair(key, value);
            return new Size(pair[0], pair[1]);
        }

        internal static Point ParsePoint(string key, string value)
        {
            int[] pair = ParsePair(key, value);
            return new Point(pair[0], pair[1]);
        }

        private static string FormatPair(int first, int second)
        {
            return first.ToString(CultureInfo.InvariantCulture) + PairSeparator + second.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Throws with the key as the parameter name when the value is not two whole numbers.
        /// </summary>
        private static int[] ParsePair(string key, string value)
        {
            string[] parts = value.Split(PairSeparator);
            int first = 0;
            int second = 0;
            if (parts.Length != 2 ||
                !int.TryParse(parts[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out first) ||
                !int.TryParse(parts[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out second))
            {
                throw new ArgumentException(value, key);
            }
            return new int[] { first, second };
        }

        internal static string FormatTimeSpan(TimeSpan value)
        {
            return value.ToString("c", CultureInfo.InvariantCulture);
        }

        internal static TimeSpan ParseTimeSpan(string value)
        {
            return TimeSpan.Parse(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The smallest and largest times are written as they are, because converting them would
        /// move them out of range.
        /// </summary>
        internal static string FormatDateTime(DateTime value)
        {
            DateTime utc = (value == DateTime.MinValue || value == DateTime.MaxValue) ? value : value.ToUniversalTime();
            return StringTable.UtcSuffix() + utc.ToString(UtcDateTimePattern, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Accepts the text with or without the leading UTC marker and returns local time. Throws
        /// FormatException on any other text.
        /// </summary>
        internal static DateTime ParseDateTime(string value)
        {
            DateTime utc = DateTime.ParseExact(
                TrimSuffix(value.Trim(), StringTable.UtcSuffix(), true),
                UtcDateTimePattern,
                CultureInfo.InvariantCulture,
                DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal);
            return (utc == DateTime.MinValue || utc == DateTime.MaxValue) ? utc : utc.ToLocalTime();
        }

        /// <summary>
        /// Removes the marker from the front of the text, if it is there, and trims what is left
        /// when asked to.
        /// </summary>
        internal static string TrimSuffix(string text, string marker, bool trim)
        {
            if (!string.IsNullOrEmpty(marker) && text.StartsWith(marker, StringComparison.Ordinal))
            {
                text = text.Substring(marker.Length);
            }
            return trim ? text.Trim() : text;
        }

        /// <summary>
        /// Encodes the characters that split settings (the task separator, the entry separator and
        /// line breaks) and the escape character itself as the escape character and two hex digits.
        /// </summary>
        internal static string Escape(string text)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in text ?? string.Empty)
            {
                if (c == EscapeCharacter || c == '|' || c == SettingsEntry.Separator || c == '\r' || c == '\n')
                {
                    sb.Append(EscapeCharacter).Append(((int)c).ToString("X2", CultureInfo.InvariantCulture));
                }
                else
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }

        internal static string Unescape(string text)
        {
            StringBuilder sb = new StringBuilder();
            for (int index = 0; index < text.Length; index++)
            {
                int code;
                if (text[index] == EscapeCharacter && index + 2 < text.Length &&
                    int.TryParse(text.Substring(index + 1, 2), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out code))
                {
                    sb.Append((char)code);
                    index += 2;
                }
                else
                {
                    sb.Append(text[index]);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Empty text gives an empty list; removeEmpty also drops empty items.
        /// </summary>
        internal static List<string> SplitItems(string text, char separator, bool removeEmpty)
        {
            if (string.IsNullOrEmpty(text))
            {
                return new List<string>();
            }
            return text.Split(new char[] { separator }, removeEmpty ? StringSplitOptions.RemoveEmptyEntries : StringSplitOptions.None).ToList();
        }

        internal static string JoinItems(List<string> items, char separator, bool removeEmpty)
        {
            if (items == null)
            {
                return string.Empty;
            }
            return string.Join(separator.ToString(), removeEmpty ? items.Where(item => !string.IsNullOrEmpty(item)) : items);
        }
    }
}
