/*
 * Converts DateTime and TimeSpan values to and from text using patterns held in StringTable. Most
 * date methods format and parse with the invariant culture, so their text does not depend on
 * regional settings, while FormatDateAndTime and FormatDateAndTimeSeconds use the current
 * culture's short date. The parsing methods return sentinels instead of throwing:
 * DateTime.MinValue for dates and -1 for out-of-range durations. BuildDate formats
 * Sleeper.Timestamp.BuildAt.
 */
using System;
using System.Linq;
using Localization;

namespace Activation
{
    internal class DateTimeFormatter
    {
        internal static string FormatDate(DateTime time)
        {
            return time.ToString(StringTable.DateFormat(), System.Globalization.CultureInfo.InvariantCulture);
        }
        internal static string FormatDateTime(DateTime time)
        {
            return time.ToString(StringTable.DateTimeFormat(), System.Globalization.CultureInfo.InvariantCulture);
        }
        /// <summary>
        /// Formats a date and time; dates outside the supported year range give an empty text.
        /// </summary>
        internal static string FormatDateTimeOrEmpty(DateTime time)
        {
            // Years 1602 through 9998 are accepted. DateTime.MinValue is year 1 and MaxValue is
            // year 9999, so unset or sentinel dates come out as empty text.
            if (time.Year < 1602 || time.Year > 9998)
            {
                return string.Empty;
            }
            return time.ToString(StringTable.DateTimeFormat(), System.Globalization.CultureInfo.InvariantCulture);
        }
        /// <summary>
        /// The same year range as FormatDateTimeOrEmpty; MinValue and MaxValue are not valid.
        /// </summary>
        internal static bool IsValid(DateTime time)
        {
            return time.Year >= 1602 && time.Year <= 9998;
        }
        internal static DateTime ParseDate(string value)
        {
            var result = DateTime.MinValue;
            // Null, empty or whitespace input returns DateTime.MinValue without parsing. Text that
            // does not match the pattern also returns MinValue, because TryParseExact sets its out
            // value to MinValue on failure.
            if (string.IsNullOrWhiteSpace(value) == false)
            {
                // Uses the DateTimeFormat pattern that FormatDateTime writes. AssumeLocal gives
                // text without a zone a Local Kind.
                DateTime.TryParseExact(value, StringTable.DateTimeFormat(), System.Globalization.CultureInfo.InvariantCulture, 
                    System.Globalization.DateTimeStyles.AssumeLocal, out result);
            }
            return result;
        }
        internal static string FormatPrecise(DateTime time)
        {
            return time.ToString(StringTable.PreciseDateTimeFormat(), System.Globalization.CultureInfo.InvariantCulture);
        }
        internal static DateTime ParseDateTime(string value)
        {
            // There is no whitespace check; TryParseExact returns false for null or empty text,
            // which leaves MinValue.
            DateTime.TryParseExact(value, StringTable.PreciseDateTimeFormat(), System.Globalization.CultureInfo.InvariantCulture, 
                System.Globalization.DateTimeStyles.AssumeLocal, out var result);
            return result;
        }
        internal static string FormatUtc(DateTime time)
        {
            // ToUniversalTime treats an Unspecified Kind as local time, so such values are shifted
            // by the local offset before formatting.
            return time.ToUniversalTime().ToString(StringTable.UtcDateTimeFormat(), System.Globalization.CultureInfo.InvariantCulture);
        }

        internal static string FormatDateAndTime(DateTime time)
        {
            // ToShortDateString and ToString(format) without a culture follow the current culture,
            // so unlike the methods above this text varies between machines.
            return time.ToShortDateString() + StringTable.DateTimeSeparator() + time.ToString(StringTable.GetString332());
        }
        internal static string FormatDateAndTimeSeconds(DateTime time)
        {
            return time.ToShortDateString() + StringTable.DateTimeSeparator() + time.ToString(StringTable.GetString337());
        }

