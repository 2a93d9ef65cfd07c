using System;
using System.Windows.Forms;
using Activation;
using Models;

namespace Sleeper
{
    /// <summary>
    /// Ties a frequency type combo (Daily, Weekly, Monthly), a weekday list (Monday to Sunday), a
    /// month-day list (1 to 31) and an all-days box to a ScheduleSelection. Loads run with the
    /// shared guard busy, so the owner's change handlers stay quiet.
    /// </summary>
    internal class ScheduleBinder
    {
        private const int DailyIndex = 0;
        private const int WeeklyIndex = 1;
        private const int MonthlyIndex = 2;

        private CheckedListBox days;
        private CheckedListBox monthDays;
        private AllItemsCheckBox allDays;
        private ComboBox types;
        private ReentryGuard guard;

        /// <summary>
        /// ItemCheck fires before the list updates its checks, so the count the all-days box shows
        /// is kept here instead of read from the list.
        /// </summary>
        private int checkedDays;

        /// <summary>
        /// Raised after the all-days box checked or cleared every day.
        /// </summary>
        internal event EventHandler<EventArgs> WakeScheduleChanged;

        internal ScheduleBinder(CheckedListBox days, CheckedListBox monthDays, AllItemsCheckBox allDays, ComboBox types, ReentryGuard guard)
        {
            this.days = days;
            this.monthDays = monthDays;
            this.allDays = allDays;
            this.types = types;
            this.guard = guard;
            allDays.GetNumberOfItems = CountDays;
            allDays.GetNumberOfSelectedItems = CountCheckedDays;
            allDays.SetSelectedItems = SetAllDays;
        }

        /// <summary>
        /// Shows a selection in the controls; null clears them and disables the type combo.
        /// </summary>
        internal ScheduleSelection WakeSchedulePeriod
        {
            set
            {
                bool wasBusy = guard.IsBusy();
                guard.SetBusy(true);
                DayCheckResult weekly = value as DayCheckResult;
                ItemCheckResult monthly = value as ItemCheckResult;
                for (int i = 0; i < days.Items.Count; i++)
                    days.SetItemChecked(i, weekly != null && weekly.Days.Contains(DayAt(i)));
                for (int i = 0; i < monthDays.Items.Count; i++)
                    monthDays.SetItemChecked(i, monthly != null && monthly.Days.Contains(i + 1));
                types.Enabled = value != null;
                types.SelectedIndex = value == null ? -1 : weekly != null ? WeeklyIndex : monthly != null ? MonthlyIndex : DailyIndex;
                ApplySelectedType();
                checkedDays = days.CheckedItems.Count;
                allDays.SetCheckState(false);
                guard.SetBusy(wasBusy);
            }
        }

        /// <summary>
        /// Shows only the list that fits the chosen type: the weekdays and the all-days box for
        /// Weekly, the month days for Monthly, neither for Daily.
        /// </summary>
        internal void ApplySelectedType()
        {
            days.Visible = allDays.Visible = types.SelectedIndex == WeeklyIndex;
            monthDays.Visible = types.SelectedIndex == MonthlyIndex;
        }

        /// <summary>
        /// Builds a new selection from the controls, or null when none is shown.
        /// </summary>
        internal ScheduleSelection BuildSelection()
        {
            switch (types.SelectedIndex)
            {
                case DailyIndex:
                    return new DailyFrequency();
                case WeeklyIndex:
                    return BuildDays(-1, false);
                case MonthlyIndex:
                    return BuildMonthDays(-1, false);
                default:
                    return null;
            }
        }

        internal DayCheckResult HandleDayCheck(object sender, ItemCheckEventArgs e)
        {
            DayCheckResult result = BuildDays(e.Index, e.NewValue == CheckState.Checked);
            checkedDays = result.Days.Count;
            allDays.SetCheckState(false);
            return result;
        }

        internal ItemCheckResult HandleMonthCheck(object sender, ItemCheckEventArgs e)
        {
            return BuildMonthDays(e.Index, e.NewValue == CheckState.Checked);
        }

        /// <summary>
        /// The weekday list starts at Monday, so index 6 is Sunday.
        /// </summary>
        private static DayOfWeek DayAt(int index)
        {
            return (DayOfWeek)((index + 1) % 7);
        }

        /// <summary>
        /// The item at pendingIndex counts as pendingChecked, whatever the list still shows.
        /// </summary>
        private DayCheckResult BuildDays(int pendingIndex, bool pendingChecked)
        {
            DayCheckResult result = new DayCheckResult();
            for (int i = 0; i < days.Items.Count; i++)
            {
                if (i == pendingIndex ? pendingChecked : days.GetItemChecked(i))
                    result.Add(DayAt(i));
            }
            return result;
        }

        private ItemCheckResult BuildMonthDays(int pendingIndex, bool pendingChecked)
        {
            ItemCheckResult result = new ItemCheckResult();
            for (int i = 0; i < monthDays.Items.Count; i++)
            {
                if (i == pendingIndex ? pendingChecked : monthDays.GetItemChecked(i))
                    result.Add(i + 1);
            }
            return result;
        }

        private int CountDays()
        {
            return days.Items.Count;
        }

        private int CountCheckedDays()
        {
            return checkedDays;
        }

        private void SetAllDays(bool check)
        {
            bool wasBusy = guard.IsBusy();
            guard.SetBusy(true);
            for (int i = 0; i < days.Items.Count; i++)
                days.SetItemChecked(i, check);
            checkedDays = days.CheckedItems.Count;
            guard.SetBusy(wasBusy);
            WakeScheduleChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
