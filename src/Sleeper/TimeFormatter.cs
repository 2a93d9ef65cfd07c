/*
 * Formats a byte rate for display in B/s, kilobyte or MB/s units, stepping by 1024 and always
 * using invariant-culture digits; the kilobyte unit text comes from StringTable.
 */
using System.Globalization;
using Localization;

namespace Sleeper
{
    internal static class TimeFormatter
    {
        /// <summary>
        /// A data rate in bytes, kilobytes or megabytes per second (1024 steps).
        /// </summary>
        internal static string FormatRate(float bytesPerSecond)
        {
            if (bytesPerSecond < 1024f)
            {
                return bytesPerSecond.ToString("0", CultureInfo.InvariantCulture) + " B/s";
            }
            if (bytesPerSecond < 1024f * 1024f)
            {
                // Example: 1536 gives "1.5", then the unit and "/s".
                return (bytesPerSecond / 1024f).ToString("0.#", CultureInfo.InvariantCulture) + StringTable.KilobyteUnit() + "/s";
            }
            return (bytesPerSecond / (1024f * 1024f)).ToString("0.#", CultureInfo.InvariantCulture) + " MB/s";
        }
    }
}
