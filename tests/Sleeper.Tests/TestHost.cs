using System;
using System.IO;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using Activation;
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
    }
}
