using System;

namespace Activation
{
    /// <summary>
    /// A line written to the log.
    /// </summary>
    internal class LogEventArgs : EventArgs
    {
        internal LogEventArgs(string line)
        {
            Line = line;
        }

        internal string Line { get; private set; }
    }
}
