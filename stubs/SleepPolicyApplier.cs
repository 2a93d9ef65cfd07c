// Stand-in for applying the power-scheme value at start-up (powercfg on Windows). Linux has no power scheme to
// set here: it only logs what was asked.
namespace Activation
{
    internal static class SleepPolicyApplier
    {
        internal static void Apply(bool enabled)
        {
            PowerScheduler.LogMessage("Power scheme not applied on this platform (" + enabled + ").");
        }
    }
}
