/*
 * Provides the three ScheduleSelection kinds that ScheduleSelection.Parse creates: every day,
 * chosen weekdays and chosen days of the month. Each one answers whether a date matches and finds
 * the first matching date from a base date, which NextOccurrence builds on. The weekday and
 * month-day kinds write their day lists after their key entry.
 */
using System;
using System.Collections.Generic;
using Localization;

namespace Models
{
	/// <summary>
	/// Stores, describes, and sets up the everyday frequency.
	/// </summary>
	internal class DailyFrequency : Activation.ScheduleSelection
	{
		internal override bool Matches(
			DateTime dt)
		{
			// Everyday is always valid.
			return true;
		}

		/// <summary>
		/// Drops the time part; since every date matches, the base date itself is the answer.
		/// </summary>
		internal override DateTime FirstDateOnOrAfter(
			DateTime dtBase)
		{
			return dtBase.Date;
		}

        internal override string Describe()
        {
			return StringTable.GetString10();
		}
		
		internal override string GetKey()
		{
			return StringTable.DailyKey();
		}

		internal override string ToSettingsString()
		{
			return StringTable.DailyKey();
		}
	}

	/// <summary>
	/// Stores, describes, and sets up the days of week frequency.
	/// </summary>
	internal class DayCheckResult : Activation.ScheduleSelection
	{
		internal override bool Matches(
			DateTime dtTestAt)
		{
			return Days.Contains(dtTestAt.DayOfWeek);
		}

		/// <summary>
		/// Seven days reach every weekday once; with Days empty nothing matches and
		/// DateTime.MaxValue is returned.
		/// </summary>
		internal override DateTime FirstDateOnOrAfter(
			DateTime dtBase)
		{
			DateTime dtSchedule = DateTime.MaxValue;

			for (int ii = 0; ii < 7; ii++)
			{
                DateTime dt = dtBase.Date.AddDays(ii);

				if (Days.Contains(dt.DayOfWeek))
				{
					return dt;
				}
			}

			return dtSchedule;
		}

		internal void Add(
			DayOfWeek dayOfWeek)
		{
            if (!Days.Contains(dayOfWeek))
            {
				Days.Add(dayOfWeek);
			}
		}

		/// <summary>
		/// A separator from StringTable.GetString33() goes before each day once the text is
		/// non-empty, and days appear in list order.
		/// </summary>
		internal override string Describe()
		{
			string strDaysOfWeek = StringTable.GetString10();

			foreach (DayOfWeek dayOfWeek in Days)
			{
				if (!string.IsNullOrEmpty(strDaysOfWeek))
				{
					strDaysOfWeek += StringTable.GetString33();
				}

				strDaysOfWeek += dayOfWeek.ToString();
			}

			return strDaysOfWeek;
		}

        internal override string GetKey()
        {
			return StringTable.WeeklyKey();
            }
		
		internal override string ToSettingsString()
		{
			return StringTable.WeeklyEntry() + Describe();
            }

		/// <summary>
		/// Kept in the order added; Parse fills it from the settings text.
		/// </summary>
		internal List<DayOfWeek> Days =
			new List<DayOfWeek>();
		}

	/// <summary>
	/// Stores, describes, and sets up the days of month frequency.
	/// </summary>
	internal class ItemCheckResult : Activation.ScheduleSelection
	{
		internal override bool Matches(
			DateTime dtTestAt)
		{
			return Days.Contains(dtTestAt.Day);
		}

		internal override DateTime FirstDateOnOrAfter(
			DateTime dtBase)
		{
			// Sixty-two days reach any day number from 1 to 31: starting on 1 April with Days
			// holding 31, index 60 gives 31 May. Numbers outside that range never match, which
			// leaves DateTime.MaxValue.
			for (int ii = 0; ii < 62; ii++)
			{
                DateTime dt = dtBase.Date.AddDays(ii);

				if (Days.Contains(dt.Day))
				{
					return dt;
				}
			}

			// Date not found.
			return DateTime.MaxValue;
		}

		/// <summary>
		/// A day already in the list is not added again.
		/// </summary>
		internal void Add(
			int intDayOfMonth)
		{
			if (!Days.Contains(intDayOfMonth))
			{
				Days.Add(intDayOfMonth);
			}
		}

		internal override string Describe()
		{
			string strDaysOfMonth = StringTable.GetString10();

			foreach (int intDayOfMonth in Days)
			{
				if (!string.IsNullOrEmpty(strDaysOfMonth))
				{
					strDaysOfMonth += StringTable.GetString33();
				}

				// Build frequency by concatenating day of month.
				strDaysOfMonth += intDayOfMonth.ToString();
			}

			return strDaysOfMonth;
		}

        internal override string GetKey()
        {
			return StringTable.MonthlyKey();
        }

		internal override string ToSettingsString()
		{
			return StringTable.MonthlyEntry() + Describe();
		}

		internal List<int> Days =
			new List<int>();
    }
}
