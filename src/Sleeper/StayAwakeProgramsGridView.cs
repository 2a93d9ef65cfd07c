/*
 * Shows PowerScheduler.StayAwakePrograms as grid rows, with each row's Tag holding its PolicyNames
 * object, and keeps the cells in step with those objects. BuildColumns creates the columns and
 * records their indices. ReloadItems fills the rows, and UpdateRow and its helpers write the
 * cells; after that a 10-second poll timer re-renders the live cells. Writes made by code are
 * wrapped in the ignoreEvents guard, so OnCellValueChanged only reacts to user edits of the two
 * checkbox columns and pushes them back into the PolicyNames object. Selection and edit changes
 * reach subscribers as RowChangedArgs through the rowChanged handlers.
 */
namespace Sleeper
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using Localization;
    using Activation;
    using Models;

    public class StayAwakeProgramsGridView : BetterGridView
    {
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// The col fields hold the indices returned by the Add helpers in BuildColumns. Every cell
        /// access goes through them, so they only mean something after BuildColumns has run.
        /// </summary>
        private int colActive;
        private int colApplying;
        private int colExecutable;
        private int colExecutableAccess;
        private int colCPUThresholdPercent;
        private int colNetwork;
        private int colDiskRate;
        private int colCaptions;
        private int colCalcMethod;
        /// <summary>
        /// Ticks every 10 seconds once started. ReloadItems starts it; BuildColumns, SuspendRefresh
        /// and ReloadItems itself stop it.
        /// </summary>
        private System.Windows.Forms.Timer pollTimer;
        private int colIsInGroup;
        /// <summary>
        /// True only while ReloadItems rebuilds the rows, so OnRowEnter does not report the
        /// selections made during the rebuild.
        /// </summary>
        private bool ignoreSelectionChanges;
        /// <summary>
        /// Multicast delegate changed by Add/RemoveRowChangedHandler and raised by ShowDetails.
        /// </summary>
        private EventHandler<RowChangedArgs> rowChanged;
        /// <summary>
        /// Held busy around cell writes made by code; OnCellValueChanged does nothing while it is
        /// busy.
        /// </summary>
        private ReentryGuard ignoreEvents = new ReentryGuard();
        /// <summary>
        /// Set busy by SuspendRefresh; only Timer_Tick checks it.
        /// </summary>
        private ReentryGuard isDisableUIEvents = new ReentryGuard();

        public StayAwakeProgramsGridView() => InitializeComponent();

        /// <summary>
        /// Sets the poll timer to 10000 ms but does not start it.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.pollTimer = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // pollTimer
            // 
            this.pollTimer.Interval = 10000;
            this.pollTimer.Tick += new System.EventHandler(this.Timer_Tick);
            // 
            // StayAwakeProgramsGridView
            // 
            this.RowTemplate.Height = 20;
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Stops polling and clears the rows before clearing the columns, because existing rows
        /// would not match the new column set. The order of the Add calls below fixes the index
        /// stored in each col field.
        /// </summary>
        internal void BuildColumns()
        {
            this.AllowUserToResizeColumns = true;
            this.BackgroundColor = Color.Honeydew;
            this.HorizontalScrollBar.Visible = false;
            this.pollTimer.Stop();
            this.Rows.Clear();
            this.Columns.Clear();
            this.colActive = this.AddCheckBoxColumnWithToolTip(StringTable.ColHead_Enabled(), 60, StringTable.ColToolTip_Enabled(), true);
            this.Columns[this.colActive].MinimumWidth = 40;
            this.colApplying = this.AddAlignedColumnWithToolTip(StringTable.GetString146(), 10, StringTable.ColHead_ApplyingTooltip(), DataGridViewContentAlignment.MiddleCenter);
            this.colExecutable = this.AddTextColumnWithToolTip(StringTable.GetString99(), 90, StringTable.ColToolTip_Program());
            this.Columns[this.colExecutable].MinimumWidth = 100;
            this.colExecutableAccess = this.AddAlignedColumnWithToolTip(StringTable.ColHead_Access(), 60, StringTable.ColToolTip_Access(), DataGridViewContentAlignment.MiddleCenter);
            this.colCPUThresholdPercent = this.AddAlignedColumnWithToolTip(StringTable.ColHead_CPU(), 60, StringTable.ColToolTip_CPU(), DataGridViewContentAlignment.MiddleCenter);
            this.colNetwork = this.AddAlignedColumnWithToolTip(StringTable.ColHead_Network(), 60, StringTable.ColToolTip_Network(), DataGridViewContentAlignment.MiddleCenter);
            this.colDiskRate = this.AddAlignedColumnWithToolTip(StringTable.ColHead_Disk(), 60, StringTable.ColToolTip_Disk(), DataGridViewContentAlignment.MiddleCenter);
            this.colCaptions = this.AddCheckBoxColumnWithToolTip(StringTable.ColHead_Captions(), 60, StringTable.ColToolTip_Captions_Line1() + Environment.NewLine + StringTable.ColToolTip_Captions_Line2(), true);
            this.Columns[this.colCaptions].MinimumWidth = 40;
            this.colCalcMethod = this.AddTextColumnWithToolTip(StringTable.ColHead_StayAwakeMethod(), 60, StringTable.ColToolTip_StayAwakeMethod_Line1() + Environment.NewLine + StringTable.ColToolTip_StayAwakeMethod_Line2());
            this.colIsInGroup = this.AddAlignedColumnWithToolTip(StringTable.ColHead_AdminPolicy(), 60, StringTable.ColToolTip_AdminPolicy(), DataGridViewContentAlignment.MiddleCenter);

            // With sorting off, rows keep the order in which ReloadItems added them from
            // PowerScheduler.StayAwakePrograms.
            this.DisableColumnSorting();
            this.RefreshVisibleColumns();
        }

        /// <summary>
        /// Only the timer's per-row refresh is suppressed; the other refresh methods still run.
        /// </summary>
        internal void SuspendRefresh()
        {
            this.isDisableUIEvents.SetBusy(true);
            this.pollTimer.Stop();
        }

        /// <summary>
        /// The program column takes whatever width the other columns leave, so this is rerun after
        /// size changes and row updates.
        /// </summary>
        private void RefreshVisibleColumns() => this.FitColumnToRemainingWidth(this.colExecutable);

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            this.RefreshVisibleColumns();
        }

        /// <summary>
        /// Replaces all rows with one per program, in list order. Polling stops and selection
        /// reports are suppressed during the rebuild. Afterwards the first row is selected and
        /// reported explicitly, because OnRowEnter ignores the selection changes made here.
        /// </summary>
        internal void ReloadItems()
        {
            this.pollTimer.Stop();
            this.ignoreSelectionChanges = true;

            this.Rows.Clear();
            foreach (PolicyNames stayAwakeProg in PowerScheduler.StayAwakePrograms)
            {
                // add the new item
                int rowIndex = this.Rows.Add();
                // The Tag links the row to its PolicyNames object for every other method, so it
                // must be set before UpdateRow reads it.
                this.Rows[rowIndex].Tag = stayAwakeProg;
                this.UpdateRow(rowIndex);
            }

            this.RefreshVisibleColumns();

            // With an empty list, subscribers still get RowChangedArgs carrying null.
            if (Rows.Count > 0)
            {
                CurrentCell = Rows[0].Cells[0];
                Rows[0].Selected = true;

                var ctl = GetTagAt(0);
                this.ShowSelectedSleepPolicy(ctl);
            }
            else
            {
                this.ShowSelectedSleepPolicy(null);
            }

            // Cleared only after the first row is selected, so that selection is reported once
            // rather than also through OnRowEnter.
            this.ignoreSelectionChanges = false;
            this.pollTimer.Start();
        }

        /// <summary>
        /// Re-renders every row from its PolicyNames object, keeping the rows, the selection and
        /// the timer as they are.
        /// </summary>
        internal void RefreshAllRows()
        {
            foreach (DataGridViewRow row in this.Rows)
            {
                this.UpdateRow(row.Index);
            }

            this.RefreshVisibleColumns();
        }

        /// <summary>
        /// Re-renders the current row and commits any edit in progress; without a current row it
        /// does nothing.
        /// </summary>
        internal void RefreshCurrentRow()
        {
            if (this.CurrentRow != null)
            {
                this.UpdateRow(this.CurrentRow.Index);
                this.EndEdit();
                this.RefreshVisibleColumns();
            }
        }

        /// <summary>
        /// Moves the current cell to the first row whose Tag matches and returns true. It returns
        /// false without changing the selection.
        /// </summary>
        internal bool SelectItem(PolicyNames stayAwakeProg)
        {
            foreach (DataGridViewRow row in this.Rows)
            {
                if (row.Tag is PolicyNames currentStayAwakeProg)
                {
                    if (currentStayAwakeProg == stayAwakeProg)
                    {
                        this.CurrentCell = row.Cells[0];
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Rows without a PolicyNames tag are skipped.
        /// </summary>
        internal int CountCheckedItems()
        {
            int nCount = 0;
            foreach (DataGridViewRow row in this.Rows)
            {
                if (this.GetTagAt(row.Index) is PolicyNames stayAwakeProg && stayAwakeProg.GetIsActive())
                {
                    nCount++;
                }
            }
            return nCount;
        }

        /// <summary>
        /// Sets every program active or inactive and mirrors that into the Enabled checkboxes under
        /// ignoreEvents, so OnCellValueChanged does not react row by row. Subscribers then get one
        /// notification for the current row. An empty grid only beeps.
        /// </summary>
        internal void SetAllChecked(bool isActive)
        {
            if (this.RowCount > 0)
            {
                this.ignoreEvents.SetBusy(true);
                foreach (DataGridViewRow row in this.Rows)
                {
                    var stayAwakeProg = this.GetTagAt(row.Index);
                    if (stayAwakeProg != null)
                    {
                        stayAwakeProg.SetIsActive(isActive);
                        this.SetCellBoolValue(row.Index, this.colActive, stayAwakeProg.GetIsActive());
                    }
                }
                this.ignoreEvents.SetBusy(false);

                this.ShowSelectedSleepPolicy(this.GetCurrentItem());
                Refresh();
            }
            else
                PowerScheduler.PlayBeep(false);
        }

        /// <summary>
        /// A program with no row in the grid is ignored.
        /// </summary>
        internal void RefreshItemRow(PolicyNames stayProg)
        {
            DataGridViewRow row = GetRow(stayProg);
            if (row != null)
            {
                this.ignoreEvents.SetBusy(true);
                this.UpdateRow(row.Index);
                this.InvalidateRow(row.Index);
                this.ignoreEvents.SetBusy(false);
            }
        }

        // Given an item, return it's GridView Row.
        private DataGridViewRow GetRow(PolicyNames stayProg)
        {
            // Tag is typed object, so == here compares references. When no row holds stayProg, the
            // method returns null.
            foreach (DataGridViewRow row in this.Rows)
            {
                if (row.Tag == stayProg)
                {
                    return row;
                }
            }
            return null;
        }
        /// <summary>
        /// Null when no row is current or when its Tag is not a PolicyNames.
        /// </summary>
        internal PolicyNames GetCurrentItem() => CurrentRow == null? null : CurrentRow.Tag as PolicyNames;

        private bool IsValidRowIndex(int rowIndex) => rowIndex >= 0 && rowIndex < RowCount;

        /// <summary>
        /// Writes every column of one row from its PolicyNames object. Out-of-range indices and
        /// untagged rows are ignored.
        /// </summary>
        private void UpdateRow(int rowIndex)
        {
            if (!IsValidRowIndex(rowIndex))
                return;

            var stayAwakeProg = GetTagAt(rowIndex);
            if (stayAwakeProg != null)
            {
                // The plain writes are guarded here. The captions and applying helpers that follow
                // set the guard themselves, so they run after it is released.
                this.ignoreEvents.SetBusy(true);
                this.SetCellBoolValue(rowIndex, this.colActive, stayAwakeProg.GetIsActive());
                this.UpdateProgramCell(rowIndex);
                this.SetItem(rowIndex, this.colExecutableAccess, string.Format(StringTable.ColVal_CPUPercent(), stayAwakeProg.GetExecutableAccess()));
                this.SetItem(rowIndex, this.colNetwork, TimeFormatter.FormatRate(stayAwakeProg.GetNetworkRate()));
                this.SetCellBoolValue(rowIndex, this.colCaptions, stayAwakeProg.IsEnabled());
                this.SetCellText(rowIndex, this.colCalcMethod, StayAwakeProgramsGridView.GetCalcMethodText(stayAwakeProg.CalculationMethod));
                this.SetItem(rowIndex, this.colIsInGroup, DateTimeFormatter.FormatDurationPattern(stayAwakeProg.GetDuration(), false));
                this.ignoreEvents.SetBusy(false);

                this.UpdateCaptionsCheckbox(rowIndex);
                this.UpdateIsApplying(rowIndex);
            }
        }

        /// <summary>
        /// Shows the value only while the program is running; otherwise the cell gets an empty
        /// string.
        /// </summary>
        private void SetItem(int rowIndex, int columnIndex, string value)
        {
            var stayAwakeProg = this.GetTagAt(rowIndex);
            if (stayAwakeProg != null)
                this.SetCellText(rowIndex, columnIndex, stayAwakeProg.IsRunning() ? value : string.Empty);
        }

        /// <summary>
        /// Any calculation method not listed here gives an empty cell.
        /// </summary>
        private static string GetCalcMethodText(StayAwakeCalculationMethod type)
        {
            switch (type)
            {
                case StayAwakeCalculationMethod.Simple:
                    return StringTable.ColVal_Calc_Simple();

                case StayAwakeCalculationMethod.MaxValueOverInterval:
                    return StringTable.ColVal_Calc_Max();

                case StayAwakeCalculationMethod.AverageValueOverInterval:
                    return StringTable.ColVal_Calc_Average();

                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Refreshes the live cells of one row. While the program is applying, the applying cell
        /// and the program name turn red (yellow when selected) and gain a tooltip naming the
        /// executable. CPU and disk are filled only for an active, running program that has
        /// performance data; otherwise both are blanked.
        /// </summary>
        private void UpdateIsApplying(int rowIndex)
        {
            if (!IsValidRowIndex(rowIndex))
                return;

            var stayAwakeProg = GetTagAt(rowIndex);
            if (stayAwakeProg != null)
            {
                this.ignoreEvents.SetBusy(true);
                string str;
                var stayAwakeIsApplied = stayAwakeProg.GetIsApplying(out str);
                this.SetCellText(rowIndex, this.colApplying, stayAwakeIsApplied ? StringTable.ColVal_Applying() : string.Empty);

                var cells = this.Rows[rowIndex].Cells;
                foreach (DataGridViewCell cell in new DataGridViewCell[] { cells[this.colApplying], cells[this.colExecutable] })
                {
                    cell.Style.ForeColor = stayAwakeIsApplied ? Color.Red : this.DefaultCellStyle.ForeColor;
                    cell.Style.SelectionForeColor = stayAwakeIsApplied ? Color.Yellow : this.DefaultCellStyle.SelectionForeColor;
                }

                // Makes the grid redisplay the cell after its text and style change.
                UpdateCellValue(colApplying, rowIndex);

                SetCellToolTip(rowIndex, colApplying, stayAwakeIsApplied ? (StringTable.SleepPreventedCauseText() + stayAwakeProg.GetExecutable() + StringTable.SleepPreventedText_UsingNoun()) : string.Empty);

                if (stayAwakeProg.GetIsActive() && stayAwakeProg.IsRunning() && stayAwakeProg.HasPerformanceData())
                {
                    float cpuLoadPrecent = stayAwakeProg.GetCpuLoad();
                    this.SetItem(rowIndex, this.colCPUThresholdPercent, string.Format(StringTable.ColVal_CPUPercent(), cpuLoadPrecent));
                    // Pink only when the load is strictly above CpuThreshold. For example, 12.5
                    // against a threshold of 10 is pink, while exactly 10 stays light green.
                    this.SetDataGridItemColor(rowIndex, this.colCPUThresholdPercent, (cpuLoadPrecent > stayAwakeProg.CpuThreshold));
                    UpdateCellValue(colCPUThresholdPercent, rowIndex);

                    float diskBytesPerSec = stayAwakeProg.GetDiskRate();
                    this.SetItem(rowIndex, this.colDiskRate, TimeFormatter.FormatRate(diskBytesPerSec));
                    // Disk follows the same rule: a rate strictly above DiskThreshold is pink.
                    this.SetDataGridItemColor(rowIndex, this.colDiskRate, (diskBytesPerSec > stayAwakeProg.DiskThreshold));
                    UpdateCellValue(colDiskRate, rowIndex);
                }
                else
                {
                    // Only the text is cleared; any back color set by an earlier reading stays on
                    // these cells.
                    this.SetCellText(rowIndex, this.colCPUThresholdPercent, string.Empty);
                    this.SetCellText(rowIndex, this.colDiskRate, string.Empty);
                }
                this.ignoreEvents.SetBusy(false);
            }
        }

        /// <summary>
        /// For an active program, the tooltip lists its groups, or shows a fallback string when
        /// FormatList returns null. Above that list goes a line with the type name and, if present,
        /// the group name in brackets. A nonzero group count is appended to the program name. An
        /// inactive program gets its plain name and an empty tooltip.
        /// </summary>
        private void UpdateProgramCell(int rowIndex)
        {
            var stayAwakeProg = GetTagAt(rowIndex);
            var strProgram = string.Empty;
            var strTooltip = string.Empty;
            var cell = this.Rows[rowIndex].Cells[this.colExecutable];

            if (stayAwakeProg != null)
            {
                strProgram = stayAwakeProg.GetExecutable();
                if (stayAwakeProg.GetIsActive())
                {
                    strTooltip = CsvFormatter.FormatList(StringTable.ColTooltip_AdminPolicyUsage(), stayAwakeProg.GetGroups()) ?? StringTable.GetString10();

                    var groupCount = stayAwakeProg.GetCalcGroupMarkerNames(out var typeName, out var groupName);
                    var line = typeName;
                    if (!string.IsNullOrWhiteSpace(groupName))
                    {
                        line = line + StringTable.ForGroup_ParenLeft() + groupName + StringTable.ForGroup_ParenRight();
                    }
                    if (!string.IsNullOrEmpty(line))
                    {
                        strTooltip = line + Environment.NewLine + strTooltip;
                    }
                    if (groupCount != 0)
                    {
                        strProgram += String.Format(StringTable.ColVal_IsInGroup2(), groupCount);
                    }
                }
            }

            // Writes only when the text or tooltip differs, since this runs for every row on each
            // 10-second tick.
            if ((string)cell.Value != strProgram)
            {
                SetCellText(rowIndex, colExecutable, strProgram);
            }
            if (cell.ToolTipText != strTooltip)
            {
                cell.ToolTipText = strTooltip;
            }
        }

        /// <summary>
        /// Only the back color changes: pink for over the limit, light green otherwise.
        /// </summary>
        private void SetDataGridItemColor(int rowIndex, int colIndex, bool overLimit) => Rows[rowIndex].Cells[colIndex].Style.BackColor = overLimit ? Color.Pink : Color.LightGreen;

        /// <summary>
        /// Reports the entered row unless ReloadItems is rebuilding, the index is out of range, or
        /// the row is already current.
        /// </summary>
        protected override void OnRowEnter(DataGridViewCellEventArgs e)
        {
            if (!this.ignoreSelectionChanges)
            {
                if (IsValidRowIndex(e.RowIndex))
                {
                    if (CurrentRow == null || CurrentRow.Index != e.RowIndex)
                    {
                        var stayAwakeProg = this.GetTagAt(e.RowIndex);
                        if (stayAwakeProg != null)
                            this.ShowSelectedSleepPolicy(stayAwakeProg);
                    }
                }
            }
        }

        /// <summary>
        /// Turns a user change to the Enabled or Captions checkbox into a change on the row's
        /// PolicyNames object, then reports the row. Other columns are ignored.
        /// </summary>
        protected override void OnCellValueChanged(DataGridViewCellEventArgs e)
        {
            if (!this.ignoreEvents.IsBusy())
            {
                if (!IsValidRowIndex(e.RowIndex))
                    return;

                if (CurrentCell != null)
                {
                    var ctl = this.GetTagAt(e.RowIndex);
                    if (ctl != null)
                    {
                        if (e.ColumnIndex == this.colActive || e.ColumnIndex == this.colCaptions)    // if we are changing the status of the "Enabled" Checkbox
                        {
                            var newVal = IsCellChecked(CurrentRow, e.ColumnIndex);
                            if (e.ColumnIndex == this.colActive)
                            {
                                ctl.SetIsActive(newVal);
                                // Changing Enabled can change whether captions may be enabled, so
                                // the captions checkbox is re-evaluated.
                                this.UpdateCaptionsCheckbox(e.RowIndex);
                            }
                            else if (e.ColumnIndex == this.colCaptions)
                            {
                                ctl.SetEnabled(newVal);
                            }
                            this.ShowSelectedSleepPolicy(ctl);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Enables the captions checkbox only when CanEnable allows it, then writes its checked
        /// state under the guard so the write is not taken for a user edit.
        /// </summary>
        private void UpdateCaptionsCheckbox(int rowIndex)
        {
            if (!IsValidRowIndex(rowIndex))
                return;

            var stayAwakeProg = this.GetTagAt(rowIndex);
            this.SetCheckBoxCellState(rowIndex, colCaptions, stayAwakeProg != null ? stayAwakeProg.CanEnable() : false);

            this.ignoreEvents.SetBusy(true);
            SetCellBoolValue(rowIndex, colCaptions, stayAwakeProg.IsEnabled());
            this.ignoreEvents.SetBusy(false);
        }

        private PolicyNames GetTagAt(int rowIndex) => this.Rows[rowIndex].Tag as PolicyNames;

        /// <summary>
        /// Adds a handler without a lock. Delegate.Combine builds a new list from the value read,
        /// and CompareExchange stores it only if rowChanged still holds that value; otherwise the
        /// loop retries with the newer value.
        /// </summary>
        internal void AddRowChangedHandler(EventHandler<RowChangedArgs> x)
        {
            var temp = rowChanged;
            EventHandler<RowChangedArgs> compare;
            do
            {
                compare = temp;
                EventHandler<RowChangedArgs> value = (EventHandler<RowChangedArgs>)Delegate.Combine(compare, x);
                temp = System.Threading.Interlocked.CompareExchange(ref rowChanged, value, compare);
            } while (temp != compare);
        }

        /// <summary>
        /// Uses the same compare-and-swap loop with Delegate.Remove. Removing a handler that is not
        /// subscribed leaves the list unchanged.
        /// </summary>
        internal void RemoveRowChangedHandler(EventHandler<RowChangedArgs> x)
        {
            var temp = rowChanged;
            EventHandler<RowChangedArgs> compare;
            do
            {
                compare = temp;
                EventHandler<RowChangedArgs> value = (EventHandler<RowChangedArgs>)Delegate.Remove(compare, x);
                temp = System.Threading.Interlocked.CompareExchange(ref rowChanged, value, compare);
            } while (temp != compare);
        }

        private void ShowDetails(RowChangedArgs args) => rowChanged?.Invoke(this, args);

        private void ShowSelectedSleepPolicy(PolicyNames stayAwake) => ShowDetails(new RowChangedArgs(stayAwake));

        /// <summary>
        /// On each tick, re-renders the applying, CPU, disk and program cells of every row, unless
        /// SuspendRefresh has marked isDisableUIEvents busy.
        /// </summary>
        private void Timer_Tick(object sender, EventArgs e)
        {
            if (!this.isDisableUIEvents.IsBusy())
            {
                for (var rowindex = 0; rowindex < RowCount; rowindex++)
                {
                    UpdateIsApplying(rowindex);
                    UpdateProgramCell(rowindex);
                }
            }
        }
    }
}
