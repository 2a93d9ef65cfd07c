/*
 * Carries the changed IdleSession and the kind of change to PolicyChanged subscribers. Both are
 * fixed at construction, since their setters are private.
 */
using System;
using Models;

namespace Activation
{
    /// <summary>
    /// Tells PolicyChanged subscribers which sleep policy changed and how.
    /// </summary>
    internal class PolicyChangedEventArgs : EventArgs
    {
        internal enum PolicyChangeKind
        {
            Added,
            Modified,
            Renamed,
            Removed
        }

        internal IdleSession Policy { get; private set; }

        internal PolicyChangeKind Kind { get; private set; }

        /// <summary>
        /// Both values are stored as given; a null policy is not rejected.
        /// </summary>
        internal PolicyChangedEventArgs(IdleSession policy, PolicyChangeKind kind)
        {
            Policy = policy;
            Kind = kind;
        }
    }
}
