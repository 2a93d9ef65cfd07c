using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Activation;
using Localization;
using Models;
using Microsoft.Win32;

namespace Sleeper
{
    /// <summary>
    /// The main window: the graph of the last days, a tool strip that opens the other windows, and the timer that
    /// drives the engine (sleep schedules, wake alarms, the state file). It must exist before
    /// PowerScheduler.Initialize runs, because start-up already refreshes its activity view.
    /// </summary>
    public class MainForm : Form
    {
        internal static MainForm Instance;

        /// <summary>
        /// Set once a suspend has been recorded, so the late Suspend event from the OS is not recorded again.
        /// Cleared on Resume.
        /// </summary>
        internal bool IsSuspended { get; set; }

        internal TimeSeriesGraphControl Graph;

        private ToolStrip toolStrip;
        private StatusStrip statusStrip;
        private ToolStripStatusLabel statusLabel;
        private Timer engineTimer;
        private DateTime lastSavedChange;
        private bool activityRefreshPending;

        public MainForm()
        {
            Instance = this;
            InitializeComponent();
        }

        /// <summary>
        /// Called by each child window in its Load, after its stored placement was applied. A placement that lies
        /// on no screen is replaced by one centred on the main window's screen. A size below the window's minimum is
        /// raised to it, as Windows does and Mono does not; Mono also leaves the minimum as designed (at a 6 x 13
        /// font) where Windows scales it with the controls.
        /// </summary>
        internal static void PositionChild(Form form)
        {
            Rectangle bounds = form.Bounds;
            if (bounds.Width <= 0 || bounds.Height <= 0 || !Screen.AllScreens.Any(s => s.WorkingArea.IntersectsWith(bounds)))
            {
                Rectangle area = (Instance != null ? Screen.FromControl(Instance) : Screen.PrimaryScreen).WorkingArea;
                Size size = (bounds.Width <= 0 || bounds.Height <= 0) ? form.MinimumSize : bounds.Size;
                form.Bounds = new Rectangle(area.X + (area.Width - size.Width) / 2, area.Y + (area.Height - size.Height) / 2, size.Width, size.Height);
            }
            SizeF font = form.CurrentAutoScaleDimensions;
            form.MinimumSize = new Size((int)(form.MinimumSize.Width * font.Width / 6), (int)(form.MinimumSize.Height * font.Height / 13));
            form.Size = new Size(Math.Max(form.Width, form.MinimumSize.Width), Math.Max(form.Height, form.MinimumSize.Height));
            // Load may run while the window's constructor still suspends its layout.
            form.BeginInvoke((MethodInvoker)form.PerformLayout);
        }

        /// <summary>
        /// Beeps are played only while this is false.
        /// </summary>
        internal static bool IsShown()
        {
            return Instance != null && Instance.Visible && Instance.WindowState != FormWindowState.Minimized;
        }

        /// <summary>
        /// Raised on the SystemEvents thread (or by the suspend stand-in): handled later on the UI thread, never
        /// waited for, because the UI thread may be inside the suspend call.
        /// </summary>
        internal void OnPowerModeChanged(PowerModeChangedEventArgs e)
        {
            BeginInvoke((MethodInvoker)(() =>
            {
                PowerScheduler.HandlePowerMode(e);
                if (e.Mode == PowerModes.Resume)
                {
                    IsSuspended = false;
                    PowerScheduler.RebuildWakeEvents();
                    PowerScheduler.MergeWakeReasons();
                    PowerScheduler.ScheduleWakeTimer(DateTime.Now);
                    PowerScheduler.WriteStateFile();
                    RefreshData();
                }
            }));
        }

        /// <summary>
        /// Shows the countdown before a sleep; true when it ran out, false when it was cancelled.
        /// </summary>
        internal bool ConfirmSuspend(PowerState state, IdleSession plan, int delaySeconds)
        {
            if (InvokeRequired)
            {
                return (bool)Invoke((Func<bool>)(() => ConfirmSuspend(state, plan, delaySeconds)));
            }
            PowerScheduler.PlayWarningBeep();
            using (SleepWarningDialog dialog = new SleepWarningDialog { session = plan, countdownSeconds = delaySeconds, pendingPowerState = state })
            {
                return dialog.ShowDialog() == DialogResult.OK;
            }
        }

