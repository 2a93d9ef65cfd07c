/*
 * Checks the stay-awake program list against a running host. Each test starts copies of system
 * binaries under fresh names in the temp home, restarts the engine with program entries appended
 * to its settings file, and then inspects the programs window's grid or the engine's records.
 * Every access to WinForms or engine state goes through TestHost.Ui. Entries under a nonexistent
 * path never run and give the stopped rows. CleanUp kills the started processes, closes the window
 * and empties PowerScheduler.StayAwakePrograms, so the next test starts with no programs.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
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
    /// Stay-awake programs: they come from the settings file; the window is opened from the main
    /// window's tool strip. Processes are started from copies of system programs under names of
    /// their own, so no other process on the machine matches them.
    /// </summary>
    public class StayAwakeTests
    {
        /// <summary>
        /// The name is ten characters: two letters followed by the first eight hex digits of a
        /// fresh GUID. It is unique per call, so only this test's processes carry it.
        /// </summary>
        private static string NewName()
        {
            return "sa" + Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        /// <summary>
        /// Starts a copy of a system program under the given name.
        /// </summary>
        private static Process StartCopy(string binary, string name, string arguments)
        {
            // The copy lives in the temp home, which the host deletes at process exit.
            string path = Path.Combine(TestHost.Home, name);
            // Two starts under one name (as in the instance-count test) share one copy; copying
            // again would throw, since File.Copy does not overwrite by default.
            if (!File.Exists(path))
            {
                File.Copy(binary, path);
                // WaitForExit makes sure the copy is executable before the next line starts it.
                Process.Start("chmod", "+x " + path).WaitForExit();
            }
            // Without the shell, the started process is the copy itself, so it runs under the
            // copy's name.
            return Process.Start(new ProcessStartInfo(path, arguments) { UseShellExecute = false });
        }

        /// <summary>
        /// The busy loop keeps the CPU above the 5 percent threshold that Program sets.
        /// </summary>
        private static Process StartBusy(string name)
        {
            // Ends by itself after a minute, should a test run be cut short.
            return StartCopy("/bin/bash", name, "-c \"while [ $SECONDS -lt 60 ]; do :; done\"");
        }

        /// <summary>
        /// With the disk threshold at 1e9, the disk rate stays under it in these tests (the first
        /// test expects a green disk cell), so only CPU use decides whether a program applies.
        /// </summary>
        private static PolicyNames Program(string executable, StayAwakeCalculationMethod method)
        {
            return new PolicyNames { Executable = executable, CalculationMethod = method, CpuThreshold = 5f, DiskThreshold = 1e9f };
        }

        /// <summary>
        /// Restarts the program with the given programs added to its settings file.
        /// </summary>
        private static void RestartWith(params PolicyNames[] programs)
        {
            // Each entry becomes one extra line: the program-settings prefix followed by its
            // settings string. The write happens between Shutdown and Initialize, so the restarted
            // engine reads it. With no arguments, the current settings text is written back
            // unchanged, which the second test uses to reload what the window saved.
            TestHost.Restart(betweenRuns: () => PowerScheduler.SettingsStore.Write(PowerScheduler.SettingsText + string.Concat(
                programs.Select(program => Environment.NewLine + StringTable.ProgramSettingsWritePrefix() + program.ToSettingsString()))));
        }

        /// <summary>
        /// Null entries are skipped, and the second test passes none at all.
        /// </summary>
        private static void CleanUp(params Process[] processes)
        {
            foreach (Process process in processes.Where(p => p != null))
            {
                // A kill that fails is ignored, for example when the test already killed the
                // process.
                try { process.Kill(); } catch (Exception) { }
            }
            TestHost.Ui(() =>
            {
                StayAwakeProgramsForm.Instance?.Close();
                // Tasks are stopped and each program is marked not running before the list is
                // emptied; clearing first would leave those programs running.
                PowerScheduler.StopActiveTasks();
                foreach (PolicyNames program in PowerScheduler.StayAwakePrograms)
                {
                    program.SetRunning(false);
                }
                PowerScheduler.StayAwakePrograms.Clear();
            });
        }

        /// <summary>
        /// The click and the field read are separate Ui calls, so the window exists before its grid
        /// is read.
        /// </summary>
        private static StayAwakeProgramsGridView OpenGrid()
        {
            TestHost.Ui(() => WakeTests.ClickToolStrip("stayAwakeProgramsButton"));
            return TestHost.Ui(() => TestHost.Field<StayAwakeProgramsGridView>(StayAwakeProgramsForm.Instance, "programsGrid"));
        }

        /// <summary>
        /// The grid keeps column indices in private int fields named after the columns, and they
        /// are read by reflection.
        /// </summary>
        private static DataGridViewCell Cell(StayAwakeProgramsGridView grid, int row, string column)
        {
            return grid.Rows[row].Cells[TestHost.Field<int>(grid, column)];
        }

        [Fact]
        public void WindowListsARunningAndAStoppedProgramAndMarksTheOneKeepingTheMachineAwake()
        {
            string name = NewName();
            Process busy = StartBusy(name);
            try
            {
                // The first row is the busy copy with max-over-interval. The second row is a path
                // that never runs, with the simple method.
                TestHost.Ui(() => RestartWith(Program(Path.Combine(TestHost.Home, name), StayAwakeCalculationMethod.MaxValueOverInterval), Program("/nonexistent/" + NewName(), StayAwakeCalculationMethod.Simple)));
                var grid = OpenGrid();
                // The engine needs samples before it marks the program as applying, so the test
                // polls for up to 15 seconds.
                Assert.True(TestHost.WaitFor(() => TestHost.Ui(() => PowerScheduler.StayAwakePrograms[0].GetIsApplying(out _)), 15));
                TestHost.Ui(() =>
                {
                    // Cells are refreshed from the programs' current state before they are
                    // checked.
                    grid.RefreshAllRows();
                    Assert.Equal(2, grid.Rows.Count);
                    Assert.Equal(Path.Combine(TestHost.Home, name), Cell(grid, 0, "colExecutable").Value);
                    Assert.Equal(StringTable.ColVal_Applying(), Cell(grid, 0, "colApplying").Value);
                    Assert.NotEqual(string.Empty, Cell(grid, 0, "colCPUThresholdPercent").Value);
                    // Pink marks the CPU value above the 5 percent threshold; light green marks
                    // the disk rate below 1e9.
                    Assert.Equal(Color.Pink, Cell(grid, 0, "colCPUThresholdPercent").Style.BackColor);
                    Assert.Equal(Color.LightGreen, Cell(grid, 0, "colDiskRate").Style.BackColor);
                    Assert.Equal(StringTable.ColVal_Calc_Max(), Cell(grid, 0, "colCalcMethod").Value);

                    // A stopped program shows blank applying and CPU cells but still shows its
                    // method.
                    Assert.Equal(string.Empty, Cell(grid, 1, "colApplying").Value);
                    Assert.Equal(string.Empty, Cell(grid, 1, "colCPUThresholdPercent").Value);
                    Assert.Equal(StringTable.ColVal_Calc_Simple(), Cell(grid, 1, "colCalcMethod").Value);
                    Assert.False(PowerScheduler.StayAwakePrograms[1].IsRunning());
                    // No visible column other than the executable column may cut its header or
                    // text.
                    Assert.Empty(TestHost.CutColumns(grid, TestHost.Field<int>(grid, "colExecutable")));
                });
            }
            finally
            {
                CleanUp(busy);
            }
        }

        [Fact]
        public void EnablingTheAllItemsBoxMovesAndPlacementAreKeptAfterARestart()
        {
            PolicyNames first = Program("/nonexistent/" + NewName(), StayAwakeCalculationMethod.Simple);
            PolicyNames second = Program("/nonexistent/" + NewName(), StayAwakeCalculationMethod.AverageValueOverInterval);
            try
            {
                TestHost.Ui(() => RestartWith(first, second));
                var grid = OpenGrid();
                TestHost.Ui(() =>
                {
                    var form = StayAwakeProgramsForm.Instance;
                    var all = TestHost.Field<AllItemsCheckBox>(form, "allItemsCheckBox");
                    // Both entries are active when loaded, so the all-items box starts checked.
                    Assert.Equal(CheckState.Checked, all.CheckState);
                    // Setting the cell value alone deactivates the program, and the box turns
                    // indeterminate.
                    Cell(grid, 0, "colActive").Value = false;
                    Assert.False(PowerScheduler.StayAwakePrograms[0].GetIsActive());
                    Assert.Equal(CheckState.Indeterminate, all.CheckState);
                    // The protected OnClick is called by reflection to act as a user click; from
                    // indeterminate, it activates every program.
                    typeof(CheckBox).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(all, new object[] { EventArgs.Empty });
                    Assert.True(PowerScheduler.StayAwakePrograms.All(program => program.GetIsActive()));

                    // The row is made current before its value is changed.
                    grid.CurrentCell = Cell(grid, 1, "colActive");
                    Cell(grid, 1, "colActive").Value = false;
                    // Moving the first row down swaps the two programs, and the selection follows
                    // the moved program to row 1.
                    grid.CurrentCell = Cell(grid, 0, "colActive");
                    WakeTests.Click(form, "buttonDown");
                    Assert.Equal(second.Executable, PowerScheduler.StayAwakePrograms[0].Executable);
                    Assert.Same(PowerScheduler.StayAwakePrograms[1], grid.GetCurrentItem());
                    // Up then down restores the swapped order, so the saved order is second then
                    // first.
                    WakeTests.Click(form, "buttonUp");
                    WakeTests.Click(form, "buttonDown");

                    // The location is set before Close, so it is saved with the window.
                    form.Location = new Point(123, 145);
                    form.Close();
                    RestartWith();
                    // Order, active flags, method and disk threshold all come back from the
                    // rewritten settings.
                    Assert.Equal(new[] { second.Executable, first.Executable }, PowerScheduler.StayAwakePrograms.Select(program => program.Executable));
                    Assert.Equal(new[] { false, true }, PowerScheduler.StayAwakePrograms.Select(program => program.GetIsActive()));
                    Assert.Equal(StayAwakeCalculationMethod.AverageValueOverInterval, PowerScheduler.StayAwakePrograms[0].CalculationMethod);
                    Assert.Equal(1e9f, PowerScheduler.StayAwakePrograms[0].DiskThreshold);
                });
                // Reopening places the window at the saved point, with no control sticking out or
                // overlapping.
                OpenGrid();
                Assert.Equal(new Point(123, 145), TestHost.Ui(() => StayAwakeProgramsForm.Instance.Location));
                Assert.Empty(TestHost.Ui(() => TestHost.Misplaced(StayAwakeProgramsForm.Instance)));
            }
            finally
            {
                CleanUp();
            }
        }

        [Fact]
        public void WhileAProgramKeepsTheMachineAwakeADueScheduleDoesNotSleepAndItsRunIsActivity()
        {
            string name = NewName();
            Process busy = StartBusy(name);
            // The plan suspends with thresholds of 100 and zero timeouts; the final sleep count
            // shows it suspends once the program stops.
            IdleSession plan = new IdleSession("Never busy", PowerState.Suspend, new PolicyTimeouts(100f, 100f, 100f, TimeSpan.Zero, TimeSpan.Zero));
            long now = DateTime.Now.TimeOfDay.Ticks, hour = TimeSpan.TicksPerHour, day = TimeSpan.TicksPerDay;
            // The window runs from an hour ago to an hour ahead, taken modulo a day so it wraps at
            // midnight: at 00:30, the start is (00:30 + 24:00 − 01:00) mod 24:00 = 23:30 and the
            // end is 01:30.
            SleepSchedule schedule = new SleepSchedule(TimeSpan.FromTicks((now + day - hour) % day), TimeSpan.FromTicks((now + hour) % day), plan) { Enabled = true };
            // The current warning delay is kept so the finally block can restore it.
            int delay = TestHost.Ui(() => PowerScheduler.Policy.SleepWarningDelaySeconds);
            try
            {
                TestHost.Ui(() => RestartWith(Program(Path.Combine(TestHost.Home, name), StayAwakeCalculationMethod.AverageValueOverInterval)));
                PolicyNames program = TestHost.Ui(() => PowerScheduler.StayAwakePrograms[0]);
                Assert.True(TestHost.WaitFor(() => program.GetIsApplying(out _), 15));
                // Counts the suspended power records. Applying the plan adds one when the machine
                // goes to sleep.
                Func<int> sleeps = () => PowerScheduler.PowerRecords.Count(r => r.GetState() == MachinePowerState.Suspended);
                int before = TestHost.Ui(() =>
                {
                    // A zero warning delay lets the plan act within this call instead of after a
                    // countdown.
                    PowerScheduler.Policy.SleepWarningDelaySeconds = 0;
                    PowerScheduler.SleepPlans.Add(plan);
                    // The schedule is inserted first so it is the one that applies.
                    PowerScheduler.WakeSchedules.Insert(0, schedule);
                    int count = sleeps();
                    PowerScheduler.ApplySleepPlan();
                    // While the copy is busy, applying the due plan adds no suspend.
                    Assert.Equal(count, sleeps());
                    string activity = program.GetActivityName();
                    // The program's open activity interval ends at DateTime.MaxValue while it
                    // applies.
                    Assert.Equal(DateTime.MaxValue, PowerScheduler.ActivityIntervals[activity].Last().End);
                    PolicyRecord record = PowerHistory.StayAwakeRecords.Last();
                    Assert.Contains(activity, record.Policies);
                    // The private GetBarType is called by reflection to check that the graph draws
                    // the record as a stay-awake program bar.
                    object bar = typeof(TimeSeriesGraphControl).GetMethod("GetBarType", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(TestHost.Form.Graph, new object[] { record });
                    Assert.Equal(TimeSeriesGraphControl.BarType.StayAwakeProgram, bar);
                    // DisplayName maps the activity name back to the program's path.
                    Assert.Equal(Path.Combine(TestHost.Home, name), PolicyNames.DisplayName(activity));
                    return count;
                });

                // Once the process is killed, the program must be seen as stopped before the plan
                // is applied again.
                busy.Kill();
                Assert.True(TestHost.WaitFor(() => !program.IsRunning(), 10));
                TestHost.Ui(() =>
                {
                    PowerScheduler.ApplySleepPlan();
                    // The interval is now closed, and exactly one suspend is added.
                    Assert.NotEqual(DateTime.MaxValue, PowerScheduler.ActivityIntervals[program.GetActivityName()].Last().End);
                    Assert.Equal(before + 1, sleeps());
                });
            }
            finally
            {
                CleanUp(busy);
                TestHost.Ui(() =>
                {
                    // Restores the delay and removes the schedule and plan, whichever assert
                    // failed.
                    PowerScheduler.Policy.SleepWarningDelaySeconds = delay;
                    PowerScheduler.RemoveWakeSchedule(schedule);
                    PowerScheduler.RemoveSleepPlan(plan);
                });
            }
        }

        [Fact]
        public void AFullRowUpdateKeepsTheInstanceCountOnTheProgramName()
        {
            string name = NewName();
            // Two copies run under one name, both started from the same file.
            Process one = StartCopy("/bin/sleep", name, "30"), two = StartCopy("/bin/sleep", name, "30");
            try
            {
                // Both copies must be visible to the process list before the restart.
                Assert.True(TestHost.WaitFor(() => Process.GetProcessesByName(name).Length == 2, 10));
                TestHost.Ui(() => RestartWith(Program(Path.Combine(TestHost.Home, name), StayAwakeCalculationMethod.Simple)));
                var grid = OpenGrid();
                TestHost.Ui(() =>
                {
                    grid.RefreshAllRows();
                    // The executable cell shows the path followed by the instance-count suffix
                    // formatted with 2.
                    Assert.Equal(Path.Combine(TestHost.Home, name) + string.Format(StringTable.ColVal_IsInGroup2(), 2), Cell(grid, 0, "colExecutable").Value);
                    Assert.Equal(StringTable.ColVal_Applying(), Cell(grid, 0, "colApplying").Value);
                });
            }
            finally
            {
                CleanUp(one, two);
            }
        }

        [Fact]
        public void ProgramsAboveNoThresholdOrDisabledDoNotKeepTheMachineAwake()
        {
            string name = NewName();
            // sleep uses almost no CPU, so it stays under the 5 percent threshold.
            Process idle = StartCopy("/bin/sleep", name, "30");
            PolicyNames program = Program(Path.Combine(TestHost.Home, name), StayAwakeCalculationMethod.MaxValueOverInterval);
            try
            {
                // The program is initialized on its own, without being added to the engine's list.
                program.Initialize();
                // The copy is found under its own name only once it runs.
                Assert.True(TestHost.WaitFor(() => Process.GetProcessesByName(name).Length > 0, 10));
                // The program is running but under its threshold, so TryFindRunning finds nothing
                // while IsRunning is true.
                Assert.False(program.TryFindRunning(out _));
                Assert.True(program.IsRunning());
                Assert.True(TestHost.WaitFor(() => program.HasPerformanceData(), 10));
                Assert.False(program.GetIsApplying(out _));

                // At −1 percent any reading is above the threshold, so the copy is found and its
                // name is returned.
                program.CpuThreshold = -1f;
                Assert.True(program.TryFindRunning(out string process));
                Assert.Equal(name, process);
                // An inactive program is not found even above its threshold, and CanEnable returns
                // false.
                program.SetIsActive(false);
                Assert.False(program.TryFindRunning(out _));
                Assert.False(program.CanEnable());
            }
            finally
            {
                // Marking the program stopped before killing the process is what the final assert
                // checks.
                program.SetRunning(false);
                idle.Kill();
            }
            Assert.False(program.IsRunning());
        }
    }
}
