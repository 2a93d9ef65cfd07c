/*
 * Models a recurring window between StartTime and EndTime on the days chosen by Frequency, tied to
 * a sleep plan and optionally giving a wake time when the window ends. Instances are read from and
 * written to settings strings, with the sleep plan stored by name and resolved against
 * PowerScheduler.SleepPlans. UpdateWorkingTime decides from the clock whether the window is open
 * and passes any change to the sleep plan through IsWorkingTime. WorkingTimeEnd and NextWakeAt
 * derive times from the same fields. The static members aggregate over
 * PowerScheduler.WakeSchedules.
 */
using System;
using System.DirectoryServices;
using System.Linq;
using System.Management;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using Microsoft.Win32;
using Localization;

namespace Models
{
	internal class SleepSchedule : Activation.SettingsEntry
	{
		private const string KeyEnabled = "Enabled";

		private const string KeySleepPolicyName = "SleepPolicyName";

		private const string KeyStartTime = "StartTime";

		private const string KeyEndTime = "EndTime";

		private const string KeyWakeAtEnd = "WakeAtEnd";

		private const string KeyFrequency = "Frequency";

		internal TimeSpan StartTime;

		internal TimeSpan EndTime;

		internal bool WakeAtEnd;

		internal bool Enabled;

		internal IdleSession SleepPlan;

		internal Activation.ScheduleSelection Frequency = new DailyFrequency();

		/// <summary>
		/// Builds a working time object from start and end times
		/// and a sleep plan.
		/// </summary>
		internal SleepSchedule(
			TimeSpan tsStart,
			TimeSpan tsEnd,
			IdleSession sleepPlan)
		{
			// Enabled and WakeAtEnd stay false, and Frequency stays daily.
			StartTime = tsStart;
			EndTime = tsEnd;
			SleepPlan = sleepPlan;
		}

		/// <summary>
		/// Builds a working time object from the parameters.
		/// </summary>
		/// <param name="strWorkingTimeXML">A settings string containing
		/// building parts.</param>
		internal SleepSchedule(
			string strWorkingTimeXML)
        :
        base(strWorkingTimeXML)
		{
			// Malformed or unknown entries are skipped, but an unknown frequency key makes
			// ScheduleSelection.Parse throw an ApplicationException out of the constructor.
			string[] astrOptions =
				strWorkingTimeXML.Split(new char[] { Separator });

			foreach (string strOption in astrOptions)
			{
				if (Activation.SettingsParser.TryParseKeyValue(
					strOption,
					out string strName,
					out string strValue))
				{
					if (strName == StringTable.EnabledKey())
					{
						Enabled = bool.Parse(strValue);
					}
					else if (strName == StringTable.SleepPolicyNameKey())
					{
						string strFindProfile = strValue;
                        bool blnFoundProfile = false;

						// The first plan whose GetName() matches exactly wins.
						foreach (IdleSession profile in Activation.PowerScheduler.SleepPlans)
						{
                            if (profile.GetName() == strFindProfile)
                            {
                                SleepPlan = profile;
                                blnFoundProfile = true;
                                break;
                            }
                        }

                        if (!blnFoundProfile)
                        {
                            Activation.PowerScheduler.LogMessage(
                                StringTable.SleepPlanNotFoundPrefix() + strFindProfile +
                                StringTable.SleepPlanNotFoundSuffix());

                            // The unmatched name is kept for MissingSleepPlanName, while the
                            // schedule runs on the plan returned by GetOrCreateDefaultSleepPlan.
                            _missingSleepPlanName = strFindProfile;
                            SleepPlan = Activation.PowerScheduler.GetOrCreateDefaultSleepPlan();
                        }
					}
					else if (strName == StringTable.StartTimeKey())
					{
                        StartTime = Activation.SettingsParser.ParseTimeSpan(strValue);
					}
					else if (strName == StringTable.EndTimeKey())
					{
                        EndTime = Activation.SettingsParser.ParseTimeSpan(strValue);
					}
					else if (strName == StringTable.WakeAtEndKey())
					{
						WakeAtEnd = bool.Parse(strValue);
                    }
					else if (strName == StringTable.FrequencyKey())
					{
						Frequency = Activation.ScheduleSelection.Parse(
							strValue);
					}
				}
			}
		}

		/// <summary>
		/// The plan is written by name only, so SleepPlan must be set, since GetName() is called on
		/// it.
		/// </summary>
		internal override string ToSettingsString()
		{
			return
                base.ToSettingsString() +
                Separator +
				StringTable.EnabledEntry() + Enabled +
                Separator +
				StringTable.SleepPolicyNameEntry() + SleepPlan.GetName() +
                Separator +
				StringTable.StartTimeEntry() + Activation.SettingsParser.FormatTimeSpan(StartTime) +
                Separator +
				StringTable.EndTimeEntry() + Activation.SettingsParser.FormatTimeSpan(EndTime) +
                Separator +
				StringTable.WakeAtEndEntry() + WakeAtEnd +
                Separator +
				StringTable.FrequencyEntry() + Frequency.ToSettingsString();
		}

        internal string MissingSleepPlanName
		{
			get
			{
				return _missingSleepPlanName;
			}
        }

        private readonly string _missingSleepPlanName = string.Empty;

