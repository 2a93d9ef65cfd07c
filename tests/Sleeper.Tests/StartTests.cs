/*
 * Runs the program end to end in two ways. One test starts it as a separate mono process with a
 * fresh home directory and watches its log and its message window through Xlib. The others run in
 * process through TestHost and drive the main window's timer with a due schedule. AddDueSchedule
 * puts that schedule at the head of PowerScheduler's list and shortens the countdown;
 * RemoveSchedule undoes both and runs in finally. StatesSince reads recorded power states under
 * PowerScheduler.DataLock, and the nested X11 class opens its own display connection for each
 * call.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Activation;
using Localization;
using Models;
using Xunit;

namespace Sleeper.Tests
{
    public class StartTests
    {
        /// <summary>
        /// The README's start command: the program starts, the licence check refuses (no licence can pass), its
        /// message is logged and shown, and once the message is dismissed the process ends.
        /// </summary>
        [Fact]
        public void StartEndsAtTheLicenceMessage()
        {
            // The test starts the built assembly itself, so it must be the program's .exe rather
            // than a library.
            string exe = typeof(MainForm).Assembly.Location;
            Assert.EndsWith(".exe", exe);
            // A new directory named with a GUID on each run, so the started program finds nothing
            // from earlier runs under its home.
            string home = Path.Combine(Path.GetTempPath(), "sleeper-start-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(home);
            // Windows open before the start are recorded, so only windows the program creates are
            // considered later.
            HashSet<IntPtr> windowsBefore = X11.TopLevelWindows();
            ProcessStartInfo psi = new ProcessStartInfo("mono", "\"" + exe + "\"");
            // UseShellExecute must be false for EnvironmentVariables to apply to the started
            // process.
            psi.UseShellExecute = false;
            // HOME and both XDG locations point into the temporary directory, so the program's
            // data, configuration and logs are written there.
            psi.EnvironmentVariables["HOME"] = home;
            psi.EnvironmentVariables["XDG_DATA_HOME"] = Path.Combine(home, ".local", "share");
            psi.EnvironmentVariables["XDG_CONFIG_HOME"] = Path.Combine(home, ".config");
            using (Process process = Process.Start(psi))
            {
                try
                {
                    string message = StringTable.LicenseInvalidMessage();
                    // Logs are searched in every subdirectory. Each read shares the file because
                    // the running program may still hold it open for writing.
                    Assert.True(TestHost.WaitFor(() => Directory.GetFiles(home, "*.log", SearchOption.AllDirectories)
                        .Any(f => ReadShared(f).Contains(message)), 60), "the log shows no licence refusal");
                    // The refusal is shown in a message box titled with the product name; closing it, as a user
                    // would, ends the program.
                    IntPtr[] shown = null;
                    // Polls for windows new since the start that are mapped, titled with
                    // StringTable.GetString177() and accept WM_DELETE_WINDOW. The last poll's
                    // matches stay in shown for closing.
                    Assert.True(TestHost.WaitFor(() => (shown = X11.TopLevelWindows().Except(windowsBefore)
                        .Where(w => X11.IsClosable(w, StringTable.GetString177())).ToArray()).Length > 0, 20), "no message window");
                    foreach (IntPtr window in shown)
                    {
                        X11.Close(window);
                    }
                    // The program gets 20000 ms to exit after the close requests.
                    Assert.True(process.WaitForExit(20000), "the program did not end after its licence message");
                }
                finally
                {
                    // The process is killed if an earlier step left it running. The directory's
                    // removal ignores errors, such as a file still held open.
                    if (!process.HasExited)
                    {
                        process.Kill();
                    }
                    try { Directory.Delete(home, true); } catch (Exception) { }
                }
            }
        }

        /// <summary>
        /// The main window's timer: a due sleep schedule whose policy isn't busy shows the countdown, and when it
        /// runs out the machine is recorded Suspended and, on the stand-in's resume, Awake again.
        /// </summary>
        [Fact]
        public void DueScheduleCountsDownThenRecordsSuspendedAndAwake()
        {
            TestHost.Start();
            SleepSchedule schedule = AddDueSchedule();
            try
            {
                DateTime start = DateTime.Now;
                // The tick runs on a background task because the countdown it opens is modal. The
                // tick returns only after the countdown ends, one second later given the delay
                // AddDueSchedule sets.
                var tick = TestHost.UiAsync(() => TestHost.Form.EngineTimer_Tick(null, EventArgs.Empty));
                Assert.True(TestHost.WaitFor(() => TestHost.Ui(() => Application.OpenForms.OfType<SleepWarningDialog>().Any()), 20), "no countdown shown");
                Assert.True(tick.Wait(30000), "the countdown did not end");
                // Waits until the main window no longer reports suspended and the newest state
                // recorded since the start is Awake.
                Assert.True(TestHost.WaitFor(() => TestHost.Ui(() => !TestHost.Form.IsSuspended && StatesSince(start).LastOrDefault() == MachinePowerState.Awake), 20), "no resume recorded");
                List<MachinePowerState> states = TestHost.Ui(() => StatesSince(start));
                // From the first Suspended onward, exactly Suspended and then Awake must have been
                // recorded, so any states logged before it are ignored.
                Assert.Equal(new List<MachinePowerState> { MachinePowerState.Suspended, MachinePowerState.Awake }, states.Skip(states.IndexOf(MachinePowerState.Suspended)).ToList());
            }
            finally
            {
                RemoveSchedule(schedule);
            }
        }

        /// <summary>
        /// A timed stay-awake keeps the same due schedule from putting the machine to sleep.
        /// </summary>
        [Fact]
        public void TimedStayAwakeKeepsDueScheduleFromSleeping()
        {
            TestHost.Start();
            SleepSchedule schedule = AddDueSchedule();
            try
            {
                DateTime start = DateTime.Now;
                TestHost.Ui(() =>
                {
                    // The stay-awake starts before the same tick that would otherwise open the
                    // countdown.
                    PowerScheduler.StartTimedStayAwake(TimeSpan.FromMinutes(30));
                    TestHost.Form.EngineTimer_Tick(null, EventArgs.Empty);
                });
                // Two seconds, twice the countdown delay, gives a countdown or a suspension time
                // to appear if the stay-awake did not hold it back.
                Thread.Sleep(2000);
                Assert.DoesNotContain(MachinePowerState.Suspended, TestHost.Ui(() => StatesSince(start)));
                Assert.False(TestHost.Ui(() => Application.OpenForms.OfType<SleepWarningDialog>().Any()));
            }
            finally
            {
                // Cleared before the schedule is removed, so no stay-awake is left for later
                // tests.
                TestHost.Ui(() => PowerScheduler.ClearTimedStayAwake());
                RemoveSchedule(schedule);
            }
        }

        /// <summary>
        /// Puts first in the list an enabled daily schedule from a minute ago to ten minutes ahead, with a policy
        /// that no measured use can make busy, and a one-second countdown.
        /// </summary>
        private static SleepSchedule AddDueSchedule()
        {
            return TestHost.Ui(() =>
            {
                // Start and end wrap around midnight. Adding a day before % keeps the start
                // non-negative when now is before 00:01, so at 00:00:30 the period runs from
                // 23:59:30 to 00:10:30. At 23:55 the end wraps to 00:05.
                TimeSpan now = DateTime.Now.TimeOfDay;
                TimeSpan day = TimeSpan.FromDays(1);
                IdleSession plan = new IdleSession("StartTestsPolicy", PowerState.Suspend, new PolicyTimeouts(1000f, 1000f, 1000f, TimeSpan.Zero, TimeSpan.Zero));
                PowerScheduler.SleepPlans.Add(plan);
                SleepSchedule schedule = new SleepSchedule(
                    TimeSpan.FromTicks((now - TimeSpan.FromMinutes(1) + day).Ticks % day.Ticks),
                    TimeSpan.FromTicks((now + TimeSpan.FromMinutes(10)).Ticks % day.Ticks),
                    plan);
                schedule.Enabled = true;
                // Inserted at index 0 because the first due schedule in list order is the one that
                // acts.
                PowerScheduler.WakeSchedules.Insert(0, schedule);
                // A one-second countdown keeps the timer tests short.
                PowerScheduler.Policy.SleepWarningDelaySeconds = 1;
                return schedule;
            });
        }

        private static void RemoveSchedule(SleepSchedule schedule)
        {
            TestHost.Ui(() =>
            {
                // Disabled and re-evaluated before removal, so the scheduler holds no running
                // state for it.
                schedule.Enabled = false;
                schedule.UpdateWorkingTime();
                PowerScheduler.WakeSchedules.Remove(schedule);
                PowerScheduler.SleepPlans.Remove(schedule.SleepPlan);
                // The delay is reset to a new AppSettings' default, not to whatever value it had
                // before AddDueSchedule.
                PowerScheduler.Policy.SleepWarningDelaySeconds = new AppSettings().SleepWarningDelaySeconds;
            });
        }

        private static List<MachinePowerState> StatesSince(DateTime start)
        {
            // PowerRecords is read under PowerScheduler.DataLock, and the filtered states are
            // copied into a list before the lock is released.
            lock (PowerScheduler.DataLock)
            {
                return PowerScheduler.PowerRecords.Where(r => r.GetTime() >= start).Select(r => r.GetState()).ToList();
            }
        }

        private static string ReadShared(string path)
        {
            // FileShare.ReadWrite lets the file open while the program still has it open for
            // writing; without it the open can fail with a sharing error.
            using (var reader = new StreamReader(new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            {
                return reader.ReadToEnd();
            }
        }

        /// <summary>
        /// Just enough Xlib to find the top-level windows on the X display and close one the way a window
        /// manager does (WM_DELETE_WINDOW), so the test can dismiss the program's message box.
        /// </summary>
        private static class X11
        {
            /// <summary>
            /// Size 192 matches Xlib's XEvent union of 24 longs on a 64-bit build, because
            /// XSendEvent reads a whole XEvent from the pointer. The fields follow
            /// XClientMessageEvent, with data0 and data1 as the first two longs of its data.
            /// </summary>
            [StructLayout(LayoutKind.Sequential, Size = 192)]
            private struct XClientMessageEvent
            {
                internal int type;
                internal IntPtr serial;
                internal int sendEvent;
                internal IntPtr display;
                internal IntPtr window;
                internal IntPtr messageType;
                internal int format;
                internal IntPtr data0;
                internal IntPtr data1;
            }

            /// <summary>
            /// Only the members up to map_state are declared; Size reserves room for the later
            /// members that XGetWindowAttributes also writes.
            /// </summary>
            [StructLayout(LayoutKind.Sequential, Size = 256)]
            private struct XWindowAttributes
            {
                internal int x, y, width, height, borderWidth, depth;
                internal IntPtr visual, root;
                internal int cls, bitGravity, winGravity, backingStore;
                internal IntPtr backingPlanes, backingPixel;
                internal int saveUnder;
                internal IntPtr colormap;
                internal int mapInstalled, mapState;
            }

            [DllImport("libX11.so.6")] private static extern IntPtr XOpenDisplay(IntPtr name);
            [DllImport("libX11.so.6")] private static extern int XCloseDisplay(IntPtr display);
            [DllImport("libX11.so.6")] private static extern IntPtr XDefaultRootWindow(IntPtr display);
            [DllImport("libX11.so.6")] private static extern IntPtr XInternAtom(IntPtr display, string name, bool onlyIfExists);
            [DllImport("libX11.so.6")] private static extern int XQueryTree(IntPtr display, IntPtr window, out IntPtr root, out IntPtr parent, out IntPtr children, out int count);
            [DllImport("libX11.so.6")] private static extern int XGetWMProtocols(IntPtr display, IntPtr window, out IntPtr protocols, out int count);
            [DllImport("libX11.so.6")] private static extern int XGetWindowAttributes(IntPtr display, IntPtr window, out XWindowAttributes attributes);
            [DllImport("libX11.so.6")] private static extern int XSendEvent(IntPtr display, IntPtr window, bool propagate, IntPtr mask, ref XClientMessageEvent e);
            [DllImport("libX11.so.6")] private static extern int XFree(IntPtr data);
            [DllImport("libX11.so.6")] private static extern int XFetchName(IntPtr display, IntPtr window, out IntPtr name);

            /// <summary>
            /// Used for strings that Xlib allocated: the text is copied to a managed string first,
            /// then freed with XFree.
            /// </summary>
            private static string TakeString(IntPtr text)
            {
                string result = Marshal.PtrToStringAnsi(text);
                XFree(text);
                return result;
            }

            private static T WithDisplay<T>(Func<IntPtr, T> action)
            {
                // IntPtr.Zero opens the display named by the DISPLAY variable. The assertion fails
                // the test when no display is reachable, and the connection is closed in finally
                // after each call.
                IntPtr display = XOpenDisplay(IntPtr.Zero);
                Assert.NotEqual(IntPtr.Zero, display);
                try
                {
                    return action(display);
                }
                finally
                {
                    XCloseDisplay(display);
                }
            }

            internal static HashSet<IntPtr> TopLevelWindows()
            {
                return WithDisplay(display =>
                {
                    var result = new HashSet<IntPtr>();
                    // If XQueryTree fails or there are no children, the result is an empty set.
                    // Otherwise the children array holds count window ids of pointer size, which
                    // are read one by one and then freed.
                    if (XQueryTree(display, XDefaultRootWindow(display), out IntPtr root, out IntPtr parent, out IntPtr children, out int count) != 0 && children != IntPtr.Zero)
                    {
                        for (int i = 0; i < count; i++)
                        {
                            result.Add(Marshal.ReadIntPtr(children, i * IntPtr.Size));
                        }
                        XFree(children);
                    }
                    return result;
                });
            }

            /// <summary>A mapped window with the given title that takes WM_DELETE_WINDOW.</summary>
            internal static bool IsClosable(IntPtr window, string title)
            {
                return WithDisplay(display =>
                {
                    IntPtr delete = XInternAtom(display, "WM_DELETE_WINDOW", false);
                    bool closable = false;
                    // A map_state of 2 is Xlib's IsViewable. The checks are chained with &&, so
                    // the name is fetched, and freed by TakeString, only for a viewable window,
                    // and protocols are read only when the title matches.
                    if (XGetWindowAttributes(display, window, out XWindowAttributes attributes) != 0 && attributes.mapState == 2
                        && XFetchName(display, window, out IntPtr name) != 0 && TakeString(name) == title
                        && XGetWMProtocols(display, window, out IntPtr protocols, out int count) != 0)
                    {
                        for (int i = 0; i < count; i++)
                        {
                            closable |= Marshal.ReadIntPtr(protocols, i * IntPtr.Size) == delete;
                        }
                        XFree(protocols);
                    }
                    return closable;
                });
            }

            internal static void Close(IntPtr window)
            {
                WithDisplay(display =>
                {
                    // Format 32 marks the data as longs. With propagate false and an empty event
                    // mask, X delivers the event to the client that created the window.
                    XClientMessageEvent e = new XClientMessageEvent();
                    e.type = 33; // ClientMessage
                    e.window = window;
                    e.messageType = XInternAtom(display, "WM_PROTOCOLS", false);
                    e.format = 32;
                    e.data0 = XInternAtom(display, "WM_DELETE_WINDOW", false);
                    return XSendEvent(display, window, false, IntPtr.Zero, ref e);
                });
            }
        }
    }
}
