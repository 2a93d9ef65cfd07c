using System;

namespace Models
{
    /// <summary>
    /// The five busy criteria of a sleep policy: CPU, disk and network use in percent, the user
    /// idle time and the time since the last resume. The same type carries the measured values
    /// that a policy is compared with.
    /// </summary>
    internal class PolicyTimeouts
    {
        internal float TurnOffMonitorAfter;

        internal float LockWorkstationAfter;

        internal float ReducedBrightness;

        internal TimeSpan DimScreenAfter;

        internal TimeSpan AwayModeAfter;

        internal PolicyTimeouts(float cpu, float disk, float network, TimeSpan idle, TimeSpan sinceResume)
        {
            TurnOffMonitorAfter = cpu;
            LockWorkstationAfter = disk;
            ReducedBrightness = network;
            DimScreenAfter = idle;
            AwayModeAfter = sinceResume;
        }
    }
}
