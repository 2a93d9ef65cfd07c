namespace Sleeper
{
    /// <summary>
    /// How a stay-awake program's load is judged: Simple keeps the computer awake while the program
    /// runs; the other two compare the maximum or average load over the last interval with the
    /// program's thresholds.
    /// </summary>
    internal enum StayAwakeCalculationMethod
    {
        Simple,
        MaxValueOverInterval,
        AverageValueOverInterval
    }
}
