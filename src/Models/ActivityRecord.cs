using System;
using Activation;

namespace Models
{
    /// <summary>
    /// The start or stop of a named activity, such as a sleep plan in use, a kept-awake program or
    /// the timed stay-awake. A record is one line of the activity log: time, start flag and name
    /// separated by tabs, the name last because it may contain spaces.
    /// </summary>
    internal class ActivityRecord
    {
        private const char Separator = '\t';

        private readonly DateTime time;

        private readonly string name;

        private readonly bool start;

        internal ActivityRecord(DateTime time, string name, bool start)
        {
            this.time = time;
            this.name = name;
            this.start = start;
        }

        /// <summary>
        /// Throws on a line that does not hold a time, a start flag and a name.
        /// </summary>
        internal ActivityRecord(string line)
        {
            string[] parts = line.Split(new char[] { Separator }, 3);
            time = SettingsParser.ParseDateTime(parts[0]);
            start = bool.Parse(parts[1]);
            name = parts[2];
        }

        public override string ToString()
        {
            return SettingsParser.FormatDateTime(time) + Separator + start.ToString() + Separator + name;
        }

        internal string GetName()
        {
            return name;
        }

        internal DateTime GetTime()
        {
            return time;
        }

        internal bool IsStart()
        {
            return start;
        }
    }
}
