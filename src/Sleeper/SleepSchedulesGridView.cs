/*
 * Shows the power scheduler's wake schedules in a grid, one row per SleepSchedule, and keeps that
 * object in the row's Tag. BuildColumns must run before LoadRows, because it clears the grid and
 * records the column indices that every other method writes through. The model is copied into
 * cells by refreshRow and UpdateDisplay. Only the enabled checkbox and the optional extra checkbox
 * are written back to the model, in OnCellValueChanged. Two flags keep programmatic changes from
 * echoing back. isLoading mutes selection events while rows are rebuilt, and setterGuard mutes
 * write-back while code sets cell values. Each selection or edit raises ScheduleSelected with the
 * affected schedule, or with null when the grid is empty.
 */
using Localization;
using Activation;
using Models;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
namespace Sleeper
{
    public class SleepSchedulesGridView: BetterGridView
    {
        private IContainer components = null;
        private int enabledColumn;
        private int scheduleColumn;
        private int patternColumn;
        private int startTimeColumn;
        private int stopTimeColumn;
        /// <summary>
        /// Stays -1 unless PowerScheduler.CanRun was true when BuildColumns ran. refreshRow writes
        /// to this column only under the same check.
        /// </summary>
        private int extraOptionColumn = -1;
        private int notesColumn;
        /// <summary>
        /// True only inside LoadRows, so OnCurrentCellChanged stays silent while rows are added and
        /// the first row is selected. LoadRows then raises ScheduleSelected itself, once.
        /// </summary>
        private bool isLoading = false;
        /// <summary>
        /// Busy while code writes cell values, so OnCellValueChanged skips those writes and does
        /// not stamp LastChanged on schedules the user never touched.
        /// </summary>
        private ReentryGuard setterGuard = new ReentryGuard();
        public SleepSchedulesGridView()
        {
            InitializeComponent();
        }
        private void InitializeComponent()
        {
            ((ISupportInitialize)this).BeginInit();
            SuspendLayout();
            ((ISupportInitialize)this).EndInit();
            ResumeLayout(false);
        }
        /// <summary>
        /// Clears all rows and columns and rebuilds them, so rows must be reloaded afterwards. Each
        /// Add helper returns the new column's index, and the class stores it for later cell
        /// access.
        /// </summary>
        internal void BuildColumns()
        {
            AllowUserToResizeColumns = true;
            BackgroundColor = Color.Honeydew;
            HorizontalScrollBar.Visible = false;
            Rows.Clear();
            Columns.Clear();
            enabledColumn = AddCheckBoxColumnWithToolTip(StringTable.equ(), 60, StringTable.esk(), true);
            Columns[enabledColumn].MinimumWidth = 40;
            scheduleColumn = AddTextColumnWithToolTip(StringTable.fdq(), 90, StringTable.gdb());
            Columns[scheduleColumn].MinimumWidth = 40;
            patternColumn = AddAlignedColumnWithToolTip(StringTable.gbw(), 80, StringTable.gdc(), DataGridViewContentAlignment.MiddleCenter);
            Columns[patternColumn].MinimumWidth = 40;
            startTimeColumn = AddAlignedColumnWithToolTip(StringTable.fys(), 90, StringTable.etz(), DataGridViewContentAlignment.MiddleCenter);
            Columns[startTimeColumn].MinimumWidth = 60;
            stopTimeColumn = AddAlignedColumnWithToolTip(StringTable.fyu(), 90, StringTable.etx(), DataGridViewContentAlignment.MiddleCenter);
            Columns[stopTimeColumn].MinimumWidth = 60;
            if (PowerScheduler.CanRun)
            {
                extraOptionColumn = AddCheckBoxColumnWithToolTip(StringTable.eru(), 60, StringTable.erv() + Environment.NewLine + StringTable.gdd() + Environment.NewLine + StringTable.gde(), true);
            }
            // Notes is added last so it can be stretched over the width the fixed columns leave.
            notesColumn = AddTextColumnWithToolTip(StringTable.gdf(), 100, StringTable.gdg());
            Columns[notesColumn].MinimumWidth = 40;
            DisableColumnSorting();
            stretchNotesColumn();
        }
        private void stretchNotesColumn()
        {
            FitColumnToRemainingWidth(notesColumn);
        }
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            stretchNotesColumn();
        }
        /// <summary>
        /// Rebuilds every row from PowerScheduler.WakeSchedules. It then selects row 0 and
        /// announces it. With no schedules it announces null, so listeners can clear their editor.
        /// </summary>
        internal void LoadRows()
        {
            isLoading = true;
            Rows.Clear();
            foreach (SleepSchedule sleepSchedule in PowerScheduler.WakeSchedules)
            {
                int rowIndex = Rows.Add();
                Rows[rowIndex].Tag = sleepSchedule;
                refreshRow(rowIndex);
            }
            if (Rows.Count > 0)
            {
                CurrentCell = Rows[0].Cells[0];
                Rows[0].Selected = true;
                SleepSchedule sleepSchedule = sleepScheduleForRow(0);
                triggerEditSleepScheduleDialog(sleepSchedule);
            }
            else
            {
                triggerEditSleepScheduleDialog(null);
            }
            UpdateDisplay();
            isLoading = false;
        }
        internal void RefreshRows()
        {
            foreach (DataGridViewRow row in Rows)
            {
                refreshRow(row.Index);
            }
            stretchNotesColumn();
        }
        /// <summary>
        /// EndEdit commits any pending edit in the current cell after its values are rewritten from
        /// the model.
        /// </summary>
        internal void RefreshCurrentRow()
        {
            if (CurrentRow != null)
            {
                refreshRow(CurrentRow.Index);
                EndEdit();
                stretchNotesColumn();
            }
        }
        /// <summary>
        /// Counts rows whose Tag is an enabled SleepSchedule. Rows with a null or other Tag are
        /// skipped.
        /// </summary>
        internal int EnabledCount {
            get { int r = 0;
            foreach (object o in Rows)
            {
            var dataGridViewRow = (DataGridViewRow)o;
            var sleepSchedule = dataGridViewRow.Tag as SleepSchedule;
            if (sleepSchedule != null && sleepSchedule.Enabled)
            {
                r++;
            }
            } return r; }
        }
        /// <summary>
        /// Matches by reference, not by Id. It raises ScheduleSelected directly instead of relying
        /// on OnCurrentCellChanged.
        /// </summary>
        internal bool SelectSchedule(SleepSchedule sleepSchedule)
        {
            foreach (DataGridViewRow row in Rows)
            {
                var rowSleepSchedule = row.Tag as SleepSchedule;
                if (rowSleepSchedule != null && (object)rowSleepSchedule == (object)sleepSchedule)
                {
                    CurrentCell = row.Cells[0];
                    triggerEditSleepScheduleDialog(sleepSchedule);
                    return true;
                }
            }
            return false;
        }
        internal void RefreshSchedule(SleepSchedule sleepSchedule)
        {
            var row = rowForSleepSchedule(sleepSchedule);
            if (row != null)
            {
                refreshRow(row.Index);
            }
            stretchNotesColumn();
        }
        private DataGridViewRow rowForSleepSchedule(SleepSchedule sleepSchedule)
        {
            foreach (DataGridViewRow row in Rows)
            {
                if (row.Tag == (object)sleepSchedule)
                {
                    return row;
                }
            }
            return null;
        }
        /// <summary>
        /// Matches on Id and only moves the current cell. Any event comes from
        /// OnCurrentCellChanged.
        /// </summary>
        internal bool SelectScheduleById(Guid uniqueIdOfSleepScheduleSelectedInJobsDB)
        {
            foreach (DataGridViewRow row in Rows)
            {
                var sleepSchedule = row.Tag as SleepSchedule;
                if (sleepSchedule != null && sleepSchedule.Id == uniqueIdOfSleepScheduleSelectedInJobsDB)
                {
                    CurrentCell = row.Cells[0];
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Returns null when there is no current row or its Tag is not a SleepSchedule.
        /// </summary>
        internal SleepSchedule SelectedSchedule()
        {
            return CurrentRow?.Tag as SleepSchedule;
        }
        private bool rowIndexIsValid(int rowIndex)
        {
            return rowIndex >= 0 && rowIndex < RowCount;
        }
        /// <summary>
        /// Copies one schedule into its cells inside the setter guard. Invalid indices and rows
        /// without a schedule are ignored.
        /// </summary>
        private void refreshRow(int rowIndex)
        {
            if (!rowIndexIsValid(rowIndex))
            {
                return;
            }
            SleepSchedule sleepSchedule = sleepScheduleForRow(rowIndex);
            if (sleepSchedule != null)
            {
                setterGuard.SetBusy(true);
                SetCellBoolValue(rowIndex, enabledColumn, sleepSchedule.Enabled);
                SetCellText(rowIndex, scheduleColumn, sleepSchedule.SleepPlan.GetName());
                SetCellText(rowIndex, patternColumn, sleepSchedule.Frequency.GetKey());
                // A TimeSpan is placed on today's date so the DateTime format string can be
                // applied to it. For example, 22:30:00 becomes today at 22:30. Any days part of
                // the span is dropped, because only Hours, Minutes and Seconds are used.
                DateTime date = DateTime.Now.Date;
                TimeSpan startTime = sleepSchedule.StartTime;
                TimeSpan stopTime = sleepSchedule.EndTime;
                DateTime startTimeOnToday = new DateTime(date.Year, date.Month, date.Day, startTime.Hours, startTime.Minutes, startTime.Seconds);
                SetCellText(rowIndex, startTimeColumn, startTimeOnToday.ToString(StringTable.GetString337()));
                DateTime stopTimeOnToday = new DateTime(date.Year, date.Month, date.Day, stopTime.Hours, stopTime.Minutes, stopTime.Seconds);
                SetCellText(rowIndex, stopTimeColumn, stopTimeOnToday.ToString(StringTable.GetString337()));
                if (PowerScheduler.CanRun)
                {
                    SetCellBoolValue(rowIndex, extraOptionColumn, sleepSchedule.WakeAtEnd);
                }
                SetCellText(rowIndex, notesColumn, sleepSchedule.Frequency.Describe());
                setterGuard.SetBusy(false);
            }
        }
        /// <summary>
        /// Announces the schedule of the newly current row, except while LoadRows runs.
        /// </summary>
        protected override void OnCurrentCellChanged(EventArgs e)
        {
            base.OnCurrentCellChanged(e);
            if (!isLoading && CurrentRow != null)
            {
                int rowIndex = CurrentRow.Index;
                if (rowIndexIsValid(rowIndex))
                {
                    SleepSchedule sleepSchedule = sleepScheduleForRow(rowIndex);
                    if (sleepSchedule != null)
                    {
                        triggerEditSleepScheduleDialog(sleepSchedule);
                    }
                }
            }
        }
        /// <summary>
        /// Writes user checkbox changes back to the schedule and stamps LastChanged. Changes made
        /// while the setter guard is busy are ignored.
        /// </summary>
        protected override void OnCellValueChanged(DataGridViewCellEventArgs e)
        {
            if (!setterGuard.IsBusy())
            {
                if (!rowIndexIsValid(e.RowIndex))
                {
                    return;
                }
                if (CurrentCell != null)
                {
                    if (e.ColumnIndex == enabledColumn || e.ColumnIndex == extraOptionColumn)
                    {
                        SleepSchedule sleepSchedule = sleepScheduleForRow(e.RowIndex);
                        if (sleepSchedule != null)
                        {
                            bool boolValue = IsCellChecked(CurrentRow, e.ColumnIndex);
                            // Only the enabled column calls UpdateDisplay, since the working-time
                            // marker in the schedule column is redrawn there.
                            if (e.ColumnIndex == enabledColumn)
                            {
                                sleepSchedule.Enabled = boolValue;
                                sleepSchedule.LastChanged = DateTime.Now;
                                UpdateDisplay();
                            }
                            else if (e.ColumnIndex == extraOptionColumn)
                            {
                                sleepSchedule.WakeAtEnd = boolValue;
                                sleepSchedule.LastChanged = DateTime.Now;
                            }
                            triggerEditSleepScheduleDialog(sleepSchedule);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Sets every schedule's Enabled flag and its cell under the guard, so the per-cell
        /// write-back does not run once per row. It then raises one selection event and one display
        /// update.
        /// </summary>
        internal void SetAllEnabled(bool checkAll)
        {
            if (Rows.Count > 0)
            {
                setterGuard.SetBusy(true);
                foreach (DataGridViewRow row in Rows)
                {
                    var sleepSchedule = row.Tag as SleepSchedule;
                    if (sleepSchedule != null)
                    {
                        sleepSchedule.Enabled = checkAll;
                        sleepSchedule.LastChanged = DateTime.Now;
                        SetCellBoolValue(row.Index, enabledColumn, sleepSchedule.Enabled);
                    }
                }
                setterGuard.SetBusy(false);
                triggerEditSleepScheduleDialog(SelectedSchedule());
                UpdateDisplay();
            }
        }
        /// <summary>
        /// Rewrites the schedule column as a prefix plus the plan name, replacing the text
        /// refreshRow put there. Rows whose schedule is in working time get one prefix and red
        /// text, with yellow when selected. All other rows get another prefix and the grid's
        /// default colors.
        /// </summary>
        internal void UpdateDisplay()
        {
            foreach (DataGridViewRow row in Rows)
            {
                var sleepSchedule = row.Tag as SleepSchedule;
                DataGridViewCell cell = row.Cells[scheduleColumn];
                bool hasSleeperRunningAsCommands = sleepSchedule.IsWorkingTime;
                cell.Value = (hasSleeperRunningAsCommands ? StringTable.gdh() : StringTable.GetString10()) + sleepSchedule.SleepPlan.GetName();
                cell.Style.ForeColor = (hasSleeperRunningAsCommands) ? Color.Red : base.DefaultCellStyle.ForeColor;
                cell.Style.SelectionForeColor = (hasSleeperRunningAsCommands) ? Color.Yellow : base.DefaultCellStyle.SelectionForeColor;
            }
            stretchNotesColumn();
            // Refresh forces an immediate repaint so the color changes show at once.
            this.Refresh();
        }
        private SleepSchedule sleepScheduleForRow(int rowIndex)
        {
            return Rows[rowIndex].Tag as SleepSchedule;
        }
        /// <summary>
        /// The argument's schedule can be null, as raised by LoadRows on an empty grid.
        /// </summary>
        internal event EventHandler<ScheduleEventArgs> ScheduleSelected;
        private void triggerEditSleepScheduleDialog(SleepSchedule sleepSchedule)
        {
            this.ScheduleSelected?.Invoke(this, new ScheduleEventArgs(sleepSchedule));
        }
    }
}
