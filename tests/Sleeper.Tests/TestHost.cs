using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using Activation;
using Models;
using Xunit;

// WinForms state and the engine's statics are shared: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Sleeper.Tests
{
    /// <summary>
    /// The shared start of the tests. It begins behind the licence check: it does what Program.Main
    /// does after ValidateLicense, once per test run, on one UI thread.
    /// - The program's data folder is private: XDG_DATA_HOME (and HOME, XDG_CONFIG_HOME) point at a fresh temp
    ///   folder before anything reads Environment.GetFolderPath. Mono reads XDG_DATA_HOME on every call of
    ///   GetFolderPath(LocalApplicationData); it reads HOME only at process start, so the registry store
    ///   (~/.mono/registry) stays the real one (the engine only reads it).
    /// - The UI thread creates MainForm (which sets MainForm.Instance), runs PowerScheduler.Initialize() and then
    ///   Application.Run(main window). Its start-up error, if any, is rethrown by every Ui call; an exception
    ///   that reached the message loop is rethrown by the next Ui call.
    /// All WinForms work must go through Ui(...).
    /// </summary>
    internal static class TestHost
    {
        /// <summary>The temp folder standing in for the user's home; the program's data is under DataHome/.local/share.</summary>
        internal static readonly string Home;
        internal static readonly string DataHome;

        private static readonly object startLock = new object();
        private static Thread uiThread;
        private static MainForm mainForm;
        private static Exception startError;
        private static Exception uiError;

        static TestHost()
        {
            Home = Path.Combine(Path.GetTempPath(), "sleeper-test-" + Guid.NewGuid().ToString("N"));
            DataHome = Path.Combine(Home, ".local", "share");
            Directory.CreateDirectory(DataHome);
            Environment.SetEnvironmentVariable("HOME", Home);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", DataHome);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Home, ".config"));
            AppDomain.CurrentDomain.ProcessExit += (s, e) =>
            {
                // The main window is closed as a user closes it (Shutdown included), so no timer of the
                // program writes into the folder once it is deleted.
                try { mainForm?.BeginInvoke((MethodInvoker)mainForm.Close).AsyncWaitHandle.WaitOne(5000); } catch (Exception) { }
                try { Directory.Delete(Home, true); } catch (Exception) { }
            };
        }

        /// <summary>The main window (created on the UI thread).</summary>
        internal static MainForm Form
        {
            get { Start(); return mainForm; }
        }

        /// <summary>The program's data folder (PowerScheduler.AppDataFolder once started).</summary>
        internal static string AppDataFolder
        {
            get { Start(); return PowerScheduler.AppDataFolder; }
        }

        /// <summary>Starts the program behind the licence check once; later calls return at once.</summary>
        internal static void Start()
        {
            lock (startLock)
            {
                if (uiThread == null)
                {
                    var ready = new ManualResetEvent(false);
                    uiThread = new Thread(() =>
                    {
                        // An exception that escapes to the message loop (e.g. from a Load handler) must not end the
                        // loop for all later tests: it is kept and rethrown by the next Ui call.
                        Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
                        Application.ThreadException += (s, e) => uiError = uiError ?? e.Exception;
                        try
                        {
                            KeyboardState.Install();
                            mainForm = new MainForm();
                            PowerScheduler.Initialize();
                            mainForm.Shown += (s, e) => ready.Set();
                        }
                        catch (Exception e)
                        {
                            startError = e;
                            ready.Set();
                            return;
                        }
                        Application.Run(mainForm);
                    });
                    uiThread.IsBackground = true;
                    uiThread.SetApartmentState(ApartmentState.STA);
                    uiThread.Name = "TestHost UI";
                    uiThread.Start();
                    if (!ready.WaitOne(TimeSpan.FromSeconds(60)))
                    {
                        startError = new TimeoutException("The main window was not shown within 60 s.");
                    }
                }
            }
            if (startError != null)
            {
                ExceptionDispatchInfo.Capture(startError).Throw();
            }
        }

        /// <summary>Runs <paramref name="action"/> on the UI thread and waits; its exception is rethrown here.</summary>
        internal static void Ui(Action action)
        {
            Ui<object>(() => { action(); return null; });
        }

        /// <summary>Runs <paramref name="func"/> on the UI thread and returns its result; its exception is rethrown here.</summary>
        internal static T Ui<T>(Func<T> func)
        {
            Start();
            if (Thread.CurrentThread == uiThread)
            {
                return func();
            }
            T result = default(T);
            Exception error = null;
            mainForm.Invoke((MethodInvoker)(() =>
            {
                try
                {
                    result = func();
                }
                catch (Exception e)
                {
                    error = e;
                }
            }));
            if (error == null)
            {
                error = Interlocked.Exchange(ref uiError, null);
            }
            if (error != null)
            {
                ExceptionDispatchInfo.Capture(error).Throw();
            }
            return result;
        }

        /// <summary>
        /// Runs <paramref name="action"/> on the UI thread without waiting (for code that opens a modal dialog);
        /// the returned task ends when it returns.
        /// </summary>
        internal static System.Threading.Tasks.Task UiAsync(Action action)
        {
            Start();
            var done = new System.Threading.Tasks.TaskCompletionSource<object>();
            mainForm.BeginInvoke((MethodInvoker)(() =>
            {
                try
                {
                    action();
                    done.SetResult(null);
                }
                catch (Exception e)
                {
                    done.SetException(e);
                }
            }));
            return done.Task;
        }

        /// <summary>
        /// betweenRuns runs after Shutdown and before the next Initialize, when the program is
        /// not running and its files can be changed. fresh deletes the data folder, as on a
        /// machine where the program never ran.
        /// </summary>
        internal static void Restart(bool fresh = false, Action betweenRuns = null)
        {
            PowerScheduler.Shutdown(true);
            if (fresh)
            {
                Directory.Delete(PowerScheduler.AppDataFolder, true);
            }
            betweenRuns?.Invoke();
            PowerScheduler.SleepPlans = new List<IdleSession>();
            PowerScheduler.WakeSchedules = new List<SleepSchedule>();
            TaskItem.Items = new List<TaskItem>();
            PowerScheduler.StayAwakePrograms.Clear();
            PowerScheduler.PowerRecords.Clear();
            PowerScheduler.ActivityRecords.Clear();
            PowerScheduler.ActivityIntervals.Clear();
            PowerHistory.Records.Clear();
            PowerHistory.StayAwakeRecords.Clear();
            PowerScheduler.IsShuttingDown = false;
            PowerScheduler.Initialize();
            SplashScreen.CloseSplash();
        }

        /// <summary>Polls the condition every 100 ms for up to the given seconds; false if it never held.</summary>
        internal static bool WaitFor(Func<bool> condition, int seconds)
        {
            for (DateTime end = DateTime.Now.AddSeconds(seconds); DateTime.Now < end; Thread.Sleep(100))
            {
                if (condition())
                {
                    return true;
                }
            }
            return condition();
        }

        /// <summary>Waits up to 10 s for an open window that matches and returns it; fails the test if none opens.</summary>
        internal static Form WaitForForm(Func<Form, bool> match)
        {
            Form found = null;
            Assert.True(WaitFor(() => (found = Ui(() => Application.OpenForms.Cast<Form>().FirstOrDefault(match))) != null, 10), "no such window opened");
            return found;
        }

        /// <summary>Runs the action without waiting, answers the message box it shows and returns the box's text.</summary>
        internal static string Answer(Action action, DialogResult answer)
        {
            var run = UiAsync(action);
            Form box = WaitForForm(form => form.GetType().FullName.Contains("MessageBoxForm"));
            string text = Ui(() => { string t = Field<string>(box, "msgbox_text"); box.DialogResult = answer; return t; });
            Assert.True(run.Wait(TimeSpan.FromSeconds(10)));
            return text;
        }

        /// <summary>
        /// The headers of the grid's visible columns, but the given ones that take the remaining width, whose header
        /// or a shown text is wider than the column.
        /// </summary>
        internal static List<string> CutColumns(DataGridView grid, params int[] remaining)
        {
            return grid.Columns.Cast<DataGridViewColumn>().Where(column => column.Visible && !remaining.Contains(column.Index)
                && new[] { column.HeaderText }.Concat(grid.Rows.Cast<DataGridViewRow>().Select(row => row.Cells[column.Index] is DataGridViewCheckBoxCell ? "" : Convert.ToString(row.Cells[column.Index].FormattedValue)))
                    .Any(text => TextRenderer.MeasureText(text, grid.Font).Width > column.Width)).Select(column => column.HeaderText).ToList();
        }

        /// <summary>
        /// The visible controls under the root that stick out of their parent at the left, right or bottom (a check
        /// box may sit on a group's top border), or that cover a visible sibling.
        /// </summary>
        internal static List<string> Misplaced(Control root)
        {
            var controls = root.Controls.Cast<Control>().Where(control => control.Visible).ToList();
            var misplaced = new List<string>();
            foreach (Control control in controls)
            {
                if (control.Left < 0 || control.Right > root.ClientSize.Width || control.Bottom > root.ClientSize.Height)
                {
                    misplaced.Add(control.Name + " outside " + root.Name);
                }
                misplaced.AddRange(controls.Skip(controls.IndexOf(control) + 1).Where(other => other.Bounds.IntersectsWith(control.Bounds)).Select(other => control.Name + " over " + other.Name));
                misplaced.AddRange(Misplaced(control));
            }
            return misplaced;
        }

        /// <summary>The value of the owner's private instance field.</summary>
        internal static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        /// <summary>Calls the owner's private instance method and returns its result.</summary>
        internal static object Call(object owner, string name, params object[] args)
        {
            return owner.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(owner, args);
        }
    }
}
