using System;

namespace Sleeper
{
    internal static class DurationFormatting
    {
        /// <summary>
        /// Whole hours and minutes, for example 26:05 for a day, two hours and five minutes.
        /// </summary>
        internal static string FormatHoursMinutes(TimeSpan duration)
        {
            return (int)duration.TotalHours + ":" + duration.Minutes.ToString("00");
        }
    }
}
