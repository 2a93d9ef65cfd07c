/*
 * Holds the user's preferences as fields with declared defaults and converts them to and from one
 * settings text. The string constructor splits that text into parts, lets SettingsParser separate
 * each part into key and value, and assigns the field whose StringTable key matches.
 * ToSettingsString writes the saved fields back through SettingsParser's ToKeyValue, ToKeyFlag and
 * ToKeyText helpers. Each window placement travels as one nested value made by
 * WindowPlacement.Serialize and rebuilt by the WindowPlacement string constructor. The two graph
 * series lists are kept as delimited strings and become lists only through the SeriesVisible and
 * SeriesExcluded properties. A key absent from the text leaves its field at the declared default.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Localization;

namespace Activation
{
    /// <summary>
    /// Cross-session persistent storage.
    /// </summary>
    internal class AppSettings
    {
        private const char SettingsDelimiter = ';';

        private const string MainWindowStateName = "mainWindowState";
        private const string LogDetailsName = "logDetails";
        private const string GraphDaysName = "graphDays";
        private const string ShowLegendName = "showLegend";
        private const string CompactViewName = "compactView";
        private const string SplashScreenName = "splashScreen";
        private const string ColorfulSleepJournalName = "colorfulSleepJournal";
        private const string ShowHelpSleepJournalName = "showHelpSleepJournal";
        private const string SeriesVisibleName = "graph_SeriesVisible";
        private const string SeriesExcludedName = "graph_SeriesExcluded";
        private const string ManagePoliciesDialogSizeName = "managePoliciesDialogSize";
        private const string ManagePoliciesDialogLocationName = "managePoliciesDialogLocation";
        private const string GraphSettingsName = "graphSettings";
        private const string ShowHelpSleepSettingsName = "showHelpSleepSettings";
        private const string ShowHelpWakeSettingsName = "showHelpWakeSettings";
        private const string ShowHelpStayAwakeProgramsName = "showHelpStayAwakePrograms";
        private const string ShowHelpSystemInfoCaptureName = "showHelpSystemInfoCapture";
        private const string AllowWindowsIdleTimerName = "allowWindowsIdleTimer";
        private const string SleepWarningDelaySecondsName = "sleepWarningDelaySeconds";
        private const string CancelSleepCountdownIfBusyName = "cancelSleepCountdownIfBusy";
        private const string EnableTooltipsName = "enableTooltips";
        private const string EnableSoundsName = "enableSounds";
        private const string AskToCloseName = "askToClose";
        private const string AskToRemoveName = "askToRemove";
        private const string StartMinimizedName = "startMinimized";
        private const string ShowTrayNotificationsName = "showTrayNotifications";
        private const string EnableDataCacheName = "enableDataCache";
        private const string HighlightMonitorSettingsButtonName = "highlightMonitorSettingsButton";
        private const string ResetMonitorButtonDelayName = "resetMonitorButtonDelay";
        private const string HistoryLogWrapLinesName = "historyLog_wrapLines";
        private const string HistoryLogStayAwakeProgramDetailsName = "historyLog_stayAwakeProgramDetails";
        private const string HistoryLogMonitorDetailsName = "historyLog_monitorDetails";
        private const string MainViewWindowGeometryName = "mainViewWindowGeometry";
        private const string HistoryLogWindowGeometryName = "historyLogWindowGeometry";
        private const string SleepJournalWindowGeometryName = "sleepJournalWindowGeometry";
        private const string SleepSchedulesWindowGeometryName = "sleepSchedulesWindowGeometry";
        private const string WakeSchedulesWindowGeometryName = "wakeSchedulesWindowGeometry";
        private const string StayAwakeProgramsWindowGeometryName = "stayAwakeProgramsWindowGeometry";
        private const string SystemInfoCaptureWindowGeometryName = "systemInfoCaptureWindowGeometry";

        #region Main Window Configuration

        /// <summary>
        /// Window state - Normal or Minimized
        /// </summary>
        internal FormWindowState MainWindowState = FormWindowState.Normal;

        /// <summary>
        /// Simple view of main window
        /// </summary>
        internal bool CompactView = false;

        /// <summary>
        /// Persisted under LogDetailsKey: written with ToKeyFlag, read back with bool.Parse, and
        /// left false when the saved text lacks the key.
        /// </summary>
        internal bool LogDetails = false;

        /// <summary>
        /// Graph length in days
        /// </summary>
        internal int GraphDays = 4;

        /// <summary>
        /// Persisted under ColorfulSleepJournalKey in the same way as the other flags; starts
        /// false.
        /// </summary>
        internal bool ColorfulSleepJournal = false;

        /// <summary>
        /// Show legend on main window graph
        /// </summary>
        internal bool ShowLegend = true;

        /// <summary>
        /// Startup with splashscreen
        /// </summary>
        internal bool SplashScreen = true;

        /// <summary>
        /// Slows each splash screen step by one second; not saved.
        /// </summary>
        internal bool cju = false;

        #endregion Main Window Configuration
        #region Main Window Display & Behavior

        /// <summary>
        /// Character-delimited list of series visible on the main-view graph.
        /// </summary>
        private string seriesVisible = StringTable.DefaultSeriesVisible();

        /// <summary>
        /// Character-delimited list of disabled series on the main-view graph.
        /// </summary>
        private string seriesExcluded = StringTable.GetString10();

        /// <summary>
        /// Read from AllowWindowsIdleTimerKey and written near the end of ToSettingsString; false
        /// by default.
        /// </summary>
        internal bool AllowWindowsIdleTimer = false;

        /// <summary>
        /// Saved and restored under CancelSleepCountdownIfBusyKey; stays false if that key is
        /// missing from the loaded text.
        /// </summary>
        internal bool CancelSleepCountdownIfBusy = false;

        /// <summary>
        /// Saved and restored under AskToCloseKey; false by default.
        /// </summary>
        internal bool AskToClose = false;

        /// <summary>
        /// Tooltips are enabled.
        /// </summary>
        internal bool EnableTooltips = true;

        /// <summary>
        /// Sound effects are enabled.
        /// </summary>
        internal bool EnableSounds = false;

        /// <summary>
        /// Saved and restored under AskToRemoveKey; false by default.
        /// </summary>
        internal bool AskToRemove = false;

        /// <summary>
        /// Startup minimized to tray
        /// </summary>
        internal bool StartMinimized = false;

        /// <summary>
        /// Persisted under ShowTrayNotificationsKey; false when not stored.
        /// </summary>
        internal bool ShowTrayNotifications = false;

        /// <summary>
        /// Persisted under EnableDataCacheKey; false when not stored.
        /// </summary>
        internal bool EnableDataCache = false;

        /// <summary>
        /// Persisted under ResetMonitorButtonDelayKey; false when not stored.
        /// </summary>
        internal bool ResetMonitorButtonDelay = false;

        #endregion
        #region Size & position window placement

        /// <summary>
        /// Main-view window configuration
        /// </summary>
        internal WindowPlacement MainViewWindowGeometry = new WindowPlacement(DefaultPlacements.MainViewPlacement);
        /// <summary>
        /// Each per-window placement starts as a copy of a shared DefaultPlacements instance, made
        /// by the WindowPlacement copy constructor. Moving or resizing a window therefore changes
        /// only this object, never the shared defaults or another AppSettings instance. Every
        /// default starts with visible set to false.
        /// </summary>
        internal WindowPlacement HistoryLogWindowGeometry = new WindowPlacement(DefaultPlacements.HistoryLogPlacement);
        /// <summary>
        /// Default 800 by 500 at (200, 200). When SleepJournalWindowGeometryKey is loaded, the
        /// field gets a new object rather than being updated, so code holding the old reference
        /// keeps the old values.
        /// </summary>
        internal WindowPlacement SleepJournalWindowGeometry = new WindowPlacement(DefaultPlacements.SleepJournalPlacement);
        /// <summary>
        /// Default 662 by 464 at (250, 250).
        /// </summary>
        internal WindowPlacement SleepSchedulesWindowGeometry = new WindowPlacement(DefaultPlacements.SleepSchedulesPlacement);
        /// <summary>
        /// Default 662 by 445 at (300, 300); restored from WakeSchedulesWindowGeometryKey.
        /// </summary>
        internal WindowPlacement WakeSchedulesWindowGeometry = new WindowPlacement(DefaultPlacements.WakeSchedulesPlacement);
        /// <summary>
        /// Default 662 by 464 at (350, 350).
        /// </summary>
        internal WindowPlacement StayAwakeProgramsWindowGeometry = new WindowPlacement(DefaultPlacements.StayAwakeProgramsPlacement);
        /// <summary>
        /// Default 662 by 464 at (400, 400), the last step of the 50-pixel offsets used by the
        /// defaults.
        /// </summary>
        internal WindowPlacement SystemInfoCaptureWindowGeometry = new WindowPlacement(DefaultPlacements.SystemInfoCapturePlacement);

        /// <summary>
        /// Manage-policies dialog size
        /// </summary>
        internal Size ManagePoliciesDialogSize = DefaultPlacements.DefaultDialogSize;

        /// <summary>
        /// Manage-policies dialog location
        /// </summary>
        internal Point ManagePoliciesDialogLocation = DefaultPlacements.DefaultDialogLocation;

        #endregion

        #region Sleep Settings

        /// <summary>
        /// Number of seconds to wait before sleeping once initiated
        /// </summary>
        internal int SleepWarningDelaySeconds = 10;

        /// <summary>
        /// Five minutes unless the text holds SleepCountdownDurationKey. The value is written by
        /// SettingsParser.FormatTimeSpan and read by SettingsParser.ParseTimeSpan, so a change to
        /// one format needs the matching change in the other.
        /// </summary>
        internal TimeSpan SleepCountdownDuration = TimeSpan.FromMinutes(5);

        #endregion Sleep Settings

        #region Monitor Settings

        /// <summary>
        /// Highlight the monitor settings button.
        /// </summary>
        internal bool HighlightMonitorSettingsButton = false;

        #endregion Monitor Settings

        #region History Log Viewer Display

        /// <summary>
        /// Show monitor details by default
        /// </summary>
        internal bool HistoryLogMonitorDetails = true;

        /// <summary>
        /// Written with ToKeyValue&lt;bool&gt; rather than ToKeyFlag and read with bool.Parse; true
        /// by default.
        /// </summary>
        internal bool HistoryLogStayAwakeProgramDetails = true;

        /// <summary>
        /// Persisted under HistoryLogWrapLinesKey; false by default.
        /// </summary>
        internal bool HistoryLogWrapLines = false;

        #endregion

        #region Help Per-Window

        /// <summary>
        /// Show help on Sleep Settings
        /// </summary>
        internal bool ShowHelpSleepSettings = true;

        /// <summary>
        /// Show help on Wake Settings
        /// </summary>
        internal bool ShowHelpWakeSettings = true;

        /// <summary>
        /// Persisted under ShowHelpSleepJournalKey through ToKeyValue&lt;bool&gt;; true by default.
        /// </summary>
        internal bool ShowHelpSleepJournal = true;

        /// <summary>
        /// Show help on Stay Awake Programs
        /// </summary>
        internal bool ShowHelpStayAwakePrograms = true;

        /// <summary>
        /// Show help about Capturing System Information
        /// </summary>
        internal bool ShowHelpSystemInfoCapture = true;

        #endregion

        #region Per-Window Layout
        /// <summary>
        /// Delimiter of the series lists.
        /// </summary>
        private const char ListDelimiter = '|';

        #endregion
        #region Per-window layout field values

        /// <summary>
        /// Series that the user wants to see on the graph.
        /// </summary>
        internal List<string> SeriesVisible
        {
            // The setting lives only as a string, so every get splits it into a new list. Adding
            // to or removing from the returned list has no effect until the list is assigned back
            // through the setter.
            get { return SplitList(seriesVisible); }
            // Replaces the stored string; ToSettingsString writes that string, not a list, under
            // SeriesVisibleKey.
            set { seriesVisible = JoinList(value); }
        }

        /// <summary>
        /// Series that the user excludes from the graph.
        /// </summary>
        internal List<string> SeriesExcluded
        {
            // Splits on every read in the same way as SeriesVisible, but over the separate
            // excluded-series string.
            get { return SplitList(seriesExcluded); }
            // Replaces the stored excluded-series string that is written under SeriesExcludedKey.
            set { seriesExcluded = JoinList(value); }
        }
        #endregion

        /// <summary>
        /// Keeps every declared default. This is the same state the string constructor starts from
        /// before it applies any key.
        /// </summary>
        internal AppSettings()
        { }

        /// <summary>
        /// Deserialize by parts; keys that are not present keep their defaults.
        /// </summary>
        /// <param name="text"></param>
        internal AppSettings(string text)
        {
            // Splits on the ';' character with no escaping, so any value that contains ';',
            // including a nested window placement, would be cut into separate parts. A null text
            // throws NullReferenceException here.
            string[] parts = text.Split(';');
            // Parts are applied in order, so a key repeated in the text ends with the value of its
            // last occurrence.
            foreach (string part in parts)
            {
                // Parts that TryParseKeyValue rejects are skipped. Keys that match none of the
                // branches below are ignored, so unknown entries are dropped without error.
                if (SettingsParser.TryParseKeyValue(part, out var key, out var value))
                {
                    // Keys are compared with ==, an ordinal, case-sensitive match against the
                    // StringTable key texts. Each part walks the chain from the top until a branch
                    // matches.
                    if (key == StringTable.MainWindowStateKey())
                    {
                        // The enum value is read by SettingsParser.ParseEnum; ToSettingsString
                        // writes the same field after casting it to Enum.
                        this.MainWindowState = SettingsParser.ParseEnum<FormWindowState>(value);
                    }
                    else if (key == StringTable.LogDetailsKey())
                    {
                        // bool.Parse accepts True or False in any case, with surrounding
                        // whitespace, and throws FormatException on anything else. Nothing here
                        // catches the exception, so one malformed flag makes the whole constructor
                        // throw.
                        this.LogDetails = bool.Parse(value);
                    }
                    else if (key == StringTable.GraphDaysKey())
                    {
                        // int.Parse throws on non-numeric or out-of-range text. No bounds are
                        // applied afterwards, so 0 or a negative day count is kept as stored.
                        this.GraphDays = int.Parse(value);
                    }
                    else if (key == StringTable.ShowLegendKey())
                    {
                        this.ShowLegend = bool.Parse(value);
                    }
                    else if (key == StringTable.CompactViewKey())
                    {
                        this.CompactView = bool.Parse(value);
                    }
                    else if (key == StringTable.SplashScreenKey())
                    {
                        this.SplashScreen = bool.Parse(value);
                    }
                    else if (key == StringTable.EnableTooltipsKey())
                    {
                        this.EnableTooltips = bool.Parse(value);
                    }
                    else if (key == StringTable.EnableSoundsKey())
                    {
                        this.EnableSounds = bool.Parse(value);
                    }
                    else if (key == StringTable.SeriesVisibleKey())
                    {
                        // Taken verbatim, with no splitting or checking; the SeriesVisible getter
                        // splits it only when the property is read.
                        this.seriesVisible = value;
                    }
                    else if (key == StringTable.SeriesExcludedKey())
                    {
                        // Handled as raw text like the visible list; nothing here compares the two
                        // lists.
                        this.seriesExcluded = value;
                    }
                    else if (key == StringTable.ManagePoliciesDialogSizeKey())
                    {
                        // ParseSize is given the key as well as the value. If the key is absent,
                        // the DefaultPlacements dialog size remains.
                        this.ManagePoliciesDialogSize = SettingsParser.ParseSize(key, value);
                    }
                    else if (key == StringTable.ManagePoliciesDialogLocationKey())
                    {
                        // Parsed like the size; when the key is absent, the DefaultPlacements
                        // dialog location is kept.
                        this.ManagePoliciesDialogLocation = SettingsParser.ParsePoint(key, value);
                    }
                    else if (key == StringTable.ColorfulSleepJournalKey())
                    {
                        this.ColorfulSleepJournal = bool.Parse(value);
                    }
                    else if (key == StringTable.AskToRemoveKey())
                    {
                        this.AskToRemove = bool.Parse(value);
                    }
                    else if (key == StringTable.StartMinimizedKey())
                    {
                        this.StartMinimized = bool.Parse(value);
                    }
                    else if (key == StringTable.ShowTrayNotificationsKey())
                    {
                        this.ShowTrayNotifications = bool.Parse(value);
                    }
                    else if (key == StringTable.EnableDataCacheKey())
                    {
                        this.EnableDataCache = bool.Parse(value);
                    }
                    else if (key == StringTable.ResetMonitorButtonDelayKey())
                    {
                        this.ResetMonitorButtonDelay = bool.Parse(value);
                    }
                    else if (key == StringTable.SleepWarningDelaySecondsKey())
                    {
                        // Any int that int.Parse reads is accepted; no lower bound is applied to
                        // the delay.
                        this.SleepWarningDelaySeconds = int.Parse(value);
                    }
                    else if (key == StringTable.HistoryLogWrapLinesKey())
                    {
                        this.HistoryLogWrapLines = bool.Parse(value);
                    }
                    else if (key == StringTable.ShowHelpStayAwakeProgramsKey())
                    {
                        this.ShowHelpStayAwakePrograms = bool.Parse(value);
                    }
                    else if (key == StringTable.ShowHelpSleepSettingsKey())
                    {
                        this.ShowHelpSleepSettings = bool.Parse(value);
                    }
                    else if (key == StringTable.ShowHelpWakeSettingsKey())
                    {
                        this.ShowHelpWakeSettings = bool.Parse(value);
                    }
                    else if (key == StringTable.ShowHelpSleepJournalKey())
                    {
                        this.ShowHelpSleepJournal = bool.Parse(value);
                    }
                    else if (key == StringTable.HighlightMonitorSettingsButtonKey())
                    {
                        this.HighlightMonitorSettingsButton = bool.Parse(value);
                    }
                    else if (key == StringTable.HistoryLogStayAwakeProgramDetailsKey())
                    {
                        this.HistoryLogStayAwakeProgramDetails = bool.Parse(value);
                    }
                    else if (key == StringTable.HistoryLogMonitorDetailsKey())
                    {
                        this.HistoryLogMonitorDetails = bool.Parse(value);
                    }
                    else if (key == StringTable.ShowHelpSystemInfoCaptureKey())
                    {
                        this.ShowHelpSystemInfoCapture = bool.Parse(value);
                    }
                    else if (key == StringTable.SleepCountdownDurationKey())
                    {
                        // The only TimeSpan setting; its text form is whatever
                        // SettingsParser.ParseTimeSpan reads.
                        this.SleepCountdownDuration = SettingsParser.ParseTimeSpan(value);
                    }
                    else if (key == StringTable.AllowWindowsIdleTimerKey())
                    {
                        this.AllowWindowsIdleTimer = bool.Parse(value);
                    }
                    else if (key == StringTable.CancelSleepCountdownIfBusyKey())
                    {
                        this.CancelSleepCountdownIfBusy = bool.Parse(value);
                    }
                    else if (key == StringTable.AskToCloseKey())
                    {
                        this.AskToClose = bool.Parse(value);
                    }
                    else if (key == StringTable.MainViewWindowGeometryKey())
                    {
                        // Builds a fresh WindowPlacement from the stored text. Fields missing from
                        // that text take the WindowPlacement initializers, which are an empty
                        // size, the (0, 0) location and visible true. These differ from the
                        // DefaultPlacements values that apply when the whole key is absent.
                        this.MainViewWindowGeometry = new WindowPlacement(value);
                    }
                    else if (key == StringTable.HistoryLogWindowGeometryKey())
                    {
                        // Every window-placement key is handled the same way, by building a new
                        // object from its text.
                        this.HistoryLogWindowGeometry = new WindowPlacement(value);
                    }
                    else if (key == StringTable.SleepJournalWindowGeometryKey())
                    {
                        this.SleepJournalWindowGeometry = new WindowPlacement(value);
                    }
                    else if (key == StringTable.SleepSchedulesWindowGeometryKey())
                    {
                        this.SleepSchedulesWindowGeometry = new WindowPlacement(value);
                    }
                    else if (key == StringTable.WakeSchedulesWindowGeometryKey())
                    {
                        this.WakeSchedulesWindowGeometry = new WindowPlacement(value);
                    }
                    else if (key == StringTable.StayAwakeProgramsWindowGeometryKey())
                    {
                        this.StayAwakeProgramsWindowGeometry = new WindowPlacement(value);
                    }
                    else if (key == StringTable.SystemInfoCaptureWindowGeometryKey())
                    {
                        // Last branch of the chain. A new setting needs a branch here and a
                        // matching write in ToSettingsString, or it will not survive a save and
                        // reload.
                        this.SystemInfoCaptureWindowGeometry = new WindowPlacement(value);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the settings text in a fixed order, one part per saved field. The reader matches
        /// parts by key, so the order does not affect loading.
        /// </summary>
        internal string ToSettingsString()
        {
            // Assemble delimited values by parts. 
            var sb = new StringBuilder();
            // MainWindowState comes first and has no leading separator. Every later part is
            // prefixed with StringTable.SettingsSeparator().
            sb.Append(SettingsParser.ToKeyValue(StringTable.MainWindowStateKey(), (Enum)MainWindowState));
            // Flags go through ToKeyFlag, while several later booleans use ToKeyValue<bool>. The
            // constructor reads both with bool.Parse, so both helpers must produce text that
            // bool.Parse accepts.
            sb.Append(StringTable.SettingsSeparator() + SettingsParser.ToKeyFlag(StringTable.LogDetailsKey(), LogDetails));
            sb.Append(StringTable.SettingsSeparator() + SettingsParser.ToKeyValue(StringTable.GraphDaysKey(), GraphDays));
            sb.Append(StringTable.SettingsSeparator() + SettingsParser.ToKeyFlag(StringTable.ShowLegendKey(), ShowLegend));
            sb.Append(StringTable.SettingsSeparator() + SettingsParser.ToKeyFlag(StringTable.CompactViewKey(), CompactView));
            sb.Append(StringTable.SettingsSeparator() + SettingsParser.ToKeyFlag(StringTable.SplashScreenKey(), SplashScreen));
            sb.Append(StringTable.SettingsSeparator() + SettingsParser.ToKeyValue<bool>(StringTable.ShowHelpStayAwakeProgramsKey(), ShowHelpStayAwakePrograms));
            sb.Append(StringTable.SettingsSeparator() + SettingsParser.ToKeyFlag(StringTable.EnableTooltipsKey(), EnableTooltips));
            sb.Append(StringTable.SettingsSeparator() + SettingsParser.ToKeyFlag(StringTable.EnableSoundsKey(), EnableSounds));
            // Writes the private joined string rather than the SeriesVisible list, so the text is
            // saved as it was loaded, with no split and rejoin.
            sb.Append(StringTable.SettingsSeparator() + SettingsParser.ToKeyText(StringTable.SeriesVisibleKey(), seriesVisible));
            sb.Append(StringTable.SettingsSeparator() + SettingsParser.ToKeyText(StringTable.SeriesExcludedKey(), seriesExcluded));
            sb.Append(StringTable.SettingsSeparator() + SettingsParser.ToKeyValue(StringTable.ManagePoliciesDialogSizeKey(), ManagePoliciesDialogSize));
            sb.Append(StringTable.SettingsSeparator() + SettingsParser.ToKeyValue(StringTable.ManagePoliciesDialogLocationKey(), ManagePoliciesDialogLocation));
            sb.Append(StringTable.SettingsSeparator() + SettingsParser.ToKeyFlag(StringTable.ColorfulSleepJournalKey(), ColorfulSleepJournal));
            sb.Append(StringTable.SettingsSeparator() + SettingsParser.ToKeyFlag(StringTable.AskToRemoveKey(), AskToRemove));
            sb.Append(StringTable.SettingsSeparator() + SettingsParser.ToKeyFlag(StringTable.StartMinimizedKey(), StartMinimized));
            sb.Append(StringTable.SettingsSeparator() + SettingsParser.ToKeyFlag(StringTable.ShowTrayNotificationsKey(), ShowTrayNotifications));
            sb.Append(StringTable.SettingsSeparator() + SettingsParser.ToKeyFlag(StringTable.EnableDataCacheKey(), EnableDataCache));
            sb.Append(StringTable.SettingsSeparator() + SettingsParser.ToKeyFlag(StringTable.ResetMonitorButtonDelayKey(), ResetMonitorButtonDelay));
            // Numbers are written with ToKeyValue and read back with int.Parse.
            sb.Append(StringTable.SettingsSeparator() + SettingsParser.ToKeyValue(StringTable.SleepWarningDelaySecondsKey(), SleepWarningDelaySeconds));
            sb.Append(StringTable.SettingsSeparator() + SettingsParser.ToKeyFlag(StringTable.HistoryLogWrapLinesKey(), HistoryLogWrapLines));
            sb.Append(StringTable.SettingsSeparator() + SettingsParser.ToKeyValue<bool>(StringTable.ShowHelpStayAwakeProgramsKey(), ShowHelpStayAwakePrograms));
            sb.Append(StringTable.SettingsSeparator() + SettingsParser.ToKeyValue<bool>(StringTable.ShowHelpSleepSettingsKey(), ShowHelpSleepSettings));
            sb.Append(StringTable.SettingsSeparator() + SettingsParser.ToKeyValue<bool>(StringTable.ShowHelpWakeSettingsKey(), ShowHelpWakeSettings));
            sb.Append(StringTable.SettingsSeparator() + SettingsParser.ToKeyValue<bool>(StringTable.ShowHelpSleepJournalKey(), ShowHelpSleepJournal));
            sb.Append(StringTable.SettingsSeparator() + SettingsParser.ToKeyValue<bool>(StringTable.HighlightMonitorSettingsButtonKey(), HighlightMonitorSettingsButton));
            sb.Append(StringTable.SettingsSeparator() + SettingsParser.ToKeyValue<bool>(StringTable.HistoryLogStayAwakeProgramDetailsKey(), HistoryLogStayAwakeProgramDetails));
            sb.Append(StringTable.SettingsSeparator() + SettingsParser.ToKeyValue<bool>(StringTable.HistoryLogMonitorDetailsKey(), HistoryLogMonitorDetails));
            sb.Append(StringTable.SettingsSeparator() + SettingsParser.ToKeyValue<bool>(StringTable.ShowHelpSystemInfoCaptureKey(), ShowHelpSystemInfoCapture));
            // The TimeSpan is first turned into text with FormatTimeSpan and passed as a string;
            // the constructor reads it back with ParseTimeSpan.
            sb.Append(StringTable.SettingsSeparator() + SettingsParser.ToKeyValue<string>(StringTable.SleepCountdownDurationKey(), SettingsParser.FormatTimeSpan(SleepCountdownDuration)));
            sb.Append(StringTable.SettingsSeparator() + SettingsParser.ToKeyFlag(StringTable.AllowWindowsIdleTimerKey(), AllowWindowsIdleTimer));
            sb.Append(StringTable.SettingsSeparator() + SettingsParser.ToKeyFlag(StringTable.CancelSleepCountdownIfBusyKey(), CancelSleepCountdownIfBusy));
            sb.Append(StringTable.SettingsSeparator() + SettingsParser.ToKeyFlag(StringTable.AskToCloseKey(), AskToClose));
            // Placements come last, one part per window, each holding the whole Serialize output
            // as its value. The constructor rebuilds each one with the WindowPlacement string
            // constructor.
            sb.Append(StringTable.SettingsSeparator() + SettingsParser.ToKeyValue<string>(StringTable.MainViewWindowGeometryKey(), MainViewWindowGeometry.Serialize()));
            sb.Append(StringTable.SettingsSeparator() + SettingsParser.ToKeyValue<string>(StringTable.HistoryLogWindowGeometryKey(), HistoryLogWindowGeometry.Serialize()));
            sb.Append(StringTable.SettingsSeparator() + SettingsParser.ToKeyValue<string>(StringTable.SleepJournalWindowGeometryKey(), SleepJournalWindowGeometry.Serialize()));
            sb.Append(StringTable.SettingsSeparator() + SettingsParser.ToKeyValue<string>(StringTable.SleepSchedulesWindowGeometryKey(), SleepSchedulesWindowGeometry.Serialize()));
            sb.Append(StringTable.SettingsSeparator() + SettingsParser.ToKeyValue<string>(StringTable.WakeSchedulesWindowGeometryKey(), WakeSchedulesWindowGeometry.Serialize()));
            sb.Append(StringTable.SettingsSeparator() + SettingsParser.ToKeyValue<string>(StringTable.StayAwakeProgramsWindowGeometryKey(), StayAwakeProgramsWindowGeometry.Serialize()));
            sb.Append(StringTable.SettingsSeparator() + SettingsParser.ToKeyValue<string>(StringTable.SystemInfoCaptureWindowGeometryKey(), SystemInfoCaptureWindowGeometry.Serialize()));
            // No separator follows the last part, so the text never ends with one.
            return sb.ToString();
        }

        #region Static

        /// <summary>
        /// Fixed colors shared as statics; they belong to no instance and are neither saved nor
        /// loaded.
        /// </summary>
        internal static readonly Color CoralColor = Color.Coral;
        internal static readonly Color LightSkyBlueColor = Color.LightSkyBlue;
        internal static readonly Color DarkRedColor = Color.DarkRed;
        internal static readonly Color BlueColor = Color.Blue;

        /// <summary>
        /// A second group of fixed colors, likewise outside the settings text.
        /// </summary>
        internal static readonly Color KhakiColor = Color.Khaki;
        internal static readonly Color LightPinkColor = Color.LightPink;
        internal static readonly Color LimeColor = Color.Lime;

        /// <summary>
        /// Static helper used by both series properties, which keeps the '|' ListDelimiter and the
        /// false flag in one place.
        /// </summary>
        internal static List<string> SplitList(string text)
        {
            return SettingsParser.SplitItems(text, ListDelimiter, false);
        }
        /// <summary>
        /// Uses the same delimiter and flag value as SplitList; the setters of both series
        /// properties call it.
        /// </summary>
        internal static string JoinList(List<string> series)
        {
            return SettingsParser.JoinItems(series, ListDelimiter, false);
        }

        #endregion
    }
}
