// Stand-in for GetLastInputInfo (the user's idle time). On X11 the idle time comes from the MIT-SCREEN-SAVER
// extension (XScreenSaverQueryInfo in libXss); without an X display or that library it is the time since the
// program started.
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace Activation
{
    internal static class PlatformInfo
    {
        [StructLayout(LayoutKind.Sequential)]
        private struct XScreenSaverInfo
        {
            internal IntPtr window;
            internal int state;
            internal int kind;
            internal UIntPtr tilOrSince;
            internal UIntPtr idle;
            internal UIntPtr eventMask;
        }

        [DllImport("libX11.so.6")]
        private static extern IntPtr XOpenDisplay(IntPtr name);

        [DllImport("libX11.so.6")]
        private static extern IntPtr XDefaultRootWindow(IntPtr display);

        [DllImport("libXss.so.1")]
        private static extern int XScreenSaverQueryInfo(IntPtr display, IntPtr drawable, ref XScreenSaverInfo info);

        private static readonly object displayLock = new object();
        private static IntPtr display = IntPtr.Zero;
        private static bool unavailable = false;

        internal static TimeSpan GetIdleTime()
        {
            lock (displayLock)
            {
                if (!unavailable)
                {
                    try
                    {
                        if (display == IntPtr.Zero)
                        {
                            display = XOpenDisplay(IntPtr.Zero);
                        }
                        XScreenSaverInfo info = new XScreenSaverInfo();
                        if (display != IntPtr.Zero && XScreenSaverQueryInfo(display, XDefaultRootWindow(display), ref info) != 0)
                        {
                            return TimeSpan.FromMilliseconds(info.idle.ToUInt64());
                        }
                    }
                    catch (Exception)
                    {
                    }
                    unavailable = true;
                }
            }
            return DateTime.Now - Process.GetCurrentProcess().StartTime;
        }
    }
}
