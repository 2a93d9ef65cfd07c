/*
 * Keeps the whole state of a power and sleep scheduler in static fields and drives it through
 * startup, periodic checks, power-mode events and shutdown. Initialize creates the data folders
 * and log, loads settings and recorded history, closes records left open by an earlier run, and
 * subscribes to system power events. Shutdown undoes this and closes the log stream as its final
 * step; after that LogMessage writes nothing. Power transitions become PowerRecords, and named
 * activity starts and stops become ActivityRecords plus per-name intervals, each appended to an
 * EventLog as it happens. ApplySleepPlan suspends the machine when a due schedule's plan allows
 * it, and ScheduleWakeTimer arms the next wake. DataLock guards the power records and the suspend
 * and resume times, StateLock guards settings serialization, and the log stream locks on itself.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Licensing;
using Localization;
using Models;
using Microsoft.Win32;

namespace Activation
{
    internal static class PowerScheduler
    {
        /// <summary>
        /// Only EnableVerboseInDebug sets this. That method is conditional on DEBUG, so builds
        /// without that symbol drop the calls and the flag stays false.
        /// </summary>
        private static bool verboseEnabled = false;
        private static string legacySettingsFolder;
        private static string settingsFolder;
        internal static object StateLock = new object();
        /// <summary>
        /// Reader for the older settings location. It is created only when the current settings
        /// file yields nothing usable.
        /// </summary>
        private static LogFile legacySettings = null;
        /// <summary>
        /// Current settings store. Initialize creates it with SettingsPath, a count of 10 and the
        /// data cache folder, and SaveSettings rewrites it whole.
        /// </summary>
        internal static SettingsFile SettingsStore = null;
        private static string dataFolder;
        internal static string LogFolder;
        internal static string ScheduleFolder;
        internal static string StateFolder;
        internal static string ExportFolder;
        internal static string ArchiveFolder;
        internal static string AppDataFolder;
        /// <summary>
        /// The file name is built from the start time formatted by the string table. The file is
        /// opened for appending, so a later start that produces the same name adds to the existing
        /// file.
        /// </summary>
        internal static string CurrentLogPath;
        internal static StreamWriter LogStream;
        /// <summary>
        /// Power transitions in time order, added only through AddPowerRecord, which keeps just the
        /// latest of several consecutive Awake entries.
        /// </summary>
        internal static List<PowerRecord> PowerRecords = new List<PowerRecord>();
        /// <summary>
        /// Activity start and stop records in load and arrival order. LoadHistory drops entries
        /// that break the start-stop alternation for their name.
        /// </summary>
        internal static List<ActivityRecord> ActivityRecords = new List<ActivityRecord>();
        internal static event EventHandler<PolicyChangedEventArgs> PolicyChanged;
        /// <summary>
        /// Intervals built from start and stop records, kept per activity name. An interval whose
        /// End is DateTime.MaxValue is still open, and only the last interval of a name can be
        /// open.
        /// </summary>
        internal static Dictionary<string, List<ActivityInterval>> ActivityIntervals = new Dictionary<string, List<ActivityInterval>>();
        /// <summary>
        /// Initialize overwrites this with the actual start moment.
        /// </summary>
        internal static DateTime StartTime = DateTime.Now;
        internal static UsageTracker Usage = new UsageTracker();
        internal static AppSettings Policy = new AppSettings();
        internal static DisplaySettings Display = new DisplaySettings();
        internal static object ActivityLock = new object();
        internal static EventLog PowerLog = null;
        internal static EventLog ActivityLog = null;
        internal static WakeTracker Wake = null;
        /// <summary>
        /// Programs whose running state keeps the machine awake. MoveTaskUp and MoveTaskDown change
        /// their list order, which is also the order they are saved in.
        /// </summary>
        internal static List<PolicyNames> StayAwakePrograms = new List<PolicyNames>();
        internal static IdleMonitor IdleWatcher = new IdleMonitor();
        internal static event EventHandler<EventArgs> Refreshed;
        internal static KeepAliveWorker KeepAlive = null;
        internal const int DefaultIntervalSeconds = 30;
        /// <summary>
        /// Set at the start of Shutdown and never cleared in this class.
        /// </summary>
        internal static bool IsShuttingDown = false;
        internal const string StayAwakeValueName = "StayAwake";
        /// <summary>
        /// End of the current timed stay-awake period. It is DateTime.MinValue when none is
        /// running, which makes IsQuiet false.
        /// </summary>
        private static DateTime quietUntil = DateTime.MinValue;
        /// <summary>
        /// Start of the running timed stay-awake period. DateTime.MinValue is the marker for no
        /// period running.
        /// </summary>
        private static DateTime timedStayAwakeStart = DateTime.MinValue;
        /// <summary>
        /// Keys of the stay-awake programs last seen running. UpdateActiveTasks uses it to record a
        /// start or stop only when the state changes.
        /// </summary>
        private static List<string> activePrograms = new List<string>();
        /// <summary>
        /// In-memory copy of every line written to the log file, appended under the same lock as
        /// the file write.
        /// </summary>
        internal static List<string> LogLines = new List<string>();
        internal static bool LogOpen = false;
        internal static event EventHandler<LogEventArgs> LogWritten;
        private const string SplashScreenPrefix = "SplashScreen:";
        private const string SleepPolicyPrefix = "SleepPolicy:";
        private const string SleepSchedulerPrefix = "SleepScheduler:";
        private const string WakeSchedulerPrefix = "WakeScheduler:";
        private const string UISettingsPrefix = "UISettings:";
        private const string MonitorSettingsPrefix = "MonitorSettings:";
        private const string StayAwakeProgramPrefix = "StayAwakeProgram:";
        internal static object DataLock = new object();
        /// <summary>
        /// Both times start equal, so CheckWakeGap finds no missed resume until a suspend is
        /// actually recorded.
        /// </summary>
        private static DateTime lastSuspendTime = DateTime.Now;
        private static DateTime lastResumeTime = lastSuspendTime;
        internal static object ScheduleLock = new object();
        internal static WinSleepMonitor.MonitorCommand PendingCommand = WinSleepMonitor.MonitorCommand.None;
        internal static TimeSpan PendingCommandDelay = TimeSpan.Zero;
        /// <summary>
        /// Time at which the pending schedule or alarm lines were produced. The Apply methods
        /// compare it with the local latest change and reset it to DateTime.MinValue afterwards.
        /// </summary>
        internal static DateTime PendingUpdateTime = DateTime.MinValue;
        internal static List<string> PendingWakeLines = new List<string>();
        internal static List<string> PendingSleepLines = new List<string>();
        internal static List<string> PendingAlarmLines = new List<string>();
        private static string lastWakeReason = string.Empty;
        /// <summary>
        /// The LastWakeReason setter sets this together with lastWakeReason, so IsWakeReasonRecent
        /// can tell whether the reason is still fresh.
        /// </summary>
        private static DateTime lastWakeReasonTime = DateTime.MinValue;
        /// <summary>
        /// Re-entry guard for SuspendSystemWithPolicy. It is true only while a suspend request is
        /// being confirmed or carried out.
        /// </summary>
        internal static bool isSuspending = false;
        internal static List<SleepSchedule> WakeSchedules = new List<SleepSchedule>();
        internal static List<IdleSession> SleepPlans = new List<IdleSession>();
        /// <summary>
        /// Time returned by the last ComputeNextWakeTime call made in ScheduleWakeTimer. It is read
        /// and written under DataLock through NextWakeTime.
        /// </summary>
        private static DateTime nextWakeTime = DateTime.MaxValue;
        /// <summary>
        /// Last wake time reported as missed, so each missed time is logged once rather than on
        /// every scheduling pass.
        /// </summary>
        private static DateTime lastMissedWakeTime = DateTime.MinValue;

        /// <summary>
        /// Because of the DEBUG conditional, the compiler drops every call to this method in builds
        /// without that symbol.
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG")]
        internal static void EnableVerboseInDebug()
        {
            Verbose = true;
        }

        /// <summary>
        /// Read-only outside this class. The private setter is used only by EnableVerboseInDebug.
        /// </summary>
        internal static bool Verbose
        {
            get
            {
                return verboseEnabled;
            }
            private set
            {
                verboseEnabled = value;
            }
        }

        /// <summary>
        /// True while a designer hosts the code, based on the component model's license usage mode.
        /// </summary>
        internal static bool IsDesignTime
        {
            get
            {
                return System.ComponentModel.LicenseManager.UsageMode == System.ComponentModel.LicenseUsageMode.Designtime;
            }
        }

        private static string SettingsFileName
        {
            get
            {
                return StringTable.SettingsFileName();
            }
        }

        private static string LegacySettingsPath
        {
            get
            {
                return Path.Combine(legacySettingsFolder, SettingsFileName);
            }
        }

        private static string SettingsPath
        {
            get
            {
                return Path.Combine(settingsFolder, SettingsFileName);
            }
        }

        /// <summary>
        /// Initialize creates a directory at this path, so although it combines a file name from
        /// the string table, it is used as a folder.
        /// </summary>
        internal static string GetDataFilePath
        {
            get
            {
                return Path.Combine(dataFolder, StringTable.DataFileName());
            }
        }

        internal static string GetDataCacheFilePath
        {
            get
            {
                return Path.Combine(dataFolder, StringTable.DataCacheFolderName());
            }
        }

        internal static string GetStateKeyName
        {
            get
            {
                return StringTable.StateFileName();
            }
        }

        /// <summary>
        /// Depends on StateFolder, so it points to the right place only after Initialize has
        /// created that folder.
        /// </summary>
        internal static string GetStateFilePath
        {
            get
            {
                return Path.Combine(StateFolder, GetStateKeyName);
            }
        }

        /// <summary>
        /// Gates most informational log messages in this class.
        /// </summary>
        internal static bool IsLoggingEnabled
        {
            get
            {
                return Policy.LogDetails;
            }
        }

        /// <summary>
        /// Returns the AskToClose setting. Initialize uses the same flag to decide whether to log
        /// the wake feature as enabled.
        /// </summary>
        internal static bool IsAutoSleepEnabled
        {
            get
            {
                return Policy.AskToClose;
            }
        }

        /// <summary>
        /// Returns the HistoryLogStayAwakeProgramDetails setting, which also gates the log lines
        /// for each program's start and stop.
        /// </summary>
        internal static bool IsDetailedLogging
        {
            get
            {
                return Policy.HistoryLogStayAwakeProgramDetails;
            }
        }

        /// <summary>
        /// Raised with a null sender because the class is static.
        /// </summary>
        private static void OnPolicyChanged(PolicyChangedEventArgs e)
        {
            PolicyChanged?.Invoke(null, e);
        }

        /// <summary>
        /// Wraps the plan and the kind of change into event arguments and raises PolicyChanged.
        /// </summary>
        internal static void NotifyPolicy(IdleSession plan, PolicyChangedEventArgs.PolicyChangeKind action)
        {
            OnPolicyChanged(new PolicyChangedEventArgs(plan, action));
        }

        /// <summary>
        /// Sets the folder field through the ref parameter and creates the directory under
        /// AppDataFolder. CreateDirectory does nothing when the directory already exists.
        /// </summary>
        private static void CreateSubfolder(ref string folder, string name)
        {
            folder = Path.Combine(AppDataFolder, name);
            Directory.CreateDirectory(folder);
        }

        /// <summary>
        /// Startup sequence in which each step reads state set up by earlier ones. The log stream
        /// opens before any step that may log an error, settings load before anything reads Policy,
        /// and history loads before CloseOpenRecords and the wake-reason pass.
        /// </summary>
        internal static void Initialize()
        {
            RandomFileReader.InitializeReaders();
            AppDataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), StringTable.GetString177());
            // Computed before the folder is created, so it is true only when the application data
            // folder did not exist at startup. It later triggers creation of the default and idle
            // plans.
            bool firstRun = !Directory.Exists(AppDataFolder);
            // Runs before any folder or log exists, so nothing it does reaches the log file.
            CheckSleepStates();
            Directory.CreateDirectory(AppDataFolder);
            // Makes relative paths resolve inside the application data folder.
            Directory.SetCurrentDirectory(AppDataFolder);
            CreateSubfolder(ref LogFolder, StringTable.LogFolderName());
            // Only the path is built here and the folder is not created, so the Directory.Exists
            // check below tells whether older settings are present.
            legacySettingsFolder = Path.Combine(AppDataFolder, StringTable.LegacyFolderName());
            CreateSubfolder(ref settingsFolder, StringTable.SettingsFolderName());
            CreateSubfolder(ref dataFolder, StringTable.DataFolderName());
            Directory.CreateDirectory(GetDataFilePath);
            Directory.CreateDirectory(GetDataCacheFilePath);
            // Not created here either. LoadHistory checks that it exists before reading files from
            // it.
            ScheduleFolder = Path.Combine(AppDataFolder, StringTable.ScheduleFolderName());
            CreateSubfolder(ref ExportFolder, StringTable.ExportFolderName());
            CreateSubfolder(ref ArchiveFolder, StringTable.ArchiveFolderName());
            CreateSubfolder(ref StateFolder, StringTable.StateFolderName());
            CurrentLogPath = LogFolder + StringTable.LogFilePrefix() + DateTime.Now.ToString(StringTable.LogFileDateFormat()) + StringTable.LogFileExtension();
            // Opened in append mode. LogOpen must also be set before LogMessage writes anything.
            LogStream = new StreamWriter(CurrentLogPath, true);
            LogOpen = true;
            StartTime = DateTime.Now;
            LogMessage(StringTable.StartupMessage() + string.Format(StringTable.VersionFormat(), TextUtil.GetVersion(), Verbose ? StringTable.DebugSuffix() : string.Empty) + StringTable.BuildDateLabel() + DateTimeFormatter.FormatDateTimeOrEmpty(Sleeper.Timestamp.BuildAt) + StringTable.StartupMessageEnd());
            PowerLog = new EventLog(StateFolder, StringTable.PowerLogName());
            ActivityLog = new EventLog(StateFolder, StringTable.ActivityLogName());
            SettingsStore = new SettingsFile(SettingsPath, 10, GetDataCacheFilePath);
            // Legacy settings are read only when the legacy folder exists and the current file
            // either had no lines or threw while a line was parsed.
            if (!LoadSettingsFile() && Directory.Exists(legacySettingsFolder))
            {
                legacySettings = new LogFile(LegacySettingsPath, 10);
                LoadLegacySettings();
            }
            SleepPolicyApplier.Apply(Policy.ResetMonitorButtonDelay);
            // On a first run, creates the default and idle plans so a fresh install has plans to
            // choose from.
            if (firstRun)
            {
                GetOrCreateDefaultSleepPlan();
                CreateIdleSleepPlan();
            }
            if (Policy.SplashScreen)
            {
                Sleeper.SplashScreen.ShowSplash(Policy.MainViewWindowGeometry.location);
            }
            Sleeper.SplashScreen.SetStatus(StringTable.SplashLoadingSchedules());
            if (Policy.LogDetails)
            {
                LogScheduleChange(true);
            }
            // Guarantees at least one schedule. CreateDefaultWakeSchedule also creates the default
            // plan if it is missing.
            if (WakeSchedules.Count == 0)
            {
                CreateDefaultWakeSchedule();
            }
            // History must be in memory before CloseOpenRecords, which inspects the last record
            // the previous run wrote.
            LoadHistory();
            CloseOpenRecords();
            Wake = new WakeTracker();
            // Passes the earliest power record time to the wake tracker as its starting point, or
            // the current time when there are no records.
            Wake.Load(GetFirstRecordTime());
            // Needs both the loaded power records and the wake tracker, so it runs after both.
            AssignWakeReasons();
            SystemEvents.PowerModeChanged += OnPowerModeChanged;
            Usage.Start();
            IdleWatcher.Initialize();
            // Marks this start as an Awake transition. It then writes the state file timestamp
            // that the next run uses to detect an unexpected stop.
            RecordPowerState(Sleeper.MachinePowerState.Awake);
            WriteStateFile();
            // Each program restores its saved state once settings and history are in place.
            foreach (PolicyNames program in StayAwakePrograms)
            {
                program.RestoreState();
            }
            if (Policy.HistoryLogStayAwakeProgramDetails)
            {
                LogStayAwakeChange(true);
            }
            if (Policy.AskToClose)
            {
                LogWakeChange(true);
            }
        }

        /// <summary>
        /// Shows a warning dialog when the command output lists an available-states section that
        /// names none of the three sleep states. The user can turn the warning off, and that choice
        /// is stored in the registry.
        /// </summary>
        private static void CheckSleepStates()
        {
            List<string> lines;
            bool inAvailable, inSection, hasStandby, hasHibernate, hasHybrid;
            try
            {
                // A stored value that parses as false means the user chose not to see the warning
                // again. Any registry or parse error is ignored and the check goes on.
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(StringTable.WarningRegistryKey()))
                {
                    if (key != null)
                    {
                        object value = key.GetValue(StringTable.WarningRegistryValue());
                        key.Close();
                        if (value != null && !bool.Parse(value.ToString()))
                        {
                            return;
                        }
                    }
                }
            }
            catch
            {
            }
            lines = TextUtil.RunCommand(StringTable.SleepStatesCommand(), StringTable.SleepStatesArguments());
            inAvailable = false;
            inSection = false;
            hasStandby = false;
            hasHibernate = false;
            hasHybrid = false;
            // The first line containing the available header starts the section. Lines then count
            // until one contains the unavailable header, and each counted line is trimmed and
            // compared with the three state names.
            foreach (string line in lines)
            {
                if (line.Contains(StringTable.AvailableStatesHeader()))
                {
                    inAvailable = true;
                    inSection = true;
                }
                else if (inAvailable)
                {
                    if (line.Contains(StringTable.UnavailableStatesHeader()))
                    {
                        inSection = false;
                    }
                    if (inSection)
                    {
                        if (line.Trim() == StringTable.StandbyStateName())
                        {
                            hasStandby = true;
                        }
                        else if (line.Trim() == StringTable.HibernateStateName())
                        {
                            hasHibernate = true;
                        }
                        else if (line.Trim() == StringTable.HybridStateName())
                        {
                            hasHybrid = true;
                        }
                    }
                }
            }
            // Warns only when the available section was found at all. Output without that header
            // produces no warning.
            if (inAvailable && !hasStandby && !hasHibernate && !hasHybrid)
            {
                Sleeper.SleepStateWarningDialog dialog = new Sleeper.SleepStateWarningDialog();
                dialog.WarningLines = lines;
                dialog.ShowDialog();
                bool showAgain = dialog.ShowAgain;
                // Stores false only when the user unticked the option, which is the value that
                // makes the check at the top return early next time.
                if (!showAgain)
                {
                    try
                    {
                        using (RegistryKey key = Registry.CurrentUser.CreateSubKey(StringTable.WarningRegistryKey()))
                        {
                            if (key != null)
                            {
                                // SetValue stores a bool as its string form, which bool.Parse
                                // reads back at the top of the method.
                                key.SetValue(StringTable.WarningRegistryValue(), showAgain);
                                key.Close();
                            }
                        }
                    }
                    catch
                    {
                    }
                }
            }
        }

        internal static void LogStayAwakeChange(bool enabled)
        {
            LogMessage((enabled ? StringTable.EnabledText() : StringTable.DisabledText()) + StringTable.StayAwakeLogSuffix());
        }

        internal static void LogWakeChange(bool enabled)
        {
            LogMessage((enabled ? StringTable.EnabledText() : StringTable.DisabledText()) + StringTable.WakeLogSuffix());
        }

        internal static void LogScheduleChange(bool enabled)
        {
            LogMessage((enabled ? StringTable.EnabledText() : StringTable.DisabledText()) + StringTable.ScheduleLogSuffix());
        }

        /// <summary>
        /// Copies the delegate to a local first, so a handler removed between the null check and
        /// the call cannot cause a null invocation.
        /// </summary>
        internal static void RaiseRefreshed()
        {
            EventHandler<EventArgs> handler = Refreshed;
            if (handler != null)
            {
                handler(null, new EventArgs());
            }
        }

        /// <summary>
        /// Does nothing when keep-alive is disabled. Otherwise it stops any running worker before
        /// creating a new one, so at most one worker exists.
        /// </summary>
        internal static void StartKeepAlive()
        {
            if (Display.KeepAliveEnabled)
            {
                StopKeepAlive();
                HostAddressCache.StartMonitor();
                KeepAlive = new KeepAliveWorker(new KeepAliveTask());
            }
        }

        /// <summary>
        /// Stops the host address monitor even when no worker was running.
        /// </summary>
        internal static void StopKeepAlive()
        {
            if (KeepAlive != null)
            {
                KeepAlive.Stop();
                KeepAlive = null;
            }
            HostAddressCache.StopMonitor();
        }

        /// <summary>
        /// Walks wake reasons and power records together in time order, with one cursor over the
        /// power records that never moves backward. Each wake reason is copied onto the first Awake
        /// record within one minute of it.
        /// </summary>
        private static void AssignWakeReasons()
        {
            lock (Wake.SyncRoot)
            {
                int recordIndex = 0;
                for (int index = 0; index < Wake.Records.Count; index++)
                {
                    Sleeper.WakeReasonRecord wakeRecord = Wake.Records[index];
                    lock (DataLock)
                    {
                        for (; recordIndex < PowerRecords.Count; recordIndex++)
                        {
                            PowerRecord record = PowerRecords[recordIndex];
                            if (record.GetState() == Sleeper.MachinePowerState.Awake)
                            {
                                // Positive when the power record is later. A wake at 08:00:00 and
                                // an Awake record at 08:00:40 give 0.67, which matches; a record
                                // at 08:02:00 gives 2.0 and ends the search for this wake reason.
                                double minutes = (record.GetTime() - wakeRecord.time).TotalMinutes;
                                if (minutes > 1.0)
                                {
                                    break;
                                }
                                // Awake records more than a minute before the wake time are passed
                                // over, and the cursor moves beyond them. A matched record leaves
                                // the cursor on itself.
                                if (-1.0 < minutes)
                                {
                                    // An existing reason, such as one taken from the wake source
                                    // at resume, is kept.
                                    if (string.IsNullOrWhiteSpace(record.Reason))
                                    {
                                        record.Reason = wakeRecord.reason;
                                    }
                                    break;
                                }
                            }
                        }
                    }
                    // Marks every wake record as processed, whether or not it matched, so
                    // MergeWakeReasons later starts after the last one.
                    Wake.SetProcessedIndex(index);
                }
            }
        }

        /// <summary>
        /// Matches wake records added since the last processed index against power records scanned
        /// from newest to oldest, and fills empty reasons. Returns whether any reason was filled,
        /// so the caller knows the records changed.
        /// </summary>
        internal static bool MergeWakeReasons()
        {
            bool changed = false;
            lock (Wake.SyncRoot)
            {
                for (int index = Wake.GetProcessedIndex() + 1; index < Wake.Records.Count; index++)
                {
                    lock (DataLock)
                    {
                        Sleeper.WakeReasonRecord wakeRecord = Wake.Records[index];
                        for (int recordIndex = PowerRecords.Count - 1; recordIndex >= 0; recordIndex--)
                        {
                            PowerRecord record = PowerRecords[recordIndex];
                            if (record.GetState() == Sleeper.MachinePowerState.Awake)
                            {
                                double minutes = (record.GetTime() - wakeRecord.time).TotalMinutes;
                                // Records are in time order, so once an Awake record is more than
                                // a minute older than the wake time, no earlier record can match.
                                if (minutes < -1.0)
                                {
                                    break;
                                }
                                // Matches when the Awake record lies between one minute before and
                                // just under one minute after the wake time.
                                if (minutes < 1.0)
                                {
                                    if (string.IsNullOrWhiteSpace(record.Reason))
                                    {
                                        record.Reason = wakeRecord.reason;
                                        changed = true;
                                    }
                                    // The processed index moves only on a match, so a wake record
                                    // with no Awake record yet is tried again on the next call.
                                    Wake.SetProcessedIndex(index);
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            return changed;
        }

        /// <summary>
        /// Sets every stay-awake program and the idle watcher to not running. Used before suspend
        /// and at shutdown.
        /// </summary>
        internal static void ReleaseScheduledTasks()
        {
            foreach (PolicyNames program in StayAwakePrograms)
            {
                program.SetRunning(false);
            }
            IdleWatcher.SetRunning(false);
        }

        /// <summary>
        /// Tears down in an order that keeps the log usable until the end. Workers and events stop
        /// first, then the Unknown state is recorded, activities close, settings and the state file
        /// are saved, and the log closes last.
        /// </summary>
        internal static void Shutdown(bool e)
        {
            IsShuttingDown = true;
            StopKeepAlive();
            ReleaseScheduledTasks();
            SystemEvents.PowerModeChanged -= OnPowerModeChanged;
            Usage.Stop();
            WakeLockManager.CancelTimer();
            // An Unknown record marks a normal stop, so CloseOpenRecords on the next start has no
            // power record to close.
            RecordPowerState(Sleeper.MachinePowerState.Unknown);
            ClearTimedStayAwake();
            // Writes a stop record straight to the activity log file for each name in every
            // history record still open. The in-memory lists are left unchanged.
            foreach (PolicyRecord policyRecord in PowerHistory.Records)
            {
                if (policyRecord.End != DateTime.MaxValue)
                {
                    continue;
                }
                foreach (string name in policyRecord.Policies)
                {
                    ActivityRecord record = new ActivityRecord(DateTime.Now, name, false);
                    ActivityLog.Append(record.ToString());
                }
            }
            SaveSettings();
            // Refreshes the timestamp so it matches the shutdown moment.
            WriteStateFile();
            Wake.Save();
            // The shutdown message is written before LogOpen is cleared, because LogMessage writes
            // nothing after that.
            if (LogStream != null && LogOpen)
            {
                LogMessage(StringTable.ShutdownMessage());
                LogOpen = false;
                LogStream.Close();
                LogStream = null;
            }
        }

        /// <summary>
        /// Power records are kept in time order, so the first one is the oldest. With no records,
        /// the current time is used.
        /// </summary>
        private static DateTime GetFirstRecordTime()
        {
            DateTime time = DateTime.Now;
            if (PowerRecords.Count > 0)
            {
                time = PowerRecords.First().GetTime();
            }
            return time;
        }

        /// <summary>
        /// Repairs history after a run that ended without Shutdown. If the last power record is not
        /// Unknown, an Unknown record is added at the time last written to the state file, and
        /// every activity left open is closed.
        /// </summary>
        private static void CloseOpenRecords()
        {
            DateTime stateTime = ReadStateFile();
            // Without a readable state file, the current time is used instead.
            if (stateTime == DateTime.MinValue)
            {
                stateTime = DateTime.Now;
            }
            PowerRecord last = null;
            lock (DataLock)
            {
                if (PowerRecords.Count > 0)
                {
                    last = PowerRecords.Last();
                }
                if (last != null && last.GetState() != Sleeper.MachinePowerState.Unknown)
                {
                    // The Unknown record is added only when the state file is newer than the last
                    // record. The message below is logged whenever the last state was not Unknown.
                    if (stateTime > last.GetTime())
                    {
                        PowerRecord record = new PowerRecord(stateTime, Sleeper.MachinePowerState.Unknown);
                        if (AddPowerRecord(record))
                        {
                            PowerLog.Append(record.ToString());
                        }
                    }
                    if (IsLoggingEnabled)
                    {
                        LogMessage(StringTable.UnexpectedStopPrefix() + stateTime.ToString() + StringTable.UnexpectedStopSuffix());
                    }
                }
            }
            foreach (string name in ActivityIntervals.Keys)
            {
                List<ActivityInterval> intervals = ActivityIntervals[name];
                ActivityInterval lastInterval = null;
                if (intervals.Count > 0)
                {
                    lastInterval = intervals.Last();
                }
                if (lastInterval != null && lastInterval.End == DateTime.MaxValue)
                {
                    // Closes at the state file time when that is after the interval start,
                    // otherwise one second after the start, so the stop is never earlier than the
                    // start. A start at 10:00:00 with a state file time of 09:59:00 closes at
                    // 10:00:01.
                    AddActivityRecord(name, stateTime > lastInterval.Start ? stateTime : lastInterval.Start.AddSeconds(1), false);
                    if (IsLoggingEnabled)
                    {
                        LogMessage(StringTable.ClosedIntervalPrefix() + name + StringTable.GetString313());
                    }
                }
            }
        }

        /// <summary>
        /// Returns the time of the first Unknown record after the given time, or DateTime.MaxValue
        /// when there is none.
        /// </summary>
        private static DateTime FindFirstRecordAfter(DateTime time)
        {
            DateTime result = DateTime.MaxValue;
            lock (DataLock)
            {
                foreach (PowerRecord record in PowerRecords)
                {
                    if (record.GetState() == Sleeper.MachinePowerState.Unknown && record.GetTime() > time)
                    {
                        result = record.GetTime();
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Adds a power record for the current moment. Its reason comes from the wake source on
        /// resume, from a due wake timer, or from a recent wake reason before sleep. It also
        /// inserts a Suspended record when the state file shows a suspend that was never recorded.
        /// </summary>
        internal static void RecordPowerState(Sleeper.MachinePowerState state, bool fromResume = false)
        {
            PowerRecord record = new PowerRecord(DateTime.Now, state);
            if (state == Sleeper.MachinePowerState.Awake)
            {
                if (fromResume)
                {
                    record.Reason = TextUtil.GetWakeSource();
                }
                // A wake timer due within two minutes of now becomes the reason when no wake
                // source was found.
                if (string.IsNullOrWhiteSpace(record.Reason) && WakeLockManager.IsTimerDue(DateTime.Now, new TimeSpan(0, 2, 0)))
                {
                    record.Reason = StringTable.WakeTimerReason();
                }
            }
            else if (state == Sleeper.MachinePowerState.Suspended || state == Sleeper.MachinePowerState.Hibernating)
            {
                // Suspend and hibernate records take the reason set by the caller only if it was
                // set within the last two minutes.
                if (IsWakeReasonRecent())
                {
                    record.Reason = LastWakeReason;
                }
            }
            bool skip = false;
            lock (DataLock)
            {
                if (state == Sleeper.MachinePowerState.Awake)
                {
                    PowerRecord last = PowerRecords.Count > 0 ? PowerRecords.Last() : null;
                    // Two Awake records in a row with a state file written between them show that
                    // the machine slept without a recorded suspend.
                    if (last != null && last.GetState() == Sleeper.MachinePowerState.Awake)
                    {
                        DateTime stateTime = ReadStateFile();
                        if (stateTime != DateTime.MinValue && last.GetTime() < stateTime)
                        {
                            // A state file less than two minutes old means the process was just
                            // running, so this Awake record is skipped. With the last Awake at
                            // 09:00 and the state file at 09:30, now 09:31 gives 1 minute and
                            // skips; now 10:00 gives 30 minutes and inserts Suspended at 09:30
                            // before the new Awake.
                            if ((DateTime.Now - stateTime).TotalMinutes < 2.0)
                            {
                                skip = true;
                            }
                            else
                            {
                                PowerRecord suspended = new PowerRecord(stateTime, Sleeper.MachinePowerState.Suspended);
                                if (AddPowerRecord(suspended))
                                {
                                    PowerLog.Append(suspended.ToString());
                                    if (Verbose && IsLoggingEnabled)
                                    {
                                        LogMessage(StringTable.MissedSuspendMessage());
                                    }
                                }
                            }
                        }
                    }
                }
                // AddPowerRecord may reject the record, and only an accepted record is appended to
                // the power log, so the file and the list stay in step.
                if (!skip && AddPowerRecord(record))
                {
                    PowerLog.Append(record.ToString());
                }
            }
        }

        internal static bool IsProcessRunning(string name)
        {
            return ProcessChecker.IsRunning(name, true, StringTable.StayAwakeName());
        }

        /// <summary>
        /// A name counts as active when a process by that name is running or PolicyNames knows it
        /// as a program name. IsValidPlanName uses this to keep plan names apart from program
        /// names.
        /// </summary>
        internal static bool IsNameActive(string name)
        {
            return IsProcessRunning(name) || PolicyNames.IsProgramName(name);
        }

        /// <summary>
        /// Enforces alternation per name. A start is refused while the last interval is open; a
        /// stop is refused when the last interval is closed or the name has no intervals yet. The
        /// time argument is not consulted.
        /// </summary>
        private static bool CanChangeActivity(string name, DateTime time, bool start)
        {
            bool allowed = true;
            if (ActivityIntervals.ContainsKey(name))
            {
                ActivityInterval last = ActivityIntervals[name].Last();
                if (last != null && ((last.End == DateTime.MaxValue && start) || (last.End < DateTime.MaxValue && !start)))
                {
                    allowed = false;
                }
            }
            else if (!start)
            {
                allowed = false;
            }
            return allowed;
        }

        /// <summary>
        /// Records a start or stop at the current time, under the same alternation rule.
        /// </summary>
        internal static void SetActivityState(string name, bool active)
        {
            AddActivityRecord(name, DateTime.Now, active);
        }

        /// <summary>
        /// When allowed, adds the record to memory and to the activity log, updates the interval
        /// list and refreshes the main form, so the main form instance must exist.
        /// </summary>
        private static void AddActivityRecord(string name, DateTime time, bool start)
        {
            if (CanChangeActivity(name, time, start))
            {
                ActivityRecord record = new ActivityRecord(time, name, start);
                ActivityRecords.Add(record);
                ActivityLog.Append(record.ToString());
                OpenActivityInterval(name, time, start);
                Sleeper.MainForm.Instance.RefreshActivity();
            }
        }

        /// <summary>
        /// Ends the timed stay-awake once its end time has passed. ApplySleepPlan calls this before
        /// deciding whether to suspend.
        /// </summary>
        internal static void CheckTimedStayAwake()
        {
            if (TimedStayAwakeStart != DateTime.MinValue && QuietUntil < DateTime.Now)
            {
                ClearTimedStayAwake();
            }
        }

        /// <summary>
        /// True only before QuietUntil, so it is false when no timed period runs, because
        /// QuietUntil is then DateTime.MinValue.
        /// </summary>
        internal static bool IsQuiet
        {
            get
            {
                return DateTime.Now < QuietUntil;
            }
        }

        internal static DateTime QuietUntil
        {
            get
            {
                return quietUntil;
            }
            private set
            {
                quietUntil = value;
            }
        }

        internal static DateTime TimedStayAwakeStart
        {
            get
            {
                return timedStayAwakeStart;
            }
            private set
            {
                timedStayAwakeStart = value;
            }
        }

        /// <summary>
        /// A zero duration ends a running period and does nothing when none is running.
        /// </summary>
        internal static void ClearTimedStayAwake()
        {
            StartTimedStayAwake(TimeSpan.Zero);
        }

        /// <summary>
        /// A positive duration restarts the period from now, first closing any running one so its
        /// activity stop is logged. Zero ends the period, and a negative duration changes nothing.
        /// </summary>
        internal static void StartTimedStayAwake(TimeSpan duration)
        {
            if (duration > TimeSpan.Zero)
            {
                if (TimedStayAwakeStart != DateTime.MinValue)
                {
                    ClearTimedStayAwake();
                }
                SetActivityState(StringTable.StayAwakeName(), true);
                TimedStayAwakeStart = DateTime.Now;
                // A start at 14:00 with a 90-minute duration sets QuietUntil to 15:30.
                QuietUntil = TimedStayAwakeStart + duration;
                LogMessage(StringTable.TimedStayAwakePrefix() + DateTimeFormatter.FormatDuration(duration, false) + StringTable.GetString313());
            }
            else if (duration == TimeSpan.Zero && TimedStayAwakeStart != DateTime.MinValue)
            {
                SetActivityState(StringTable.StayAwakeName(), false);
                TimedStayAwakeStart = DateTime.MinValue;
                QuietUntil = DateTime.MinValue;
                LogMessage(StringTable.TimedStayAwakeEnded());
            }
        }

        /// <summary>
        /// Only lengthens the period. With 10 minutes left, extending by 5 keeps the current end,
        /// while extending by 20 sets the end to now plus 20 minutes; with no period running, it
        /// starts a new one.
        /// </summary>
        internal static void ExtendTimedStayAwake(TimeSpan duration)
        {
            if (duration.TotalSeconds > 0.0)
            {
                if (TimedStayAwakeStart == DateTime.MinValue)
                {
                    StartTimedStayAwake(duration);
                }
                else if (QuietUntil < DateTime.Now + duration)
                {
                    QuietUntil = DateTime.Now + duration;
                }
            }
        }

        /// <summary>
        /// Suspends the machine when a schedule is due and nothing holds it back: no timed
        /// stay-awake, no running stay-awake program, and no busy result from the plan's own test.
        /// </summary>
        internal static void ApplySleepPlan()
        {
            SleepSchedule dueSchedule = null;
            bool busy;
            foreach (SleepSchedule schedule in WakeSchedules)
            {
                // UpdateWorkingTime comes first in the condition, so every schedule is updated on
                // each pass even after a due one is found. Only the first due schedule in list
                // order is used.
                if (schedule.UpdateWorkingTime() && dueSchedule == null)
                {
                    dueSchedule = schedule;
                }
            }
            CheckTimedStayAwake();
            // Runs before the checks below, so program start and stop records stay current even
            // when no schedule is due.
            busy = UpdateActiveTasks();
            if (!IsQuiet && dueSchedule != null)
            {
                IdleSession plan = dueSchedule.SleepPlan;
                if (!plan.IsBusy(GetPowerContext()) && !busy)
                {
                    LogMessage(string.Format(StringTable.SleepPlanFormat(), plan.GetName(), plan.PowerMode));
                    // Sets the reason just before suspending, so RecordPowerState and the suspend
                    // log line find it within the two-minute window.
                    LastWakeReason = StringTable.SleepPlanReasonPrefix() + plan.GetName();
                    SuspendSystem(plan.PowerMode, false, dueSchedule);
                }
            }
        }

        /// <summary>
        /// Compares each stay-awake program's running state with activePrograms and records a start
        /// or stop only on a change. Returns true when any program is running.
        /// </summary>
        internal static bool UpdateActiveTasks()
        {
            bool result = false;
            List<string> active = activePrograms;
            foreach (PolicyNames program in StayAwakePrograms)
            {
                string key = program.GetKey();
                string activityName = program.GetActivityName();
                string process;
                if (program.TryFindRunning(out process))
                {
                    result = true;
                    if (!active.Contains(key))
                    {
                        SetActivityState(activityName, true);
                        if (Policy.HistoryLogStayAwakeProgramDetails)
                        {
                            LogMessage(StringTable.ProgramPrefix() + key + StringTable.ProgramStartedPrefix() + process + StringTable.MessageSuffix());
                        }
                        active.Add(key);
                    }
                }
                else if (active.Contains(key))
                {
                    SetActivityState(activityName, false);
                    if (Policy.HistoryLogStayAwakeProgramDetails)
                    {
                        LogMessage(StringTable.ProgramPrefix() + key + StringTable.ProgramStoppedSuffix());
                    }
                    active.Remove(key);
                }
            }
            return result;
        }

        /// <summary>
        /// Closes the activity of every program still marked running, without checking whether it
        /// still runs. Used before suspend.
        /// </summary>
        internal static void StopActiveTasks()
        {
            List<string> active = activePrograms;
            foreach (PolicyNames program in StayAwakePrograms)
            {
                string key = program.GetKey();
                string activityName = program.GetActivityName();
                if (active.Contains(key))
                {
                    SetActivityState(activityName, false);
                    if (Policy.HistoryLogStayAwakeProgramDetails)
                    {
                        LogMessage(StringTable.ProgramPrefix() + key + StringTable.ProgramStoppedSuffix());
                    }
                    active.Remove(key);
                }
            }
        }

        internal static bool IsIdle
        {
            get
            {
                return IdleWatcher.IsActive();
            }
        }

        /// <summary>
        /// Counts the programs that report themselves active.
        /// </summary>
        internal static int ReadyTaskCount
        {
            get
            {
                return StayAwakePrograms.FindAll(program => program.GetIsActive()).Count;
            }
        }

        /// <summary>
        /// Swaps the program with its predecessor; a program at index 2 in a list of four moves to
        /// index 1. Returns false when it is already first or not in the list.
        /// </summary>
        internal static bool MoveTaskUp(PolicyNames program)
        {
            int index = StayAwakePrograms.IndexOf(program);
            if (index > 0)
            {
                StayAwakePrograms.Remove(program);
                StayAwakePrograms.Insert(index - 1, program);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns false when the program is last or missing, since IndexOf returns -1 for a
        /// missing item.
        /// </summary>
        internal static bool MoveTaskDown(PolicyNames program)
        {
            int index = StayAwakePrograms.IndexOf(program);
            if (index >= 0 && index < StayAwakePrograms.Count - 1)
            {
                StayAwakePrograms.Remove(program);
                StayAwakePrograms.Insert(index + 1, program);
                return true;
            }
            return false;
        }

        internal static void LogFormatted(string format, params object[] args)
        {
            LogMessage(string.Format(format, args));
        }

        /// <summary>
        /// Writes a timestamped line to the log file and the in-memory list, then raises
        /// LogWritten. Nothing is written before Initialize opens the log or after Shutdown closes
        /// it, and errors are swallowed so logging never throws.
        /// </summary>
        internal static void LogMessage(string message)
        {
            if (LogOpen && LogStream != null)
            {
                try
                {
                    // Every match of the string table's line-break pattern is replaced, which
                    // keeps one message on one log line.
                    string line = DateTimeFormatter.FormatDateTime(DateTime.Now) + StringTable.LogSeparator() + Regex.Replace(message, StringTable.LineBreakPattern(), StringTable.GetString146());
                    // Locking on the stream serializes writers. The event is raised outside the
                    // lock.
                    lock (LogStream)
                    {
                        LogLines.Add(line);
                        LogStream.WriteLine(line);
                        LogStream.Flush();
                    }
                    OnLogWritten(new LogEventArgs(line));
                }
                catch (Exception)
                {
                }
            }
        }

        private static void OnLogWritten(LogEventArgs e)
        {
            LogWritten?.Invoke(null, e);
        }

        /// <summary>
        /// Parses each non-blank line of the settings file by its prefix into the settings objects,
        /// plans, schedules, alarms and programs. Returns true only when the file had lines and
        /// none of them threw.
        /// </summary>
        private static bool LoadSettingsFile()
        {
            string[] lines = SettingsStore.ReadLines().Where(line => !string.IsNullOrWhiteSpace(line)).ToArray();
            if (lines.Length != 0)
            {
                // Maps original plan names to the names given when a name was rewritten, so
                // schedules read later can point at the renamed plan. This works for files
                // SettingsText wrote, because it writes all plans before any schedule.
                Dictionary<string, string> renamed = new Dictionary<string, string>();
                for (int index = 0; index < lines.Length; index++)
                {
                    try
                    {
                        string text = lines[index];
                        if (text.StartsWith(StringTable.DisplaySettingsPrefix()))
                        {
                            Display = new DisplaySettings(SettingsParser.TrimSuffix(text, StringTable.DisplaySettingsKey(), true));
                        }
                        else if (text.StartsWith(StringTable.AppSettingsPrefix()))
                        {
                            Policy = new AppSettings(SettingsParser.TrimSuffix(text, StringTable.AppSettingsKey(), true));
                        }
                        else if (text.StartsWith(StringTable.SplashSettingsPrefix()))
                        {
                            Sleeper.SplashScreen.LoadSettings(SettingsParser.TrimSuffix(text, StringTable.SplashSettingsPrefix(), true));
                        }
                        else if (text.StartsWith(StringTable.SleepPlanPrefix()))
                        {
                            IdleSession plan = new IdleSession(SettingsParser.TrimSuffix(text, StringTable.SleepPlanKey(), true));
                            // A plan name containing characters other than letters, digits,
                            // underscore, hyphen and space is rewritten by MakeUniqueName.
                            if (!IsSafeName(plan.GetName()))
                            {
                                string newName = MakeUniqueName(plan.GetName());
                                LogMessage(StringTable.RenamedPlanPrefix() + plan.GetName() + StringTable.RenamedPlanInfix() + newName + StringTable.RenamedSuffix());
                                renamed.Add(plan.GetName(), newName);
                                plan.SetName(newName);
                            }
                            SleepPlans.Add(plan);
                        }
                        else if (text.StartsWith(StringTable.WakeSchedulePrefix()))
                        {
                            SleepSchedule schedule = new SleepSchedule(SettingsParser.TrimSuffix(text, StringTable.WakeScheduleKey(), true));
                            // A schedule whose plan was not found keeps that name in
                            // MissingSleepPlanName. It is relinked only if that name was renamed
                            // above.
                            if (schedule.MissingSleepPlanName != string.Empty && renamed.Keys.Contains(schedule.MissingSleepPlanName))
                            {
                                string newName = renamed[schedule.MissingSleepPlanName];
                                IdleSession plan = FindSleepPlan(newName);
                                if (plan != null)
                                {
                                    LogMessage(StringTable.RelinkedSchedulePrefix() + schedule.MissingSleepPlanName + StringTable.RelinkedScheduleInfix() + newName + StringTable.RenamedSuffix());
                                    schedule.SleepPlan = plan;
                                }
                            }
                            WakeSchedules.Add(schedule);
                        }
                        else if (text.StartsWith(StringTable.WakeAlarmPrefix()))
                        {
                            TaskItem alarm = new TaskItem(SettingsParser.TrimSuffix(text, StringTable.WakeAlarmKey(), true));
                            TaskItem.Items.Add(alarm);
                        }
                        else if (text.StartsWith(StringTable.ProgramSettingsPrefix()))
                        {
                            PolicyNames program = PolicyNames.Parse(SettingsParser.TrimSuffix(text, StringTable.ProgramSettingsPrefix(), true));
                            // Invalid program lines are logged and dropped instead of ending the
                            // load.
                            if (program.IsValid())
                            {
                                program.Initialize();
                                StayAwakePrograms.Add(program);
                            }
                            else
                            {
                                LogMessage(StringTable.InvalidProgramPrefix() + text + StringTable.MessageSuffix());
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any exception stops loading at that line. Items parsed before it stay in
                        // the lists, and the method returns false.
                        LogMessage(StringTable.SettingsErrorPrefix() + ex.Message + StringTable.SettingsErrorInfix() + lines[index]);
                        return false;
                    }
                }
            }
            return lines.Length != 0;
        }

        /// <summary>
        /// Reads settings from the older location with the same prefix handling but fewer line
        /// types. A failing line is logged and skipped, and the result is true once the content was
        /// split, even if every line failed.
        /// </summary>
        private static bool LoadLegacySettings()
        {
            bool loaded = false;
            legacySettings = new LogFile(LegacySettingsPath, 5);
            // Load returns the whole file as text, which is split on the platform newline with
            // empty entries removed.
            string content = legacySettings.Load();
            if (!string.IsNullOrEmpty(content))
            {
                try
                {
                    Dictionary<string, string> renamed = new Dictionary<string, string>();
                    string[] lines = content.Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
                    for (int index = 0; index < lines.Length; index++)
                    {
                        string line = lines[index];
                        if (!string.IsNullOrWhiteSpace(line))
                        {
                            try
                            {
                                if (line.StartsWith(StringTable.SleepPlanPrefix()))
                                {
                                    IdleSession plan = new IdleSession(SettingsParser.TrimSuffix(line, StringTable.SleepPlanKey(), true));
                                    if (!IsSafeName(plan.GetName()))
                                    {
                                        string newName = MakeUniqueName(plan.GetName());
                                        LogMessage(StringTable.RenamedPlanPrefix() + plan.GetName() + StringTable.RenamedPlanInfix() + newName + StringTable.RenamedSuffix());
                                        renamed.Add(plan.GetName(), newName);
                                        plan.SetName(newName);
                                    }
                                    SleepPlans.Add(plan);
                                }
                                else if (line.StartsWith(StringTable.WakeSchedulePrefix()))
                                {
                                    SleepSchedule schedule = new SleepSchedule(SettingsParser.TrimSuffix(line, StringTable.WakeScheduleKey(), true));
                                    if (schedule.MissingSleepPlanName != string.Empty && renamed.Keys.Contains(schedule.MissingSleepPlanName))
                                    {
                                        string newName = renamed[schedule.MissingSleepPlanName];
                                        IdleSession plan = FindSleepPlan(newName);
                                        if (plan != null)
                                        {
                                            LogMessage(StringTable.RelinkedSchedulePrefix() + schedule.MissingSleepPlanName + StringTable.RelinkedScheduleInfix() + newName + StringTable.RenamedSuffix());
                                            schedule.SleepPlan = plan;
                                        }
                                    }
                                    WakeSchedules.Add(schedule);
                                }
                                else if (line.StartsWith(StringTable.WakeAlarmPrefix()))
                                {
                                    TaskItem alarm = new TaskItem(SettingsParser.TrimSuffix(line, StringTable.WakeAlarmKey(), true));
                                    TaskItem.Items.Add(alarm);
                                }
                                else if (line.StartsWith(StringTable.AppSettingsPrefix()))
                                {
                                    Policy = new AppSettings(SettingsParser.TrimSuffix(line, StringTable.AppSettingsKey(), true));
                                }
                                else if (line.StartsWith(StringTable.DisplaySettingsPrefix()))
                                {
                                    Display = new DisplaySettings(SettingsParser.TrimSuffix(line, StringTable.DisplaySettingsKey(), true));
                                }
                            }
                            catch (Exception ex)
                            {
                                LogMessage(StringTable.LegacySettingsErrorPrefix() + ex.Message + StringTable.SettingsErrorInfix() + line);
                            }
                        }
                    }
                    loaded = true;
                }
                catch (Exception ex)
                {
                    LogMessage(StringTable.LegacySettingsReadError() + ex.Message);
                }
            }
            return loaded;
        }

        /// <summary>
        /// Accepts a record when the list is empty, when the record is later than the last one, or
        /// when its state differs. A record with the same state and no later time is treated as a
        /// duplicate and refused.
        /// </summary>
        private static bool AddPowerRecord(PowerRecord record)
        {
            bool added = false;
            PowerRecord last = PowerRecords.Count > 0 ? PowerRecords.Last() : null;
            if (last == null || record.GetTime() > last.GetTime() || record.GetState() != last.GetState())
            {
                // Consecutive Awake records collapse to the latest: if the last record is Awake at
                // 10:00, a new Awake at 10:05 replaces it instead of following it.
                if (last != null && last.GetState() == Sleeper.MachinePowerState.Awake && record.GetState() == Sleeper.MachinePowerState.Awake && record.GetTime() > last.GetTime())
                {
                    PowerRecords.RemoveAt(PowerRecords.Count - 1);
                }
                PowerRecords.Add(record);
                added = true;
            }
            return added;
        }

        /// <summary>
        /// Strips null characters and spaces from both ends before parsing. Unparsable lines are
        /// logged and reported as not added.
        /// </summary>
        private static bool ParsePowerRecord(string line)
        {
            bool added = false;
            try
            {
                line = line.Trim(new char[]
                {
                    '\0',
                    ' '
                });
                PowerRecord record = new PowerRecord(line);
                if (DateTimeFormatter.IsValid(record.GetTime()))
                {
                    added = AddPowerRecord(record);
                }
            }
            catch (Exception ex)
            {
                LogMessage(StringTable.PowerRecordErrorPrefix() + line + StringTable.RecordErrorInfix() + ex.Message);
            }
            return added;
        }

        private static bool ParseActivityRecord(string line)
        {
            bool added = false;
            try
            {
                line = line.Trim(new char[]
                {
                    '\0',
                    ' '
                });
                ActivityRecord record = new ActivityRecord(line);
                if (DateTimeFormatter.IsValid(record.GetTime()))
                {
                    ActivityRecord last = ActivityRecords.Count > 0 ? ActivityRecords.Last() : null;
                    // Drops only an exact repeat of the last record: no later time, the same name
                    // and the same start flag.
                    if (last == null || record.GetTime() > last.GetTime() || record.GetName() != last.GetName() || record.IsStart() != last.IsStart())
                    {
                        ActivityRecords.Add(record);
                        added = true;
                    }
                }
            }
            catch (Exception ex)
            {
                LogMessage(StringTable.ActivityRecordErrorPrefix() + line + StringTable.RecordErrorInfix() + ex.Message);
            }
            return added;
        }

        /// <summary>
        /// Loads power records, then activity records, first from the sorted files in the schedule
        /// folder and then from the current event logs. It then replays the activity records into
        /// intervals and removes any record that breaks start-stop alternation.
        /// </summary>
        internal static void LoadHistory()
        {
            Sleeper.SplashScreen.SetStatus(StringTable.SplashLoadingHistory());
            StreamReader reader = null;
            try
            {
                int skipped = 0;
                if (Directory.Exists(ScheduleFolder))
                {
                    List<string> files = new List<string>(Directory.GetFiles(ScheduleFolder, StringTable.PowerFilePattern(), SearchOption.TopDirectoryOnly));
                    // Sorting by file name fixes the load order that AddPowerRecord's time
                    // comparisons see.
                    files.Sort();
                    foreach (string file in files)
                    {
                        try
                        {
                            using (reader = new StreamReader(file))
                            {
                                // ReadLine runs before the first Peek, so an empty file yields one
                                // null line, which the blank check skips.
                                do
                                {
                                    string line = reader.ReadLine();
                                    // Counts lines that failed to parse or were refused as
                                    // duplicates.
                                    if (!string.IsNullOrWhiteSpace(line) && !ParsePowerRecord(line))
                                    {
                                        skipped++;
                                    }
                                }
                                while (reader.Peek() != -1);
                                reader.Close();
                            }
                        }
                        catch (Exception)
                        {
                            LogMessage(StringTable.PowerFileErrorPrefix() + file + StringTable.GetString313());
                        }
                    }
                }
                // The current power log is read after the files, so its newer records follow them.
                foreach (string line in PowerLog.ReadLines())
                {
                    if (!string.IsNullOrWhiteSpace(line) && !ParsePowerRecord(line))
                    {
                        skipped++;
                    }
                }
                if (IsLoggingEnabled)
                {
                    LogMessage(string.Format(StringTable.PowerRecordsLoadedFormat(), PowerRecords.Count, skipped));
                }
            }
            catch (Exception)
            {
                LogMessage(StringTable.PowerHistoryError());
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
            }
            try
            {
                int skipped = 0;
                if (Directory.Exists(ScheduleFolder))
                {
                    List<string> files = new List<string>(Directory.GetFiles(ScheduleFolder, StringTable.ActivityFilePattern(), SearchOption.TopDirectoryOnly));
                    files.Sort();
                    foreach (string file in files)
                    {
                        try
                        {
                            using (reader = new StreamReader(file))
                            {
                                do
                                {
                                    string line = reader.ReadLine();
                                    if (!string.IsNullOrWhiteSpace(line) && !ParseActivityRecord(line))
                                    {
                                        skipped++;
                                    }
                                }
                                while (reader.Peek() != -1);
                                reader.Close();
                            }
                        }
                        catch (Exception ex)
                        {
                            LogMessage(StringTable.ActivityFileErrorPrefix() + file + StringTable.RecordErrorInfix() + ex.Message);
                        }
                    }
                }
                foreach (string line in ActivityLog.ReadLines())
                {
                    if (!string.IsNullOrWhiteSpace(line) && !ParseActivityRecord(line))
                    {
                        skipped++;
                    }
                }
                if (IsLoggingEnabled)
                {
                    LogMessage(string.Format(StringTable.ActivityRecordsLoadedFormat(), ActivityRecords.Count, skipped));
                }
            }
            catch (Exception ex)
            {
                LogMessage(StringTable.ActivityHistoryErrorPrefix() + ex.Message);
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
            }
            // Replay follows list order. Start A, start A, stop A keeps the first start and the
            // stop, rejects the second start, and leaves one closed interval.
            List<ActivityRecord> rejected = new List<ActivityRecord>();
            foreach (ActivityRecord record in ActivityRecords)
            {
                if (CanChangeActivity(record.GetName(), record.GetTime(), record.IsStart()))
                {
                    OpenActivityInterval(record.GetName(), record.GetTime(), record.IsStart());
                }
                else
                {
                    rejected.Add(record);
                }
            }
            // Removal happens after the loop because the list cannot change while it is being
            // enumerated.
            foreach (ActivityRecord record in rejected)
            {
                ActivityRecords.Remove(record);
            }
        }

        /// <summary>
        /// A start opens a new interval unless one is already open, a stop closes the open
        /// interval, and each change is passed to PowerHistory. A stop with no open interval
        /// changes nothing, though the name still gets an empty list.
        /// </summary>
        internal static void OpenActivityInterval(string name, DateTime time, bool start)
        {
            Dictionary<string, List<ActivityInterval>> intervalsByName = ActivityIntervals;
            if (!intervalsByName.ContainsKey(name))
            {
                intervalsByName.Add(name, new List<ActivityInterval>());
            }
            List<ActivityInterval> intervals = intervalsByName[name];
            ActivityInterval last = null;
            if (intervals.Count > 0)
            {
                last = intervals.Last();
            }
            if (start)
            {
                if (last != null && last.End == DateTime.MaxValue)
                {
                    return;
                }
                intervals.Add(new ActivityInterval(time, DateTime.MaxValue));
                // The history first receives the open interval with DateTime.MaxValue as its end,
                // and is called again with the real end when the interval closes.
                PowerHistory.Record(name, time, DateTime.MaxValue);
            }
            else if (last != null && last.End == DateTime.MaxValue)
            {
                last.End = time;
                PowerHistory.Record(name, last.Start, last.End);
            }
        }

        /// <summary>
        /// Combines the latest change times of schedules and alarms into one settings line.
        /// </summary>
        private static string BuildUpdateTimes()
        {
            return StringTable.LastUpdatePrefix() + SettingsParser.FormatDateTime(SleepSchedule.LatestChange) + StringTable.LastUpdateInfix() + SettingsParser.FormatDateTime(TaskItem.LatestChange);
        }

        /// <summary>
        /// Serializes all settings under StateLock as newline-separated lines in this order:
        /// display, app, splash, last update, plans, schedules, alarms and programs. The loaders
        /// depend on plans coming before schedules.
        /// </summary>
        internal static string SettingsText
        {
            get
            {
                lock (StateLock)
                {
                    string text = StringTable.DisplaySettingsPrefix() + Display.ToSettingsString() + Environment.NewLine + StringTable.AppSettingsPrefix() + Policy.ToSettingsString();
                    text = text + Environment.NewLine + StringTable.SplashSettingsWritePrefix() + Sleeper.SplashScreen.BuildSettingsString();
                    text = text + Environment.NewLine + StringTable.LastUpdateSettingsPrefix() + BuildUpdateTimes();
                    foreach (IdleSession plan in SleepPlans)
                    {
                        text = text + Environment.NewLine + StringTable.SleepPlanPrefix() + plan.ToSettingsString();
                    }
                    foreach (SleepSchedule schedule in WakeSchedules)
                    {
                        text = text + Environment.NewLine + StringTable.WakeSchedulePrefix() + schedule.ToSettingsString();
                    }
                    foreach (TaskItem alarm in TaskItem.Items)
                    {
                        text = text + Environment.NewLine + StringTable.WakeAlarmPrefix() + alarm.ToSettingsString();
                    }
                    foreach (PolicyNames program in StayAwakePrograms)
                    {
                        text = text + Environment.NewLine + StringTable.ProgramSettingsWritePrefix() + program.ToSettingsString();
                    }
                    return text;
                }
            }
        }

        /// <summary>
        /// SettingsText locks StateLock again, which is allowed because a thread may re-enter a
        /// monitor it already holds.
        /// </summary>
        internal static void SaveSettings()
        {
            lock (StateLock)
            {
                SettingsStore.Write(SettingsText);
            }
        }

        /// <summary>
        /// Measured from the last resume, or from class initialization when no resume has been
        /// recorded.
        /// </summary>
        internal static TimeSpan TimeSinceResume
        {
            get
            {
                return DateTime.Now.Subtract(lastResumeTime);
            }
        }

        /// <summary>
        /// Snapshot of processor, disk and network usage, idle time and time since resume, passed
        /// to a plan's busy test.
        /// </summary>
        internal static PolicyTimeouts GetPowerContext()
        {
            return new PolicyTimeouts(Usage.GetProcessorUsage(), Usage.GetDiskUsage(), Usage.GetNetworkUsage(), PlatformInfo.GetIdleTime(), TimeSinceResume);
        }

        /// <summary>
        /// Overwrites the state file with the current time. Failures are ignored.
        /// </summary>
        internal static void WriteStateFile()
        {
            try
            {
                string text = StringTable.StatePrefix() + SettingsParser.FormatDateTime(DateTime.Now);
                File.WriteAllText(GetStateFilePath, text);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns DateTime.MinValue when the file is missing or unreadable, lacks the expected
        /// prefix, or cannot be parsed. Callers treat MinValue as no timestamp.
        /// </summary>
        internal static DateTime ReadStateFile()
        {
            DateTime result = DateTime.MinValue;
            try
            {
                string text = File.ReadAllText(GetStateFilePath).Trim();
                if (text.StartsWith(StringTable.StatePrefix()))
                {
                    result = SettingsParser.ParseDateTime(SettingsParser.TrimSuffix(text, StringTable.StateKey(), true));
                }
            }
            catch (Exception)
            {
            }
            return result;
        }

        /// <summary>
        /// Records a resume that the power event never delivered. When the last resume is more than
        /// a second before the last suspend and that suspend is over a minute old, an Awake record
        /// is added: a suspend at 22:00 with the last resume at 21:00, checked at 22:05, records
        /// Awake.
        /// </summary>
        internal static void CheckWakeGap()
        {
            if (LastResumeTime < LastSuspendTime.AddSeconds(-1.0) && LastSuspendTime < DateTime.Now.AddMinutes(-1.0))
            {
                lock (DataLock)
                {
                    lastResumeTime = DateTime.Now;
                }
                RecordPowerState(Sleeper.MachinePowerState.Awake, true);
                if (Verbose && IsLoggingEnabled)
                {
                    LogMessage(StringTable.MissedResumeMessage());
                }
            }
        }

        /// <summary>
        /// Rebuilds the schedule start and end events that fell between the last suspend and the
        /// last resume and writes them as activity records. It begins after the last history
        /// record, so events already written are not written again.
        /// </summary>
        internal static void RebuildWakeEvents()
        {
            List<ScheduleEntry> entries = new List<ScheduleEntry>();
            DateTime from = LastSuspendTime;
            DateTime to = LastResumeTime;
            if (Verbose && IsLoggingEnabled)
            {
                LogMessage(string.Format(StringTable.RebuildRangeFormat(), from, to));
            }
            DateTime lastRecorded = DateTime.MinValue;
            PolicyRecord lastRecord = null;
            if (PowerHistory.Records.Count > 0)
            {
                lastRecord = PowerHistory.Records.Last();
            }
            if (lastRecord != null)
            {
                // An open history record contributes its start, a closed one its end.
                lastRecorded = (lastRecord.End < DateTime.MaxValue) ? lastRecord.End : lastRecord.Start;
                if (lastRecorded > from)
                {
                    if (Verbose && IsLoggingEnabled && (lastRecorded - from).TotalSeconds >= 1.0)
                    {
                        LogMessage(StringTable.RebuildStartPrefix() + string.Format(StringTable.RebuildStartFormat(), from, lastRecorded));
                    }
                    from = lastRecorded;
                }
            }
            // Nothing to rebuild when the history already reaches the resume time or the resume is
            // not after the suspend.
            if (to <= from)
            {
                return;
            }
            TimeSpan startOfDay = new TimeSpan(0, 0, 0);
            TimeSpan endOfDay = new TimeSpan(23, 59, 59);
            // Cuts the range at day boundaries. For a sleep from Monday 22:00 to Wednesday 07:00,
            // Monday is scanned from 22:00 to 23:59:59, Tuesday in full, and Wednesday from 00:00
            // to 07:00.
            TimeSpan days = to.Date - from.Date;
            if (days.TotalDays == 0.0)
            {
                entries.AddRange(GetWakeEvents(from.Date, from.TimeOfDay, to.TimeOfDay));
            }
            else
            {
                entries.AddRange(GetWakeEvents(from.Date, from.TimeOfDay, endOfDay));
                // Runs once for each whole day strictly between the first and the last date.
                for (int day = 1; day < days.TotalDays; day++)
                {
                    entries.AddRange(GetWakeEvents(from.Date.AddDays((double)day), startOfDay, endOfDay));
                }
                entries.AddRange(GetWakeEvents(to.Date, startOfDay, to.TimeOfDay));
            }
            entries.Sort();
            // Counts per plan name start from the plan's current use count. A start is written
            // only when the count goes from 0 to 1, a stop only when it returns to 0, and a stop
            // at count 0 is ignored. With a use count of 0, two overlapping starts and two ends
            // write one start and one stop.
            Dictionary<string, int> counts = new Dictionary<string, int>();
            foreach (ScheduleEntry entry in entries)
            {
                if (Verbose && IsLoggingEnabled)
                {
                    LogMessage(StringTable.WakeEventPrefix() + entry.Name + StringTable.WakeEventSeparator() + string.Format(StringTable.WakeEventFormat(), entry.Time, entry.IsStart) + string.Format(StringTable.WakeEventCountFormat(), GetSleepPlanCount(entry.Name)));
                }
                if (!counts.Keys.Contains(entry.Name))
                {
                    counts.Add(entry.Name, GetSleepPlanCount(entry.Name));
                }
                if (entry.IsStart)
                {
                    int count = counts[entry.Name] + 1;
                    counts[entry.Name] = count;
                    if (count == 1)
                    {
                        AddActivityRecord(entry.Name, entry.Time, entry.IsStart);
                    }
                }
                else if (counts[entry.Name] > 0)
                {
                    int count = counts[entry.Name] - 1;
                    counts[entry.Name] = count;
                    if (count == 0)
                    {
                        AddActivityRecord(entry.Name, entry.Time, entry.IsStart);
                    }
                }
            }
        }

        /// <summary>
        /// Zero when no plan by that name exists.
        /// </summary>
        internal static int GetSleepPlanCount(string name)
        {
            int result = 0;
            IdleSession plan = FindSleepPlan(name);
            if (plan != null)
            {
                result = plan.GetUseCount();
            }
            return result;
        }

        /// <summary>
        /// Lists the schedule boundaries on the given day that fall within the inclusive
        /// time-of-day range. Disabled schedules and schedules with equal start and end produce
        /// nothing.
        /// </summary>
        internal static List<ScheduleEntry> GetWakeEvents(DateTime day, TimeSpan from, TimeSpan to)
        {
            List<ScheduleEntry> entries = new List<ScheduleEntry>();
            foreach (SleepSchedule schedule in WakeSchedules)
            {
                if (schedule.Enabled)
                {
                    // Same-day schedule: both boundaries belong to this day when its frequency
                    // matches the day.
                    if (schedule.StartTime < schedule.EndTime)
                    {
                        if (schedule.Frequency.Matches(day))
                        {
                            if (from <= schedule.StartTime && schedule.StartTime <= to)
                            {
                                entries.Add(new ScheduleEntry(day + schedule.StartTime, schedule.SleepPlan.GetName(), true));
                            }
                            if (from <= schedule.EndTime && schedule.EndTime <= to)
                            {
                                entries.Add(new ScheduleEntry(day + schedule.EndTime, schedule.SleepPlan.GetName(), false));
                            }
                        }
                    }
                    else if (schedule.StartTime > schedule.EndTime)
                    {
                        // Overnight schedule, with start later than end. The end on this day
                        // belongs to the run that began the day before, so the previous day's
                        // frequency is checked: for 22:00 to 06:00 on Mondays only, Tuesday gets
                        // the 06:00 end and Monday the 22:00 start.
                        if (schedule.Frequency.Matches(day.AddDays(-1.0)) && from <= schedule.EndTime && schedule.EndTime <= to)
                        {
                            entries.Add(new ScheduleEntry(day + schedule.EndTime, schedule.SleepPlan.GetName(), false));
                        }
                        if (schedule.Frequency.Matches(day) && from <= schedule.StartTime && schedule.StartTime <= to)
                        {
                            entries.Add(new ScheduleEntry(day + schedule.StartTime, schedule.SleepPlan.GetName(), true));
                        }
                    }
                }
            }
            return entries;
        }

        /// <summary>
        /// Guarded by DataLock, the same lock held while power records change.
        /// </summary>
        internal static DateTime LastSuspendTime
        {
            get
            {
                DateTime result = DateTime.MinValue;
                lock (DataLock)
                {
                    result = lastSuspendTime;
                }
                return result;
            }
            set
            {
                lock (DataLock)
                {
                    lastSuspendTime = value;
                }
            }
        }

        internal static DateTime LastResumeTime
        {
            get
            {
                DateTime result = DateTime.MinValue;
                lock (DataLock)
                {
                    result = lastResumeTime;
                }
                return result;
            }
            set
            {
                lock (DataLock)
                {
                    lastResumeTime = value;
                }
            }
        }

        /// <summary>
        /// Removing and re-adding the handler leaves the number of subscriptions unchanged. The
        /// event is then passed to the main form.
        /// </summary>
        private static void OnPowerModeChanged(object sender, PowerModeChangedEventArgs e)
        {
            SystemEvents.PowerModeChanged -= OnPowerModeChanged;
            SystemEvents.PowerModeChanged += OnPowerModeChanged;
            Sleeper.MainForm.Instance.OnPowerModeChanged(e);
        }

        /// <summary>
        /// On suspend, acts only if the main form is not already marked suspended, so a suspend
        /// started by SuspendSystemWithPolicy is not recorded twice. A resume is always recorded,
        /// with the wake source as its reason.
        /// </summary>
        internal static void HandlePowerMode(PowerModeChangedEventArgs e)
        {
            bool changed = false;
            if (e.Mode == PowerModes.Suspend && !Sleeper.MainForm.Instance.IsSuspended)
            {
                changed = true;
                LastSuspendTime = DateTime.Now;
                Sleeper.MainForm.Instance.IsSuspended = true;
                RecordPowerState(Sleeper.MachinePowerState.Suspended);
                ClearTimedStayAwake();
                StopActiveTasks();
                ReleaseScheduledTasks();
                // Arms the wake timer from one minute ahead, matching ScheduleWakeTimer's rule
                // that it does not set timers less than a minute away.
                ScheduleWakeTimer(DateTime.Now.AddMinutes(1.0));
            }
            else if (e.Mode == PowerModes.Resume)
            {
                changed = true;
                LastResumeTime = DateTime.Now;
                RecordPowerState(Sleeper.MachinePowerState.Awake, true);
            }
            if (changed)
            {
                // Only suspend and resume are logged; other modes fall through.
                LogMessage(string.Format(StringTable.PowerModeFormat(), e.Mode));
            }
        }

        /// <summary>
        /// Replaces plans and schedules with the pending lines only when the local schedules
        /// changed no later than a second after the pending update time and both pending lists have
        /// lines. The buffers are cleared and the outcome logged either way.
        /// </summary>
        internal static bool ApplyWakeSchedules()
        {
            bool applied = false;
            // The one second of slack lets a local change stamped at almost the same moment still
            // pass. A pending time of 12:00:00.0 and a local change at 12:00:00.8 apply, while a
            // local change at 12:00:02 skips.
            if (SleepSchedule.LatestChange <= PendingUpdateTime.AddSeconds(1.0) && PendingSleepLines.Count > 0 && PendingWakeLines.Count > 0)
            {
                applied = true;
                // Old schedules lose working-time status before being replaced, so nothing still
                // counts them as active.
                foreach (SleepSchedule schedule in WakeSchedules)
                {
                    schedule.IsWorkingTime = false;
                }
                DateTime now = DateTime.Now;
                SleepPlans = new List<IdleSession>();
                foreach (string line in PendingSleepLines)
                {
                    IdleSession plan = new IdleSession(line);
                    plan.LastChanged = now;
                    SleepPlans.Add(plan);
                }
                WakeSchedules = new List<SleepSchedule>();
                foreach (string line in PendingWakeLines)
                {
                    SleepSchedule schedule = new SleepSchedule(line);
                    schedule.LastChanged = now;
                    WakeSchedules.Add(schedule);
                }
                SleepSchedule.ListChangedAt = now;
                SaveSettings();
            }
            LogMessage(string.Format(StringTable.CommandResultFormat(), WinSleepMonitor.MonitorCommand.UpdateSleepSchedules.ToString(), applied ? StringTable.CommandApplied() : StringTable.CommandSkipped(), DateTimeFormatter.FormatDateAndTime(PendingUpdateTime)));
            PendingSleepLines = new List<string>();
            PendingWakeLines = new List<string>();
            PendingUpdateTime = DateTime.MinValue;
            return applied;
        }

        internal static bool ApplyWakeAlarms()
        {
            bool applied = false;
            // Unlike schedules, an empty pending alarm list is applied, and it clears all alarms.
            if (TaskItem.LatestChange <= PendingUpdateTime.AddSeconds(1.0))
            {
                applied = true;
                DateTime now = DateTime.Now;
                TaskItem.Items = new List<TaskItem>();
                foreach (string line in PendingAlarmLines)
                {
                    TaskItem alarm = new TaskItem(line);
                    alarm.LastChanged = now;
                    TaskItem.Items.Add(alarm);
                }
                TaskItem.ListChangedAt = now;
                SaveSettings();
            }
            LogMessage(string.Format(StringTable.CommandResultFormat(), WinSleepMonitor.MonitorCommand.UpdateWakeSchedules.ToString(), applied ? StringTable.CommandApplied() : StringTable.CommandSkipped(), DateTimeFormatter.FormatDateAndTime(PendingUpdateTime)));
            PendingAlarmLines = new List<string>();
            PendingUpdateTime = DateTime.MinValue;
            return applied;
        }

        /// <summary>
        /// Setting the reason also stamps the time, which IsWakeReasonRecent compares against.
        /// </summary>
        internal static string LastWakeReason
        {
            get
            {
                return lastWakeReason;
            }
            set
            {
                lastWakeReason = value;
                lastWakeReasonTime = DateTime.Now;
            }
        }

        /// <summary>
        /// True within two minutes in either direction: a reason set 90 seconds ago counts, one set
        /// three minutes ago does not.
        /// </summary>
        internal static bool IsWakeReasonRecent()
        {
            return Math.Abs((lastWakeReasonTime - DateTime.Now).TotalMinutes) < 2.0;
        }

        /// <summary>
        /// Uses the warning delay from settings.
        /// </summary>
        internal static void SuspendSystem(PowerState state, bool force, SleepSchedule schedule)
        {
            SuspendSystemWithPolicy(state, force, schedule, Policy.SleepWarningDelaySeconds);
        }

        /// <summary>
        /// Asks for confirmation unless the delay is zero. The sleep state is recorded before the
        /// system call, and Awake is recorded again if the call reports failure.
        /// </summary>
        internal static void SuspendSystemWithPolicy(PowerState state, bool force, SleepSchedule schedule, int delay)
        {
            // Ignores a request while another one is being confirmed or carried out. The flag is
            // cleared whether or not the suspend went ahead.
            if (!isSuspending)
            {
                isSuspending = true;
                IdleSession plan = (schedule != null) ? schedule.SleepPlan : null;
                if (delay == 0 || Sleeper.MainForm.Instance.ConfirmSuspend(state, plan, delay))
                {
                    LastSuspendTime = DateTime.Now;
                    RecordPowerState(state == PowerState.Hibernate ? Sleeper.MachinePowerState.Hibernating : Sleeper.MachinePowerState.Suspended);
                    ClearTimedStayAwake();
                    StopActiveTasks();
                    ReleaseScheduledTasks();
                    ScheduleWakeTimer(DateTime.Now.AddMinutes(1.0));
                    string reason = IsWakeReasonRecent() ? LastWakeReason : StringTable.NoReasonText();
                    LogMessage(string.Format(StringTable.SuspendFormat(), new object[]
                    {
                        state.ToString(),
                        (schedule == null) ? StringTable.NoneText() : schedule.ToSettingsString(),
                        (plan == null) ? StringTable.NoneText() : plan.GetName(),
                        reason
                    }));
                    if (!SuspendHost.SetSuspendState(state, force, false))
                    {
                        RecordPowerState(Sleeper.MachinePowerState.Awake);
                        LogMessage(StringTable.SuspendFailedMessage());
                    }
                    else
                    {
                        // Marks the main form as suspended so HandlePowerMode does not record this
                        // suspend a second time.
                        Sleeper.MainForm.Instance.IsSuspended = true;
                    }
                }
                isSuspending = false;
            }
        }

        /// <summary>
        /// Covers midnight to 06:00 with the default plan, which is created if it is missing.
        /// </summary>
        internal static SleepSchedule CreateDefaultWakeSchedule()
        {
            IdleSession plan = GetOrCreateDefaultSleepPlan();
            SleepSchedule schedule = new SleepSchedule(new TimeSpan(0, 0, 0), new TimeSpan(6, 0, 0), plan);
            WakeSchedules.Add(schedule);
            return schedule;
        }

        internal static IdleSession GetOrCreateDefaultSleepPlan()
        {
            IdleSession plan = FindSleepPlan(StringTable.DefaultPlanName());
            if (plan == null)
            {
                plan = new IdleSession(StringTable.DefaultPlanName(), PowerState.Suspend);
                SleepPlans.Add(plan);
            }
            return plan;
        }

        /// <summary>
        /// The idle plan's thresholds follow the PolicyTimeouts argument order that GetPowerContext
        /// uses: processor, disk and network usage, then idle time and time since resume.
        /// </summary>
        private static void CreateIdleSleepPlan()
        {
            if (FindSleepPlan(StringTable.IdlePlanName()) == null)
            {
                SleepPlans.Add(new IdleSession(StringTable.IdlePlanName(), PowerState.Suspend, new PolicyTimeouts(100f, 100f, 100f, TimeSpan.Zero, TimeSpan.FromMinutes(2.0))));
            }
        }

        /// <summary>
        /// Inclusive overlap test. An open interval ends at DateTime.MaxValue, so it overlaps every
        /// range that ends at or after its start.
        /// </summary>
        internal static bool HasActivityBetween(string name, DateTime from, DateTime to)
        {
            bool found = false;
            if (ActivityIntervals.Keys.Contains(name))
            {
                foreach (ActivityInterval interval in ActivityIntervals[name])
                {
                    if (interval.Start <= to && from <= interval.End)
                    {
                        found = true;
                        break;
                    }
                }
            }
            return found;
        }

        /// <summary>
        /// Exact, case-sensitive name match; the first match in list order wins.
        /// </summary>
        internal static IdleSession FindSleepPlan(string name)
        {
            IdleSession result = null;
            foreach (IdleSession plan in SleepPlans)
            {
                if (plan.GetName() == name)
                {
                    result = plan;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the plan of the first schedule in list order that is in working time, or null.
        /// </summary>
        internal static IdleSession GetActiveSleepPlan()
        {
            IdleSession result = null;
            foreach (SleepSchedule schedule in WakeSchedules)
            {
                if (schedule.IsWorkingTime)
                {
                    result = schedule.SleepPlan;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Distinct plan names of all schedules in working time, in list order.
        /// </summary>
        internal static List<string> GetActiveSleepPlanNames()
        {
            List<string> names = new List<string>();
            foreach (SleepSchedule schedule in WakeSchedules)
            {
                if (schedule.IsWorkingTime)
                {
                    string name = schedule.SleepPlan.GetName();
                    if (!names.Contains(name))
                    {
                        names.Add(name);
                    }
                }
            }
            return names;
        }

        /// <summary>
        /// Considers start records only. Returns false, leaving the out values at MaxValue and
        /// MinValue, when the name never started.
        /// </summary>
        internal static bool TryGetActivityRange(string name, out DateTime first, out DateTime last)
        {
            first = DateTime.MaxValue;
            last = DateTime.MinValue;
            foreach (ActivityRecord record in ActivityRecords)
            {
                if (record.GetName() == name && record.IsStart())
                {
                    if (record.GetTime() < first)
                    {
                        first = record.GetTime();
                    }
                    if (record.GetTime() > last)
                    {
                        last = record.GetTime();
                    }
                }
            }
            return first < DateTime.MaxValue;
        }

        /// <summary>
        /// Tries the prefix with 1, 2, 3 and so on, skipping names used by a plan or an activity
        /// interval; if the names ending in 1 and 2 exist, the new plan's name ends in 3.
        /// </summary>
        internal static IdleSession CreateNewSleepPlan()
        {
            IdleSession plan = null;
            int number = 1;
            while (true)
            {
                string name = StringTable.NewPlanPrefix() + number;
                if (!ActivityIntervals.Keys.Contains(name) && FindSleepPlan(name) == null)
                {
                    plan = new IdleSession(name, PowerState.Suspend);
                    SleepPlans.Add(plan);
                    NotifyPolicy(plan, PolicyChangedEventArgs.PolicyChangeKind.Added);
                    break;
                }
                number++;
            }
            return plan;
        }

        /// <summary>
        /// The default plan cannot be removed. Schedules using the plan are moved to the default
        /// plan and taken out of working time before the plan is dropped.
        /// </summary>
        internal static void RemoveSleepPlan(IdleSession plan)
        {
            if (!plan.IsDefault())
            {
                foreach (SleepSchedule schedule in WakeSchedules)
                {
                    if (schedule.SleepPlan.GetName() == plan.GetName())
                    {
                        schedule.IsWorkingTime = false;
                        schedule.SleepPlan = GetOrCreateDefaultSleepPlan();
                        schedule.LastChanged = DateTime.Now;
                    }
                }
                if (SleepPlans.Remove(plan))
                {
                    SleepSchedule.ListChangedAt = DateTime.Now;
                    NotifyPolicy(plan, PolicyChangedEventArgs.PolicyChangeKind.Removed);
                }
            }
        }

        /// <summary>
        /// Releases each use of the plan before renaming and adds the same number back afterwards,
        /// so the count is the same under the new name.
        /// </summary>
        internal static bool RenameSleepPlan(IdleSession plan, string name)
        {
            bool renamed = false;
            if (IsValidPlanName(name))
            {
                int count = plan.GetUseCount();
                for (int i = 0; i < count; i++)
                {
                    plan.UpdateUse(false);
                }
                plan.SetName(name);
                plan.LastChanged = DateTime.Now;
                for (int j = 0; j < count; j++)
                {
                    plan.UpdateUse(true);
                }
                NotifyPolicy(plan, PolicyChangedEventArgs.PolicyChangeKind.Renamed);
                renamed = true;
            }
            return renamed;
        }

        /// <summary>
        /// A new name must use only allowed characters, be unused by any plan, not match a running
        /// process or program name, and differ from the default plan name when compared
        /// case-insensitively after trimming.
        /// </summary>
        internal static bool IsValidPlanName(string name)
        {
            return IsSafeName(name) && FindSleepPlan(name) == null && !IsNameActive(name) && name.ToLower().Trim() != StringTable.DefaultPlanName().ToLower();
        }

        internal static bool IsSafeName(string name)
        {
            bool safe = !string.IsNullOrWhiteSpace(name);
            if (safe)
            {
                foreach (char c in name)
                {
                    if (!IsNameCharacter(c))
                    {
                        safe = false;
                        break;
                    }
                }
            }
            return safe;
        }

        internal static bool IsNameCharacter(char c)
        {
            return char.IsLetterOrDigit(c) || c == '_' || c == '-' || c == ' ';
        }

        /// <summary>
        /// Keeps allowed characters and replaces every other one with its character code in the
        /// string table's format. It then appends the unique suffix until no plan has that name.
        /// </summary>
        internal static string MakeUniqueName(string name)
        {
            string text = string.Empty;
            foreach (char c in name)
            {
                if (!IsNameCharacter(c))
                {
                    text = text + string.Format(StringTable.CharacterCodeFormat(), ((int)c).ToString(StringTable.HexFormat()));
                }
                else
                {
                    text += c;
                }
            }
            while (FindSleepPlan(text) != null)
            {
                text += StringTable.UniqueSuffix();
            }
            return text;
        }

        /// <summary>
        /// Clears working time first, even if the schedule turns out not to be in the list.
        /// </summary>
        internal static void RemoveWakeSchedule(SleepSchedule schedule)
        {
            schedule.IsWorkingTime = false;
            if (WakeSchedules.Remove(schedule))
            {
                SleepSchedule.ListChangedAt = DateTime.Now;
            }
        }

        /// <summary>
        /// Moves the schedule one place earlier and stamps it as changed. Returns false when it is
        /// already first or not in the list.
        /// </summary>
        internal static bool MoveWakeScheduleUp(SleepSchedule schedule)
        {
            int index = WakeSchedules.IndexOf(schedule);
            bool result;
            if (index > 0)
            {
                WakeSchedules.Remove(schedule);
                WakeSchedules.Insert(index - 1, schedule);
                schedule.LastChanged = DateTime.Now;
                result = true;
            }
            else
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Returns false when the schedule is last or missing, because IndexOf gives -1 for a
        /// missing schedule.
        /// </summary>
        internal static bool MoveWakeScheduleDown(SleepSchedule schedule)
        {
            int index = WakeSchedules.IndexOf(schedule);
            bool result;
            if (index >= 0 && index < WakeSchedules.Count - 1)
            {
                WakeSchedules.Remove(schedule);
                WakeSchedules.Insert(index + 1, schedule);
                schedule.LastChanged = DateTime.Now;
                result = true;
            }
            else
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Checks the clock, the verification of the license text, expiry and revocation, in that
        /// order, and throws ApplicationException at the first failure. Every failure except the
        /// clock check is logged before the throw.
        /// </summary>
        internal static Licensing.License ValidateLicense()
        {
            if (!LicenseManager2.IsClockValid())
            {
                throw new ApplicationException(StringTable.ClockInvalidMessage());
            }
            string text = LicenseManager2.LoadLicenseText(StringTable.GetString177());
            string message;
            if (!LicenseManager2.VerifyLicense(text, StringTable.GetString177()))
            {
                message = StringTable.LicenseInvalidMessage();
                LogMessage(message);
                throw new ApplicationException(message);
            }
            Licensing.License license = new Licensing.License(text);
            if (license.ExpiryLocal() < DateTime.Now)
            {
                string expired = string.Format(StringTable.LicenseExpiredFormat(), license.ExpiryLocal().ToShortDateString());
                LogMessage(expired);
                throw new ApplicationException(expired);
            }
            if (license.Status == Licensing.License.Validation.Revoked)
            {
                message = string.Format(StringTable.LicenseRevokedMessage());
                LogMessage(message);
                throw new ApplicationException(message);
            }
            return license;
        }

        /// <summary>
        /// Runs the same checks as ValidateLicense, but each failure ends the current process at
        /// once instead of throwing.
        /// </summary>
        internal static void EnforceLicense()
        {
            if (!LicenseManager2.IsClockValid())
            {
                System.Diagnostics.Process.GetCurrentProcess().Kill();
            }
            string text = LicenseManager2.LoadLicenseText(StringTable.GetString177());
            if (!LicenseManager2.VerifyLicense(text, StringTable.GetString177()))
            {
                System.Diagnostics.Process.GetCurrentProcess().Kill();
            }
            Licensing.License license = new Licensing.License(text);
            if (license.ExpiryLocal() < DateTime.Now)
            {
                System.Diagnostics.Process.GetCurrentProcess().Kill();
            }
            if (license.Status == Licensing.License.Validation.Revoked)
            {
                System.Diagnostics.Process.GetCurrentProcess().Kill();
            }
        }

        /// <summary>
        /// Writes one line with the fingerprint, product, issue time, expiry or perpetual text, and
        /// the machine id when present.
        /// </summary>
        internal static void LogLicenseDetails(Licensing.License license)
        {
            LogMessage(string.Concat(new string[]
            {
                StringTable.LicenseFingerprintLabel(),
                license.Fingerprint,
                StringTable.LicenseProductLabel(),
                (!string.IsNullOrEmpty(license.Product)) ? license.Product : StringTable.UnknownProductText(),
                StringTable.LicenseIssuedLabel(),
                license.IssuedLocal().ToString(),
                StringTable.LicenseExpiryLabel(),
                license.IsPerpetual() ? StringTable.PerpetualText() : license.ExpiryLocal().ToShortDateString(),
                StringTable.GetString33(),
                (!string.IsNullOrEmpty(license.MachineId)) ? (StringTable.MachineIdLabel() + license.MachineId) : StringTable.GetString10()
            }));
        }

        internal static bool CanRun
        {
            get
            {
                return true;
            }
        }

        internal static DateTime NextWakeTime
        {
            get
            {
                DateTime result = DateTime.MaxValue;
                lock (DataLock)
                {
                    result = nextWakeTime;
                }
                return result;
            }
            set
            {
                lock (DataLock)
                {
                    nextWakeTime = value;
                }
            }
        }

        /// <summary>
        /// Returns the earlier of the next alarm and the next schedule wake time; on a tie, the
        /// alarm time.
        /// </summary>
        internal static DateTime ComputeNextWakeTime(DateTime from)
        {
            DateTime alarmTime = TaskItem.NextWakeTime(from);
            DateTime scheduleTime = SleepSchedule.NextWakeTime(from);
            if (scheduleTime < alarmTime)
            {
                return scheduleTime;
            }
            return alarmTime;
        }

        /// <summary>
        /// Stores the next wake time, then sets the system timer only when that time differs from
        /// the current timer and is at least a minute ahead. A nearer time is logged as missed once
        /// per distinct value, and a time the formatter rejects cancels the timer.
        /// </summary>
        internal static void ScheduleWakeTimer(DateTime from)
        {
            DateTime wakeTime = ComputeNextWakeTime(from);
            NextWakeTime = wakeTime;
            if (DateTimeFormatter.IsValid(wakeTime))
            {
                if (WakeLockManager.GetTimerTime() != wakeTime)
                {
                    // Called at 23:00, a wake at 23:00:30 is logged as missed, while a wake at
                    // 23:05 sets the timer.
                    if (wakeTime >= DateTime.Now.AddMinutes(1.0))
                    {
                        if (WakeLockManager.SetTimer(wakeTime))
                        {
                            LogMessage(StringTable.WakeTimerSetPrefix() + DateTimeFormatter.FormatDateTime(wakeTime) + StringTable.GetString313());
                            return;
                        }
                    }
                    else if (wakeTime != lastMissedWakeTime)
                    {
                        LogMessage(StringTable.WakeTimerMissedPrefix() + wakeTime.ToString() + StringTable.WakeTimerMissedSuffix());
                        lastMissedWakeTime = wakeTime;
                        return;
                    }
                }
            }
            else if (WakeLockManager.CancelTimer())
            {
                LogMessage(StringTable.WakeTimerCancelled());
            }
        }

        /// <summary>
        /// Plays two rising tones, only when sounds are enabled and the main form is not showing.
        /// </summary>
        internal static void PlayWarningBeep()
        {
            if (Policy != null && Policy.EnableSounds && !Sleeper.MainForm.IsShown())
            {
                Console.Beep(800, 200);
                Console.Beep(1000, 200);
            }
        }

        /// <summary>
        /// force plays the tone even when sounds are off or the form is showing.
        /// </summary>
        internal static void PlayBeep(bool force = false)
        {
            if (force || (Policy != null && Policy.EnableSounds && !Sleeper.MainForm.IsShown()))
            {
                Console.Beep(700, 200);
            }
        }

        /// <summary>
        /// Schedule boundary used by RebuildWakeEvents. Ordering is by time only, so sorting puts
        /// boundaries in time order whatever their name or kind.
        /// </summary>
        internal class ScheduleEntry : IComparable
        {
            internal DateTime Time;

            internal string Name;

            internal bool IsStart;

            internal ScheduleEntry(DateTime time, string name, bool isStart)
            {
                Time = time;
                Name = name;
                IsStart = isStart;
            }

            public int CompareTo(object other)
            {
                ScheduleEntry entry = other as ScheduleEntry;
                return DateTime.Compare(Time, entry.Time);
            }
        }
    }
}
