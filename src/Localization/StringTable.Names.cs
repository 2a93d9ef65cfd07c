/*
 * Gives the string table its named texts as parameterless static methods, one text per method.
 * Every method returns a string literal except DefaultSeriesVisible and eai, which join other
 * entries of this class. The texts include storage keys and entry prefixes, file, folder and
 * registry names, search patterns, date, time, duration and number formats, composite format
 * strings with numbered slots, control names and resource keys, and display texts. The methods
 * keep no state and need no order of calls, and repeated calls return the same interned literal.
 * Several methods return identical text under different names, so a change to one has to be
 * matched in the others wherever they meet in the same data.
 */
namespace Localization
{
    /// <summary>
    /// The named strings. Keys, separators and formats here are read back by the settings,
    /// log and schedule parsers, so their exact form matters; the rest are display texts.
    /// </summary>
    internal partial class StringTable
    {
        /// <summary>
        /// Ends with a space so that a duration can be appended directly, as in "Active for "
        /// followed by "1:05:00".
        /// </summary>
        internal static string ActiveDurationText() { return "Active for "; }
        /// <summary>
        /// The file name is appended directly after the trailing space. ActivityHistoryErrorPrefix
        /// instead ends with a colon and a space, ready for an error message.
        /// </summary>
        internal static string ActivityFileErrorPrefix() { return "Could not read activity file "; }
        /// <summary>
        /// A wildcard file search pattern in which the asterisk matches zero or more characters. It
        /// therefore matches the name from ActivityLogName as well as names with text between
        /// "activity" and ".log", such as activity1.log.
        /// </summary>
        internal static string ActivityFilePattern() { return "activity*.log"; }
        internal static string ActivityHistoryErrorPrefix() { return "Could not load the activity history: "; }
        internal static string ActivityLogName() { return "activity.log"; }
        internal static string ActivityRecordErrorPrefix() { return "Skipped activity record "; }
        /// <summary>
        /// A composite format whose two slots are filled in argument order. For example, counts of
        /// 120 and 3 give "Loaded 120 activity records, skipped 3." PowerRecordsLoadedFormat has
        /// the same shape.
        /// </summary>
        internal static string ActivityRecordsLoadedFormat() { return "Loaded {0} activity records, skipped {1}."; }
        /// <summary>
        /// The Name, Text and ToolTip entries that share a stem give one control its identifier,
        /// its caption and its hover text. Only the caption and the tool tip are worded for
        /// display.
        /// </summary>
        internal static string AllItemsCheckBoxName() { return "allItemsCheckBox"; }
        internal static string AllItemsCheckBoxText() { return "All"; }
        internal static string AllItemsCheckBoxToolTip() { return "Check or uncheck all items."; }
        /// <summary>
        /// Lower-camel-case keys like this one name stored options. Changing the text leaves any
        /// value stored under the old text unmatched.
        /// </summary>
        internal static string AllowWindowsIdleTimerKey() { return "allowWindowsIdleTimer"; }
        /// <summary>
        /// Has spaces on both sides, so joining "A" and "B" with it gives "A and B" with no further
        /// padding.
        /// </summary>
        internal static string AndSeparator() { return " and "; }
        /// <summary>
        /// Returns the same colon-ended text as AppSettingsPrefix. The two must stay identical so
        /// that text built with one name still matches text looked up with the other.
        /// DisplaySettings, ProgramSettings, Splash, SleepPlan, WakeAlarm, WakeSchedule and State
        /// have the same key and prefix twins.
        /// </summary>
        internal static string AppSettingsKey() { return "UISettings:"; }
        internal static string AppSettingsPrefix() { return "UISettings:"; }
        internal static string ArchiveFolderName() { return "Archive"; }
        /// <summary>
        /// ArgsEntry is ArgsKey followed by '=', ready for a key=value line: Args, then "=", then
        /// the arguments. Enabled, EndTime, Frequency, LastRun, LastStayAwake, SleepPolicyName,
        /// StartTime, StayAwake, Target, Task, WakeAtEnd, WakeTime and startMinimized each pair a
        /// Key and an Entry the same way, so renaming only one side of a pair makes them disagree.
        /// </summary>
        internal static string ArgsEntry() { return "Args="; }
        internal static string ArgsKey() { return "Args"; }
        internal static string AskToCloseKey() { return "askToClose"; }
        internal static string AskToRemoveKey() { return "askToRemove"; }
        internal static string AtLabelName() { return "labelAt"; }
        internal static string AvailableStatesHeader() { return "The following sleep states are available on this system"; }
        internal static string AwakeLegendToolTip() { return "The computer was awake."; }
        internal static string AwakeText() { return "Awake"; }
        internal static string AwayModeLabelName() { return "labelAwayMode"; }
        /// <summary>
        /// The "\n" line feed puts slot 0 on its own line, and slots 1 and 2 form a range on the
        /// second line. For example, "Awake", "10:00" and "10:30" give "Awake" over "10:00 -
        /// 10:30".
        /// </summary>
        internal static string BarToolTipFormat() { return "{0}\n{1} - {2}"; }
        /// <summary>
        /// The property name and its value on the next line are both plain text. The value "0.8"
        /// has to stay parsable as a number with a dot as the decimal mark.
        /// </summary>
        internal static string BarWidthPropertyName() { return "PointWidth"; }
        internal static string BarWidthPropertyValue() { return "0.8"; }
        internal static string BlinkArrowPrefix() { return "blinkArrow"; }
        internal static string BottomPanelName() { return "horzPane"; }
        /// <summary>
        /// Begins with a comma and a space so that it can follow earlier text directly.
        /// LicenseIssuedLabel, LicenseExpiryLabel, LicenseProductLabel and LaunchModulePrefix begin
        /// the same way.
        /// </summary>
        internal static string BuildDateLabel() { return ", built "; }
        internal static string BuildStamp() { return "Sleeper build"; }
        internal static string CancelButtonName() { return "removeButton"; }
        internal static string CancelButtonText() { return "Cancel"; }
        internal static string CancelSleepCountdownIfBusyKey() { return "cancelSleepCountdownIfBusy"; }
        /// <summary>
        /// Sits between the two variable parts that follow CaptureLabelStart, giving "Captured runs
        /// of A in B". Both pieces carry their own spaces.
        /// </summary>
        internal static string CaptureLabelMiddle() { return " in "; }
        internal static string CaptureLabelStart() { return "Captured runs of "; }
        /// <summary>
        /// The slot follows an underscore, so a value of 41 gives "_41". The text has no padding of
        /// its own.
        /// </summary>
        internal static string CharacterCodeFormat() { return "_{0}"; }
        /// <summary>
        /// Begins with a space because it completes a sentence started by another text, and it ends
        /// with the full stop.
        /// </summary>
        internal static string CheckColumnToolTipSuffix() { return " the runs to remove."; }
        /// <summary>
        /// This entry and the two checksum texts after it are short reasons with no capital or full
        /// stop, so they can follow FileRejectedPrefix, a file name and FileRejectedReasonSeparator
        /// inside one sentence.
        /// </summary>
        internal static string ChecksumMismatch() { return "checksum does not match"; }
        internal static string ChecksumMissing() { return "checksum missing"; }
        /// <summary>
        /// ChecksumPrefix and ChecksumSuffix bracket a checksum value: 1A2B gives "[C=1A2B]". A
        /// reader has to find both markers, and a change to either one changes the form it looks
        /// for.
        /// </summary>
        internal static string ChecksumPrefix() { return "[C="; }
        internal static string ChecksumSuffix() { return "]"; }
        internal static string ChecksumUnreadable() { return "checksum unreadable"; }
        internal static string ClockInvalidMessage() { return "The system clock appears to have been set back. Correct the date and time and start again."; }
        /// <summary>
        /// Ends with a space so that the interval text can follow directly. It has no full stop of
        /// its own.
        /// </summary>
        internal static string ClosedIntervalPrefix() { return "Closed open activity "; }
        internal static string ColHead_Access() { return "Access"; }
        internal static string ColHead_AdminPolicy() { return "Group"; }
        internal static string ColHead_ApplyingTooltip() { return "Shows whether this program is keeping the computer awake now."; }
        internal static string ColHead_CPU() { return "CPU"; }
        internal static string ColHead_Captions() { return "Capture"; }
        internal static string ColHead_Disk() { return "Disk"; }
        internal static string ColHead_Enabled() { return "Enabled"; }
        internal static string ColHead_Network() { return "Network"; }
        internal static string ColHead_StayAwakeMethod() { return "Method"; }
        internal static string ColToolTip_Access() { return "How often the program file was accessed."; }
        internal static string ColToolTip_AdminPolicy() { return "Groups of programs this program belongs to."; }
        internal static string ColToolTip_CPU() { return "CPU usage above which the computer stays awake."; }
        /// <summary>
        /// The tool tips split into Line1 and Line2 are two separate texts, so each line can be
        /// placed or joined on its own.
        /// </summary>
        internal static string ColToolTip_Captions_Line1() { return "Match window captions as well as the program name."; }
        internal static string ColToolTip_Captions_Line2() { return "Checked: a window caption containing the name also counts."; }
        internal static string ColToolTip_Disk() { return "Disk rate above which the computer stays awake."; }
        internal static string ColToolTip_Enabled() { return "Keep the computer awake while this program runs."; }
        internal static string ColToolTip_Network() { return "Network rate above which the computer stays awake."; }
        internal static string ColToolTip_Program() { return "The program that keeps the computer awake."; }
        internal static string ColToolTip_StayAwakeMethod_Line1() { return "How the program's usage is measured:"; }
        internal static string ColToolTip_StayAwakeMethod_Line2() { return "simple, average or maximum over the sampling period."; }
        internal static string ColTooltip_AdminPolicyUsage() { return "Used by these groups:"; }
        /// <summary>
        /// A single asterisk marks the rows whose program is keeping the computer awake now, as the
        /// Applying tool tip describes. A blank or another mark would signal that the row is not
        /// applying.
        /// </summary>
        internal static string ColVal_Applying() { return "*"; }
        /// <summary>
        /// The '%' lies outside the braces, so it is printed as a literal and the value is not
        /// scaled: 45 gives "45%". Written inside a numeric format as "{0:0%}", the same 45 would
        /// give "4500%".
        /// </summary>
        internal static string ColVal_CPUPercent() { return "{0}%"; }
        /// <summary>
        /// These three display names match the simple, average and maximum choices listed in
        /// ColToolTip_StayAwakeMethod_Line2.
        /// </summary>
        internal static string ColVal_Calc_Average() { return "Average"; }
        internal static string ColVal_Calc_Max() { return "Maximum"; }
        internal static string ColVal_Calc_Simple() { return "Simple"; }
        /// <summary>
        /// Starts with a space so it can follow a name directly: 3 gives " (in 3 groups)". Only the
        /// plural form "groups" is given.
        /// </summary>
        internal static string ColVal_IsInGroup2() { return " (in {0} groups)"; }
        internal static string ColorfulSleepJournalKey() { return "colorfulSleepJournal"; }
        internal static string ColumnArguments() { return "Arguments"; }
        internal static string ColumnArgumentsToolTip() { return "Arguments passed to the program when it is launched."; }
        internal static string ColumnMuteSound() { return "Mute"; }
        internal static string ColumnMuteSoundToolTip() { return "Mute the sound when waking."; }
        internal static string ColumnPlaySound() { return "Sound"; }
        internal static string ColumnPlaySoundToolTip() { return "Sound played when waking."; }
        internal static string ColumnState() { return "State"; }
        internal static string ColumnStateToolTip() { return "Whether this wake schedule is enabled."; }
        internal static string ColumnTime() { return "Time"; }
        internal static string ColumnType() { return "Type"; }
        internal static string ColumnTypeToolTip() { return "How often this wake schedule repeats."; }
        internal static string CombinedPoliciesCheckBoxName() { return "combinedPoliciesCheckBox"; }
        internal static string CombinedPoliciesCheckBoxText() { return "Policies"; }
        internal static string CombinedPoliciesCheckBoxToolTip() { return "Show when sleep policies were in force."; }
        internal static string CombinedPoliciesSeriesName() { return "CombinedPolicies"; }
        internal static string CommandApplied() { return "applied"; }
        /// <summary>
        /// Slot 1 takes CommandApplied or CommandSkipped. For example, "Hibernate", "applied" and
        /// "22:00" give "Command Hibernate applied at 22:00."
        /// </summary>
        internal static string CommandResultFormat() { return "Command {0} {1} at {2}."; }
        internal static string CommandSkipped() { return "skipped"; }
        internal static string CompactViewKey() { return "compactView"; }
        internal static string ConsoleBoxName() { return "richTextBox4console"; }
        internal static string ContainerPanelName() { return "schedulesPanel"; }
        internal static string CountColumnHeader() { return "Records"; }
        internal static string CountColumnToolTip() { return "Number of records captured in the run."; }
        internal static string CriteriaPanelName() { return "criteriaPanel"; }
        internal static string CustomPoliciesButtonName() { return "customPoliciesButton"; }
        internal static string CustomPoliciesButtonText() { return "Custom..."; }
        internal static string CustomPoliciesButtonToolTip() { return "Choose which sleep policies are shown."; }
        /// <summary>
        /// DailyKey has no Entry counterpart, unlike MonthlyKey and WeeklyKey.
        /// </summary>
        internal static string DailyKey() { return "Daily"; }
        internal static string DataCacheCheckBoxName() { return "cbPwrAction"; }
        internal static string DataCacheCheckBoxText() { return "Cache data"; }
        internal static string DataCacheCheckBoxToolTip() { return "Keep captured data in the data cache."; }
        internal static string DataCacheFolderName() { return "Cache"; }
        internal static string DataFileName() { return "Performance"; }
        internal static string DataFolderName() { return "Data"; }
        /// <summary>
        /// Gives a ten-character date. MM is the month and mm would be minutes, so swapping the
        /// case changes the meaning without any error.
        /// </summary>
        internal static string DateFormat() { return "yyyy-MM-dd"; }
        /// <summary>
        /// Uses the same date part as DateFormat, then DateTimeSeparator's single space, then a
        /// 24-hour time, because HH is 24-hour and hh would be 12-hour. In custom DateTime formats
        /// ':' stands for the culture's time separator, so the output matches the literal pattern
        /// only under a culture that uses a colon.
        /// </summary>
        internal static string DateTimeFormat() { return "yyyy-MM-dd HH:mm:ss"; }
        internal static string DateTimeSeparator() { return " "; }
        /// <summary>
        /// "ddd" gives the culture's abbreviated day name. In a custom DateTime format '/' is
        /// replaced by the culture's date separator, so the output is not always a literal slash.
        /// </summary>
        internal static string DayAxisFormat() { return "ddd M/d"; }
        internal static string DayAxisToolTip() { return "Day"; }
        internal static string DayUnit() { return "day"; }
        internal static string DaysControlName() { return "daysControl"; }
        internal static string DaysControlToolTip() { return "Number of days shown in the graph."; }
        /// <summary>
        /// A custom TimeSpan format in which the backslashes escape '.' and ':' as literals. A span
        /// of 1 day, 2 hours, 3 minutes and 4 seconds gives "1.02:03:04". Without the escapes the
        /// format is invalid.
        /// </summary>
        internal static string DaysDurationPattern() { return "d\\.hh\\:mm\\:ss"; }
        internal static string DaysLabelName() { return "daysLabel"; }
        internal static string DaysLabelText() { return "Days:"; }
        internal static string DebugSuffix() { return " (debug)"; }
        internal static string DefaultColumnHeader() { return "Select"; }
        internal static string DefaultFontName() { return "Microsoft Sans Serif"; }
        internal static string DefaultPlanName() { return "Default"; }
        internal static string DefaultPolicyRemoveError() { return "The default sleep policy cannot be removed."; }
        internal static string DefaultPolicyRenameError() { return "The default sleep policy cannot be renamed."; }
        /// <summary>
        /// Joins two series names with '|', giving "PowerState|CombinedPolicies". It follows any
        /// rename of those two methods, so a stored list built from the old names no longer
        /// matches.
        /// </summary>
        internal static string DefaultSeriesVisible() { return PowerStateSeriesName() + "|" + CombinedPoliciesSeriesName(); }
        internal static string DefaultViewCheckBoxName() { return "defaultViewCheckBox"; }
        internal static string DefaultViewCheckBoxText() { return "Default view"; }
        internal static string DefaultViewCheckBoxToolTip() { return "Show only the power state and the combined policies."; }
        internal static string DeleteButtonName() { return "buttonDelete"; }
        internal static string DeleteButtonText() { return "Delete"; }
        internal static string DeleteButtonToolTip() { return "Delete the selected sleep schedule."; }
        internal static string DeleteColumnHeader() { return "Delete"; }
        internal static string DeleteConfirmMessage() { return "Delete the selected sleep schedule?"; }
        internal static string DeleteFilesCheckBoxName() { return "deleteVersionsCheckBox"; }
        internal static string DeleteFilesCheckBoxText() { return "Delete the files"; }
        internal static string DeleteFilesCheckBoxToolTip() { return "Also delete the captured files from disk."; }
        internal static string DeleteFilesToolTipSuffix() { return " from disk."; }
        /// <summary>
        /// Ends with a space so that a count and a unit such as RunUnit can follow.
        /// </summary>
        internal static string DeleteRunsPrefix() { return "Delete "; }
        internal static string DeleteText() { return "Delete"; }
        internal static string DeletedRevisionPrefix() { return "Deleted settings revision "; }
        internal static string DetailsText() { return "Each row shows one sleep and the awake time that followed it."; }
        internal static string DialogName() { return "RemoveCaptureRunsDialog"; }
        internal static string DialogTitle() { return "Remove capture runs"; }
        internal static string DimScreenToolTip() { return "Minutes of idle time before the screen is dimmed."; }
        internal static string DisabledText() { return "Disabled"; }
        internal static string DisplaySettingsKey() { return "MonitorSettings:"; }
        internal static string DisplaySettingsPrefix() { return "MonitorSettings:"; }
        /// <summary>
        /// Returns a single double quote, the same text as Quote.
        /// </summary>
        internal static string DoubleQuote() { return "\""; }
        /// <summary>
        /// Two quotes in a row. This is the usual way a quote is written inside a quoted field of
        /// the CSV format named by the export strings.
        /// </summary>
        internal static string DoubleQuotePair() { return "\"\""; }
        internal static string DownButtonName() { return "buttonDown"; }
        internal static string DownButtonText() { return "Down"; }
        internal static string DownButtonToolTip() { return "Move the selected schedule down."; }
        internal static string DurationColumnHeader() { return "Duration"; }
        internal static string DurationColumnToolTip() { return "How long the run lasted."; }
        /// <summary>
        /// hh is the hours component padded to two digits: 2 hours, 3 minutes and 4 seconds give
        /// "02:03:04". Any whole days in the span are not shown. ffk returns the same pattern.
        /// </summary>
        internal static string DurationFormatMaxPrecision() { return "hh\\:mm\\:ss"; }
        internal static string DurationLabelName() { return "applyingDur"; }
        internal static string DurationLabelText() { return "Duration:"; }
        /// <summary>
        /// A bare comma with no space, so any space between units has to come from the surrounding
        /// text.
        /// </summary>
        internal static string DurationUnitSeparator() { return ","; }
        internal static string EditorsPanelName() { return "editorsPanel"; }
        internal static string EmptyNameError() { return "The name cannot be empty."; }
        internal static string EnableDataCacheKey() { return "enableDataCache"; }
        internal static string EnableSoundsKey() { return "enableSounds"; }
        internal static string EnableTooltipsKey() { return "enableTooltips"; }
        /// <summary>
        /// The Entry form of EnabledKey, ready for "Enabled=" followed by a value.
        /// </summary>
        internal static string EnabledEntry() { return "Enabled="; }
        internal static string EnabledKey() { return "Enabled"; }
        internal static string EnabledText() { return "Enabled"; }
        /// <summary>
        /// A literal end marker. Text that checks for it must match all five characters exactly,
        /// angle brackets included.
        /// </summary>
        internal static string EndOfFileMarker() { return "<EOF>"; }
        internal static string EndTimeEntry() { return "EndTime="; }
        internal static string EndTimeKey() { return "EndTime"; }
        internal static string EndedColumnHeader() { return "Ended"; }
        internal static string EndedColumnToolTip() { return "When the run ended."; }
        /// <summary>
        /// A colon and a space that put an error message after its subject. LaunchErrorSeparator,
        /// RecordErrorInfix, FileRejectedReasonSeparator and ebl return the same text.
        /// </summary>
        internal static string ErrorMessageSeparator() { return ": "; }
        /// <summary>
        /// Has no leading dot, which is the form a file dialog's default extension takes.
        /// </summary>
        internal static string ExportDefaultExt() { return "csv"; }
        internal static string ExportErrorPrefix() { return "Could not export the journal: "; }
        /// <summary>
        /// The proposed export name. Its extension matches ExportDefaultExt and the first pattern
        /// of ExportFilter.
        /// </summary>
        internal static string ExportFileName() { return "SleepJournal.csv"; }
        /// <summary>
        /// File dialog filters alternate a description and a pattern, separated by '|'. This text
        /// holds two entries, so the first choice is CSV and the second is all files. An odd number
        /// of parts makes the filter invalid.
        /// </summary>
        internal static string ExportFilter() { return "CSV files (*.csv)|*.csv|All files (*.*)|*.*"; }
        internal static string ExportFolderName() { return "Export"; }
        internal static string ExportTitle() { return "Export sleep journal"; }
        /// <summary>
        /// Ends with a space for the revision name. DeletedRevisionPrefix has the same form for the
        /// successful case.
        /// </summary>
        internal static string FileDeleteErrorPrefix() { return "Could not delete settings revision "; }
        internal static string FileReadErrorPrefix() { return "Could not read settings file "; }
        /// <summary>
        /// Builds a message as prefix, then file name, then FileRejectedReasonSeparator, then a
        /// reason such as ChecksumMismatch. For example: "Rejected settings file a.txt: checksum
        /// does not match".
        /// </summary>
        internal static string FileRejectedPrefix() { return "Rejected settings file "; }
        internal static string FileRejectedReasonSeparator() { return ": "; }
        /// <summary>
        /// With ForGroup_ParenRight, encloses a group name after a leading space: "Night" gives "
        /// (Night)".
        /// </summary>
        internal static string ForGroup_ParenLeft() { return " ("; }
        internal static string ForGroup_ParenRight() { return ")"; }
        internal static string FormName() { return "SleepSchedulesForm"; }
        internal static string FormTitle() { return "System info capture"; }
        /// <summary>
        /// A TimeSpan fraction with an escaped literal dot: 250 milliseconds give ".250". fff
        /// always prints three digits.
        /// </summary>
        internal static string FractionDurationPattern() { return "\\.fff"; }
        /// <summary>
        /// Shows up to three decimals and drops trailing zeros: 1.5 gives "1.5", 2 gives "2" and
        /// 0.1234 gives "0.123". ffv allows up to four decimals.
        /// </summary>
        internal static string FractionalSecondsFormat() { return "0.###"; }
        internal static string FrequencyEntry() { return "Frequency="; }
        internal static string FrequencyKey() { return "Frequency"; }
        /// <summary>
        /// Uses the same description|pattern pairing as ExportFilter: the first choice lists .exe
        /// files and the second lists all files.
        /// </summary>
        internal static string GetAppExecutableFilter() { return "Programs (*.exe)|*.exe|All files (*.*)|*.*"; }
        internal static string GetBrowseForAppTitle() { return "Choose a program"; }
        internal static string GetHibernateAction() { return "Hibernate"; }
        internal static string GetInvalidCodeParameterHeader() { return "The selected program file is not valid."; }
        internal static string GetNoSleepAction() { return "Awake"; }
        internal static string GetNoSleepEndLabel() { return "Still awake"; }
        internal static string GetNoSleepStartLabel() { return "No sleep"; }
        internal static string GetRemoveExternalTaskBody() { return "Remove the program from this wake schedule?"; }
        internal static string GetSuspendAction() { return "Sleep"; }
        internal static string GraphControlName() { return "perfGraphControl1"; }
        internal static string GraphDaysKey() { return "graphDays"; }
        internal static string GraphName() { return "graph"; }
        internal static string GraphPanelName() { return "graphPanel"; }
        internal static string GridFontName() { return "Microsoft Sans Serif"; }
        internal static string GridName() { return "dataGridView"; }
        internal static string HeaderColumnToolTip() { return "Click to sort."; }
        internal static string HelpPanelName() { return "helpPanel"; }
        internal static string HelpTextBoxName() { return "helpTextBox"; }
        /// <summary>
        /// Prints an integer as at least four uppercase hex digits: 255 gives "00FF" and 10 gives
        /// "000A". A larger value such as 70000 gives "11170", so the width grows rather than
        /// truncating.
        /// </summary>
        internal static string HexFormat() { return "X4"; }
        internal static string HibernateStateName() { return "Hibernate"; }
        internal static string HibernateText() { return "Hibernate"; }
        internal static string HibernatingLegendToolTip() { return "The computer was hibernating."; }
        internal static string HibernatingText() { return "Hibernating"; }
        internal static string HighlightMonitorSettingsButtonKey() { return "highlightMonitorSettingsButton"; }
        internal static string HistoryLogMonitorDetailsKey() { return "historyLog_monitorDetails"; }
        internal static string HistoryLogStayAwakeProgramDetailsKey() { return "historyLog_stayAwakeProgramDetails"; }
        internal static string HistoryLogWindowGeometryKey() { return "historyLogWindowGeometry"; }
        internal static string HistoryLogWrapLinesKey() { return "historyLog_wrapLines"; }
        /// <summary>
        /// Abbreviated hour unit with no space. HourUnit is the spelled-out singular form.
        /// </summary>
        internal static string HourAbbreviation() { return "h"; }
        internal static string HourUnit() { return "hour"; }
        /// <summary>
        /// Uses an unpadded hour: 2 hours, 3 minutes and 4 seconds give "2:03:04". Like the other
        /// TimeSpan patterns here, h is the hours component only, so days are not shown.
        /// </summary>
        internal static string HoursDurationPattern() { return "h\\:mm\\:ss"; }
        internal static string HybridStateName() { return "Hybrid Sleep"; }
        internal static string IdlePlanName() { return "Idle"; }
        internal static string InfoLabelName() { return "infoLabel"; }
        /// <summary>
        /// A resource key of the form control.property. It must match the control name and the
        /// property exactly for the resource to be found.
        /// </summary>
        internal static string InfoLabelResourceKey() { return "infoLabel.Text"; }
        internal static string Invalid() { return "Invalid"; }
        internal static string InvalidProgramPrefix() { return "Ignored invalid stay-awake program "; }
        /// <summary>
        /// Begins with a space: 512 gives "512 KB". SecondSuffix does the same for seconds.
        /// </summary>
        internal static string KilobyteUnit() { return " KB"; }
        internal static string LabelName() { return "capturedPerformanceLabel"; }
        internal static string LabelText() { return "Captured runs"; }
        internal static string LastRunEntry() { return "LastRun="; }
        internal static string LastRunKey() { return "LastRun"; }
        internal static string LastScheduleMessage() { return "The last sleep schedule cannot be deleted."; }
        internal static string LastStayAwakeEntry() { return "LastStayAwake="; }
        internal static string LastStayAwakeKey() { return "LastStayAwake"; }
        /// <summary>
        /// Joined in the order LastUpdateSettingsPrefix, LastUpdatePrefix, first value, this infix,
        /// second value, the text reads "LastUpdate:schedules=A,alarms=B". The comma is part of the
        /// infix, so neither value may contain ",alarms=".
        /// </summary>
        internal static string LastUpdateInfix() { return ",alarms="; }
        internal static string LastUpdatePrefix() { return "schedules="; }
        internal static string LastUpdateSettingsPrefix() { return "LastUpdate:"; }
        internal static string LaunchArgsSeparator() { return " "; }
        internal static string LaunchDescriptionSuffix() { return ""; }
        /// <summary>
        /// Separates the target from the error in the failure message: "Could not launch " + target
        /// + ": " + error.
        /// </summary>
        internal static string LaunchErrorSeparator() { return ": "; }
        internal static string LaunchFailedPrefix() { return "Could not launch "; }
        internal static string LaunchModulePrefix() { return ", module "; }
        /// <summary>
        /// Ends with a space so that the launched target can follow. LaunchModulePrefix can then
        /// add ", module " and a module name.
        /// </summary>
        internal static string LaunchSucceededPrefix() { return "Launched "; }
        internal static string LaunchTargetPrefix() { return ""; }
        internal static string LegacyFolderName() { return "Legacy"; }
        internal static string LegacySettingsErrorPrefix() { return "Could not read legacy setting: "; }
        internal static string LegacySettingsReadError() { return "Could not read the legacy settings: "; }
        internal static string LegendName() { return "Legend"; }
        /// <summary>
        /// One slot for the expiry date, with the full stop already included.
        /// </summary>
        internal static string LicenseExpiredFormat() { return "The licence expired on {0}."; }
        internal static string LicenseExpiryLabel() { return ", expires "; }
        /// <summary>
        /// Ends with a space for the licence value. The Issued, Expiry and Product labels that
        /// follow it each begin with a comma.
        /// </summary>
        internal static string LicenseFingerprintLabel() { return "Licence "; }
        internal static string LicenseInvalidMessage() { return "No valid licence was found for this computer."; }
        internal static string LicenseIssuedLabel() { return ", issued "; }
        internal static string LicenseProductLabel() { return ", product "; }
        internal static string LicenseRevokedMessage() { return "The licence has been revoked."; }
        /// <summary>
        /// A regular expression for line breaks. "\r\n" comes first in the alternation, so a CRLF
        /// pair counts as one break; with "\r" tried first, the pair would split into two breaks
        /// and leave an empty line between them.
        /// </summary>
        internal static string LineBreakPattern() { return "\\r\\n|\\r|\\n"; }
        internal static string LineHeaderText() { return "Line"; }
        internal static string LocationKey() { return "location"; }
        internal static string LockPercentLabelName() { return "labelLockPercent"; }
        internal static string LockWorkstationLabelName() { return "labelLockWorkstation"; }
        internal static string LogDetailsKey() { return "logDetails"; }
        /// <summary>
        /// Eight fixed-width digits running from year to day, so log names built with it sort by
        /// date as plain text.
        /// </summary>
        internal static string LogFileDateFormat() { return "yyyyMMdd"; }
        internal static string LogFileExtension() { return ".log"; }
        /// <summary>
        /// Begins with '/', so appending it to a folder path adds the separator. The date and
        /// LogFileExtension then follow to make the full file name.
        /// </summary>
        internal static string LogFilePrefix() { return "/Sleeper_"; }
        internal static string LogFolderName() { return "Logs"; }
        /// <summary>
        /// A single space. It is one of several one-space texts here, along with DateTimeSeparator,
        /// LaunchArgsSeparator and dxi, and each can be changed without touching the others.
        /// </summary>
        internal static string LogSeparator() { return " "; }
        /// <summary>
        /// Lowercase and followed by a space, for use inside a sentence: "machine " + id.
        /// </summary>
        internal static string MachineIdLabel() { return "machine "; }
        internal static string MainViewWindowGeometryKey() { return "mainViewWindowGeometry"; }
        internal static string MainWindowStateKey() { return "mainWindowState"; }
        internal static string ManagePoliciesDialogLocationKey() { return "managePoliciesDialogLocation"; }
        internal static string ManagePoliciesDialogSizeKey() { return "managePoliciesDialogSize"; }
        internal static string ManyPoliciesLegendToolTip() { return "More than one sleep policy was in force."; }
        internal static string ManyPoliciesText() { return "Several policies"; }
        internal static string MessageSuffix() { return "."; }
        internal static string MinuteUnit() { return "minute"; }
        internal static string MinutesDurationPattern() { return "m\\:ss"; }
        internal static string MissedResumeMessage() { return "A resume was missed; the awake state was recorded now."; }
        internal static string MissedSuspendMessage() { return "A suspend was missed; the sleep state was recorded now."; }
        /// <summary>
        /// Ends with a space, unlike MonthlyKey, so detail such as a day number can follow.
        /// WeeklyEntry has the same form.
        /// </summary>
        internal static string MonthlyEntry() { return "Monthly "; }
        internal static string MonthlyKey() { return "Monthly"; }
        internal static string NewButtonName() { return "buttonNew"; }
        internal static string NewButtonToolTip() { return "Add a new sleep schedule."; }
        /// <summary>
        /// Returns the same text as PolicyPrefix and ends with a space for a name or number:
        /// "Policy 2".
        /// </summary>
        internal static string NewPlanPrefix() { return "Policy "; }
        internal static string NewText() { return "New"; }
        internal static string NoChangesNoteName() { return "noChangesNote"; }
        internal static string NoChangesNoteText() { return "No changes in this period."; }
        internal static string NoReasonText() { return "no reason"; }
        internal static string NoTargetMessage() { return "No program is set."; }
        internal static string NoneSelectedText() { return "None selected"; }
        internal static string NoneText() { return "none"; }
        internal static string PerpetualText() { return "never"; }
        /// <summary>
        /// A single '$' that separates stored placement parts. A part that contains '$' itself
        /// would split in the wrong place.
        /// </summary>
        internal static string PlacementSeparator() { return "$"; }
        internal static string PoliciesLabel() { return "Policies"; }
        internal static string PolicyCriteriaLabelName() { return "policyCriteriaLabel"; }
        internal static string PolicyCriteriaLabelText() { return "Policies:"; }
        internal static string PolicyCriteriaLabelToolTip() { return "Sleep policies shown in the graph."; }
        internal static string PolicyCriteriaListName() { return "policyCriteriaList"; }
        internal static string PolicyCriteriaListToolTip() { return "Choose the sleep policies to show."; }
        internal static string PolicyLabel() { return "Policy"; }
        /// <summary>
        /// A single space, the same as StayAwakeListIntro.
        /// </summary>
        internal static string PolicyListIntro() { return " "; }
        internal static string PolicyPanelName() { return "sleepPolUi"; }
        internal static string PolicyPrefix() { return "Policy "; }
        /// <summary>
        /// Lowercase and different from the "SleepPolicy:" key prefix, so the two cannot be used in
        /// place of each other.
        /// </summary>
        internal static string PolicySeriesPrefix() { return "policy:"; }
        /// <summary>
        /// A custom TimeSpan format prints no sign, so the sign comes in as a separate text through
        /// slot 0 of SignedDurationFormat.
        /// </summary>
        internal static string PositiveSign() { return "+"; }
        internal static string PowerFileErrorPrefix() { return "Could not read power file "; }
        /// <summary>
        /// Works like ActivityFilePattern: the asterisk can match nothing, so power.log itself is
        /// matched.
        /// </summary>
        internal static string PowerFilePattern() { return "power*.log"; }
        internal static string PowerHistoryError() { return "Could not load the power history."; }
        internal static string PowerLogName() { return "power.log"; }
        /// <summary>
        /// One slot for the mode text, with the full stop already included.
        /// </summary>
        internal static string PowerModeFormat() { return "Power mode changed: {0}."; }
        internal static string PowerRecordErrorPrefix() { return "Skipped power record "; }
        internal static string PowerRecordsLoadedFormat() { return "Loaded {0} power records, skipped {1}."; }
        internal static string PowerStateCheckBoxName() { return "powerStateCheckBox"; }
        internal static string PowerStateCheckBoxText() { return "Power state"; }
        internal static string PowerStateCheckBoxToolTip() { return "Show when the computer was awake or asleep."; }
        internal static string PowerStatePrefix() { return "Power state: "; }
        internal static string PowerStateSeriesName() { return "PowerState"; }
        /// <summary>
        /// Adds milliseconds to DateTimeFormat. fff always prints three digits, so 5 milliseconds
        /// give ".005".
        /// </summary>
        internal static string PreciseDateTimeFormat() { return "yyyy-MM-dd HH:mm:ss.fff"; }
        internal static string ProgramName() { return "Sleeper - "; }
        internal static string ProgramPrefix() { return "Program "; }
        /// <summary>
        /// ProgramSettingsPrefix and ProgramSettingsWritePrefix return the same text. Keep both the
        /// same so that what is written under one name is found under the other.
        /// </summary>
        internal static string ProgramSettingsPrefix() { return "StayAwakeProgram:"; }
        internal static string ProgramSettingsWritePrefix() { return "StayAwakeProgram:"; }
        /// <summary>
        /// Begins and ends with a space because it sits between a program name and a time.
        /// ProgramStoppedSuffix completes the stop message instead.
        /// </summary>
        internal static string ProgramStartedPrefix() { return " started: "; }
        internal static string ProgramStoppedSuffix() { return " stopped."; }
        internal static string ProgramsCheckBoxName() { return "programsCheckBox"; }
        internal static string ProgramsCheckBoxText() { return "Programs"; }
        internal static string ProgramsCheckBoxToolTip() { return "Show when stay-awake programs were running."; }
        internal static string ProgramsPolicyName() { return "Programs"; }
        internal static string ProgramsRunningText() { return "programs running"; }
        internal static string Quote() { return "\""; }
        /// <summary>
        /// Two slots for the start and end of the rebuilt range. RebuildStartFormat instead pairs a
        /// time with the last recorded time in parentheses.
        /// </summary>
        internal static string RebuildRangeFormat() { return "Rebuilding wake events from {0} to {1}."; }
        internal static string RebuildStartFormat() { return "{0} (last recorded {1})."; }
        /// <summary>
        /// Ends with a space for a time, and returns the same words as the start of
        /// RebuildRangeFormat.
        /// </summary>
        internal static string RebuildStartPrefix() { return "Rebuilding wake events from "; }
        internal static string RecordErrorInfix() { return ": "; }
        internal static string ReduceBrightnessLabelName() { return "labelReduceBrightness"; }
        internal static string ReduceBrightnessToolTip() { return "Minutes of idle time before the display brightness is reduced."; }
        internal static string RefreshButtonName() { return "refreshButton"; }
        internal static string RefreshButtonText() { return "Refresh"; }
        internal static string RefreshButtonToolTip() { return "Redraw the graph."; }
        internal static string RelinkedScheduleInfix() { return " to "; }
        /// <summary>
        /// Followed by the old policy name, then RelinkedScheduleInfix " to ", then the new name.
        /// </summary>
        internal static string RelinkedSchedulePrefix() { return "Re-linked schedule from policy "; }
        internal static string RemovePolicyQuestionEnd() { return "?"; }
        /// <summary>
        /// With RemovePolicyQuestionEnd, wraps a policy name into "Remove the sleep policy X?".
        /// </summary>
        internal static string RemovePolicyQuestionStart() { return "Remove the sleep policy "; }
        internal static string RenameErrorEnd() { return "."; }
        internal static string RenameErrorHint() { return "Names may contain letters, digits, spaces, '-' and '_', and must not be in use."; }
        internal static string RenameErrorMiddle() { return " to "; }
        /// <summary>
        /// Joined in order with RenameErrorMiddle and RenameErrorEnd, gives "Could not rename A to
        /// B." RenameErrorHint lists the name rules as a separate sentence.
        /// </summary>
        internal static string RenameErrorStart() { return "Could not rename "; }
        internal static string RenamedPlanInfix() { return " to "; }
        /// <summary>
        /// Followed by the old name, RenamedPlanInfix, the new name and RenamedSuffix.
        /// </summary>
        internal static string RenamedPlanPrefix() { return "Renamed sleep policy "; }
        internal static string RenamedSuffix() { return "."; }
        internal static string ResetMonitorButtonDelayKey() { return "resetMonitorButtonDelay"; }
        /// <summary>
        /// A fixed 15-character stamp running from year to second with a 24-hour clock, so revision
        /// names sort by time as plain text. A name whose stamp does not fit this layout is
        /// reported with RevisionDateRejectedPrefix and Suffix.
        /// </summary>
        internal static string RevisionDateFormat() { return "yyyyMMdd_HHmmss"; }
        internal static string RevisionDateRejectedPrefix() { return "Ignored settings revision "; }
        /// <summary>
        /// Begins with a space and closes the sentence, so the revision name goes between the
        /// prefix and this text.
        /// </summary>
        internal static string RevisionDateRejectedSuffix() { return " (bad date in name)."; }
        internal static string RevisionSearchPattern() { return ".*"; }
        internal static string RunUnit() { return "run"; }
        internal static string ScheduleEditorName() { return "scheduleEditor"; }
        internal static string ScheduleFolderName() { return "History"; }
        internal static string ScheduleHelpText() { return "Sleep schedules choose which sleep policy applies at which times. The first schedule that is due applies."; }
        internal static string ScheduleLogSuffix() { return " sleep schedules."; }
        internal static string SchedulesGridName() { return "schedulesGrid"; }
        internal static string SchedulesNoun() { return "Schedules"; }
        /// <summary>
        /// Two slots for the row and the column: 2 and 5 give "Found in row 2, column 5". The
        /// trailing full stop comes from SearchStatusSuffix.
        /// </summary>
        internal static string SearchStatusFormat() { return "Found in row {0}, column {1}"; }
        internal static string SearchStatusSeparator() { return ", "; }
        internal static string SearchStatusSuffix() { return "."; }
        internal static string SecondSuffix() { return " s"; }
        internal static string SecondUnit() { return "second"; }
        /// <summary>
        /// A TimeSpan format with a single specifier needs the '%' prefix, because a lone "s" is
        /// read as a standard format and rejected. With it, 4 seconds give "4".
        /// </summary>
        internal static string SecondsDurationPattern() { return "%s"; }
        internal static string SentenceEnd() { return "."; }
        internal static string SeriesExcludedKey() { return "graph_SeriesExcluded"; }
        /// <summary>
        /// SeriesVisibleKey and SeriesExcludedKey share the "graph_" stem but name two separate
        /// stored lists.
        /// </summary>
        internal static string SeriesVisibleKey() { return "graph_SeriesVisible"; }
        internal static string SettingsCheckBoxName() { return "settingsCheckBox"; }
        internal static string SettingsCheckBoxText() { return "Settings"; }
        internal static string SettingsCheckBoxToolTip() { return "Show the graph settings."; }
        internal static string SettingsErrorInfix() { return " in line: "; }
        /// <summary>
        /// Joined as prefix, message, SettingsErrorInfix, then the line text: "Settings error: bad
        /// value in line: x=1".
        /// </summary>
        internal static string SettingsErrorPrefix() { return "Settings error: "; }
        internal static string SettingsFileName() { return "settings.txt"; }
        internal static string SettingsFolderName() { return "Settings"; }
        internal static string SettingsLoadedPrefix() { return "Loaded settings from "; }
        internal static string SettingsPanelName() { return "settingsPanel"; }
        /// <summary>
        /// Separates stored settings parts. A part that contains ';' would split in the wrong
        /// place.
        /// </summary>
        internal static string SettingsSeparator() { return ";"; }
        internal static string SettingsSplitterName() { return "settingsSplitter"; }
        internal static string ShowHelpCheckBoxName() { return "showHelpCheckBox"; }
        internal static string ShowHelpCheckBoxText() { return "Show help"; }
        internal static string ShowHelpCheckBoxToolTip() { return "Show or hide the help text."; }
        internal static string ShowHelpSleepJournalKey() { return "showHelpSleepJournal"; }
        internal static string ShowHelpSleepSettingsKey() { return "showHelpSleepSettings"; }
        internal static string ShowHelpStayAwakeProgramsKey() { return "showHelpStayAwakePrograms"; }
        internal static string ShowHelpSystemInfoCaptureKey() { return "showHelpSystemInfoCapture"; }
        internal static string ShowHelpWakeSettingsKey() { return "showHelpWakeSettings"; }
        internal static string ShowLegendCheckBoxName() { return "showLegendCheckBox"; }
        internal static string ShowLegendCheckBoxText() { return "Legend"; }
        internal static string ShowLegendCheckBoxToolTip() { return "Show the legend above the graph."; }
        internal static string ShowLegendKey() { return "showLegend"; }
        internal static string ShowTrayNotificationsKey() { return "showTrayNotifications"; }
        internal static string ShutdownMessage() { return "Sleeper stopped."; }
        /// <summary>
        /// Puts a sign text and a duration side by side with no space. PositiveSign "+" and "01:30"
        /// give "+01:30".
        /// </summary>
        internal static string SignedDurationFormat() { return "{0}{1}"; }
        /// <summary>
        /// Shows two-digit hours and minutes only, so seconds are dropped: 1 hour, 30 minutes and
        /// 45 seconds give "01:30".
        /// </summary>
        internal static string SignedDurationPattern() { return "hh\\:mm"; }
        internal static string SinglePolicyLegendToolTip() { return "One sleep policy was in force."; }
        internal static string SinglePolicyText() { return "Policy"; }
        internal static string SizeKey() { return "size"; }
        internal static string SleepCountdownDurationKey() { return "sleepCountdownDuration"; }
        internal static string SleepDetailsAction() { return "Action"; }
        internal static string SleepDetailsActionSample() { return "Hibernating"; }
        internal static string SleepDetailsActionTooltip() { return "What the computer did."; }
        internal static string SleepDetailsAwake() { return "Woke by"; }
        internal static string SleepDetailsAwakeTooltip() { return "Why the computer woke."; }
        /// <summary>
        /// A fixed sample in the layout of PreciseDateTimeFormat but with one fractional digit,
        /// used as display text rather than parsed.
        /// </summary>
        internal static string SleepDetailsDateSample() { return "2024-12-31 23:59:59.0"; }
        internal static string SleepDetailsEnd() { return "End"; }
        internal static string SleepDetailsEndTooltip() { return "When the computer woke."; }
        internal static string SleepDetailsReason() { return "Reason"; }
        internal static string SleepDetailsReasonSource() { return "Duration"; }
        internal static string SleepDetailsReasonSourceTooltip() { return "How long the computer slept, or stayed awake under No sleep."; }
        internal static string SleepDetailsReasonTooltip() { return "Why the computer slept or woke."; }
        internal static string SleepDetailsSleepLabel() { return "Awake before"; }
        internal static string SleepDetailsSleepTooltip() { return "How long the computer was awake before this."; }
        internal static string SleepDetailsStart() { return "Start"; }
        internal static string SleepDetailsStartTooltip() { return "When the computer went to sleep."; }
        internal static string SleepJournalWindowGeometryKey() { return "sleepJournalWindowGeometry"; }
        /// <summary>
        /// Two slots for the policy name and when it applies, with the full stop included.
        /// </summary>
        internal static string SleepPlanFormat() { return "Sleep policy {0} applies {1}."; }
        /// <summary>
        /// SleepPlanKey and SleepPlanPrefix both return "SleepPolicy:", with the same colon ending
        /// as the other section prefixes.
        /// </summary>
        internal static string SleepPlanKey() { return "SleepPolicy:"; }
        /// <summary>
        /// With SleepPlanNotFoundSuffix, encloses a policy name: "Sleep policy Night was not
        /// found."
        /// </summary>
        internal static string SleepPlanNotFoundPrefix() { return "Sleep policy "; }
        internal static string SleepPlanNotFoundSuffix() { return " was not found."; }
        internal static string SleepPlanPrefix() { return "SleepPolicy:"; }
        internal static string SleepPlanReasonPrefix() { return "Sleep policy: "; }
        /// <summary>
        /// The Entry form of SleepPolicyNameKey, followed by the policy name.
        /// </summary>
        internal static string SleepPolicyNameEntry() { return "SleepPolicyName="; }
        internal static string SleepPolicyNameKey() { return "SleepPolicyName"; }
        /// <summary>
        /// Ends with a space for a program name, and SleepPreventedText_UsingNoun completes the
        /// sentence.
        /// </summary>
        internal static string SleepPreventedCauseText() { return "Sleep is prevented because "; }
        internal static string SleepPreventedText_UsingNoun() { return " is running."; }
        internal static string SleepSchedulesTitle() { return "Sleep schedules"; }
        internal static string SleepSchedulesWindowGeometryKey() { return "sleepSchedulesWindowGeometry"; }
        internal static string SleepStatesArguments() { return "/a"; }
        /// <summary>
        /// SleepStatesCommand and SleepStatesArguments together form the command line "powercfg
        /// /a", which lists the sleep states the system supports.
        /// </summary>
        internal static string SleepStatesCommand() { return "powercfg"; }
        internal static string SleepWarningDelaySecondsKey() { return "sleepWarningDelaySeconds"; }
        internal static string SleepingLegendToolTip() { return "The computer was asleep."; }
        internal static string SleepingText() { return "Sleeping"; }
        internal static string SplashLoadingHistory() { return "Loading history..."; }
        internal static string SplashLoadingSchedules() { return "Loading schedules..."; }
        internal static string SplashScreenKey() { return "splashScreen"; }
        /// <summary>
        /// SplashSettingsPrefix and SplashSettingsWritePrefix return the same text. fup returns a
        /// different word, "Splash".
        /// </summary>
        internal static string SplashSettingsPrefix() { return "SplashScreen:"; }
        internal static string SplashSettingsWritePrefix() { return "SplashScreen:"; }
        internal static string SplitterName() { return "splitter1"; }
        /// <summary>
        /// StandbyStateName, HybridStateName and HibernateStateName are display names of sleep
        /// states. HibernateStateName has the same text as HibernateText.
        /// </summary>
        internal static string StandbyStateName() { return "Standby (S3)"; }
        /// <summary>
        /// A long date in which "MMM" gives the culture's abbreviated month name, so the text
        /// changes with the culture.
        /// </summary>
        internal static string StartDayFormat() { return "ddd, MMM d, yyyy"; }
        internal static string StartDayLabelName() { return "startDayLabel"; }
        internal static string StartDayLabelText() { return "Start:"; }
        internal static string StartDayPickerName() { return "startDayPicker"; }
        internal static string StartDayPickerToolTip() { return "First day shown in the graph."; }
        /// <summary>
        /// Unlike the other Entry texts, this key starts with a lowercase letter, so it has to
        /// match "startMinimized" exactly.
        /// </summary>
        internal static string StartMinimizedEntry() { return "startMinimized="; }
        internal static string StartMinimizedKey() { return "startMinimized"; }
        internal static string StartTimeEntry() { return "StartTime="; }
        internal static string StartTimeKey() { return "StartTime"; }
        internal static string StartedColumnHeader() { return "Started"; }
        internal static string StartedColumnToolTip() { return "When the run started."; }
        internal static string StartupMessage() { return "Sleeper started, "; }
        internal static string StartupMessageEnd() { return "."; }
        internal static string StateFileName() { return "state.txt"; }
        internal static string StateFolderName() { return "State"; }
        /// <summary>
        /// StateKey and StatePrefix both return "LastAlive:".
        /// </summary>
        internal static string StateKey() { return "LastAlive:"; }
        internal static string StatePrefix() { return "LastAlive:"; }
        internal static string StatusPanelName() { return "statusTxt"; }
        internal static string StayAwakeCheckBoxName() { return "stayAwakeCheckBox"; }
        internal static string StayAwakeCheckBoxText() { return "Stay awake"; }
        internal static string StayAwakeCheckBoxToolTip() { return "Show when the computer was kept awake."; }
        internal static string StayAwakeEntry() { return "StayAwake="; }
        internal static string StayAwakeKey() { return "StayAwake"; }
        internal static string StayAwakeLegendToolTip() { return "The computer was kept awake."; }
        internal static string StayAwakeListIntro() { return " "; }
        internal static string StayAwakeLogSuffix() { return " stay awake."; }
        /// <summary>
        /// StayAwakeName, StayAwakeKey and StayAwakeSeriesName return the same text under three
        /// names.
        /// </summary>
        internal static string StayAwakeName() { return "StayAwake"; }
        internal static string StayAwakeProgramLegendToolTip() { return "A stay-awake program was running."; }
        internal static string StayAwakeProgramText() { return "Program"; }
        internal static string StayAwakeProgramsWindowGeometryKey() { return "stayAwakeProgramsWindowGeometry"; }
        internal static string StayAwakeRuleLabel() { return "Stay-awake rule"; }
        internal static string StayAwakeRulesLabel() { return "Stay-awake rules"; }
        internal static string StayAwakeSeriesName() { return "StayAwake"; }
        internal static string StayAwakeText() { return "Stay awake"; }
        internal static string SuspendFailedMessage() { return "The computer could not be suspended."; }
        /// <summary>
        /// Four slots in order: action, schedule, policy and reason. For example, "Sleep", "Night",
        /// "Idle" and "no reason" give "Going to Sleep. Schedule: Night. Policy: Idle. Reason: no
        /// reason."
        /// </summary>
        internal static string SuspendFormat() { return "Going to {0}. Schedule: {1}. Policy: {2}. Reason: {3}."; }
        internal static string SuspendText() { return "Sleep"; }
        internal static string SystemInfoCaptureWindowGeometryKey() { return "systemInfoCaptureWindowGeometry"; }
        internal static string SystemState_Label() { return "System state"; }
        /// <summary>
        /// Five spaces that separate columns of plain text. Widening it moves every later column to
        /// the right.
        /// </summary>
        internal static string TableColumnSpacer() { return "     "; }
        internal static string TargetEntry() { return "Target="; }
        internal static string TargetKey() { return "Target"; }
        internal static string TaskEntry() { return "Task="; }
        internal static string TaskKey() { return "Task"; }
        internal static string TimeSeriesGraphControlName() { return "TimeSeriesGraphControl"; }
        internal static string TimedStayAwakeEnded() { return "Timed stay awake ended."; }
        /// <summary>
        /// Ends with a space for the end time. TimedStayAwakeEnded is the matching closing message.
        /// </summary>
        internal static string TimedStayAwakePrefix() { return "Stay awake until "; }
        internal static string TitleLabelName() { return "titleLabel"; }
        internal static string TitleLabelText() { return "Sleep schedules"; }
        internal static string TitlePrefix() { return "Sleeper - "; }
        internal static string ToggleOffButtonName() { return "toggleOff"; }
        internal static string ToggleOffToolTip() { return "Start capturing."; }
        internal static string ToggleOnButtonName() { return "toggleOn"; }
        internal static string ToggleOnText() { return "Stop"; }
        internal static string ToggleOnToolTip() { return "Stop capturing."; }
        internal static string ToolbarPanelName() { return "toolbarPanel"; }
        internal static string TopPanelName() { return "topPanel"; }
        internal static string TurnOffMonitorLabelName() { return "labelTurnOffMonitor"; }
        internal static string TurnOffScreenToolTip() { return "Minutes of idle time before the screen is turned off."; }
        internal static string UnavailableStatesHeader() { return "The following sleep states are not available on this system"; }
        internal static string UnexpectedStopPrefix() { return "Sleeper stopped unexpectedly at "; }
        internal static string UnexpectedStopSuffix() { return "."; }
        /// <summary>
        /// A single underscore. CharacterCodeFormat also begins with one.
        /// </summary>
        internal static string UniqueSuffix() { return "_"; }
        /// <summary>
        /// Ends with a space so that the unrecognized frequency text can follow directly.
        /// </summary>
        internal static string UnknownFrequencyPrefix() { return "Unknown frequency: "; }
        internal static string UnknownLegendToolTip() { return "The state is not known."; }
        internal static string UnknownProductText() { return "unknown"; }
        internal static string UnknownText() { return "Unknown"; }
        internal static string UntilTodayCheckBoxText() { return "Today"; }
        internal static string UntilTodayCheckBoxToolTip() { return "End the graph at today."; }
        internal static string UpButtonName() { return "buttonUp"; }
        internal static string UpButtonText() { return "Up"; }
        internal static string UpButtonToolTip() { return "Move the selected schedule up."; }
        /// <summary>
        /// The 'Z' is quoted, so it is printed as a literal and the time is not converted. The
        /// value has to be in UTC already for the suffix to be true.
        /// </summary>
        internal static string UtcDateTimeFormat() { return "yyyy-MM-dd HH:mm:ss'Z'"; }
        internal static string UtcSuffix() { return "UTC"; }
        /// <summary>
        /// Slot 1 follows slot 0 with no space, so text such as DebugSuffix brings its own leading
        /// space.
        /// </summary>
        internal static string VersionFormat() { return "version {0}{1}"; }
        internal static string ViewManagerName() { return "viewManager"; }
        internal static string VisibleKey() { return "visible"; }
        /// <summary>
        /// WakeAlarmKey and WakeAlarmPrefix return "WakeScheduler:", and WakeScheduleKey and
        /// WakeSchedulePrefix return "SleepScheduler:". The texts should be matched by their
        /// values, not by their method names.
        /// </summary>
        internal static string WakeAlarmKey() { return "WakeScheduler:"; }
        internal static string WakeAlarmPrefix() { return "WakeScheduler:"; }
        internal static string WakeAtEndEntry() { return "WakeAtEnd="; }
        internal static string WakeAtEndKey() { return "WakeAtEnd"; }
        internal static string WakeEventCountFormat() { return ", count {0}"; }
        /// <summary>
        /// Begins with a space and has two slots, for the event time and the start time.
        /// WakeEventCountFormat adds ", count N".
        /// </summary>
        internal static string WakeEventFormat() { return " at {0} (start: {1})"; }
        internal static string WakeEventPrefix() { return "Wake event "; }
        internal static string WakeEventSeparator() { return ":"; }
        internal static string WakeLogSuffix() { return " wake schedules."; }
        internal static string WakeScheduleKey() { return "SleepScheduler:"; }
        internal static string WakeSchedulePrefix() { return "SleepScheduler:"; }
        internal static string WakeSchedulesWindowGeometryKey() { return "wakeSchedulesWindowGeometry"; }
        internal static string WakeTimeEntry() { return "WakeTime="; }
        internal static string WakeTimeKey() { return "WakeTime"; }
        internal static string WakeTimerCancelled() { return "Wake timer cancelled."; }
        /// <summary>
        /// With WakeTimerMissedSuffix, encloses a time: "Wake timer for 07:00 was missed."
        /// </summary>
        internal static string WakeTimerMissedPrefix() { return "Wake timer for "; }
        internal static string WakeTimerMissedSuffix() { return " was missed."; }
        internal static string WakeTimerReason() { return "Wake timer"; }
        internal static string WakeTimerSetPrefix() { return "Wake timer set for "; }
        /// <summary>
        /// "\\" in the source is one backslash, so the text is the relative subkey path Software,
        /// backslash, then a name. WarningRegistryValue on the next line names a value under that
        /// key.
        /// </summary>
        internal static string WarningRegistryKey() { return "Software\\Sleeper"; }
        internal static string WarningRegistryValue() { return "ShowSleepStateWarning"; }
        internal static string WeeklyEntry() { return "Weekly "; }
        internal static string WeeklyKey() { return "Weekly"; }
        internal static string ZoomCheckBoxName() { return "zoomCheckBox"; }
        internal static string ZoomCheckBoxText() { return "Zoom"; }
        internal static string ZoomCheckBoxToolTip() { return "Zoom into the graph."; }
        /// <summary>
        /// The chart tag texts differ from the method names: the three methods return
        /// "AdminStayAwake", "OtherStayAwake" and "OwnStayAwake". Code that matches tags sees only
        /// these values.
        /// </summary>
        internal static string _RIDX_ChartTag_AdminAppStayAwake() { return "AdminStayAwake"; }
        internal static string _RIDX_ChartTag_OtherAppStayAwake() { return "OtherStayAwake"; }
        internal static string _RIDX_ChartTag_WinsleepStayAwake() { return "OwnStayAwake"; }
        internal static string dpn() { return "panelProgress"; }
        internal static string dpo() { return "labelProgressCaption"; }
        /// <summary>
        /// Returns the same text as ProgramName and TitlePrefix, ending with a space before the
        /// rest of a title.
        /// </summary>
        internal static string dqc() { return "Sleeper - "; }
        internal static string dqg() { return "."; }
        internal static string dqj() { return "Segoe UI"; }
        internal static string dqk() { return "infoTextBox"; }
        internal static string dql() { return "infoTextBox.Text"; }
        internal static string dqm() { return "scanButton"; }
        internal static string dqn() { return "Scan"; }
        internal static string dqr() { return "cancelButton"; }
        internal static string dqs() { return "Cancel"; }
        internal static string dqt() { return "okButton"; }
        internal static string dqu() { return "OK"; }
        /// <summary>
        /// These four texts are the input messages of the address dialog. dsl, on the line after
        /// next, is a fixed address text that dsm declares not valid.
        /// </summary>
        internal static string dsj() { return "Enter an IP address."; }
        internal static string dsk() { return "The IP address is not valid."; }
        /// <summary>
        /// The all-ones broadcast address as text.
        /// </summary>
        internal static string dsl() { return "255.255.255.255"; }
        internal static string dsm() { return "The broadcast address is not valid."; }
        internal static string dsn() { return "addressLabel"; }
        internal static string dso() { return "IP address:"; }
        internal static string dsp() { return "broadcastLabel"; }
        internal static string dsq() { return "Broadcast address:"; }
        internal static string dsr() { return "addressTextBox"; }
        internal static string dss() { return "broadcastTextBox"; }
        /// <summary>
        /// In form resource keys "$this" stands for the form itself. fgh follows the same form, and
        /// evq names the Image property of a control.
        /// </summary>
        internal static string dst() { return "$this.Icon"; }
        internal static string dsu() { return "AddMonitorIPDialog"; }
        internal static string dsv() { return "Add monitor by IP address"; }
        /// <summary>
        /// A yes-or-no question about keeping an unresolved host name. dsx asks for a name when
        /// none was entered.
        /// </summary>
        internal static string dsw() { return "The host name could not be resolved. Add it anyway?"; }
        internal static string dsx() { return "Enter a host name."; }
        internal static string dsy() { return "nameLabel"; }
        internal static string dsz() { return "Host name:"; }
        internal static string dta() { return "hostListBox"; }
        internal static string dtb() { return "hostListLabel"; }
        internal static string dtc() { return "Hosts on the network:"; }
        internal static string dtd() { return "nameTextBox"; }
        internal static string dte() { return "AddMonitorNameDialog"; }
        internal static string dtf() { return "Add monitor by name"; }
        internal static string dxi() { return " "; }
        /// <summary>
        /// Joins SleepPlanReasonPrefix and IdlePlanName, giving "Sleep policy: Idle". It follows
        /// any change to either of them.
        /// </summary>
        internal static string eai() { return SleepPlanReasonPrefix() + IdlePlanName(); }
        internal static string ebl() { return ": "; }
        internal static string eck() { return "Cancel"; }
        internal static string efj() { return "Schedules"; }
        internal static string equ() { return "Enabled"; }
        internal static string eru() { return "Wake"; }
        internal static string erv() { return "Wake the computer at the end time."; }
        internal static string esk() { return "Whether this sleep schedule is in use."; }
        internal static string etx() { return "Time of day when the schedule ends."; }
        internal static string etz() { return "Time of day when the schedule starts."; }
        internal static string evf() { return "Version "; }
        internal static string evp() { return "labelVersion"; }
        internal static string evq() { return "pictureBoxAlarm.Image"; }
        internal static string evr() { return "pictureBoxAlarm"; }
        internal static string fdq() { return "Policy"; }
        internal static string ffi() { return "cancelled by the user"; }
        internal static string ffj() { return "cancelled because the computer is busy"; }
        internal static string ffk() { return "hh\\:mm\\:ss"; }
        internal static string ffl() { return "power down"; }
        internal static string ffm() { return "sleep"; }
        internal static string ffn() { return "hibernate"; }
        /// <summary>
        /// The slot takes a verb phrase such as ffm "sleep", ffn "hibernate" or ffl "power down",
        /// giving "The computer will sleep when the countdown ends."
        /// </summary>
        internal static string ffo() { return "The computer will {0} when the countdown ends."; }
        /// <summary>
        /// Begins with a space so that it can be appended directly after other text.
        /// </summary>
        internal static string ffp() { return " (idle)"; }
        /// <summary>
        /// Slot 0 runs straight into "to", so it has to be empty or end with a space. For example,
        /// an empty slot 0 with "sleep" and "00:04:59" gives "Countdown to sleep: 00:04:59."
        /// </summary>
        internal static string ffq() { return "Countdown {0}to {1}: {2}."; }
        internal static string ffr() { return "for policy "; }
        internal static string ffs() { return "labelMessage"; }
        internal static string fft() { return "labelCountdown"; }
        internal static string ffu() { return "SleepWarningDialog"; }
        internal static string ffv() { return "0.####"; }
        /// <summary>
        /// "R" is the round-trip numeric format for doubles: a value printed with it parses back to
        /// the same double.
        /// </summary>
        internal static string ffw() { return "R"; }
        internal static string ffx() { return "second"; }
        internal static string ffy() { return " left"; }
        /// <summary>
        /// ffz and fga are bare field names, and fgb and fgc are the same names with '='. fgc also
        /// begins with '§', which marks where the interval field starts: "percents=…§interval=…".
        /// </summary>
        internal static string ffz() { return "percents"; }
        internal static string fga() { return "interval"; }
        internal static string fgb() { return "percents="; }
        internal static string fgc() { return "§interval="; }
        internal static string fgd() { return "Version"; }
        internal static string fge() { return "labelEstimatedTime"; }
        internal static string fgf() { return ""; }
        internal static string fgg() { return "Loading..."; }
        internal static string fgh() { return "$this.BackgroundImage"; }
        internal static string fgi() { return "SplashScreen"; }
        internal static string fgj() { return "0.0015"; }
        internal static string fje() { return "Performance counter "; }
        /// <summary>
        /// The performance counter category "Process" and its counter "ID Process", which gives the
        /// process id of a counter instance.
        /// </summary>
        internal static string fjf() { return "Process"; }
        internal static string fjg() { return "ID Process"; }
        internal static string ftm() { return "Wake schedules wake the computer at set times and can start a program."; }
        internal static string ftn() { return "Delete the selected wake schedule?"; }
        /// <summary>
        /// The wake timer list is built as this prefix, a time, ftp's colon, then the entries. ftq
        /// stands in when there are none, and ftr reports a failure to list them.
        /// </summary>
        internal static string fto() { return "Scheduled wake timers at "; }
        internal static string ftp() { return ":"; }
        internal static string ftq() { return "(none)"; }
        internal static string ftr() { return "Could not list the wake timers: "; }
        internal static string fup() { return "Splash"; }
        /// <summary>
        /// Loopback forms: fuq is a prefix that matches every address starting "127.", so it covers
        /// more than the single address that fus returns. fur is the loopback host name.
        /// </summary>
        internal static string fuq() { return "127."; }
        internal static string fur() { return "localhost"; }
        internal static string fus() { return "127.0.0.1"; }
        /// <summary>
        /// "WinNT:" is the provider prefix of directory paths for the local and domain provider.
        /// fuu names the schema entry.
        /// </summary>
        internal static string fut() { return "WinNT:"; }
        internal static string fuu() { return "Schema"; }
        internal static string fuv() { return "Sleeper.StringEncryptor"; }
        internal static string fva() { return "¶"; }
        internal static string fys() { return "Start"; }
        internal static string fyu() { return "End"; }
        internal static string gbw() { return "Repeat"; }
        internal static string gdb() { return "Sleep policy applied while the schedule is in force."; }
        internal static string gdc() { return "Days on which the schedule applies."; }
        internal static string gdd() { return "The computer is woken when the schedule ends,"; }
        internal static string gde() { return "if it is asleep then."; }
        internal static string gdf() { return "Notes"; }
        internal static string gdg() { return "Notes about the schedule."; }
        /// <summary>
        /// Begins with an exclamation mark and a space, so text can follow directly after it.
        /// </summary>
        internal static string gdh() { return "! "; }
        /// <summary>
        /// gge and ggf both return "#". They can be changed apart from each other, so keep them
        /// equal wherever they have to match.
        /// </summary>
        internal static string gge() { return "#"; }
        internal static string ggf() { return "#"; }
    }
}
