using System;
using System.Diagnostics;

namespace Activation
{
    internal static class em
    {
        /// <summary>
        /// The process start time, or DateTime.MaxValue when it cannot be read (access denied or
        /// the process has exited).
        /// </summary>
        internal static DateTime cpi(Process process)
        {
            try
            {
                return process.StartTime;
            }
            catch (Exception)
            {
                return DateTime.MaxValue;
            }
        }
    }
}
