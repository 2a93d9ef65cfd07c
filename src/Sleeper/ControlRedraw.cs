using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Sleeper
{
    /// <summary>
    /// Stops and restarts a control's painting while many changes are made. Callers count nested
    /// calls themselves. Only Windows has WM_SETREDRAW; elsewhere the resume just repaints.
    /// </summary>
    internal static class ControlRedraw
    {
        private const int WM_SETREDRAW = 0x0B;

        [DllImport("user32.dll")]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        internal static void SuspendRedraw(Control control)
        {
            SetRedraw(control, false);
        }

        internal static void ResumeRedraw(Control control)
        {
            SetRedraw(control, true);
            if (control.IsHandleCreated)
            {
                control.Invalidate(true);
            }
        }

        private static void SetRedraw(Control control, bool on)
        {
            if (control.IsHandleCreated && Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                SendMessage(control.Handle, WM_SETREDRAW, new IntPtr(on ? 1 : 0), IntPtr.Zero);
            }
        }
    }
}
