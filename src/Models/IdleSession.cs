using System;
using System.Globalization;
using System.Windows.Forms;
using Activation;
using Localization;

namespace Models
{
    /// <summary>
    /// A sleep policy: a name, whether to suspend or hibernate, and the busy criteria that keep
    /// the machine awake while a schedule using it is due. It also counts the schedules that are
    /// using it right now and records that use as an activity under its name.
    /// </summary>
    internal class IdleSession : SettingsEntry
    {
        private const string KeyName = "Name";

        private const string KeyPowerMode = "PowerMode";

        private const string KeyCpu = "Cpu";

        private const string KeyDisk = "Disk";

        private const string KeyNetwork = "Network";

        private const string KeyIdle = "Idle";

        private const string KeySinceResume = "SinceResume";

        private string name;

        private int useCount;

        internal PowerState PowerMode;

        // The default criteria are a choice: 10 % CPU, disk and network use, 10 minutes idle and
        // 2 minutes since resume (the least time since resume the policy panel allows).
        internal PolicyTimeouts Timeouts = new PolicyTimeouts(10f, 10f, 10f, TimeSpan.FromMinutes(10.0), TimeSpan.FromMinutes(2.0));

        internal IdleSession(string name, PowerState powerMode)
        {
            this.name = name;
            PowerMode = powerMode;
        }

        internal IdleSession(string name, PowerState powerMode, PolicyTimeouts timeouts)
            : this(name, powerMode)
        {
            Timeouts = timeouts;
        }

        /// <summary>
        /// Reads the text ToSettingsString writes. Keys it does not know are ignored.
        /// </summary>
        internal IdleSession(string text)
            : base(text)
        {
            foreach (string part in text.Split(new char[] { Separator }))
            {
                if (SettingsParser.TryParseKeyValue(part, out string key, out string value))
                {
                    if (key == KeyName)
                    {
                        name = value;
                    }
                    else if (key == KeyPowerMode)
                    {
                        PowerMode = SettingsParser.ParseEnum<PowerState>(value);
                    }
                    else if (key == KeyCpu)
                    {
                        Timeouts.TurnOffMonitorAfter = float.Parse(value, CultureInfo.InvariantCulture);
                    }
                    else if (key == KeyDisk)
                    {
                        Timeouts.LockWorkstationAfter = float.Parse(value, CultureInfo.InvariantCulture);
                    }
                    else if (key == KeyNetwork)
                    {
                        Timeouts.ReducedBrightness = float.Parse(value, CultureInfo.InvariantCulture);
                    }
                    else if (key == KeyIdle)
                    {
                        Timeouts.DimScreenAfter = SettingsParser.ParseTimeSpan(value);
                    }
                    else if (key == KeySinceResume)
                    {
                        Timeouts.AwayModeAfter = SettingsParser.ParseTimeSpan(value);
                    }
                }
            }
        }

        internal override string ToSettingsString()
        {
            return
                base.ToSettingsString() +
                Separator + SettingsParser.ToKeyText(KeyName, name) +
                Separator + SettingsParser.ToKeyText(KeyPowerMode, PowerMode.ToString()) +
                Separator + SettingsParser.ToKeyText(KeyCpu, Timeouts.TurnOffMonitorAfter.ToString(CultureInfo.InvariantCulture)) +
                Separator + SettingsParser.ToKeyText(KeyDisk, Timeouts.LockWorkstationAfter.ToString(CultureInfo.InvariantCulture)) +
                Separator + SettingsParser.ToKeyText(KeyNetwork, Timeouts.ReducedBrightness.ToString(CultureInfo.InvariantCulture)) +
                Separator + SettingsParser.ToKeyText(KeyIdle, SettingsParser.FormatTimeSpan(Timeouts.DimScreenAfter)) +
                Separator + SettingsParser.ToKeyText(KeySinceResume, SettingsParser.FormatTimeSpan(Timeouts.AwayModeAfter));
        }

        internal string GetName()
        {
            return name;
        }

        internal void SetName(string name)
        {
            this.name = name;
        }

        internal bool IsDefault()
        {
            return name == StringTable.DefaultPlanName();
        }

        /// <summary>
        /// Busy when any measured use is above the policy's threshold, or the user was idle or the
        /// machine awake for less than the policy requires. A threshold of 100 % is never passed.
        /// </summary>
        internal bool IsBusy(PolicyTimeouts current)
        {
            return current.TurnOffMonitorAfter > Timeouts.TurnOffMonitorAfter
                || current.LockWorkstationAfter > Timeouts.LockWorkstationAfter
                || current.ReducedBrightness > Timeouts.ReducedBrightness
                || current.DimScreenAfter < Timeouts.DimScreenAfter
                || current.AwayModeAfter < Timeouts.AwayModeAfter;
        }

        internal int GetUseCount()
        {
            return useCount;
        }

        /// <summary>
        /// Counts one schedule more (true) or less (false). The activity under the policy's name
        /// starts with the first use and stops when the last use ends.
        /// </summary>
        internal void UpdateUse(bool inUse)
        {
            if (inUse)
            {
                useCount++;
                if (useCount == 1)
                {
                    PowerScheduler.SetActivityState(name, true);
                }
            }
            else if (useCount > 0)
            {
                useCount--;
                if (useCount == 0)
                {
                    PowerScheduler.SetActivityState(name, false);
                }
            }
        }
    }
}
