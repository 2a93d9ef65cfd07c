namespace Sleeper
{
    /// <summary>
    /// A flag that is set while code changes controls itself, so their change events can tell
    /// those changes from the user's.
    /// </summary>
    internal class ReentryGuard
    {
        private bool busy;

        internal void SetBusy(bool value)
        {
            busy = value;
        }

        internal bool IsBusy()
        {
            return busy;
        }
    }
}
