using System;

namespace Models
{
    /// <summary>
    /// A time span of an activity. End is DateTime.MaxValue while the interval is still open.
    /// </summary>
    internal class ActivityInterval
    {
        internal DateTime Start;

        internal DateTime End;

        internal ActivityInterval(DateTime start, DateTime end)
        {
            Start = start;
            End = end;
        }
    }
}