        /// <summary>
        /// Takes the latest of ListChangedAt and the LastChanged values of every wake schedule and
        /// sleep plan.
        /// </summary>
        internal static DateTime LatestChange
		{
			get
			{
				DateTime dtMostActiveTime = ListChangedAt;

				foreach (SleepSchedule item in Activation.PowerScheduler.WakeSchedules)
				{
					if (item.LastChanged > dtMostActiveTime)
					{
						dtMostActiveTime = item.LastChanged;
					}
				}

				foreach (IdleSession profile in Activation.PowerScheduler.SleepPlans)
				{
					if (profile.LastChanged > dtMostActiveTime)
					{
						dtMostActiveTime = profile.LastChanged;
					}
				}

				return dtMostActiveTime;
			}
        }

        internal static DateTime ListChangedAt = DateTime.Now;

        /// <summary>
        /// Takes the earliest NextWakeAt over enabled schedules; the result is DateTime.MaxValue
        /// when none is enabled or none wakes at its end.
        /// </summary>
        internal static DateTime NextWakeTime(DateTime dtBase)
		{
			DateTime dtTestAt = DateTime.MaxValue;

			foreach (SleepSchedule sleepTimer in Activation.PowerScheduler.WakeSchedules)
			{
                if (sleepTimer.Enabled)
				{
                    DateTime dtSleep = sleepTimer.NextWakeAt(dtBase);

					if (dtSleep < dtTestAt)
					{
                        dtTestAt = dtSleep;
                    }
                }
            }

            return dtTestAt;
        }

		internal bool IsWorkingTime
		{
			get
			{
				return _isWorkingTime;
			}
			set
			{
				// UpdateUse is called only on a change, so the sleep plan sees transitions rather
				// than every poll.
				if (_isWorkingTime != value)
				{
					_isWorkingTime = value;

					SleepPlan.UpdateUse(_isWorkingTime);
				}
			}
		}

		/// <summary>
		/// Reads the cached flag, so the value is current only after UpdateWorkingTime and is
		/// DateTime.MinValue outside working time. With StartTime 22:00 and EndTime 06:00, at 23:30
		/// on a matching day it gives 06:00 tomorrow, and at 02:00 after a matching day it gives
		/// 06:00 today.
		/// </summary>
		internal DateTime WorkingTimeEnd
		{
			get
			{
				DateTime dt = DateTime.MinValue;

				DateTime dtNow = DateTime.Now;
				TimeSpan tsNow = dtNow.TimeOfDay;

				if (_isWorkingTime)
				{
					DateTime dtStarted;

					if (StartTime < tsNow &&
						tsNow < EndTime &&
						Frequency.Matches(dtNow))
					{
						dtStarted = dtNow.Date;

						dt = dtStarted.Add(EndTime);
					}
					else if (StartTime > EndTime)
					{
						if (tsNow < EndTime &&
							Frequency.Matches(dtNow.AddDays(-1)))
						{
							dtStarted = dtNow.Date;

							dt = dtStarted.Add(EndTime);
						}
						else if (StartTime < tsNow &&
							Frequency.Matches(dtNow))
						{
							dtStarted = dtNow.Date;

							dtStarted = dtStarted.AddDays(1);

							dt = dtStarted.Add(EndTime);
						}
					}
				}

				return dt;
			}
		}
		
		/// <summary>
		/// Comparisons are strict, so the window is closed at exactly StartTime and EndTime, and a
		/// schedule with equal start and end is never in working time.
		/// </summary>
		internal bool UpdateWorkingTime()
		{
			DateTime dtNow = DateTime.Now;
			TimeSpan tsNow = dtNow.TimeOfDay;

			bool blnSameDayBetweenTimes = 
				StartTime < tsNow &&
				tsNow < EndTime &&
				Frequency.Matches(dtNow);

			// Covers both halves of a window that crosses midnight: the hours after midnight are
			// checked against yesterday's match, and the hours before midnight against today's.
			bool blnYesterdayAfterMidnight =
				StartTime > EndTime &&
				(
					(
						tsNow < EndTime &&
						Frequency.Matches(dtNow.AddDays(-1))
					) ||
					(
						StartTime < tsNow &&
						Frequency.Matches(dtNow)
					)
				);

			bool blnWorkingTime =
				Enabled &&
				(
					blnSameDayBetweenTimes ||
					blnYesterdayAfterMidnight
				);

			IsWorkingTime = blnWorkingTime;

			if (IsWorkingTime)
			{
				return true;
			}
	
			return false;
		}

		/// <summary>
		/// Returns DateTime.MaxValue unless WakeAtEnd is set.
		/// </summary>
		internal DateTime NextWakeAt(
			DateTime dtBase)
		{
			DateTime dtThen = DateTime.MaxValue;

			if (WakeAtEnd && StartTime > EndTime)
			{
				// A period that crosses midnight ends on the day after a matching day.
				dtThen = Frequency.NextOccurrence(dtBase.AddDays(-1), EndTime);

				// Example with 22:00 to 06:00 on Mondays and a base of Tuesday 03:00: the search
				// from Monday 03:00 finds Monday 06:00, and the added day gives Tuesday 06:00. The
				// guard keeps MaxValue from overflowing.
				if (dtThen < DateTime.MaxValue)
				{
					dtThen = dtThen.AddDays(1);
				}
			}
			else if (WakeAtEnd)
			{
				dtThen = Frequency.NextOccurrence(dtBase, EndTime);
			}

			return dtThen;
		}
		private bool _isWorkingTime;
	}
}
