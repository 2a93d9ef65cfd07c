using System;
using Localization;
using Models;

namespace Activation
{
	/// <summary>
	/// Abstract class that defines the behavior of schedule and
	/// working time frequencies.
	/// </summary>
	abstract internal class ScheduleSelection
	{
        /// <summary>
        /// Default constructor.
        /// </summary>
        protected ScheduleSelection()
        {}

		/// <summary>
		/// Determine whether the given date and time fall into this sched.
		/// </summary>
		/// <param name="dtTestAt">Date to test.</param>
		/// <returns>true if the date falls within this frequency.</returns>
		internal abstract bool Matches(
			DateTime dtTestAt);

		/// <summary>
		/// Find the date of the first frequency that happens on or
		/// after the date specified.
		/// </summary>
		/// <param name="dtBase">Date on or before the schedule time.</param>
		/// <returns>Date / Time of schedule that matches the frequency.
		/// DateTime.MaxValue if the date is not found.</returns>
		internal abstract DateTime FirstDateOnOrAfter(
            DateTime dtBase);

		/// <summary>
		/// Get a user-readable string to describe the selected
		/// frequency type.
		/// </summary>
		/// <returns>A readable string that describes the selected
		/// frequency.</returns>
		internal abstract string Describe();

		// Key that identifies the frequency type.
        internal abstract string GetKey();

		// Save information to store between sessions.
		internal abstract string ToSettingsString();

		// Keys that denote how to instanciate this object between sessions.
		protected const string KeyDaily = "Daily";
		
		protected const string KeyWeekly = "Weekly";

		protected const string KeyMonthly = "Monthly";

		/// <summary>
		/// Returns the next time tsRun strictly after dtBase on a day the frequency allows, or
		/// DateTime.MaxValue when none is found. For Daily at 07:00 with wake 06:00, the result is
		/// 06:00 tomorrow.
		/// </summary>
		internal DateTime NextOccurrence(
			DateTime dtBase,
			TimeSpan tsRun)
		{
			DateTime dtThen = DateTime.MaxValue;

			DateTime dtFirst = FirstDateOnOrAfter(dtBase.Date);

			if (dtFirst == dtBase.Date && dtBase.TimeOfDay < tsRun)
			{
				dtThen = dtFirst.Add(tsRun);
			}
			else
			{
                dtFirst = FirstDateOnOrAfter(dtBase.Date.AddDays(1));

                // Guards the Add, which would overflow when no matching day was found.
                if (dtFirst < DateTime.MaxValue.Date)
                {
                    dtThen = dtFirst.Add(tsRun);
					}
				}

			return dtThen;
		}

		internal static ScheduleSelection Parse(
			string strFrequency)
		{
			ScheduleSelection schedulingTimeFrequency = null;

			if (strFrequency == StringTable.DailyKey())
			{
				schedulingTimeFrequency = new DailyFrequency();
			}
			else if (strFrequency.StartsWith(StringTable.WeeklyKey()))
			{
				strFrequency =
					strFrequency.Substring(StringTable.WeeklyKey().Length)
					.Trim();

				string[] astrDaysOfWeek = strFrequency.Split(
					new char[] { ',' });

				DayCheckResult compoundDay = new DayCheckResult();
										
				schedulingTimeFrequency = compoundDay;

				foreach (string strDayOfWeek in astrDaysOfWeek)
				{
					if (!string.IsNullOrWhiteSpace(strDayOfWeek))
					{
						compoundDay.Days.Add(
							(DayOfWeek)Enum.Parse(
								typeof(DayOfWeek),
								strDayOfWeek));
					}
				}
			}
			else if (strFrequency.StartsWith(StringTable.MonthlyKey()))
			{
				strFrequency =
					strFrequency.Substring(StringTable.MonthlyKey().Length)
					.Trim();

				string[] astrDaysOfMonth = strFrequency.Split(
					new char[] { ',' });

				ItemCheckResult compoundMonth = new ItemCheckResult();
										
				schedulingTimeFrequency = compoundMonth;

				foreach (string strDateOfMonth in astrDaysOfMonth)
				{
					if (!string.IsNullOrWhiteSpace(strDateOfMonth))
					{
						compoundMonth.Days.Add(
							int.Parse(strDateOfMonth));
					}
				}
			}
			else
			{
                // Unknown frequency text throws rather than defaulting, so a bad entry fails the
                // whole schedule load.
                throw new ApplicationException(
                    StringTable.UnknownFrequencyPrefix() + strFrequency);
            }

			return schedulingTimeFrequency;
		}
        }
}
