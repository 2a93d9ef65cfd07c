/*
 * Tests that drive the capture window, its run-removal dialog and the idle monitor through the
 * running program's own controls. Each test first calls TestHost.Start, then reaches private
 * controls by field name through TestHost.Field and touches them only inside TestHost.Ui calls.
 * All tests share one IdleMonitor (PowerScheduler.IdleWatcher) and its Target.Runs, so they
 * compare run counts with the count they started from. Tests that change shared state (monitor
 * enabled, a threshold, the text-pane setting, added runs) put it back at their end or in a
 * finally block.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using Activation;
using Localization;
using Models;
using Xunit;

namespace Sleeper.Tests
{
    public class CaptureTests
    {
        /// <summary>
        /// The single monitor the program runs. Every test reads and changes this same instance.
        /// </summary>
        private static IdleMonitor Monitor => PowerScheduler.IdleWatcher;

        /// <summary>Opens the capture window from the main window's tool strip (or brings it back).</summary>
        private static SystemInfoCaptureForm Open()
        {
            return TestHost.Ui(() =>
            {
                // Clicks the item named systemInfoCaptureButton on the first ToolStrip directly on
                // the main form, then reads SystemInfoCaptureForm.Current in the same UI call, so
                // the form returned is the one that click shows.
                TestHost.Form.Controls.OfType<ToolStrip>().First().Items["systemInfoCaptureButton"].PerformClick();
                return SystemInfoCaptureForm.Current;
            });
        }

        private static Series Series(SystemInfoCaptureForm form, string name)
        {
            // The chart is two private fields deep: the form's perfGraphControl1, then that
            // control's chart. The series is then picked by its name, such as "CPU" or "Disk".
            return TestHost.Field<Chart>(TestHost.Field<PerformanceGraphControl>(form, "perfGraphControl1"), "chart").Series[name];
        }

        /// <summary>Answers the message box the running click shows and returns its text.</summary>
        private static string Answer(DialogResult answer)
        {
            // The box is found by its type name only. Its msgbox_text is read before DialogResult
            // is set, because setting DialogResult on a shown modal form closes it.
            Form box = TestHost.WaitForForm(form => form.GetType().FullName.Contains("MessageBoxForm"));
            return TestHost.Ui(() => { string text = TestHost.Field<string>(box, "msgbox_text"); box.DialogResult = answer; return text; });
        }

        [Fact]
        public void StartSamplesIntoTheGraphAndStopKeepsTheRunWithItsCsv()
        {
            TestHost.Start();
            SystemInfoCaptureForm form = Open();
            // The field names are the other way round from the roles: toggleOff is the start
            // button and toggleOn the stop button, as the texts asserted below confirm.
            Button start = TestHost.Field<Button>(form, "toggleOff");
            Button stop = TestHost.Field<Button>(form, "toggleOn");
            // Each button says what it does, in its text and its tip.
            ToolTip tips = TestHost.Field<ToolTip>(form, "toolTip");
            Assert.Equal(new[] { "Capture", "Start capturing.", "Stop", "Stop capturing." }, TestHost.Ui(() => new[] { start.Text, tips.GetToolTip(start), stop.Text, tips.GetToolTip(stop) }));
            TestHost.Ui(() => start.PerformClick());
            // An empty pass through the UI thread, made before the button colours are read.
            TestHost.Ui(() => { });
            Assert.True(TestHost.Ui(() => stop.BackColor == Color.Coral && start.BackColor != Color.LightSkyBlue));
            // While capturing, the duration label begins with the active-duration text. After Stop
            // it is empty.
            Assert.StartsWith(StringTable.ActiveDurationText(), TestHost.Ui(() => TestHost.Field<Label>(form, "applyingDur").Text));
            // The first sample is taken at the start, the next one by the capture's timer.
            Assert.True(TestHost.WaitFor(() => TestHost.Ui(() => Series(form, "CPU").Points.Count >= 2 && Series(form, "Network").Points.Count >= 2), 15), "the graph got no samples");

            TestHost.Ui(() => stop.PerformClick());
            TestHost.Ui(() => { });
            Assert.True(TestHost.Ui(() => start.BackColor == Color.LightSkyBlue && stop.BackColor != Color.Coral));
            Assert.Equal(string.Empty, TestHost.Ui(() => TestHost.Field<Label>(form, "applyingDur").Text));
            // The run just stopped is expected last in Runs, and the monitor must no longer be
            // active.
            CaptureRun run = Monitor.Target.Runs.Last();
            Assert.False(Monitor.IsActive());
            Assert.True(run.Records.Count >= 3);
            Assert.Equal(run.Ended - run.Started, run.GetDuration());
            Assert.True(run.GetDuration() >= TimeSpan.FromSeconds(4));
            // The graph keeps one Disk point per record of the run.
            Assert.Equal(run.Records.Count, TestHost.Ui(() => Series(form, "Disk").Points.Count));
            string file = Path.Combine(PowerScheduler.GetDataFilePath, Monitor.Target.GetFolderName(), run.GetDirectoryName());
            string[] lines = File.ReadAllLines(file);
            // The run's file has one line more than the run has records, and it ends with the last
            // record's CSV line.
            Assert.Equal(run.Records.Count + 1, lines.Length);
            Assert.Equal(run.Records.Last().ToCsvLine(), lines.Last());

            // The next start of the program reads the run back from its file.
            IdleMonitor restarted = new IdleMonitor();
            restarted.Initialize();
            CaptureRun reread = restarted.Target.Runs.Single(r => r.GetDirectoryName() == run.GetDirectoryName());
            Assert.Equal(run.Records.Count, reread.Records.Count);
            Assert.Equal(run.Ended.ToString("s"), reread.Ended.ToString("s"));
        }

        [Fact]
        public void SleepEndsTheRunAndTheNextTickStartsANewOne()
        {
            TestHost.Start();
            int runs = Monitor.Target.Runs.Count;
            // Enabled here and disabled again in finally, so other tests find the monitor as it
            // was.
            TestHost.Ui(() => Monitor.SetEnabled(true));
            try
            {
                // After ReleaseScheduledTasks the monitor must be inactive but still enabled, with
                // one more run (the ended one) in the list. A second new run must appear once the
                // monitor becomes active again.
                PowerScheduler.ReleaseScheduledTasks();
                Assert.False(Monitor.IsActive());
                Assert.True(Monitor.IsEnabled());
                Assert.Equal(runs + 1, Monitor.Target.Runs.Count);
                Assert.True(TestHost.WaitFor(() => Monitor.IsActive(), 10), "no new run after the sleep");
                Assert.Equal(runs + 2, Monitor.Target.Runs.Count);
            }
            finally
            {
                TestHost.Ui(() => Monitor.SetEnabled(false));
            }
        }

        [Fact]
        public void ThresholdLinesFollowThePolicyPanel()
        {
            TestHost.Start();
            SystemInfoCaptureForm form = Open();
            SleepPolicyPanel panel = TestHost.Field<SleepPolicyPanel>(form, "sleepPolUi");
            ComboBox policies = TestHost.Field<ComboBox>(panel, "comboBoxPolicySelection");
            // Reads the three threshold series. Distinct().Single() throws unless all points of a
            // series have one value, so a line with a step in it fails the test.
            Func<float[]> lines = () => TestHost.Ui(() => new[] { StringTable._RIDX_ChartTag_WinsleepStayAwake(), StringTable._RIDX_ChartTag_OtherAppStayAwake(), StringTable._RIDX_ChartTag_AdminAppStayAwake() }
                .Select(tag => Series(form, tag).Points.Select(p => (float)p.YValues[0]).Distinct().Single()).ToArray());

            IdleSession other = TestHost.Ui(() =>
            {
                // Chooses a plan other than the one shown, so selecting it through the combo box
                // by name really changes the lines.
                IdleSession plan = PowerScheduler.SleepPlans.First(p => p != panel.SelectedPolicy);
                policies.SelectedItem = plan.GetName();
                return plan;
            });
            // The lines show the plan's TurnOffMonitorAfter, LockWorkstationAfter and
            // ReducedBrightness, in that order.
            Assert.Equal(new[] { other.Timeouts.TurnOffMonitorAfter, other.Timeouts.LockWorkstationAfter, other.Timeouts.ReducedBrightness }, lines());

            // Though named disk, this holds LockWorkstationAfter, the second line. The new value
            // always differs from it: 7 becomes 8, and anything else, such as 5, becomes 7.
            // finally puts the old value back.
            float disk = other.Timeouts.LockWorkstationAfter;
            NumericUpDown diskThreshold = TestHost.Field<NumericUpDown>(panel, "numericLockScreenTimeout");
            try
            {
                TestHost.Ui(() => diskThreshold.Value = disk == 7 ? 8 : 7);
                Assert.Equal(disk == 7 ? 8 : 7, lines()[1]);
            }
            finally
            {
                TestHost.Ui(() => diskThreshold.Value = (decimal)disk);
            }
        }

        /// <summary>Clicks the tick box of each run's row in turn, as Mono raises a click on it.</summary>
        private static void Click(RemoveCaptureRunsDialog dialog, params CaptureRun[] runs)
        {
            // Finds a run's row through each row item's private run field, makes column 0 of that
            // row current, then calls OnCellContentClick directly.
            PerformanceCaptureRunsGridView grid = TestHost.Field<PerformanceCaptureRunsGridView>(dialog, "dataGridView");
            List<object> rows = TestHost.Field<IList>(grid, "rows").Cast<object>().ToList();
            foreach (CaptureRun run in runs)
            {
                int row = rows.FindIndex(item => TestHost.Field<CaptureRun>(item, "run") == run);
                grid.CurrentCell = grid[0, row];
                TestHost.Call(grid, "OnCellContentClick", new DataGridViewCellEventArgs(0, row));
            }
        }

        [Fact]
        public void RemoveRunsListsNewestFirstAndDeletesTheTickedOnes()
        {
            TestHost.Start();
            SystemInfoCaptureForm form = Open();
            PerformanceGraphControl graph = TestHost.Field<PerformanceGraphControl>(form, "perfGraphControl1");
            DateTime now = DateTime.Now;
            List<CaptureRun> made = new List<CaptureRun>();
            // Runs started 130, 110 and 120 hours ago (hoursAgo plus 100), each with one record at
            // its start. Each is put at the front of Runs under a lock on Target and saved to its
            // file. made[2] is the 120-hour run, the middle one in time.
            foreach (int hoursAgo in new[] { 30, 10, 20 })
            {
                CaptureRun run = new CaptureRun(now.AddHours(-hoursAgo - 100));
                run.Records.Add(new CaptureRecord { Time = run.Started, Cpu = 1 });
                lock (Monitor.Target)
                {
                    Monitor.Target.Runs.Insert(0, run);
                }
                Monitor.Captures.SaveRun(Monitor.Target, run);
                made.Add(run);
            }
            CaptureRun middle = made[2];
            Func<CaptureRun, string> fileOf = run => Path.Combine(PowerScheduler.GetDataFilePath, Monitor.Target.GetFolderName(), run.GetDirectoryName());

            // With none ticked the all-items box says so, and Delete closes the dialog, removing nothing.
            var click = TestHost.UiAsync(() => TestHost.Field<Button>(graph, "removeRunsButton").PerformClick());
            var dialog = (RemoveCaptureRunsDialog)TestHost.WaitForForm(f => f is RemoveCaptureRunsDialog);
            List<DateTime> listed = TestHost.Ui(() => TestHost.Field<PerformanceCaptureRunsGridView>(dialog, "dataGridView").Rows.Cast<DataGridViewRow>().Select(r => (DateTime)r.Cells[1].Value).ToList());
            // The start-time column (cell 1) must be in descending order, and the dialog must list
            // every run.
            Assert.Equal(listed.OrderByDescending(t => t), listed);
            Assert.Equal(Monitor.Target.Runs.Count, listed.Count);
            Assert.Empty(TestHost.Ui(() => TestHost.CutColumns(TestHost.Field<PerformanceCaptureRunsGridView>(dialog, "dataGridView"), 4)));
            Assert.Equal(StringTable.NoneSelectedText(), TestHost.Ui(() => TestHost.Field<AllItemsCheckBox>(dialog, "outerAllItemsCheckBox").Text));
            // With nothing ticked, Delete asks no question: the click finishes and all three runs
            // remain.
            TestHost.Ui(() => TestHost.Field<Button>(dialog, "deleteButton").PerformClick());
            Assert.True(click.Wait(TimeSpan.FromSeconds(10)));
            Assert.True(made.All(Monitor.Target.Runs.Contains));

            // Declining the confirmation keeps the dialog open; confirming removes the ticked run and its file.
            click = TestHost.UiAsync(() => TestHost.Field<Button>(graph, "removeRunsButton").PerformClick());
            dialog = (RemoveCaptureRunsDialog)TestHost.WaitForForm(f => f is RemoveCaptureRunsDialog);
            // Ticking another run twice leaves it unticked.
            TestHost.Ui(() => Click(dialog, made[0], made[0], middle));
            var delete = TestHost.UiAsync(() => TestHost.Field<Button>(dialog, "deleteButton").PerformClick());
            // Answering No lets Delete return while the dialog stays open.
            Assert.Contains(CsvFormatter.FormatCount(StringTable.RunUnit(), 1), Answer(DialogResult.No));
            Assert.True(delete.Wait(TimeSpan.FromSeconds(10)));
            Assert.True(TestHost.Ui(() => dialog.Visible));
            delete = TestHost.UiAsync(() => TestHost.Field<Button>(dialog, "deleteButton").PerformClick());
            // Answering Yes closes the dialog, which ends the first click. Only middle and its
            // file are gone.
            Answer(DialogResult.Yes);
            Assert.True(click.Wait(TimeSpan.FromSeconds(10)));
            Assert.DoesNotContain(middle, Monitor.Target.Runs);
            Assert.False(File.Exists(fileOf(middle)));
            Assert.True(File.Exists(fileOf(made[0])) && Monitor.Target.Runs.Contains(made[1]));
            // Removes the three runs this test added.
            Monitor.Captures.RemoveRuns(made, true);
        }

        [Fact]
        public void TextPaneCheckBoxShowsAndHidesThePaneAndIsSaved()
        {
            TestHost.Start();
            SystemInfoCaptureForm form = Open();
            CheckBox box = TestHost.Field<CheckBox>(form, "cbPwrAction");
            // Flips the box from whatever state it is in and sets it back at the end, leaving the
            // setting as found.
            bool was = TestHost.Ui(() => box.Checked);
            TestHost.Ui(() => box.Checked = !was);
            Assert.Equal(!was, TestHost.Ui(() => TestHost.Field<Panel>(form, "statusTxt").Visible));
            Assert.Equal(!was, PowerScheduler.Policy.EnableDataCache);
            // The change reaches the policy at once, and its settings string carries the flag with
            // the new value.
            Assert.Contains(SettingsParser.ToKeyFlag(StringTable.EnableDataCacheKey(), !was), PowerScheduler.Policy.ToSettingsString());

            // Opened again, the window shows the pane as it was left.
            TestHost.Ui(() => form.Close());
            form = Open();
            Assert.Equal(!was, TestHost.Ui(() => TestHost.Field<CheckBox>(form, "cbPwrAction").Checked && TestHost.Field<Panel>(form, "statusTxt").Visible));
            Assert.Empty(TestHost.Ui(() => TestHost.Misplaced(form)));
            TestHost.Ui(() => TestHost.Field<CheckBox>(form, "cbPwrAction").Checked = was);
            Assert.Equal(was, TestHost.Ui(() => TestHost.Field<Panel>(form, "statusTxt").Visible));
        }
    }
}
