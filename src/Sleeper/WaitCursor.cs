using System;
using System.Windows.Forms;

namespace Sleeper
{
    /// <summary>
    /// Shows the wait cursor over a window (or over every window of the application) until
    /// Restore is called or the object is disposed.
    /// </summary>
    internal class WaitCursor : IDisposable
    {
        private readonly Form owner;
        private readonly bool applicationWide;
        private bool restored;

        internal WaitCursor(Form owner, bool applicationWide)
        {
            this.owner = owner;
            this.applicationWide = applicationWide;
            if (applicationWide)
            {
                Application.UseWaitCursor = true;
            }
            else if (owner != null)
            {
                owner.UseWaitCursor = true;
            }
            Cursor.Current = Cursors.WaitCursor;
        }

        /// <summary>
        /// Puts the normal cursor back. Later calls do nothing.
        /// </summary>
        internal void Restore()
        {
            if (restored)
            {
                return;
            }
            restored = true;
            if (applicationWide)
            {
                Application.UseWaitCursor = false;
            }
            else if (owner != null && !owner.IsDisposed)
            {
                owner.UseWaitCursor = false;
            }
            Cursor.Current = Cursors.Default;
        }

        public void Dispose()
        {
            Restore();
        }
    }
}
