/*
 * Holds one scheduled entry: a wake time, a frequency, an optional stay-awake period and the
 * TaskSettings of the program to launch. Entries live in the shared static Items list; MoveUp and
 * MoveDown change its order, and LatestChange reports its latest change time. RunDueTasks only
 * catches run times that fall within the two minutes before each call. For each such enabled entry
 * it extends stay-awake and starts the task, using LastStayAwake and Task.LastRun to avoid doing
 * either twice.
 */
using System;
using System.Collections.Generic;
using Localization;

namespace Models
{
	/// <summary>
	/// Schedule class stores all information about a task schedule
	/// that determines when a task will be executed.
	/// </summary>
	internal class TaskItem : Activation.SettingsEntry
	{
        private const string KeyEnabled = "Enabled";

		private const string KeyWakeTime = "WakeTime";

		private const string KeyFrequency = "Frequency";

		private const string KeyTask = "Task";

		private const string KeyStayAwake = "StayAwake";

		private const string KeyLastStayAwake = "LastStayAwake";

        private const string KeyUtc = "UTC";

		/// <summary>
		/// Constructor that creates a Schedule object and initializes
		/// it from the specified settings string.
		/// </summary>
		/// <param name="strScheduleXML">
		/// Settings string specifying the schedule information.
		/// </param>
		internal TaskItem(
			string strScheduleXML)
            :
            base(strScheduleXML)
		{
			// Entries are matched by key and unknown ones are ignored, but an unknown frequency
			// key makes ScheduleSelection.Parse throw.
			string[] astrOptions =
				strScheduleXML.Split(new char[] { Separator });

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
					else if (strName == StringTable.WakeTimeKey())
					{
						WakeTime = Activation.SettingsParser.ParseTimeSpan(strValue);
					}
					else if (strName == StringTable.FrequencyKey())
					{
						Frequency = Activation.ScheduleSelection.Parse(strValue);
					}
					else if (strName == StringTable.TaskKey())
					{
						// The task's own settings are parsed from this single value by the
						// TaskSettings constructor.
						Task = new Activation.TaskSettings(strValue);
					}
					else if (strName == StringTable.StayAwakeKey())
					{
                        StayAwake = Activation.SettingsParser.ParseTimeSpan(strValue);
					}
                    else if (strName == StringTable.LastStayAwakeKey())
                    {
                        try
                        {
                            // The UTC suffix is trimmed before parsing; an unparseable value
                            // leaves LastStayAwake at DateTime.MinValue, so the next due run
                            // extends stay-awake.
                            LastStayAwake = Activation.SettingsParser.ParseDateTime(Activation.SettingsParser.TrimSuffix(
                                strValue,
                                StringTable.UtcSuffix(),
                                true));
                        }
                        catch (Exception)
                        {
                            LastStayAwake = DateTime.MinValue;
                        }
                    }
                }
			}

