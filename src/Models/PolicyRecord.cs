using System;
using System.Collections.Generic;

namespace Models
{
    /// <summary>
    /// One slice of the combined activity timeline with the names active throughout it.
    /// </summary>
    internal class PolicyRecord : ActivityInterval
    {
        internal List<string> Policies;

        internal PolicyRecord(DateTime start, List<string> policies)
            : base(start, DateTime.MaxValue)
        {
            Policies = policies;
        }
    }
}
