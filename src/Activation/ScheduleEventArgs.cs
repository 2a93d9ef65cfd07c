/*
 * Wraps one SleepSchedule, possibly null, so the schedule grid can pass it to listeners of its
 * selection event.
 */
using System;
using Models;
namespace Activation
{
    internal class ScheduleEventArgs : EventArgs
    {
        private SleepSchedule schedule;
        internal ScheduleEventArgs(SleepSchedule schedule)
        {
            Schedule = schedule;
        }
        public SleepSchedule Schedule
        {
            get { return schedule; }
            set { schedule = value; }
        }
    }
}
