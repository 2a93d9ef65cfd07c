using System;
using System.Windows.Forms;

namespace Sleeper
{
    /// <summary>
    /// A DateTimePicker used for a time of day only, kept between MinValue and MaxValue.
    /// </summary>
    internal class TimePicker : DateTimePicker
    {
        internal TimeSpan MinValue { get; set; }

        internal TimeSpan MaxValue { get; set; } = new TimeSpan(23, 59, 0);

        /// <summary>
        /// The time of day shown, to the minute.
        /// </summary>
        internal TimeSpan GetValue()
        {
            TimeSpan time = Value.TimeOfDay;
            return Clamp(new TimeSpan(time.Hours, time.Minutes, 0));
        }

        /// <summary>
        /// Shows the time, clamped to MinValue..MaxValue. The date part is kept.
        /// </summary>
        internal void SetValue(TimeSpan time)
        {
            Value = Value.Date + Clamp(time);
        }

        private TimeSpan Clamp(TimeSpan time)
        {
            return time < MinValue ? MinValue : (time > MaxValue ? MaxValue : time);
        }
    }
}
