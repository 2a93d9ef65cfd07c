// Stand-in for the Windows waitable wake timer (CreateWaitableTimer/SetWaitableTimer with resume), which wakes the
// machine at a set time. This machine never sleeps: the armed time is only kept in memory, so the engine's own
// wake-timer logic (ScheduleWakeTimer, the wake reason of a resume) runs as on Windows.
using System;

namespace Activation
{
    internal static class WakeLockManager
    {
        private static readonly object timerLock = new object();
        private static DateTime timerTime = DateTime.MinValue;

        internal static bool SetTimer(DateTime time)
        {
            lock (timerLock)
            {
                timerTime = time;
            }
            return true;
        }

        internal static DateTime GetTimerTime()
        {
            lock (timerLock)
            {
                return timerTime;
            }
        }

        /// <summary>
        /// Returns whether a timer was armed.
        /// </summary>
        internal static bool CancelTimer()
        {
            lock (timerLock)
            {
                bool armed = timerTime != DateTime.MinValue;
                timerTime = DateTime.MinValue;
                return armed;
            }
        }

        internal static bool IsTimerDue(DateTime now, TimeSpan window)
        {
            DateTime time = GetTimerTime();
            return time != DateTime.MinValue && (now - time).Duration() <= window;
        }
    }
}
