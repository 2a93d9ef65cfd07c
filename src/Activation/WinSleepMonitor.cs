namespace Activation
{
    /// <summary>
    /// Commands that update the schedules from outside.
    /// </summary>
    internal static class WinSleepMonitor
    {
        internal enum MonitorCommand
        {
            None,
            UpdateSleepSchedules,
            UpdateWakeSchedules
        }
    }
}
