/*
 * Carries the IdleSession chosen by the user to PolicySelected handlers. The constructor sets the
 * settable Policy property.
 */
using System;
namespace Activation
{
    internal class PolicySelectedEventArgs : EventArgs
    {
        private Models.IdleSession policy;
        internal Models.IdleSession Policy
        {
            get
            {
                return this.policy;
            }
            set
            {
                this.policy = value;
            }
        }
        internal PolicySelectedEventArgs(Models.IdleSession policy)
        {
            this.Policy = policy;
        }
    }
}