        internal static string FormatDuration(TimeSpan value, bool precise = false)
        {
            // Builds from the smallest unit upward, prefixing each larger one. Example: for 90
            // seconds the seconds part is 30; TotalMinutes is 1.5, which passes the first test and
            // prefixes 1 minute, while hours and days are skipped. In precise mode, 1.25 seconds
            // is computed as 1 + 250 / 1000.0. A negative span fails every >= 1 test, so only its
            // seconds part is shown.
            string timeFormat = precise ? (value.Seconds + (value.Milliseconds / 1000.0)).ToString(StringTable.FractionalSecondsFormat()) + StringTable.SecondSuffix() : CsvFormatter.FormatCount(StringTable.SecondUnit(), value.Seconds);

            // The components are remainders (Minutes runs 0 to 59), so 1 hour 5 seconds still
            // shows 0 minutes between them.
            if (value.TotalMinutes >= 1)
            {
                timeFormat = CsvFormatter.FormatCount(StringTable.MinuteUnit(), value.Minutes) + StringTable.GetString146() + timeFormat;
            }
            if (value.TotalHours >= 1)
            {
                timeFormat = CsvFormatter.FormatCount(StringTable.HourUnit(), value.Hours) + StringTable.GetString146() + timeFormat;
            }
            if (value.TotalDays >= 1)
            {
                timeFormat = CsvFormatter.FormatCount(StringTable.DayUnit(), value.Days) + StringTable.GetString146() + timeFormat;
            }

            return timeFormat;
        }
        internal static string FormatDurationPattern(TimeSpan value, bool precise = false)
        {
            // Picks the pattern by the largest whole unit. Without precise, anything under an hour
            // uses the minutes pattern, even 45 seconds. With precise, only spans under one minute
            // use the seconds pattern, and the fraction pattern is appended.
            string timeFormat = (int)value.TotalDays > 0 ? StringTable.DaysDurationPattern() : (int)value.TotalHours > 0 ? StringTable.HoursDurationPattern() : ((int)value.TotalMinutes > 0 || !precise ? StringTable.MinutesDurationPattern() : StringTable.SecondsDurationPattern());
            if (precise)
            {
                timeFormat += StringTable.FractionDurationPattern();
            }

            return value.ToString(timeFormat);
        }
        internal static string FormatSignedDuration(TimeSpan timeSpan)
        {
            // Custom TimeSpan patterns print no sign, so the sign text is supplied separately:
            // PositiveSign for spans above zero, and GetString12 for zero and negative spans.
            return string.Format(StringTable.SignedDurationFormat(), (timeSpan > TimeSpan.Zero) ? StringTable.PositiveSign() : StringTable.GetString12(), timeSpan.ToString(StringTable.SignedDurationPattern(), System.Globalization.CultureInfo.InvariantCulture));
        }

        internal static long ParseDuration(string value)
        {
            long timspan = -1;

            // Unit separators are replaced before the text is split on spaces, with empty entries
            // dropped.
            value = value.Replace(StringTable.DurationUnitSeparator(), StringTable.GetString146());

            string[] parts = value.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);

            // Units are taken from the end of the list, smallest first, so the text must run from
            // days down to seconds; a unit out of that order is not consumed. Example: for the
            // parts 3, hour word, 15, minute word, the seconds step finds nothing, minutes takes
            // 15 and hours takes 3, giving TimeSpan(0, 3, 15, 0).Ticks. Text with no recognized
            // unit gives 0, not -1.
            int seconds = 0;
            TakeUnit(ref parts, StringTable.SecondUnit(), ref seconds);

            int minutes = 0;
            TakeUnit(ref parts, StringTable.MinuteUnit(), ref minutes);

            int hours = 0;
            TakeUnit(ref parts, StringTable.HourAbbreviation(), ref hours);

            int days = 0;
            TakeUnit(ref parts, StringTable.DayUnit(), ref days);

            try
            {
                // The TimeSpan constructor throws ArgumentOutOfRangeException when the total
                // exceeds TimeSpan's range; that case returns -1.
                timspan = new System.TimeSpan(days, hours, minutes, seconds).Ticks;
            }
            catch (Exception)
            { }

            return timspan;
        }
        private static bool TakeUnit(ref string[] parts, string criteria, ref int number)
        {
            number = 0;

            // Only the final two parts are examined: the unit word must be last and its count just
            // before it. StartsWith lets a longer or plural word match.
            if (parts.Length >= 2 && parts[parts.Length - 1].StartsWith(criteria))
            {
                try
                {
                    // A non-numeric count leaves 0, but the pair is still removed.
                    number = int.Parse(parts[parts.Length - 2]);
                }
                catch (Exception)
                { }
                parts = parts.Take(parts.Length - 2).ToArray();
            }
            return parts.Length > 1;
        }

        internal static string BuildDate
        {
            get
            {
                // BuildAt is already UTC, so it is formatted without conversion.
                return Sleeper.Timestamp.BuildAt.ToString(StringTable.UtcDateTimeFormat(), System.Globalization.CultureInfo.InvariantCulture);
            }
        }
    }
}
