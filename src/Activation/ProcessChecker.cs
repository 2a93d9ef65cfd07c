using System;

namespace Activation
{
    /// <summary>
    /// Compares an activity name with a reserved name, such as the timed stay-awake activity.
    /// </summary>
    internal static class ProcessChecker
    {
        internal static bool IsRunning(string name, bool ignoreCase, string reference)
        {
            return string.Equals(name, reference, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
        }
    }
}
