// Stand-in for Application.SetSuspendState (suspend/hibernate) and the Resume power event Windows raises after it.
// This machine never sleeps (and must not: it may run CI). The request is logged and answered with success, then the
// Resume that Windows would raise is posted through MainForm.Instance.OnPowerModeChanged, so the engine's own
// suspend and resume path runs: a Suspended (or Hibernating) record, then an Awake record.
using System.Windows.Forms;
using Microsoft.Win32;

namespace Activation
{
    internal static class SuspendHost
    {
        internal static bool SetSuspendState(PowerState state, bool force, bool disableWakeEvent)
        {
            PowerScheduler.LogMessage("Suspend requested (" + state + ", force " + force + "); this platform stays awake and resumes at once.");
            // OnPowerModeChanged hands the event to the UI thread without waiting, so it is handled after the caller
            // has marked the form suspended, as a real Resume would be.
            Sleeper.MainForm.Instance.OnPowerModeChanged(new PowerModeChangedEventArgs(PowerModes.Resume));
            return true;
        }
    }
}
