/*
 * Tests the power scheduler's start-up, saved settings, power history and sleep decisions against
 * the real settings, state and log folders under the application data folder. Most tests run
 * inside TestHost.Ui and reload the engine with TestHost.Restart. Where a test needs particular
 * files, it passes a callback that writes or deletes them, and the following start-up reads them.
 * Each test removes the plans and schedules it made, or deletes the folder it created, because all
 * tests share one engine and one settings folder that later restarts load again. The last two
 * tests call IdleSession.IsBusy and SleepSchedule.NextWakeAt directly, with no engine involved.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Activation;
using Localization;
using Models;
using Xunit;

namespace Sleeper.Tests
{
    /// <summary>
    /// The engine's start-up, settings, history and sleep decision. A restart is done as the
    /// program does it: Shutdown, then a new process state (the engine's lists emptied) and
    /// Initialize, all in one call on the UI thread so the main window's timer cannot cut in.
    /// </summary>
    public class CoreTests
    {
        /// <summary>
        /// Folder that holds the settings file, under the same application data folder as the
        /// engine's other folders.
        /// </summary>
        private static string SettingsFolder => Path.Combine(PowerScheduler.AppDataFolder, StringTable.SettingsFolderName());

        /// <summary>
        /// Older settings location; only the legacy test creates it, and that test removes it
        /// again.
        /// </summary>
        private static string LegacyFolder => Path.Combine(PowerScheduler.AppDataFolder, StringTable.LegacyFolderName());

        [Fact]
        public void FirstStartCreatesFoldersLogDefaultAndIdlePoliciesAndOneSchedule()
        {
            TestHost.Ui(() =>
            {
                // Restart(true) is the first start the test name refers to; the folders, files,
                // plans and schedule checked below must all exist after it.
                TestHost.Restart(true);
                foreach (string folder in new[] { PowerScheduler.LogFolder, SettingsFolder, PowerScheduler.GetDataFilePath, PowerScheduler.GetDataCacheFilePath, PowerScheduler.ExportFolder, PowerScheduler.ArchiveFolder, PowerScheduler.StateFolder })
                {
                    Assert.True(Directory.Exists(folder), folder);
                }
                // The current log lies directly in the log folder and has already been written to
                // during start-up.
                Assert.Equal(PowerScheduler.LogFolder, Path.GetDirectoryName(PowerScheduler.CurrentLogPath));
                Assert.True(new FileInfo(PowerScheduler.CurrentLogPath).Length > 0);
                Assert.True(File.Exists(PowerScheduler.GetStateFilePath));
                // Exactly two plans, in this order, with the default one first.
                Assert.Equal(new[] { StringTable.DefaultPlanName(), StringTable.IdlePlanName() }, PowerScheduler.SleepPlans.Select(plan => plan.GetName()));
                PolicyTimeouts idle = PowerScheduler.FindSleepPlan(StringTable.IdlePlanName()).Timeouts;
                // The idle plan's three float fields are at 100 and its first TimeSpan is zero. By
                // the IsBusy rules tested below, only its two-minute second TimeSpan can make it
                // busy.
                Assert.Equal(new object[] { 100f, 100f, 100f, TimeSpan.Zero, TimeSpan.FromMinutes(2) }, new object[] { idle.TurnOffMonitorAfter, idle.LockWorkstationAfter, idle.ReducedBrightness, idle.DimScreenAfter, idle.AwayModeAfter });
                // Assert.Single also fails if start-up made more than one schedule; the default
                // one runs from midnight to 06:00 and starts disabled.
                SleepSchedule schedule = Assert.Single(PowerScheduler.WakeSchedules);
                Assert.Same(PowerScheduler.FindSleepPlan(StringTable.DefaultPlanName()), schedule.SleepPlan);
                Assert.Equal(TimeSpan.Zero, schedule.StartTime);
                Assert.Equal(TimeSpan.FromHours(6), schedule.EndTime);
                Assert.False(schedule.Enabled);
                // Start-up appends an Awake record at the end of the power history.
                Assert.Equal(MachinePowerState.Awake, PowerScheduler.PowerRecords.Last().GetState());
            });
        }

        [Fact]
        public void SettingsSurviveSaveAndRestart()
        {
            TestHost.Ui(() =>
            {
                // The new plan gets a generated name, read back here so the reloaded plan can be
                // found by it.
                IdleSession plan = PowerScheduler.CreateNewSleepPlan();
                string name = plan.GetName();
                plan.PowerMode = PowerState.Hibernate;
                plan.Timeouts = new PolicyTimeouts(25.5f, 35f, 45f, TimeSpan.FromMinutes(15), TimeSpan.FromMinutes(5));
                // The schedule from CreateDefaultWakeSchedule is pointed at the new plan and given
                // a range across midnight, 22:30 to 07:00, which must come back exactly as set.
                SleepSchedule schedule = PowerScheduler.CreateDefaultWakeSchedule();
                schedule.SleepPlan = plan;
                schedule.Enabled = true;
                schedule.StartTime = new TimeSpan(22, 30, 0);
                schedule.EndTime = new TimeSpan(7, 0, 0);
                schedule.WakeAtEnd = true;
                // The Id is the key for finding the same schedule after the reload.
                Guid id = schedule.Id;
                // Picks 5 when the current value is 7 and 7 otherwise, so the stored value always
                // differs from the current one and a reload that ignored it would fail.
                int graphDays = PowerScheduler.Policy.GraphDays == 7 ? 5 : 7;
                PowerScheduler.Policy.GraphDays = graphDays;

                // A restart with no callback: everything set above must be saved by Shutdown and
                // read back by Initialize.
                TestHost.Restart();

                IdleSession loadedPlan = PowerScheduler.FindSleepPlan(name);
                Assert.NotNull(loadedPlan);
                Assert.Equal(PowerState.Hibernate, loadedPlan.PowerMode);
                PolicyTimeouts t = loadedPlan.Timeouts;
                Assert.Equal(new object[] { 25.5f, 35f, 45f, TimeSpan.FromMinutes(15), TimeSpan.FromMinutes(5) }, new object[] { t.TurnOffMonitorAfter, t.LockWorkstationAfter, t.ReducedBrightness, t.DimScreenAfter, t.AwayModeAfter });
                SleepSchedule loaded = PowerScheduler.WakeSchedules.Single(s => s.Id == id);
                // The reloaded schedule must point at the very plan object in the reloaded list,
                // not at an equal copy.
                Assert.Same(loadedPlan, loaded.SleepPlan);
                Assert.True(loaded.Enabled && loaded.WakeAtEnd);
                Assert.Equal(new TimeSpan(22, 30, 0), loaded.StartTime);
                Assert.Equal(new TimeSpan(7, 0, 0), loaded.EndTime);
                Assert.Equal(graphDays, PowerScheduler.Policy.GraphDays);

                // Removing both keeps them out of the shared settings for later tests; the
                // schedule, which points at the plan, is removed first.
                PowerScheduler.RemoveWakeSchedule(loaded);
                PowerScheduler.RemoveSleepPlan(loadedPlan);
            });
        }

        [Fact]
        public void BadSettingsLineKeepsWhatCameBeforeAndDropsTheRest()
        {
            TestHost.Ui(() =>
            {
                // Three lines: a good plan, a schedule whose frequency entry holds an unreadable
                // value, and a second good plan. Loading stops at the bad line, so only the first
                // plan is kept.
                TestHost.Restart(false, () => PowerScheduler.SettingsStore.Write(string.Join(Environment.NewLine,
                    StringTable.SleepPlanPrefix() + new IdleSession("Before", PowerState.Suspend).ToSettingsString(),
                    StringTable.WakeSchedulePrefix() + StringTable.FrequencyEntry() + "Bogus",
                    StringTable.SleepPlanPrefix() + new IdleSession("After", PowerState.Suspend).ToSettingsString())));

                Assert.NotNull(PowerScheduler.FindSleepPlan("Before"));
                Assert.Null(PowerScheduler.FindSleepPlan("After"));
                // The bad line held the only schedule, so the default one is added.
                Assert.Same(PowerScheduler.FindSleepPlan(StringTable.DefaultPlanName()), Assert.Single(PowerScheduler.WakeSchedules).SleepPlan);

                // Only Before was loaded, so only it needs removing.
                PowerScheduler.RemoveSleepPlan(PowerScheduler.FindSleepPlan("Before"));
            });
        }

        [Fact]
        public void LegacySettingsAreReadWhenTheSettingsFileGivesNothing()
        {
            TestHost.Ui(() =>
            {
                // Built in memory only to produce settings lines; the schedule's Id is written
                // into its line and must come back on the loaded schedule.
                IdleSession plan = new IdleSession("Legacy plan", PowerState.Hibernate);
                SleepSchedule schedule = new SleepSchedule(new TimeSpan(1, 0, 0), new TimeSpan(2, 0, 0), plan);
                TestHost.Restart(false, () =>
                {
                    // Deleting every file whose name begins with the settings file name leaves the
                    // current folder with nothing to load, the condition for falling back to the
                    // legacy folder.
                    foreach (string file in Directory.GetFiles(SettingsFolder, StringTable.SettingsFileName() + "*"))
                    {
                        File.Delete(file);
                    }
                    Directory.CreateDirectory(LegacyFolder);
                    File.WriteAllText(Path.Combine(LegacyFolder, StringTable.SettingsFileName()),
                        StringTable.SleepPlanPrefix() + plan.ToSettingsString() + Environment.NewLine +
                        StringTable.WakeSchedulePrefix() + schedule.ToSettingsString() + Environment.NewLine);
                });
                // The finally removes the legacy folder even when an assertion fails, so later
                // restarts do not read it.
                try
                {
                    IdleSession loadedPlan = PowerScheduler.FindSleepPlan("Legacy plan");
                    Assert.Equal(PowerState.Hibernate, loadedPlan.PowerMode);
                    SleepSchedule loaded = PowerScheduler.WakeSchedules.Single(s => s.Id == schedule.Id);
                    Assert.Same(loadedPlan, loaded.SleepPlan);
                    Assert.Equal(new TimeSpan(1, 0, 0), loaded.StartTime);
                    PowerScheduler.RemoveWakeSchedule(loaded);
                    PowerScheduler.RemoveSleepPlan(loadedPlan);
                }
                finally
                {
                    Directory.Delete(LegacyFolder, true);
                }
            });
        }

        [Fact]
        public void HistoryLoadDropsDuplicatesCollapsesAwakeAndMarksAnUncleanExit()
        {
            TestHost.Ui(() =>
            {
                // Times start a day back and are an hour apart, with lastAlive last, so all of
                // them lie before this restart.
                DateTime t1 = DateTime.Now.AddDays(-1);
                DateTime t2 = t1.AddHours(1), t3 = t1.AddHours(2), t4 = t1.AddHours(3), lastAlive = t1.AddHours(4);
                TestHost.Restart(false, () =>
                {
                    // History as stored on disk: t1 twice, a sleep with a reason, two Awake
                    // records in a row, and a line that is not a record.
                    File.WriteAllLines(Path.Combine(PowerScheduler.StateFolder, StringTable.PowerLogName()), new[]
                    {
                        new PowerRecord(t1, MachinePowerState.Awake).ToString(),
                        new PowerRecord(t1, MachinePowerState.Awake).ToString(),
                        new PowerRecord(t2, MachinePowerState.Suspended) { Reason = "Policy Idle" }.ToString(),
                        new PowerRecord(t3, MachinePowerState.Awake).ToString(),
                        new PowerRecord(t4, MachinePowerState.Awake).ToString(),
                        "not a record",
                    });
                    // One activity entry, named Left open, at t2; the load turns it into a single
                    // interval that runs to lastAlive.
                    File.WriteAllLines(Path.Combine(PowerScheduler.StateFolder, StringTable.ActivityLogName()), new[]
                    {
                        new ActivityRecord(t2, "Left open", true).ToString(),
                    });
                    // Writes lastAlive into the state file after the state prefix. Nothing in the
                    // history is at or after it, so the load adds an Unknown record at that time.
                    File.WriteAllText(PowerScheduler.GetStateFilePath, StringTable.StatePrefix() + SettingsParser.FormatDateTime(lastAlive));
                });

                List<PowerRecord> records = PowerScheduler.PowerRecords;
                // Trace: the duplicate t1 line is dropped, the Awake at t3 is dropped and the
                // following Awake at t4 kept, and the junk line is skipped. lastAlive then adds
                // Unknown, giving four records before this start's own.
                Assert.Equal(
                    new[] { Tuple.Create(t1, MachinePowerState.Awake), Tuple.Create(t2, MachinePowerState.Suspended), Tuple.Create(t4, MachinePowerState.Awake), Tuple.Create(lastAlive, MachinePowerState.Unknown) },
                    records.Take(4).Select(r => Tuple.Create(r.GetTime(), r.GetState())));
                Assert.Equal("Policy Idle", records[1].Reason);
                // Index 4 is the Awake record this start-up appends.
                Assert.Equal(MachinePowerState.Awake, records[4].GetState());
                ActivityInterval interval = Assert.Single(PowerScheduler.ActivityIntervals["Left open"]);
                Assert.Equal(t2, interval.Start);
                Assert.Equal(lastAlive, interval.End);
            });
        }

        [Fact]
        public void PolicyIsBusyWhenAnyCriterionIsNotMet()
        {
            // The plan's limits; each busy case below moves one value just past its limit while
            // the others stay on the not-busy side.
            TimeSpan idle = TimeSpan.FromMinutes(10), sinceResume = TimeSpan.FromMinutes(5);
            IdleSession plan = new IdleSession("Criteria", PowerState.Suspend, new PolicyTimeouts(50f, 50f, 50f, idle, sinceResume));
            // Values equal to the limits are not busy, so every comparison includes its limit.
            Assert.False(plan.IsBusy(new PolicyTimeouts(50f, 50f, 50f, idle, sinceResume)));
            // The three float fields act as upper limits: 50.1 in any one of them, with the other
            // two at 0, is enough to make the plan busy.
            Assert.True(plan.IsBusy(new PolicyTimeouts(50.1f, 0f, 0f, idle, sinceResume)));
            Assert.True(plan.IsBusy(new PolicyTimeouts(0f, 50.1f, 0f, idle, sinceResume)));
            Assert.True(plan.IsBusy(new PolicyTimeouts(0f, 0f, 50.1f, idle, sinceResume)));
            // The two TimeSpans act as lower limits: one second short of either makes the plan
            // busy.
            Assert.True(plan.IsBusy(new PolicyTimeouts(0f, 0f, 0f, idle - TimeSpan.FromSeconds(1), sinceResume)));
            Assert.True(plan.IsBusy(new PolicyTimeouts(0f, 0f, 0f, idle, sinceResume - TimeSpan.FromSeconds(1))));

            // The idle policy: full load and no idle time never keep it busy; only the two minutes after a resume do.
            IdleSession idlePlan = new IdleSession("Idle", PowerState.Suspend, new PolicyTimeouts(100f, 100f, 100f, TimeSpan.Zero, TimeSpan.FromMinutes(2)));
            Assert.False(idlePlan.IsBusy(new PolicyTimeouts(100f, 100f, 100f, TimeSpan.Zero, TimeSpan.FromMinutes(2))));
            // Zero load and an hour idle still leave it busy, because one minute since resume is
            // below its two minutes.
            Assert.True(idlePlan.IsBusy(new PolicyTimeouts(0f, 0f, 0f, TimeSpan.FromHours(1), TimeSpan.FromMinutes(1))));
        }

        [Fact]
        public void OvernightScheduleWakesAtTheEndOnTheDayAfterItsStartDay()
        {
            // A frequency of Mondays only; a null plan is enough, since NextWakeAt is tested on
            // its own.
            DayCheckResult monday = new DayCheckResult();
            monday.Add(DayOfWeek.Monday);
            SleepSchedule schedule = new SleepSchedule(new TimeSpan(22, 0, 0), new TimeSpan(6, 0, 0), null) { WakeAtEnd = true, Frequency = monday };
            DateTime mondayNoon = new DateTime(2026, 12, 14, 12, 0, 0);
            // From Monday noon, Monday's 22:00 start runs to 06:00 on Tuesday, the next day, and
            // that end is the wake time.
            Assert.Equal(new DateTime(2026, 12, 15, 6, 0, 0), schedule.NextWakeAt(mondayNoon));
            // Asking from exactly that Tuesday 06:00 gives the wake a week later, so a wake time
            // equal to the given time is not returned again.
            Assert.Equal(new DateTime(2026, 12, 22, 6, 0, 0), schedule.NextWakeAt(new DateTime(2026, 12, 15, 6, 0, 0)));
        }
    }
}
