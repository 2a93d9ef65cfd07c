namespace Sleeper
{
    /// <summary>
    /// Power state held by a power record. The names are written to the power log, so they must
    /// stay stable.
    /// </summary>
    internal enum MachinePowerState
    {
        Unknown,
        Awake,
        Suspended,
        Hibernating,
        NoSleepOn
    }
}
