/*
 * Drives the sleep schedules window through its controls on the UI thread and checks the effect on
 * PowerScheduler's shared schedules, plans and settings. Tests reach private controls by field
 * name through TestHost.Field and open the window through Open. Where a button raises a modal box,
 * a test either uses TestHost.Answer or clicks on a background task with TestHost.UiAsync and
 * waits for the box. Most tests replace PowerScheduler.WakeSchedules first, because every test
 * shares one static scheduler, and some call Restart to check what is saved. Tests that enable a
 * schedule turn it off before ending.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Activation;
using Localization;
using Models;
using Xunit;

namespace Sleeper.Tests
{
    /// <summary>
    /// Sleep schedules and sleep policies, worked through the window the main window's tool strip
    /// opens. Schedules a test enables lie hours away from now, so the main window's timer never
    /// finds them due.
    /// </summary>
    public class SleepTests
    {
        /// <summary>Opens the window afresh from the main window's tool strip (UI thread).</summary>
        private static SleepSchedulesForm Open()
        {
            // Closing a window that is already open must clear SleepSchedulesForm.Instance, which
            // the next line checks, so the click below builds a new window from PowerScheduler's
            // current lists.
            SleepSchedulesForm.Instance?.Close();
            Assert.Null(SleepSchedulesForm.Instance);
            // The button is found by its item name on the first ToolStrip of the main window; the
            // click is what sets SleepSchedulesForm.Instance, which is then returned.
            TestHost.Form.Controls.OfType<ToolStrip>().First().Items["sleepSchedulesButton"].PerformClick();
            return SleepSchedulesForm.Instance;
        }

        /// <summary>
        /// Grid, Editor and Panel read private fields by name through reflection, so renaming one
        /// of those fields in the window breaks these tests only when they run, not when they
        /// compile.
        /// </summary>
        private static SleepSchedulesGridView Grid(SleepSchedulesForm form) => TestHost.Field<SleepSchedulesGridView>(form, "schedulesGrid");

        private static ScheduleEditor Editor(SleepSchedulesForm form) => TestHost.Field<ScheduleEditor>(form, "scheduleEditor");

        private static SleepPolicyPanel Panel(SleepSchedulesForm form) => TestHost.Field<SleepPolicyPanel>(form, "policyPanel");

        /// <summary>
        /// Looked up by name on every read rather than kept, so the value follows whatever plan
        /// list PowerScheduler holds at that moment, including after a restart.
        /// </summary>
        private static IdleSession DefaultPlan => PowerScheduler.FindSleepPlan(StringTable.DefaultPlanName());

        private static TimeSpan FromNow(double hours)
        {
            // C#'s % keeps the sign of the dividend, so the sum is taken modulo a day, shifted up
            // by a day and taken modulo again to land in [0, 1 day) for negative offsets too.
            // Example: at 00:30, FromNow(-1) gives -00:30 % day = -00:30; adding a day gives
            // 23:30, which % day leaves at 23:30.
            long day = TimeSpan.FromDays(1).Ticks;
            TimeSpan time = TimeSpan.FromTicks(((DateTime.Now.TimeOfDay + TimeSpan.FromHours(hours)).Ticks % day + day) % day);
            // Seconds and smaller parts are dropped, so at 14:47:12 FromNow(2) yields 16:47:00,
            // and a period starting at FromNow(-1) begins up to a minute further back than one
            // hour.
            return new TimeSpan(time.Hours, time.Minutes, 0);
        }

        /// <summary>A schedule from two to three hours ahead.</summary>
        private static SleepSchedule Later(IdleSession plan) => new SleepSchedule(FromNow(2), FromNow(3), plan);

        /// <summary>The program's restart (TestHost.Restart) with the window closed first (UI thread).</summary>
        private static void Restart()
        {
            // The window is closed first so SleepSchedulesForm.Instance is null after the restart
            // and the next Open builds a window from the reloaded data.
            SleepSchedulesForm.Instance?.Close();
            TestHost.Restart();
        }

        /// <summary>Clicks Rename, types the name into the dialog, confirms, and returns the message shown or null.</summary>
        private static string Rename(SleepSchedulesForm form, string name)
        {
            // The click runs on a background task because Rename shows a modal dialog, and a
            // synchronous UI call would block until that dialog closed.
            var clicked = TestHost.UiAsync(() => TestHost.Field<Button>(Panel(form), "buttonRename").PerformClick());
            Form dialog = TestHost.WaitForForm(f => f is RenameSleepPolicyDialog);
            // Setting DialogResult on a modal form closes it, so this both types the name and
            // confirms as OK would.
            TestHost.Ui(() => { TestHost.Field<TextBox>(dialog, "textBoxName").Text = name; dialog.DialogResult = DialogResult.OK; });
            // If the click finishes within three seconds, no message box followed the dialog and
            // the rename was accepted. Otherwise the click is still blocked on a box showing an
            // error.
            if (clicked.Wait(TimeSpan.FromSeconds(3)))
            {
                return null;
            }
            // The box is matched by its type's full name. Its text comes from its private
            // msgbox_text field and is read before DialogResult OK closes the box, which lets the
            // pending click return.
            Form box = TestHost.WaitForForm(f => f.GetType().FullName.Contains("MessageBoxForm"));
            string text = TestHost.Ui(() => { string t = TestHost.Field<string>(box, "msgbox_text"); box.DialogResult = DialogResult.OK; return t; });
            Assert.True(clicked.Wait(TimeSpan.FromSeconds(10)));
            return text;
        }

        /// <summary>
        /// One schedule starts the list, so Delete first meets the rule that the last schedule
        /// can't go. New then appends a disabled 00:00 to 06:00 schedule on the default plan and
        /// selects it. Up moves it to the top, a second Up there changes nothing, and Down returns
        /// it, with the selection following it each time. Delete answered Yes removes it.
        /// </summary>
        [Fact]
        public void NewDeleteUpAndDownEditTheListAndTheLastScheduleStays()
        {
            TestHost.Start();
            SleepSchedulesForm form = TestHost.Ui(() =>
            {
                // Replacing the shared list first makes the row count known, whatever earlier
                // tests left.
                PowerScheduler.WakeSchedules = new List<SleepSchedule> { Later(DefaultPlan) };
                return Open();
            });
            // TestHost.Answer runs the click, dismisses the box it raises with the given result
            // and yields the box's text, checked here against the last-schedule message.
            Assert.Equal(StringTable.LastScheduleMessage(), TestHost.Answer(() => TestHost.Field<Button>(form, "buttonDelete").PerformClick(), DialogResult.OK));
            SleepSchedule added = TestHost.Ui(() =>
            {
                Assert.Single(PowerScheduler.WakeSchedules);
                TestHost.Field<Button>(form, "buttonNew").PerformClick();
                // New appends, so the added schedule sits at index 1, after the single existing
                // one.
                SleepSchedule schedule = PowerScheduler.WakeSchedules[1];
                Assert.Equal(2, Grid(form).Rows.Count);
                Assert.Same(schedule, Grid(form).SelectedSchedule());
                Assert.Equal(new object[] { false, TimeSpan.Zero, TimeSpan.FromHours(6), DefaultPlan }, new object[] { schedule.Enabled, schedule.StartTime, schedule.EndTime, schedule.SleepPlan });
                TestHost.Field<Button>(form, "buttonUp").PerformClick();
                Assert.Same(schedule, PowerScheduler.WakeSchedules[0]);
                Assert.Same(schedule, Grid(form).SelectedSchedule());
                // Already at index 0, so this Up must leave the order unchanged.
                TestHost.Field<Button>(form, "buttonUp").PerformClick();
                Assert.Same(schedule, PowerScheduler.WakeSchedules[0]);
                TestHost.Field<Button>(form, "buttonDown").PerformClick();
                Assert.Same(schedule, PowerScheduler.WakeSchedules[1]);
                Assert.Same(schedule, Grid(form).SelectedSchedule());
                return schedule;
            });
            // Yes confirms; the next block checks that only the added schedule left both the list
            // and the grid.
            Assert.Equal(StringTable.DeleteConfirmMessage(), TestHost.Answer(() => TestHost.Field<Button>(form, "buttonDelete").PerformClick(), DialogResult.Yes));
            TestHost.Ui(() =>
            {
                Assert.DoesNotContain(added, PowerScheduler.WakeSchedules);
                Assert.Equal(1, Grid(form).Rows.Count);
                form.Close();
            });
        }

        /// <summary>
        /// Of two due schedules whose policies are never busy, the one moved up puts the machine to
        /// sleep: its policy is the countdown's. Cancel keeps the machine awake.
        /// </summary>
        [Fact]
        public void TheFirstDueScheduleInListOrderWins()
        {
            TestHost.Start();
            // Both plans are built with the same timeouts, so nothing but list order can decide
            // between them.
            var plans = new[] { "First", "Second" }.Select(name => new IdleSession(name, PowerState.Suspend, new PolicyTimeouts(100f, 100f, 100f, TimeSpan.Zero, TimeSpan.Zero))).ToArray();
            // The current list and countdown delay are kept so the finally block can put them
            // back.
            List<SleepSchedule> saved = TestHost.Ui(() => PowerScheduler.WakeSchedules);
            int delay = TestHost.Ui(() => PowerScheduler.Policy.SleepWarningDelaySeconds);
            try
            {
                SleepSchedulesForm form = TestHost.Ui(() =>
                {
                    PowerScheduler.SleepPlans.AddRange(plans);
                    // Both periods run from an hour back to an hour ahead, so both are due at
                    // once, listed First then Second.
                    PowerScheduler.WakeSchedules = plans.Select(plan => new SleepSchedule(FromNow(-1), FromNow(1), plan) { Enabled = true }).ToList();
                    // Sixty seconds leaves time to inspect the countdown before it would run out.
                    PowerScheduler.Policy.SleepWarningDelaySeconds = 60;
                    SleepSchedulesForm opened = Open();
                    // Selecting row 1 and clicking Up puts Second ahead of First in
                    // PowerScheduler.WakeSchedules.
                    Grid(opened).CurrentCell = Grid(opened).Rows[1].Cells[0];
                    TestHost.Field<Button>(opened, "buttonUp").PerformClick();
                    return opened;
                });
                // ApplySleepPlan runs on a background task because it shows the countdown modally
                // and returns only once the countdown closes.
                var applied = TestHost.UiAsync(() =>
                {
                    // Showing a policy raises its minimum time since resume to the spinner's 2 minutes.
                    foreach (IdleSession plan in plans)
                    {
                        plan.Timeouts.AwayModeAfter = TimeSpan.Zero;
                    }
                    PowerScheduler.ApplySleepPlan();
                });
                var countdown = (SleepWarningDialog)TestHost.WaitForForm(f => f is SleepWarningDialog);
                // The countdown's session is plans[1], Second: the schedule now first in the list,
                // not the one created first.
                Assert.Same(plans[1], TestHost.Ui(() => countdown.session));
                // The message, the clock and the button show whole.
                TestHost.Ui(() =>
                {
                    Assert.Empty(TestHost.Misplaced(countdown));
                    Label message = TestHost.Field<Label>(countdown, "labelMessage"), clock = TestHost.Field<Label>(countdown, "labelCountdown");
                    // The message is measured word-wrapped at the label's width. Its height must
                    // be at least 1 and fit the label's height, so the text is neither empty nor
                    // clipped. The clock is measured on one line against its label's width.
                    Assert.InRange(TextRenderer.MeasureText(message.Text, message.Font, new Size(message.ClientSize.Width, 0), TextFormatFlags.WordBreak).Height, 1, message.ClientSize.Height);
                    Assert.InRange(TextRenderer.MeasureText(clock.Text, clock.Font).Width, 1, clock.ClientSize.Width);
                });
                // Cancel closes the countdown, which lets ApplySleepPlan return; the wait fails
                // the test if it hangs instead.
                TestHost.Ui(() => TestHost.Field<Button>(countdown, "_buttonCancel").PerformClick());
                Assert.True(applied.Wait(TimeSpan.FromSeconds(10)));
                TestHost.Ui(() => form.Close());
            }
            finally
            {
                // Each schedule in the list is disabled and UpdateWorkingTime is called on it, so
                // no running state is left before the saved list, the plan list and the delay are
                // restored.
                TestHost.Ui(() =>
                {
                    foreach (SleepSchedule schedule in PowerScheduler.WakeSchedules)
                    {
                        schedule.Enabled = false;
                        schedule.UpdateWorkingTime();
                    }
                    PowerScheduler.WakeSchedules = saved;
                    PowerScheduler.SleepPlans.RemoveAll(plan => plans.Contains(plan));
                    PowerScheduler.Policy.SleepWarningDelaySeconds = delay;
                });
            }
        }

        /// <summary>
        /// Writes go through the grid's cells rather than the editor. The enabled cell of the
        /// selected row sets Enabled and LastChanged, updates the editor's check box and leaves the
        /// all-items box Indeterminate with one of two enabled. The extra-option cell sets
        /// WakeAtEnd, after which NextWakeTime from now is that schedule's end time within the
        /// coming day. Clicking the all-items box turns every schedule on, and clicking again turns
        /// every schedule off.
        /// </summary>
        [Fact]
        public void EnabledAndWakeAtEndCellsAndTheAllItemsBoxSetTheSchedules()
        {
            TestHost.Ui(() =>
            {
                var schedules = new List<SleepSchedule> { Later(DefaultPlan), Later(DefaultPlan) };
                PowerScheduler.WakeSchedules = schedules;
                SleepSchedulesForm form = Open();
                SleepSchedulesGridView grid = Grid(form);
                var allItems = TestHost.Field<CheckBox>(form, "allItemsCheckBox");
                // Taken before the change, so LastChanged must be at or after it.
                DateTime before = DateTime.Now;

                grid.CurrentCell = grid.Rows[1].Cells[0];
                // The column index is read from the grid's private enabledColumn field. Setting
                // the cell's Value is enough to reach the schedule, with no edit mode involved.
                grid.Rows[1].Cells[TestHost.Field<int>(grid, "enabledColumn")].Value = true;
                Assert.True(schedules[1].Enabled);
                Assert.True(schedules[1].LastChanged >= before);
                Assert.True(TestHost.Field<CheckBox>(Editor(form), "checkBoxEnabled").Checked);
                Assert.Equal(CheckState.Indeterminate, allItems.CheckState);

                grid.Rows[1].Cells[TestHost.Field<int>(grid, "extraOptionColumn")].Value = true;
                Assert.True(schedules[1].WakeAtEnd);
                // Only schedules[1] is enabled with WakeAtEnd, so the next wake time must be its
                // end time on some day within the next 24 hours.
                DateTime wake = SleepSchedule.NextWakeTime(DateTime.Now);
                Assert.Equal(schedules[1].EndTime, wake.TimeOfDay);
                Assert.True(wake > DateTime.Now && wake <= DateTime.Now.AddDays(1));

                // OnClick is protected, so TestHost.Call invokes it by name. From Indeterminate,
                // the first click checks the box and enables all schedules; the second unchecks it
                // and disables all.
                TestHost.Call(allItems, "OnClick", EventArgs.Empty);
                Assert.True(schedules.All(s => s.Enabled));
                Assert.Equal(CheckState.Checked, allItems.CheckState);
                TestHost.Call(allItems, "OnClick", EventArgs.Empty);
                Assert.True(schedules.All(s => !s.Enabled));
                Assert.Equal(CheckState.Unchecked, allItems.CheckState);
                Assert.All(grid.Rows.Cast<DataGridViewRow>(), row => Assert.False((bool)row.Cells[TestHost.Field<int>(grid, "enabledColumn")].Value));
                form.Close();
            });
        }

        /// <summary>
        /// Edits made in the editor and the policy combo show in the row, the running marker follows
        /// the period, and all of it comes back after a restart.
        /// </summary>
        [Fact]
        public void EditedTimesDaysAndPolicyShowInTheRowAndSurviveARestart()
        {
            TestHost.Start();
            Guid id = TestHost.Ui(() =>
            {
                // Never idle long enough, so the due schedule below never sleeps.
                var plan = new IdleSession("Edited", PowerState.Suspend, new PolicyTimeouts(50f, 50f, 50f, TimeSpan.FromDays(1), TimeSpan.FromMinutes(2)));
                // The plan joins PowerScheduler.SleepPlans before Open, so the policy combo can
                // offer "Edited".
                PowerScheduler.SleepPlans.Add(plan);
                var schedule = Later(DefaultPlan);
                schedule.Enabled = true;
                PowerScheduler.WakeSchedules = new List<SleepSchedule> { schedule };
                SleepSchedulesForm form = Open();
                SleepSchedulesGridView grid = Grid(form);
                ScheduleEditor editor = Editor(form);
                var start = TestHost.Field<TimePicker>(editor, "timePickerStart");
                var end = TestHost.Field<TimePicker>(editor, "timePickerEnd");
                // Cells are read by index from the grid's private column fields; this one shows
                // the schedule's policy.
                DataGridViewCell policyCell = grid.Rows[0].Cells[TestHost.Field<int>(grid, "scheduleColumn")];

                // With the single schedule selected, choosing the item by its text assigns the
                // plan to that schedule.
                TestHost.Field<ComboBox>(Panel(form), "comboBoxPolicySelection").SelectedItem = "Edited";
                Assert.Same(plan, schedule.SleepPlan);
                // Each picker keeps its date and only its time of day changes, making the period
                // run from an hour back to an hour ahead, so the schedule is working time now.
                start.Value = start.Value.Date + FromNow(-1);
                end.Value = end.Value.Date + FromNow(1);
                Assert.True(schedule.IsWorkingTime);
                // While the period runs, the policy cell shows the name after StringTable.gdh()
                // and is drawn red.
                Assert.Equal(StringTable.gdh() + "Edited", policyCell.Value);
                Assert.Equal(Color.Red, policyCell.Style.ForeColor);

                // A late-evening period on type index 1 with day index 2 checked. The row's
                // pattern cell must then show StringTable.WeeklyKey() and its notes cell the name
                // Wednesday.
                start.Value = start.Value.Date + new TimeSpan(22, 30, 0);
                end.Value = end.Value.Date + new TimeSpan(23, 45, 0);
                TestHost.Field<ComboBox>(editor, "comboBoxTypes").SelectedIndex = 1;
                TestHost.Field<CheckedListBox>(editor, "checkedListBoxDays").SetItemChecked(2, true);
                Assert.Equal(new object[] { new TimeSpan(22, 30, 0), new TimeSpan(23, 45, 0), StringTable.WeeklyKey(), DayOfWeek.Wednesday.ToString() },
                    new object[] { schedule.StartTime, schedule.EndTime, grid.Rows[0].Cells[TestHost.Field<int>(grid, "patternColumn")].Value, grid.Rows[0].Cells[TestHost.Field<int>(grid, "notesColumn")].Value });
                Assert.Equal(DayOfWeek.Wednesday, Assert.Single(((DayCheckResult)schedule.Frequency).Days));
                // IsWorkingTime is recomputed from the new period and day: it is true only on a
                // Wednesday strictly between 22:30 and 23:45.
                Assert.Equal(DateTime.Now.DayOfWeek == DayOfWeek.Wednesday && DateTime.Now.TimeOfDay > schedule.StartTime && DateTime.Now.TimeOfDay < schedule.EndTime, schedule.IsWorkingTime);
                // The Id is returned so the schedule loaded after the restart can be matched to
                // this one.
                return schedule.Id;
            });
            TestHost.Ui(() => Restart());
            TestHost.Ui(() =>
            {
                // After the restart the list is rebuilt from saved data, so each value is compared
                // on the loaded object, and the plan by its name.
                SleepSchedule loaded = Assert.Single(PowerScheduler.WakeSchedules);
                Assert.Equal(id, loaded.Id);
                Assert.Equal(new object[] { true, new TimeSpan(22, 30, 0), new TimeSpan(23, 45, 0), "Edited" }, new object[] { loaded.Enabled, loaded.StartTime, loaded.EndTime, loaded.SleepPlan.GetName() });
                Assert.Equal(DayOfWeek.Wednesday, Assert.Single(((DayCheckResult)loaded.Frequency).Days));
                SleepSchedulesForm form = Open();
                // The reopened window must show type index 1 and only day index 2 checked in the
                // editor.
                Assert.Equal(1, TestHost.Field<ComboBox>(Editor(form), "comboBoxTypes").SelectedIndex);
                Assert.Equal(new[] { 2 }, TestHost.Field<CheckedListBox>(Editor(form), "checkedListBoxDays").CheckedIndices.Cast<int>());
                // Disabled again so the loaded schedule is not left enabled for later tests.
                loaded.Enabled = false;
                loaded.UpdateWorkingTime();
                form.Close();
            });
        }

        /// <summary>
        /// Add gives the selected schedule a new uniquely named policy; rename refuses the default,
        /// a blank, a taken and an invalid name with their messages and takes a valid one; mode
        /// and the five criteria are kept over a restart; remove moves the schedule to Default.
        /// </summary>
        [Fact]
        public void PoliciesAreAddedRenamedSetKeptAndRemoved()
        {
            TestHost.Start();
            SleepSchedulesForm form = TestHost.Ui(() =>
            {
                PowerScheduler.WakeSchedules = new List<SleepSchedule> { Later(DefaultPlan) };
                return Open();
            });
            SleepPolicyPanel panel = TestHost.Ui(() => Panel(form));
            // The default policy is the selected one here, so Rename and Remove both stop at a
            // message answered with OK.
            Assert.Equal(StringTable.DefaultPolicyRenameError(), TestHost.Answer(() => TestHost.Field<Button>(panel, "buttonRename").PerformClick(), DialogResult.OK));
            Assert.Equal(StringTable.DefaultPolicyRemoveError(), TestHost.Answer(() => TestHost.Field<Button>(panel, "buttonRemove").PerformClick(), DialogResult.OK));
            IdleSession added = TestHost.Ui(() =>
            {
                // Add appends the new plan, so Last() is that plan. Its name starts with
                // StringTable.NewPlanPrefix() and no other plan shares it. It is given to the
                // schedule and selected in the panel.
                TestHost.Field<Button>(panel, "buttonAdd").PerformClick();
                IdleSession plan = PowerScheduler.SleepPlans.Last();
                Assert.StartsWith(StringTable.NewPlanPrefix(), plan.GetName());
                Assert.Single(PowerScheduler.SleepPlans, p => p.GetName() == plan.GetName());
                Assert.Same(plan, PowerScheduler.WakeSchedules[0].SleepPlan);
                Assert.Same(plan, panel.SelectedPolicy);
                return plan;
            });
            // The old name is kept because the taken-name message quotes it.
            string name = TestHost.Ui(() => added.GetName());
            // A single space is refused as empty. The idle plan's name is refused with a message
            // that quotes the old name and the asked one. A name with a semicolon gets the same
            // opening. "Night Owl" raises no box, so Rename returns null.
            Assert.Equal(StringTable.EmptyNameError(), Rename(form, " "));
            Assert.StartsWith(StringTable.RenameErrorStart() + name + StringTable.RenameErrorMiddle() + StringTable.IdlePlanName(), Rename(form, StringTable.IdlePlanName()));
            Assert.StartsWith(StringTable.RenameErrorStart(), Rename(form, "Bad;Name"));
            Assert.Null(Rename(form, "Night Owl"));
            TestHost.Ui(() =>
            {
                Assert.Equal("Night Owl", added.GetName());
                Assert.Equal("Night Owl", TestHost.Field<ComboBox>(panel, "comboBoxPolicySelection").SelectedItem);
                // The row's policy cell is compared by its end only, since the cell may carry a
                // prefix before the name.
                Assert.EndsWith("Night Owl", (string)Grid(SleepSchedulesForm.Instance).Rows[0].Cells[TestHost.Field<int>(Grid(SleepSchedulesForm.Instance), "scheduleColumn")].Value);
                // Mode index 1 is expected back as PowerState.Hibernate. The five spinners map in
                // turn to TurnOffMonitorAfter, LockWorkstationAfter and ReducedBrightness as plain
                // numbers, and to DimScreenAfter and AwayModeAfter as minutes.
                TestHost.Field<ComboBox>(panel, "comboBoxMode").SelectedIndex = 1;
                TestHost.Field<NumericUpDown>(panel, "numericTurnOffScreen").Value = 31;
                TestHost.Field<NumericUpDown>(panel, "numericLockScreenTimeout").Value = 32;
                TestHost.Field<NumericUpDown>(panel, "numericDimDisplayAfter").Value = 33;
                TestHost.Field<NumericUpDown>(panel, "numericDimScreenTimeout").Value = 34;
                TestHost.Field<NumericUpDown>(panel, "numericAwayModeDelay").Value = 35;
                // The restart runs inside the same UI call, so everything set above must already
                // be saved by then.
                Restart();
            });
            form = TestHost.Ui(() =>
            {
                // Found by name, because the restart replaced the plan objects.
                IdleSession plan = PowerScheduler.FindSleepPlan("Night Owl");
                Assert.Equal(PowerState.Hibernate, plan.PowerMode);
                PolicyTimeouts t = plan.Timeouts;
                Assert.Equal(new object[] { 31f, 32f, 33f, TimeSpan.FromMinutes(34), TimeSpan.FromMinutes(35) }, new object[] { t.TurnOffMonitorAfter, t.LockWorkstationAfter, t.ReducedBrightness, t.DimScreenAfter, t.AwayModeAfter });
                Assert.Same(plan, PowerScheduler.WakeSchedules[0].SleepPlan);
                return Open();
            });
            // The Remove question quotes the policy's name between its two fixed parts; answering
            // Yes deletes the plan.
            Assert.Equal(StringTable.RemovePolicyQuestionStart() + "Night Owl" + StringTable.RemovePolicyQuestionEnd(), TestHost.Answer(() => TestHost.Field<Button>(Panel(form), "buttonRemove").PerformClick(), DialogResult.Yes));
            TestHost.Ui(() =>
            {
                Assert.Null(PowerScheduler.FindSleepPlan("Night Owl"));
                // With its plan gone, the schedule falls back to the default plan, and the row
                // shows the default name with no prefix.
                Assert.Same(DefaultPlan, PowerScheduler.WakeSchedules[0].SleepPlan);
                Assert.Equal(StringTable.DefaultPlanName(), TestHost.Field<ComboBox>(Panel(form), "comboBoxPolicySelection").SelectedItem);
                Assert.Equal(StringTable.DefaultPlanName(), Grid(form).Rows[0].Cells[TestHost.Field<int>(Grid(form), "scheduleColumn")].Value);
                form.Close();
            });
        }

        /// <summary>
        /// Toggles the help check box from whatever state was saved. The help panel's visibility
        /// and PowerScheduler.Policy.ShowHelpSleepSettings must follow at once, and must still hold
        /// after a restart and a reopened window.
        /// </summary>
        [Fact]
        public void TheHelpCheckBoxShowsTheHelpAndIsSaved()
        {
            bool shown = false;
            SleepSchedulesForm form = TestHost.Ui(() =>
            {
                SleepSchedulesForm opened = Open();
                var help = TestHost.Field<CheckBox>(opened, "showHelpCheckBox");
                shown = help.Checked;
                Assert.Equal(shown, TestHost.Field<Panel>(opened, "helpPanel").Visible);
                help.Checked = !shown;
                Assert.Equal(!shown, TestHost.Field<Panel>(opened, "helpPanel").Visible);
                Assert.Equal(!shown, PowerScheduler.Policy.ShowHelpSleepSettings);
                Restart();
                Assert.Equal(!shown, PowerScheduler.Policy.ShowHelpSleepSettings);
                return Open();
            });
            // Laid out after the restart: every control inside, and the help or the grid right under the tool bar.
            TestHost.Ui(() =>
            {
                Assert.Equal(!shown, TestHost.Field<CheckBox>(form, "showHelpCheckBox").Checked);
                Assert.Equal(!shown, TestHost.Field<Panel>(form, "helpPanel").Visible);
                Assert.Empty(TestHost.Misplaced(form));
                Panel toolbar = TestHost.Field<Panel>(form, "toolbarPanel");
                // The smallest Top among visible controls other than the tool bar must equal the
                // tool bar's Bottom, leaving neither a gap nor an overlap.
                Assert.Equal(toolbar.Bottom, form.Controls.Cast<Control>().Where(control => control.Visible && control != toolbar).Min(control => control.Top));
                form.Close();
            });
        }

        /// <summary>
        /// Refreshing the selection (as after a rename) attaches the policy panel again: it stays
        /// subscribed once, and the closed window is no longer called on policy changes.
        /// </summary>
        [Fact]
        public void ThePolicyPanelIsSubscribedOnceAndNotAfterClosing()
        {
            TestHost.Ui(() =>
            {
                // PolicyChanged is read as the event's private static backing field. Each entry in
                // its invocation list whose Target is the given object counts as one subscription;
                // a null field, meaning no subscribers, counts as 0.
                Func<object, int> subscriptions = target =>
                    ((Delegate)typeof(PowerScheduler).GetField("PolicyChanged", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null))?.GetInvocationList().Count(d => d.Target == target) ?? 0;
                SleepSchedulesForm form = Open();
                SleepPolicyPanel panel = Panel(form);
                // Two refreshes in a row would leave extra entries if attaching the panel added a
                // handler without removing the old one.
                form.RefreshSelection();
                form.RefreshSelection();
                Assert.Equal(1, subscriptions(panel));
                form.Close();
                Assert.Equal(0, subscriptions(panel));
                Assert.Equal(0, subscriptions(form));
            });
        }
    }
}
