/*
 * Checks wake schedules (TaskItem alarms) through the wake schedules window and the engine. Edits
 * in the grid and the panels change TaskItem.Items and come back after TestHost.Restart. The Run
 * now button and a due alarm start a script from MakeScript that logs its arguments to a file, and
 * the debug panel lists log lines. Click and ClickToolStrip are also used by the stay-awake tests.
 * Each test empties TaskItem.Items in its finally block so later tests start without alarms.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Activation;
using Localization;
using Models;
using Xunit;

namespace Sleeper.Tests
{
    /// <summary>
    /// Wake schedules: the window opened from the main window's tool strip, and the alarms the main
    /// window's timer fires.
    /// </summary>
    public class WakeTests
    {
        /// <summary>
        /// Reads the private Button field and calls PerformClick, which runs the handlers at once.
        /// It must run on the UI thread, inside Ui or UiAsync.
        /// </summary>
        internal static void Click(object owner, string button)
        {
            TestHost.Field<Button>(owner, button).PerformClick();
        }

        internal static void ClickToolStrip(string name)
        {
            // The button is looked up by item name in the main window's tool strip.
            TestHost.Field<ToolStrip>(TestHost.Form, "toolStrip").Items[name].PerformClick();
        }

        /// <summary>
        /// A program that appends its arguments as one line to the output file and keeps running
        /// for a few seconds.
        /// </summary>
        internal static string MakeScript(string output)
        {
            // A fresh name in the temp home keeps each test's script separate.
            string path = Path.Combine(TestHost.Home, "alarm-" + Guid.NewGuid().ToString("N").Substring(0, 8) + ".sh");
            // "$@" is echoed as one line, so "--wake now" becomes a single line in the file. exec
            // sleep 3 keeps the process alive for three seconds after writing.
            File.WriteAllText(path, "#!/bin/sh\necho \"$@\" >> '" + output + "'\nexec sleep 3\n");
            Process.Start("chmod", "+x " + path).WaitForExit();
            return path;
        }

        private static WakeSchedulesForm OpenWindow()
        {
            // The click and the Instance read are separate Ui calls, so the window exists before
            // it is returned.
            TestHost.Ui(() => ClickToolStrip("wakeSchedulesButton"));
            return TestHost.Ui(() => WakeSchedulesForm.Instance);
        }

        private static WakeSchedulesGridView Grid(WakeSchedulesForm form)
        {
            return TestHost.Field<WakeSchedulesGridView>(form, "dataGridView");
        }

        private static void Select(WakeSchedulesForm form, TaskItem alarm)
        {
            Grid(form).SelectSchedule(alarm);
        }

        [Fact]
        public void AddDeleteMoveAndTheCheckBoxesChangeTheAlarmList()
        {
            // The list is emptied before the window opens, so the two adds below are the only
            // alarms.
            TestHost.Ui(() => TaskItem.Items.Clear());
            var form = OpenWindow();
            try
            {
                TestHost.Ui(() =>
                {
                    // The grid is reloaded from the emptied list.
                    TestHost.Field<WakeSchedulesGridView>(form, "dataGridView").LoadSchedules();
                    Click(form, "addButton");
                    Click(form, "addButton");
                    Assert.Equal(2, TaskItem.Items.Count);
                    TaskItem first = TaskItem.Items[0], second = TaskItem.Items[1];
                    // A new alarm wakes at 6:00 daily and starts disabled.
                    Assert.Equal(TimeSpan.FromHours(6), first.WakeTime);
                    Assert.IsType<DailyFrequency>(first.Frequency);
                    Assert.False(first.Enabled);
                    // The newest alarm becomes the selected one.
                    Assert.Same(second, Grid(form).GetCurrentSchedule());
                    var panel = TestHost.Field<WakeSchedulePanel>(form, "schedulePanel");
                    Assert.Equal("Daily", TestHost.Field<ComboBox>(panel, "comboBoxTypes").SelectedItem);

                    // With the second alarm selected, stopAllButton moves it to the top and
                    // startAllButton moves it back down, as the asserts show.
                    Click(form, "stopAllButton");
                    Assert.Same(second, TaskItem.Items[0]);
                    Click(form, "startAllButton");
                    Assert.Same(second, TaskItem.Items[1]);

                    // Active ten minutes from now, the alarm is the next wake on the main window's status line; switched
                    // off, it is not.
                    DateTime soon = DateTime.Today.AddHours(DateTime.Now.Hour).AddMinutes(DateTime.Now.Minute + 10);
                    var begins = TestHost.Field<DateTimePicker>(panel, "datePickerBeginsAt");
                    // The picker keeps its date and takes only the new time of day.
                    begins.Value = begins.Value.Date + soon.TimeOfDay;
                    Func<string> status = () => TestHost.Field<ToolStripStatusLabel>(TestHost.Form, "statusLabel").Text;
                    TestHost.Field<CheckBox>(panel, "checkBoxActive").Checked = true;
                    Assert.EndsWith(DateTimeFormatter.FormatDateTime(soon), status());
                    TestHost.Field<CheckBox>(panel, "checkBoxActive").Checked = false;
                    Assert.DoesNotContain(DateTimeFormatter.FormatDateTime(soon), status());
                    TestHost.Field<CheckBox>(panel, "checkBoxActive").Checked = true;
                    // This box enables the task of the selected alarm, which is the second one.
                    TestHost.Field<CheckBox>(TestHost.Field<TaskPanel>(form, "taskPanel"), "_externalTaskCheckBox").Checked = true;
                    Assert.True(second.Enabled);
                    Assert.True(second.Task.Enabled);
                    Assert.False(first.Enabled);

                    var all = TestHost.Field<AllItemsCheckBox>(form, "checkAllCheckBox");
                    // With one of two alarms enabled, the all-items box is indeterminate. The
                    // reflected OnClick click then enables both.
                    Assert.Equal(CheckState.Indeterminate, all.CheckState);
                    typeof(CheckBox).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(all, new object[] { EventArgs.Empty });
                    Assert.True(first.Enabled && second.Enabled);
                    Assert.Equal(CheckState.Checked, all.CheckState);
                });

                // Answering No leaves both alarms, and the box's text is the delete question.
                string question = TestHost.Answer(() => Click(form, "deleteButton"), DialogResult.No);
                Assert.Equal(StringTable.ftn(), question);
                Assert.Equal(2, TestHost.Ui(() => TaskItem.Items.Count));
                // Answering Yes deletes the selected alarm, and the grid drops to one row.
                TestHost.Answer(() => Click(form, "deleteButton"), DialogResult.Yes);
                Assert.Single(TestHost.Ui(() => TaskItem.Items.ToList()));
                Assert.Equal(1, TestHost.Ui(() => Grid(form).Rows.Count));
            }
            finally
            {
                TestHost.Ui(() => { form.Close(); TaskItem.Items.Clear(); });
            }
        }

        [Fact]
        public void EditedTimesAndDaysShowInTheRowAndComeBackAfterARestart()
        {
            var form = OpenWindow();
            try
            {
                TestHost.Ui(() =>
                {
                    TaskItem.Items.Clear();
                    // Two fresh alarms: the first is edited as weekly and the second as monthly.
                    TaskItem weekly = TaskItem.AddNew(), monthly = TaskItem.AddNew();
                    Grid(form).LoadSchedules();
                    var panel = TestHost.Field<WakeSchedulePanel>(form, "schedulePanel");
                    var begins = TestHost.Field<DateTimePicker>(panel, "datePickerBeginsAt");
                    var ends = TestHost.Field<DateTimePicker>(panel, "datePickerEndsAt");
                    var types = TestHost.Field<ComboBox>(panel, "comboBoxTypes");

                    Select(form, weekly);
                    // 23:00 to 01:30 crosses midnight, so the stay-awake is 24:00 − 23:00 + 01:30
                    // = 2:30.
                    begins.Value = begins.Value.Date + new TimeSpan(23, 0, 0);
                    ends.Value = ends.Value.Date + new TimeSpan(1, 30, 0);
                    // Index 1 of the type box is weekly, and index 2 (below) is monthly.
                    types.SelectedIndex = 1;
                    // The days list starts on Monday, so item 6 is Sunday.
                    TestHost.Field<CheckedListBox>(panel, "checkedListBoxDays").SetItemChecked(6, true);
                    Assert.Equal(new TimeSpan(23, 0, 0), weekly.WakeTime);
                    Assert.Equal(new TimeSpan(2, 30, 0), weekly.StayAwake);
                    Assert.Equal(new[] { DayOfWeek.Sunday }, ((DayCheckResult)weekly.Frequency).Days.ToArray());
                    DataGridViewRow row = Grid(form).CurrentRow;
                    // Column 1 shows the type and column 3 the chosen days.
                    Assert.Equal(StringTable.WeeklyKey(), row.Cells[1].Value);
                    Assert.Equal("Sunday", row.Cells[3].Value);

                    Select(form, monthly);
                    types.SelectedIndex = 2;
                    // Item 14 is day 15, since the month days are listed from 1.
                    TestHost.Field<CheckedListBox>(panel, "checkedListBoxMonths").SetItemChecked(14, true);
                    Assert.Equal(new[] { 15 }, ((ItemCheckResult)monthly.Frequency).Days.ToArray());
                    Assert.Equal("15", Grid(form).CurrentRow.Cells[3].Value);

                    form.Close();
                    // Closing and restarting happen in the same UI call, so the list is reloaded
                    // from disk before it is checked.
                    TestHost.Restart();
                    Assert.Equal(2, TaskItem.Items.Count);
                    TaskItem loaded = TaskItem.Items[0];
                    Assert.Equal(weekly.Id, loaded.Id);
                    Assert.Equal(new TimeSpan(23, 0, 0), loaded.WakeTime);
                    // The end time is saved as 01:30, not as the derived 2:30 stay-awake.
                    Assert.Equal(new TimeSpan(1, 30, 0), loaded.EndsAt);
                    Assert.Equal(new[] { DayOfWeek.Sunday }, ((DayCheckResult)loaded.Frequency).Days.ToArray());
                    Assert.Equal(new[] { 15 }, ((ItemCheckResult)TaskItem.Items[1].Frequency).Days.ToArray());
                });
            }
            finally
            {
                TestHost.Ui(() => { WakeSchedulesForm.Instance?.Close(); TaskItem.Items.Clear(); });
            }
        }

        [Fact]
        public void RunNowStartsTheProgramWithItsArgumentsAndItsLastRunSurvivesARestart()
        {
            string output = Path.Combine(TestHost.Home, "run-now.txt");
            string script = MakeScript(output);
            var form = OpenWindow();
            try
            {
                TaskPanel panel = TestHost.Ui(() =>
                {
                    TaskItem.Items.Clear();
                    TaskItem.AddNew();
                    Grid(form).LoadSchedules();
                    var taskPanel = TestHost.Field<TaskPanel>(form, "taskPanel");
                    // Sets the script, its arguments and this checkbox, which makes the task start
                    // minimized, as checked below.
                    TestHost.Field<TextBox>(taskPanel, "_externalTaskAppTextBox").Text = script;
                    TestHost.Field<TextBox>(taskPanel, "_externalTaskTextBox").Text = "--wake now";
                    TestHost.Field<CheckBox>(taskPanel, "_forgetApplicationCheckBox").Checked = true;
                    // This button runs the task at once. The script then appends its arguments to
                    // the output file.
                    Click(taskPanel, "_findMatchingExternalTaskButton");
                    return taskPanel;
                });
                Assert.True(TestHost.WaitFor(() => File.Exists(output), 10));
                // The file holds one line with both arguments, so the script ran once.
                Assert.Equal(new[] { "--wake now" }, File.ReadAllLines(output));
                TestHost.Ui(() =>
                {
                    TaskItem alarm = TaskItem.Items[0];
                    Assert.True(alarm.Task.StartMinimized);
                    // Column 5 shows only the program's file name.
                    Assert.Equal(Path.GetFileName(script), Grid(form).CurrentRow.Cells[5].Value);
                    // The label shows the task's last run time, formatted, and it is not empty
                    // after the run.
                    string lastRun = TestHost.Field<Label>(panel, "_externalTaskMatchDisclosure").Text;
                    Assert.Equal(DateTimeFormatter.FormatDateTimeOrEmpty(alarm.Task.LastRun), lastRun);
                    Assert.NotEqual(string.Empty, lastRun);

                    form.Close();
                    TestHost.Restart();
                    form = OpenWindow();
                    panel = TestHost.Field<TaskPanel>(form, "taskPanel");
                    // After a restart, the label shows the same last run, loaded from disk along
                    // with the target.
                    Assert.Equal(lastRun, TestHost.Field<Label>(panel, "_externalTaskMatchDisclosure").Text);
                    Assert.Equal(script, TaskItem.Items[0].Task.Target);
                });
                Assert.Empty(TestHost.Ui(() => TestHost.Misplaced(form)));

                // Answering No keeps the target, and answering Yes clears it to an empty string.
                TestHost.Answer(() => Click(panel, "_removeExternalTaskButton"), DialogResult.No);
                Assert.Equal(script, TestHost.Ui(() => TaskItem.Items[0].Task.Target));
                TestHost.Answer(() => Click(panel, "_removeExternalTaskButton"), DialogResult.Yes);
                Assert.Equal(string.Empty, TestHost.Ui(() => TaskItem.Items[0].Task.Target));
            }
            finally
            {
                TestHost.Ui(() => { WakeSchedulesForm.Instance?.Close(); TaskItem.Items.Clear(); });
            }
        }

        [Fact]
        public void DueAlarmStartsItsProgramOnceExtendsTheStayAwakeAndArmsTheNextWake()
        {
            string output = Path.Combine(TestHost.Home, "due.txt");
            // The wake time is one minute ago, wrapping at midnight: at 00:00:30 it is (00:00:30 +
            // 24:00 − 00:01) mod 24:00 = 23:59:30.
            TaskItem alarm = new TaskItem(TimeSpan.FromTicks((DateTime.Now.TimeOfDay.Ticks + TimeSpan.TicksPerDay - TimeSpan.TicksPerMinute) % TimeSpan.TicksPerDay));
            alarm.Enabled = true;
            alarm.StayAwake = TimeSpan.FromMinutes(30);
            alarm.Task.Enabled = true;
            alarm.Task.Target = MakeScript(output);
            alarm.Task.Arguments = "due 1";
            try
            {
                TestHost.Ui(() =>
                {
                    // Any earlier timed stay-awake is cleared, so QuietUntil below comes from this
                    // alarm.
                    PowerScheduler.ClearTimedStayAwake();
                    TaskItem.Items.Clear();
                    TaskItem.Items.Add(alarm);
                    // Two ticks run the due alarm; the single line in the file later shows the
                    // program started only once.
                    TestHost.Form.EngineTimer_Tick(null, EventArgs.Empty);
                    TestHost.Form.EngineTimer_Tick(null, EventArgs.Empty);
                    // The 30-minute stay-awake puts QuietUntil more than 29 minutes ahead.
                    Assert.True(PowerScheduler.QuietUntil > DateTime.Now.AddMinutes(29));
                    DateTime armed = WakeLockManager.GetTimerTime();
                    // The wake timer is armed in the future and no later than the alarm's next
                    // run, and the log records that time.
                    Assert.True(armed > DateTime.Now && armed <= alarm.NextRunTime(DateTime.Now));
                    Assert.Contains(PowerScheduler.LogLines, line => line.EndsWith(StringTable.WakeTimerSetPrefix() + DateTimeFormatter.FormatDateTime(armed) + StringTable.GetString313()));
                });
                Assert.True(TestHost.WaitFor(() => File.Exists(output), 10));
                // The extra half second gives a second run time to append a line before the file
                // is read.
                Thread.Sleep(500);
                Assert.Equal(new[] { "due 1" }, File.ReadAllLines(output));
            }
            finally
            {
                TestHost.Ui(() => { PowerScheduler.ClearTimedStayAwake(); TaskItem.Items.Clear(); });
            }
        }

        [Fact]
        public void DisabledAlarmDoesNothingAndADisabledProgramOnlyKeepsTheMachineAwake()
        {
            string output = Path.Combine(TestHost.Home, "disabled.txt");
            TimeSpan due = TimeSpan.FromTicks((DateTime.Now.TimeOfDay.Ticks + TimeSpan.TicksPerDay - TimeSpan.TicksPerMinute) % TimeSpan.TicksPerDay);
            TaskItem alarm = new TaskItem(due);
            alarm.StayAwake = TimeSpan.FromMinutes(20);
            alarm.Task.Enabled = true;
            alarm.Task.Target = MakeScript(output);
            try
            {
                TestHost.Ui(() =>
                {
                    PowerScheduler.ClearTimedStayAwake();
                    TaskItem.Items.Clear();
                    TaskItem.Items.Add(alarm);
                    // A disabled alarm runs nothing and adds no quiet time.
                    Assert.False(TaskItem.RunDueTasks());
                    Assert.False(PowerScheduler.IsQuiet);

                    // The alarm is now enabled but its task is disabled. RunDueTasks still returns
                    // false, yet the 20-minute stay-awake applies.
                    alarm.Enabled = true;
                    alarm.Task.Enabled = false;
                    Assert.False(TaskItem.RunDueTasks());
                    Assert.True(PowerScheduler.QuietUntil > DateTime.Now.AddMinutes(19));
                });
                // After a second, the script has still not written its file, so it never started.
                Thread.Sleep(1000);
                Assert.False(File.Exists(output));
            }
            finally
            {
                TestHost.Ui(() => { PowerScheduler.ClearTimedStayAwake(); TaskItem.Items.Clear(); });
            }
        }

        [Fact]
        public void DebugPanelListsTheLatestLogLines()
        {
            var form = OpenWindow();
            try
            {
                TestHost.Ui(() =>
                {
                    // A known line is logged before the panel is filled, so it must be the last
                    // non-empty line.
                    PowerScheduler.LogMessage("wake debug line");
                    TestHost.Field<CheckBox>(form, "debugCheckBox").Checked = true;
                    Assert.True(TestHost.Field<Panel>(form, "debugPanel").Visible);
                    Click(form, "debugButton");
                    string[] lines = TestHost.Field<TextBox>(form, "debugResults").Lines;
                    Assert.EndsWith("wake debug line", lines.Last(line => line.Length > 0));
                    // The listing stays bounded, whatever the length of the log.
                    Assert.True(lines.Length <= 102);
                });
            }
            finally
            {
                TestHost.Ui(() => form.Close());
            }
        }
    }
}