        /// <summary>
        /// Called after every activity record, from any thread and also before the window exists: redraws the
        /// graph once per burst of records.
        /// </summary>
        internal void RefreshActivity()
        {
            if (!IsHandleCreated || IsDisposed || activityRefreshPending)
            {
                return;
            }
            activityRefreshPending = true;
            BeginInvoke((MethodInvoker)(() =>
            {
                activityRefreshPending = false;
                if (!IsDisposed)
                {
                    Graph.RedrawChart();
                    Graph.RefreshSettingsControls();
                }
            }));
        }

        /// <summary>
        /// After a sleep schedule or wake alarm changed: re-arms the wake timer and shows the next wake.
        /// </summary>
        internal void RefreshSchedules()
        {
            PowerScheduler.ScheduleWakeTimer(DateTime.Now);
            ShowStatus();
        }

        internal void RefreshData()
        {
            PowerScheduler.MergeWakeReasons();
            Graph.RedrawChart();
            Graph.RefreshSettingsControls();
            SleepJournalForm.Instance?.RefreshFilter();
        }

        /// <summary>
        /// Opens the sleep journal at the record of the given time.
        /// </summary>
        internal void ShowTime(DateTime time)
        {
            ShowSleepJournal();
            SleepJournalForm.Instance.SelectDate(time);
        }

        /// <summary>
        /// Brings the main window up and makes the graph show and blink the given period.
        /// </summary>
        internal void ExamineNoSleepState(DateTime start, DateTime end)
        {
            if (WindowState == FormWindowState.Minimized)
            {
                WindowState = FormWindowState.Normal;
            }
            Activate();
            Graph.SelectDateRange(start, end);
        }

        private static void ShowSleepJournal()
        {
            if (SleepJournalForm.Instance == null)
            {
                new SleepJournalForm().Show();
            }
            else
            {
                SleepJournalForm.Instance.ShowAndActivate();
            }
        }

        private static void ShowSleepSchedules()
        {
            if (SleepSchedulesForm.Instance == null)
            {
                new SleepSchedulesForm().Show();
            }
            else
            {
                SleepSchedulesForm.Instance.ShowAndActivate();
            }
        }

        private static void ShowWakeSchedules()
        {
            if (WakeSchedulesForm.Instance == null)
            {
                new WakeSchedulesForm();
            }
            WakeSchedulesForm.Instance.ShowAndActivate();
        }

        private static void ShowSystemInfoCapture()
        {
            if (SystemInfoCaptureForm.Current == null)
            {
                new SystemInfoCaptureForm().Show();
            }
            else
            {
                SystemInfoCaptureForm.Current.ShowAndActivate();
            }
        }

        private void ShowStatus()
        {
            DateTime next = PowerScheduler.NextWakeTime;
            statusLabel.Text = string.Join(", ", PowerScheduler.GetActiveSleepPlanNames())
                + (DateTimeFormatter.IsValid(next) ? "   Next wake: " + DateTimeFormatter.FormatDateTime(next) : "");
        }

        private void MainForm_Load(object sender, EventArgs e)
        {
            Text = StringTable.GetString177();
            PowerScheduler.Policy.MainViewWindowGeometry.ApplyTo(this);
            PositionChild(this);
            Graph.Days = Math.Max(1, Math.Min(10, PowerScheduler.Policy.GraphDays));
            Graph.ShowLegend = PowerScheduler.Policy.ShowLegend;
            Graph.EnabledSeries = PowerScheduler.Policy.SeriesVisible;
            Graph.CustomPolicies = PowerScheduler.Policy.SeriesExcluded;
            Graph.RefreshSettingsControls();
            Graph.RedrawChart();
            lastSavedChange = LatestChange();
            RefreshSchedules();
            engineTimer.Interval = PowerScheduler.DefaultIntervalSeconds * 1000;
            engineTimer.Start();
        }

        private void MainForm_Shown(object sender, EventArgs e)
        {
            SplashScreen.CloseSplash();
            PowerScheduler.StartKeepAlive();
            // Windows that were open when the program last ended are opened again.
            if (PowerScheduler.Policy.SleepJournalWindowGeometry.visible)
            {
                ShowSleepJournal();
            }
            if (PowerScheduler.Policy.SleepSchedulesWindowGeometry.visible)
            {
                ShowSleepSchedules();
            }
            if (PowerScheduler.Policy.WakeSchedulesWindowGeometry.visible)
            {
                ShowWakeSchedules();
            }
            if (PowerScheduler.Policy.StayAwakeProgramsWindowGeometry.visible)
            {
                StayAwakeProgramsForm.ShowWindow();
            }
            if (PowerScheduler.Policy.SystemInfoCaptureWindowGeometry.visible)
            {
                ShowSystemInfoCapture();
            }
            if (PowerScheduler.Policy.StartMinimized)
            {
                WindowState = FormWindowState.Minimized;
            }
        }

