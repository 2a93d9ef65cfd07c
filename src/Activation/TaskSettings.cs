/*
 * Holds one task's program, arguments and launch options, reads and writes them as a separated
 * list of key-value entries, and starts the program. The string constructor and ToSettingsString
 * round-trip Enabled, Target, Args, LastRun and StartMinimized, while StayAwake is only read. Run
 * records LastRun before launching, and TaskItem.RunDueTasks compares against that value so a task
 * does not run twice for one occurrence.
 */
using System;
using System.Diagnostics;
using System.Threading;
using Localization;

namespace Activation
{
	/// <summary>
	/// Stores and runs the program that belongs to a
	/// scheduled task.
	/// </summary>
	internal class TaskSettings
	{
		private const string KeyEnabled = "Enabled";

		private const string KeyTarget = "Target";

		private const string KeyArgs = "Args";

		private const string KeyLastRun = "LastRun";

		private const string KeyStartMinimized = "StartMinimized";

		private const string KeyStayAwake = "StayAwake";

		private const string KeyUtc = "UTC";

		internal TaskSettings()
		{}
	    
		/// <summary>
		/// Constructor that creates a new task item
		/// from a settings string.
		/// </summary>
		/// <param name="strXML">
		/// Settings string containing all the task
		/// information.
		/// </param>
	    internal TaskSettings(
			string strXML)
		{
            // Entries that TryParseKeyValue does not accept are ignored, as are unknown keys; a
            // bad boolean for Enabled or StartMinimized makes bool.Parse throw out of the
            // constructor.
            char ach = Separator;
            string[] astrOptions =
				strXML.Split(new char[] { ach });

			foreach (string strOption in astrOptions)
			{
				if (SettingsParser.TryParseKeyValue(
					strOption,
					out string strName,
					out string strValue))
				{
					if (strName == StringTable.EnabledKey())
					{
						Enabled = bool.Parse(strValue);
					}
					else if (strName == StringTable.TargetKey())
					{
						Target = SettingsParser.Unescape(strValue);
					}
					else if (strName == StringTable.ArgsKey())
					{
						Arguments = SettingsParser.Unescape(strValue);
					}
					else if (strName == StringTable.LastRunKey())
					{
						try
						{
							// A value starting with StringTable.UtcSuffix() goes through
							// TrimSuffix and SettingsParser.ParseDateTime, and any other value
							// goes through DateTime.Parse with the current culture. Any failure
							// leaves LastRun at DateTime.MinValue, which reads as never run.
							if (strValue.StartsWith(StringTable.UtcSuffix()))
							{
								LastRun = SettingsParser.ParseDateTime(SettingsParser.TrimSuffix(
									strValue,
									StringTable.UtcSuffix(),
									true));
							}
							else
							{
								LastRun = DateTime.Parse(strValue);
							}
						}
						catch (Exception)
						{
							LastRun = DateTime.MinValue;
						}
					}
					else if (strName == StringTable.StartMinimizedKey())
					{
						StartMinimized = bool.Parse(strValue);
                    }
                    else if (strName == StringTable.StayAwakeKey())
                    {
                        // Negative durations are clamped to zero ticks.
                        StayAwake = TimeSpan.FromTicks(Math.Max(0, DateTimeFormatter.ParseDuration(strValue)));
                    }
                }
			}
		}

		/// <summary>
		/// StayAwake is not written, so after a round trip it reads as zero; TaskItem moves a
		/// parsed value onto itself. Target and Arguments pass through Escape here, matched by
		/// Unescape in the constructor.
		/// </summary>
		internal string ToSettingsString()
		{
            return
                StringTable.EnabledEntry() + Enabled.ToString() +
                Separator.ToString() +
                StringTable.TargetEntry() + SettingsParser.Escape(Target) +
                Separator.ToString() +
                StringTable.ArgsEntry() + SettingsParser.Escape(Arguments) +
                Separator.ToString() +
                StringTable.LastRunEntry() + SettingsParser.FormatDateTime(LastRun) +
                Separator.ToString() +
                StringTable.StartMinimizedEntry() + StartMinimized.ToString();
		}

		/// <summary>
		/// Returns true only when Process.Start gave back a process; every outcome is logged:
		/// success, launch failure or missing target.
		/// </summary>
		internal bool Run()
		{
			bool blnOK = false;

			string strError = StringTable.GetString10();
			// Set before the launch, so a failed attempt still counts as the run for this
			// occurrence.
			LastRun = DateTime.Now;

			if (!string.IsNullOrWhiteSpace(Target))
			{
                string strApp =
                    StringTable.LaunchTargetPrefix() + Target +
                    StringTable.LaunchArgsSeparator() + Arguments +
                    StringTable.LaunchDescriptionSuffix();

                try
                {
                    ProcessStartInfo psi =
                        new ProcessStartInfo(
                            Target,
                            Arguments);

                    psi.WindowStyle =
                        StartMinimized ?
                            ProcessWindowStyle.Minimized :
                            ProcessWindowStyle.Normal;

                    Process process =
                        Process.Start(psi);

                    if (process == null)
                    {
                        strError =
                            StringTable.LaunchFailedPrefix() +
                            strApp + StringTable.GetString313();
                    }
                    else
                    {
                        // Waits for a main window title for about 4.9 seconds at most, since the
                        // pre-decrement allows 49 sleeps of 100 ms.
                        int intMaxTries = 50;

                        while (
                            (--intMaxTries) > 0 &&
                            string.IsNullOrEmpty(
                                process.MainWindowTitle))
                        {
                            Thread.Sleep(100);
                            // Refresh discards cached process information so MainWindowTitle is
                            // read again.
                            process.Refresh();
                        }

                        strError =
                            StringTable.LaunchSucceededPrefix() +
                            strApp;

                        if (process.MainModule != null)
                        {
                            strError +=
                                StringTable.LaunchModulePrefix() +
                                process.MainModule.FileName;
                        }

                        strError += StringTable.GetString313();

                        blnOK = true;
                    }
                }
                catch (Exception err)
                {
                    // Exceptions from ProcessStartInfo, Process.Start or MainModule all land here
                    // and are logged as a launch failure.
                    strError = StringTable.LaunchFailedPrefix() + strApp +
                        StringTable.LaunchErrorSeparator() + err.Message +
                        StringTable.MessageSuffix();
                }
            }
            else
            {
                strError = StringTable.NoTargetMessage();
            }

			if (!string.IsNullOrWhiteSpace(strError))
			{
				PowerScheduler.LogMessage(strError);
			}

			return blnOK;

		}

        internal string GetLastRunText()
        {
            return DateTimeFormatter.FormatDateTimeOrEmpty(LastRun);
		}

		// Flag whether the item should be run.
        internal bool Enabled;

		// true if the program should be started minimized.
		internal bool StartMinimized;

        // The program to be invoked.
        internal string Target = StringTable.GetString10();
        // The parameters to be passed to the program as
		// a single string.
        internal string Arguments = StringTable.GetString10();

		// The last time the program was started.
        internal DateTime LastRun = DateTime.MinValue;

        // Stay-awake duration read from older settings.
        internal TimeSpan StayAwake =
            new TimeSpan(0, 0, 0);

        /// <summary>
        /// Shared by parsing and writing, so both sides split and join on the same character.
        /// </summary>
        private static char Separator = '|';
	}
}
