using System;
using Activation;

namespace Models
{
    /// <summary>
    /// One power state change: its time, the new state and, for sleeps and wakes, the reason. A
    /// record is one line of the power log: time, state and reason separated by tabs, the reason
    /// last because it is free text.
    /// </summary>
    internal class PowerRecord
    {
        private const char Separator = '\t';

        private readonly DateTime time;

        private readonly Sleeper.MachinePowerState state;

        internal string Reason = string.Empty;

        internal PowerRecord(DateTime time, Sleeper.MachinePowerState state)
        {
            this.time = time;
            this.state = state;
        }

        /// <summary>
        /// Throws on a line that does not hold a time and a known state.
        /// </summary>
        internal PowerRecord(string line)
        {
            string[] parts = line.Split(new char[] { Separator }, 3);
            time = SettingsParser.ParseDateTime(parts[0]);
            state = (Sleeper.MachinePowerState)Enum.Parse(typeof(Sleeper.MachinePowerState), parts[1]);
            if (parts.Length > 2)
            {
                Reason = parts[2];
            }
        }

        public override string ToString()
        {
            return SettingsParser.FormatDateTime(time) + Separator + state.ToString() + Separator + Reason;
        }

        internal DateTime GetTime()
        {
            return time;
        }

        internal Sleeper.MachinePowerState GetState()
        {
            return state;
        }
    }
}