            // Moves a stay-awake duration read from the task's settings onto the schedule when the
            // schedule has none, and clears it on the task so it is not counted twice.
            if (StayAwake == TimeSpan.Zero &&
                Task.StayAwake > TimeSpan.Zero)
            {
                StayAwake = Task.StayAwake;
                Task.StayAwake = TimeSpan.Zero;
            }
		}

		/// <summary>
		/// Constructor that sets the wake time.
		/// </summary>
		internal TaskItem(
			TimeSpan tsWake)
		{
            // Every other field keeps its default: disabled, daily, zero stay-awake and empty task
            // settings.
            WakeTime = tsWake;
		}

		internal override string ToSettingsString()
		{
            
            return
                base.ToSettingsString() +
                Separator +
                StringTable.EnabledEntry() + Enabled +
                Separator +
                StringTable.WakeTimeEntry() + Activation.SettingsParser.FormatTimeSpan(WakeTime) +
                Separator +
                StringTable.FrequencyEntry() + Frequency.ToSettingsString() +
                Separator +
                StringTable.TaskEntry() + Task.ToSettingsString() +
                Separator +
				StringTable.StayAwakeEntry() + Activation.SettingsParser.FormatTimeSpan(StayAwake) +
                Separator +
                StringTable.LastStayAwakeEntry() + Activation.SettingsParser.FormatDateTime(LastStayAwake);

		}

		// Flags whether the schedule is enabled.
		internal bool Enabled;
		
		// Stores the frequency at which the schedule is enabled.
		internal Activation.ScheduleSelection Frequency = new DailyFrequency();

		// Stores the time the schedule's task should execute.
		internal TimeSpan WakeTime;

		// How long the computer is kept awake when the schedule fires.
		internal TimeSpan StayAwake = new TimeSpan(0, 0, 0);

		// The time of day the stay-awake period ends; equal to WakeTime means no stay-awake. Set
		// WakeTime first: for example 23:00 to 01:30 gives a stay-awake of 2:30.
		internal TimeSpan EndsAt
		{
			// A StayAwake of a day or more wraps around: WakeTime 06:00 with 25:00 gives an end of
			// 07:00.
			get { return TimeSpan.FromTicks((WakeTime + StayAwake).Ticks % TimeSpan.TicksPerDay); }
			// Adding a day before the second modulo turns a negative difference positive: WakeTime
			// 22:00 with an end of 21:00 stores 23:00, and setting back the 07:00 above stores
			// 1:00, not 25:00.
			set { StayAwake = TimeSpan.FromTicks(((value - WakeTime).Ticks % TimeSpan.TicksPerDay + TimeSpan.TicksPerDay) % TimeSpan.TicksPerDay); }
		}

        // The last time the schedule kept the computer awake.
        internal DateTime LastStayAwake = DateTime.MinValue;

		// Stores the actual application to execute when the schedule
		// is enabled.
		internal Activation.TaskSettings Task = new Activation.TaskSettings();

        /// <summary>
        /// Example: with WakeTime 07:00, a call at 07:01 looks from 06:59, finds 07:00 and fires,
        /// while a call at 07:03 looks from 07:01 and finds tomorrow. Returns true when any task's
        /// Run was called, whatever Run returned.
        /// </summary>
        internal static bool RunDueTasks()
        {
            bool blnOK = false;
            DateTime dtNow = DateTime.Now;
            DateTime dtThen = dtNow.AddMinutes(-2);

            foreach (TaskItem schedule in Items)
            {
                if (schedule.Enabled)
                {
                    DateTime dtUpcoming = schedule.NextRunTime(dtThen);

                    if (dtUpcoming < dtNow && dtThen < dtUpcoming)
                    {
                        // A LastStayAwake earlier than the window start means this occurrence has
                        // not extended stay-awake yet, so repeated calls inside the window extend
                        // it only once.
                        if (
                            schedule.StayAwake > TimeSpan.Zero &&
                            schedule.LastStayAwake < dtThen)
                        {
                            Activation.PowerScheduler.ExtendTimedStayAwake(schedule.StayAwake);
                            schedule.LastStayAwake = dtNow;
                            schedule.LastChanged = DateTime.Now;
                        }

                        // Run sets Task.LastRun to the current time, so later calls in the same
                        // window skip the task.
                        if (
                            schedule.Task.Enabled &&
                            schedule.Task.LastRun < dtUpcoming)
                        {
                            schedule.Task.Run();
                            schedule.LastChanged = DateTime.Now;
                            blnOK = true;
                        }
                    }
                }
            }

            return blnOK;
        }

        /// <summary>
        /// Shared by all static members; MoveUp and MoveDown change its order.
        /// </summary>
        internal static List<TaskItem> Items =
            new List<TaskItem>();

        /// <summary>
        /// Delegates to the frequency's NextOccurrence, which gives the first run strictly after
        /// dtBase, or DateTime.MaxValue when none is found.
        /// </summary>
        internal DateTime NextRunTime(DateTime dtBase)
		{
            return Frequency.NextOccurrence(dtBase, WakeTime);
		}

        internal static DateTime LatestChange
        {
            get
            {
                DateTime dtLastSchedule = ListChangedAt;

                foreach (TaskItem item in Items)
                {
                    if (item.LastChanged > dtLastSchedule)
                    {
                        dtLastSchedule = item.LastChanged;
                    }
                }

                return dtLastSchedule;
            }
        }

        internal static DateTime ListChangedAt = DateTime.Now;

        /// <summary>
        /// Appends a disabled daily entry with a 06:00 wake time and returns it.
        /// </summary>
        internal static TaskItem AddNew()
		{
			TaskItem task = new TaskItem(new TimeSpan(6, 0, 0));
			
			Items.Add(task);

			return task;
		}

		internal static void Remove(TaskItem task)
		{
            // ListChangedAt moves only when the entry was actually in the list.
            if (Items.Remove(task))
            {
                ListChangedAt = DateTime.Now;
            }
		}

        internal static void MoveUp(TaskItem task)
		{
			int intPos = Items.IndexOf(task);

			// Index 0 and -1 (not in the list) both beep instead of moving the entry.
			if (intPos > 0)
			{
                Items.Remove(task);
				Items.Insert(intPos - 1, task);
                task.LastChanged = DateTime.Now;
            }
			else
			{
				Activation.PowerScheduler.PlayBeep(false);
			}
		}

		internal static void MoveDown(TaskItem task)
		{
			int intPos = Items.IndexOf(task);

			// The last position and -1 both beep instead of moving the entry.
			if (intPos >= 0 && intPos < Items.Count - 1)
			{
                Items.Remove(task);
				Items.Insert(intPos + 1, task);
                task.LastChanged = DateTime.Now;
            }
			else
			{
				Activation.PowerScheduler.PlayBeep(false);
			}
		}

        /// <summary>
        /// Takes the earliest NextRunTime over enabled entries; the result is DateTime.MaxValue
        /// when none is enabled.
        /// </summary>
        internal static DateTime NextWakeTime(DateTime dtBase)
		{
            DateTime dtSchedule = DateTime.MaxValue;

			foreach (TaskItem schedule in Items)
			{
                if (schedule.Enabled)
				{
                    DateTime dtTestAt = schedule.NextRunTime(dtBase);

                    if (dtTestAt < dtSchedule)
                    {
                        dtSchedule = dtTestAt;
                    }
                }
            }

            return dtSchedule;
        }
	}
}
