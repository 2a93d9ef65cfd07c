using System;
using System.Collections.Generic;
using System.Linq;
using Models;

namespace Activation
{
    /// <summary>
    /// The combined activity timeline: time slices in order, each with the set of names active in
    /// it. While anything is active the last slice is open (End == DateTime.MaxValue).
    /// StayAwakeRecords is the same timeline built only from the stay-awake and program names.
    /// </summary>
    internal static class PowerHistory
    {
        internal static List<PolicyRecord> Records = new List<PolicyRecord>();

        internal static List<PolicyRecord> StayAwakeRecords = new List<PolicyRecord>();

        /// <summary>
        /// An end of DateTime.MaxValue means the name started at start; any other end means it
        /// stopped at end. Calls must come in time order.
        /// </summary>
        internal static void Record(string name, DateTime start, DateTime end)
        {
            Record(Records, name, start, end);
            if (PowerScheduler.IsNameActive(name))
            {
                Record(StayAwakeRecords, name, start, end);
            }
        }

        /// <summary>
        /// The open slice is closed at the change and a new one opens with the changed set of
        /// names. A change at the very start of the open slice changes that slice instead, so no
        /// slice has zero length. No slice is opened once the set is empty.
        /// </summary>
        private static void Record(List<PolicyRecord> records, string name, DateTime start, DateTime end)
        {
            bool starting = end == DateTime.MaxValue;
            DateTime time = starting ? start : end;
            PolicyRecord open = records.Count > 0 ? records.Last() : null;
            List<string> names = new List<string>();
            if (open != null && open.End == DateTime.MaxValue)
            {
                names.AddRange(open.Policies);
                if (open.Start == time)
                {
                    records.Remove(open);
                }
                else
                {
                    open.End = time;
                }
            }
            if (starting)
            {
                if (!names.Contains(name))
                {
                    names.Add(name);
                }
            }
            else
            {
                names.Remove(name);
            }
            if (names.Count > 0)
            {
                records.Add(new PolicyRecord(time, names));
            }
        }
    }
}