        private static DateTime LatestChange()
        {
            return SleepSchedule.LatestChange > TaskItem.LatestChange ? SleepSchedule.LatestChange : TaskItem.LatestChange;
        }

        /// <summary>
        /// Every DefaultIntervalSeconds: what nothing else in the engine starts.
        /// </summary>
        internal void EngineTimer_Tick(object sender, EventArgs e)
        {
            // A wake without a Resume event still ends the suspended state.
            if (IsSuspended && PowerScheduler.LastResumeTime > PowerScheduler.LastSuspendTime)
            {
                IsSuspended = false;
            }
            PowerScheduler.CheckWakeGap();
            if (!IsSuspended)
            {
                PowerScheduler.ApplySleepPlan();
            }
            if (TaskItem.RunDueTasks())
            {
                WakeSchedulesForm.Instance?.ReloadItems();
            }
            if (PowerScheduler.MergeWakeReasons())
            {
                RefreshData();
            }
            SleepSchedulesForm.Instance?.RefreshGrid();
            RefreshSchedules();
            PowerScheduler.WriteStateFile();
            DateTime latest = LatestChange();
            if (latest != lastSavedChange)
            {
                lastSavedChange = latest;
                PowerScheduler.SaveSettings();
            }
        }

        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            engineTimer.Stop();
            // Open windows store their placement as visible, so they open again at the next start.
            SleepJournalForm.Instance?.SaveLayoutState(true);
            SleepSchedulesForm.Instance?.ApplyLayout(true);
            WakeSchedulesForm.Instance?.SetWindowState(true);
            StayAwakeProgramsForm.Instance?.SetWindowState(true);
            SystemInfoCaptureForm.Current?.SetWindowPlacementEnabled(true);
            PowerScheduler.Policy.GraphDays = Graph.Days;
            PowerScheduler.Policy.ShowLegend = Graph.ShowLegend;
            PowerScheduler.Policy.SeriesVisible = Graph.EnabledSeries;
            PowerScheduler.Policy.SeriesExcluded = Graph.CustomPolicies;
            PowerScheduler.Policy.MainViewWindowGeometry.CaptureFrom(this, true);
            PowerScheduler.Shutdown(true);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && Instance == this)
            {
                Instance = null;
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            toolStrip = new ToolStrip();
            statusStrip = new StatusStrip();
            statusLabel = new ToolStripStatusLabel();
            Graph = new TimeSeriesGraphControl();
            engineTimer = new Timer();
            SuspendLayout();

            toolStrip.Name = "toolStrip";
            toolStrip.GripStyle = ToolStripGripStyle.Hidden;
            toolStrip.Items.Add(new ToolStripButton("Sleep journal", null, (s, e) => ShowSleepJournal(), "sleepJournalButton"));
            toolStrip.Items.Add(new ToolStripButton("Sleep schedules", null, (s, e) => ShowSleepSchedules(), "sleepSchedulesButton"));
            toolStrip.Items.Add(new ToolStripButton("Wake schedules", null, (s, e) => ShowWakeSchedules(), "wakeSchedulesButton"));
            toolStrip.Items.Add(new ToolStripButton("Stay-awake programs", null, (s, e) => StayAwakeProgramsForm.ShowWindow(), "stayAwakeProgramsButton"));
            toolStrip.Items.Add(new ToolStripButton("System info capture", null, (s, e) => ShowSystemInfoCapture(), "systemInfoCaptureButton"));
            toolStrip.Items.Add(new ToolStripButton("Monitors", null, (s, e) => MonitorsForm.ShowWindow(), "monitorsButton"));

            statusStrip.Name = "statusStrip";
            statusStrip.Items.Add(statusLabel);

            Graph.Name = "graph";
            Graph.Dock = DockStyle.Fill;

            engineTimer.Tick += EngineTimer_Tick;

            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(734, 661);
            Controls.Add(Graph);
            Controls.Add(toolStrip);
            Controls.Add(statusStrip);
            Name = "MainForm";
            StartPosition = FormStartPosition.Manual;
            Load += MainForm_Load;
            Shown += MainForm_Shown;
            FormClosing += MainForm_FormClosing;
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
