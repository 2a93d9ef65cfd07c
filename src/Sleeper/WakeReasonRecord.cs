using System;

namespace Sleeper
{
    /// <summary>
    /// One wake source with the time the machine woke.
    /// </summary>
    internal class WakeReasonRecord
    {
        internal DateTime time;

        internal string reason;

        internal WakeReasonRecord(DateTime time, string reason)
        {
            this.time = time;
            this.reason = reason;
        }
    }
}
