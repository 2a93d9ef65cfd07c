using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Localization;

namespace Activation
{
    /// <summary>
    /// Small text helpers for exported values, counts, lists and settings checksums.
    /// </summary>
    internal static class CsvFormatter
    {
        private const string ValueSeparator = ",";

        /// <summary>
        /// "1 second", "3 seconds". The unit stays at the front of the word, so ParseDuration can
        /// match it.
        /// </summary>
        internal static string FormatCount(string unit, int count)
        {
            return count.ToString(CultureInfo.InvariantCulture) + " " + unit + (count == 1 ? string.Empty : "s");
        }

        /// <summary>
        /// Null when there is nothing to list.
        /// </summary>
        internal static string FormatList(string header, IEnumerable<string> items)
        {
            if (items == null || !items.Any())
            {
                return null;
            }
            return header + Environment.NewLine + string.Join(Environment.NewLine, items);
        }

        internal static string Truncate(string text, int maxLength)
        {
            if (text == null || text.Length <= maxLength)
            {
                return text;
            }
            return text.Substring(0, maxLength);
        }

        /// <summary>
        /// Quotes a field that holds the separator, a quote or a line break, doubling inner quotes.
        /// </summary>
        internal static string Escape(string value)
        {
            if (value == null)
            {
                return string.Empty;
            }
            if (value.Contains(ValueSeparator) || value.Contains(StringTable.DoubleQuote()) || value.Contains("\r") || value.Contains("\n"))
            {
                return StringTable.DoubleQuote() + value.Replace(StringTable.DoubleQuote(), StringTable.DoubleQuotePair()) + StringTable.DoubleQuote();
            }
            return value;
        }

        /// <summary>
        /// The checksum of the settings revisions: the same text always gives the same number.
        /// </summary>
        internal static int ComputeChecksum(string text)
        {
            int sum = 0;
            foreach (char c in text)
            {
                sum = unchecked(sum * 31 + c);
            }
            return sum;
        }
    }
}
