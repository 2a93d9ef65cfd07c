/*
 * Provides a dialog that lists a capture target's runs in a checkbox grid and asks the user to
 * confirm removing the checked ones. The caller sets Target, TargetSet and SelectedRun before
 * showing it, and after an OK result reads SelectedRuns and IsDeleteFilesChecked. On load the
 * dialog sets up the grid's columns, fills it from Target, subscribes to its check-changed event
 * and wires the all-items checkbox to the grid's row counts. PerformanceCaptureRunsGridView runs
 * in virtual mode: its own list of RowItem objects holds each run and its checked flag, and cell
 * values, formatting, tooltips and header-click sorting all read from that list.
 */
using System.Linq;
using Activation;
using Localization;

namespace Sleeper
{
    public class RemoveCaptureRunsDialog : LimitSizingForm
    {
        /// <summary>
        /// These three fields are read in the Load handler, so the caller must set them before the
        /// form is shown. SelectedRun may be null, in which case no row is made current.
        /// </summary>
        internal CaptureTarget Target;
        internal CaptureTargetSet TargetSet;
        internal CaptureRun SelectedRun;

        #region Constructors

        public RemoveCaptureRunsDialog()
        {
            InitializeComponent();

            // Uses the running executable's own icon for the dialog.
            Icon = System.Drawing.Icon.ExtractAssociatedIcon(System.Windows.Forms.Application.ExecutablePath);
            Text = StringTable.TitlePrefix() + Text;

            // Lets the user resize the height as well as the width. The designer's minimum and
            // maximum sizes keep the width at 546 and the height between 300 and 1000.
            allowHorizontalSizingOnly = false;
        }

        #endregion Constructors

        #region Event Handlers

        private void DeleteRunsDialog_Load(object sender, System.EventArgs e)
        {
            // Columns must be built before LoadTarget, which relies on the column indices this
            // call records.
            dataGridView.ConfigureColumns(StringTable.DeleteColumnHeader());

            dataGridView.LoadTarget(Target, SelectedRun);

            dataGridView.AddSelectedChanged(new System.EventHandler(DataGridView_SelectedChanged));

            toolTipComponent.Active = PowerScheduler.Policy.EnableTooltips;

            // Runs after LoadTarget so that the row counts handed to the all-items checkbox apply
            // to the rows just loaded.
            DataGridView_SelectedChanged();

            // Dereferences Target, so a null Target fails here even though LoadTarget accepts
            // null.
            capturedPerformanceLabel.Text = StringTable.CaptureLabelStart() + Target.Name
                + StringTable.CaptureLabelMiddle() + TargetSet.GetDisplayName()
                + StringTable.GetString313();
            // Builds a quoted list of every target name in the set. The last name is joined with
            // AndSeparator and the others with GetString33; for targets A, B and C this gives "A",
            // "B" and "C" with the two separators in between. This text replaces the tooltip the
            // designer set on the checkbox.
            string performanceCaptureRunNames = string.Empty;
            for (int performanceCaptureRunNameIndex = 0; performanceCaptureRunNameIndex < TargetSet.Targets.Count; performanceCaptureRunNameIndex++)
            {
                if (performanceCaptureRunNameIndex > 0)
                {
                    performanceCaptureRunNames += (performanceCaptureRunNameIndex == TargetSet.Targets.Count - 1 ? StringTable.
                        AndSeparator() : StringTable.GetString33());
                }
                performanceCaptureRunNames = performanceCaptureRunNames + StringTable.Quote()
                    + TargetSet.Targets[performanceCaptureRunNameIndex].Name + StringTable.Quote();
            }
            toolTipComponent.SetToolTip(deleteVersionsCheckBox, StringTable.DeleteRunsPrefix()
                + performanceCaptureRunNames + StringTable.DeleteFilesToolTipSuffix());
        }

        /// <summary>
        /// Gives the all-items checkbox callbacks that count all rows and checked rows and that
        /// check or uncheck every row, then refreshes its state.
        /// </summary>
        private void DataGridView_SelectedChanged()
        {
            AllItemsCheckBox allItemsCheckBox = outerAllItemsCheckBox;
            allItemsCheckBox.GetNumberOfItems = new AllItemsCheckBox.RepaintHandler(CountRows);
            allItemsCheckBox.GetNumberOfSelectedItems = new AllItemsCheckBox.CountProvider(CountCheckedRows);
            allItemsCheckBox.SetSelectedItems = new AllItemsCheckBox.RowSelector(dataGridView.SetAllChecked);
            allItemsCheckBox.NoneSelectedStateLabel = StringTable.NoneSelectedText();
            allItemsCheckBox.SetCheckState(false);
        }

        /// <summary>
        /// Raised by the grid whenever a single check cell changes, so the all-items checkbox can
        /// update its three-state display.
        /// </summary>
        private void DataGridView_SelectedChanged(object sender, System.EventArgs e)
        {
            outerAllItemsCheckBox.SetCheckState(false);
        }

        /// <summary>
        /// The button carries no DialogResult, so the form closes only when this handler sets one.
        /// Without OK the dialog stays open when the user declines the confirmation.
        /// </summary>
        private void DeleteButton_Click(object sender, System.EventArgs e)
        {
            // When no runs are checked, the dialog closes with Cancel and shows no confirmation.
            if (SelectedRuns().Count > 0)
            {
                int totalNumberOfVersionsToDelete = 0;

                // With file deletion on, the count is runs times targets, including only the pairs
                // whose combined path File.Exists reports. For 2 checked runs and 3 targets where
                // every path exists, the count is 6. A path that throws is skipped and not
                // counted.
                if (IsDeleteFilesChecked())
                {
                    foreach (CaptureRun runToDelete in SelectedRuns())
                    {
                        foreach (CaptureTarget captureTarget in TargetSet.Targets)
                        {
                            try
                            {
                                if (System.IO.File.Exists(
                                    System.IO.Path.Combine(
                                        TargetSet.GetDirectoryPath(), captureTarget.GetFolderName(), runToDelete.GetDirectoryName())))
                                {
                                    totalNumberOfVersionsToDelete++;
                                }
                            }
                            catch (System.Exception)
                            {
                            }
                        }
                    }
                }
                else
                {
                    // Without file deletion, the count is simply the number of checked runs.
                    totalNumberOfVersionsToDelete = SelectedRuns().Count;
                }

                if (MessageDialogs.AskYesNo(
                    this, StringTable.DeleteRunsPrefix()
                    + CsvFormatter.FormatCount(StringTable.RunUnit(), totalNumberOfVersionsToDelete) + StringTable.SentenceEnd()))
                {
                    DialogResult = System.Windows.Forms.DialogResult.OK;
                }
            }
            else
            {
                DialogResult = System.Windows.Forms.DialogResult.Cancel;
            }
        }

        #endregion Event Handlers

        #region Clean-Up

        protected override void OnFormClosed(System.Windows.Forms.FormClosedEventArgs e)
        {
            // Delegate.Remove matches by target and method, so this new delegate instance removes
            // the one that was added in Load.
            dataGridView.RemoveSelectedChanged(new System.EventHandler(DataGridView_SelectedChanged));

            base.OnFormClosed(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion Clean-Up

        /// <summary>
        /// Passed to the all-items checkbox as its total-row callback.
        /// </summary>
        private int CountRows()
        {
            return dataGridView.Rows.Count;
        }

        /// <summary>
        /// Passed to the all-items checkbox as its checked-row callback.
        /// </summary>
        private int CountCheckedRows()
        {
            return dataGridView.CheckedRuns().Count;
        }

        #region Windows Form Designer Generated Code

        /// <summary>
        /// Designer layout. The cancel button carries DialogResult.Cancel and is the form's
        /// CancelButton, so Escape or a click on it closes the form. Delete is the AcceptButton but
        /// carries no result of its own.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
            this.removeButton = new System.Windows.Forms.Button();
            this.deleteButton = new System.Windows.Forms.Button();
            this.dataGridView = new Sleeper.PerformanceCaptureRunsGridView();
            this.toolTipComponent = new Sleeper.BetterToolTip(this.components);
            this.deleteVersionsCheckBox = new System.Windows.Forms.CheckBox();
            this.outerAllItemsCheckBox = new Sleeper.AllItemsCheckBox();
            this.capturedPerformanceLabel = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // removeButton
            // 
            this.removeButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.removeButton.AutoSize = true;
            this.removeButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.removeButton.Location = new System.Drawing.Point(465, 395);
            this.removeButton.Name = StringTable.CancelButtonName();
            this.removeButton.Size = new System.Drawing.Size(50, 23);
            this.removeButton.TabIndex = 5;
            this.removeButton.Text = StringTable.CancelButtonText();
            this.removeButton.UseVisualStyleBackColor = true;
            // 
            // deleteButton
            // 
            this.deleteButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.deleteButton.AutoSize = true;
            this.deleteButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.deleteButton.Location = new System.Drawing.Point(409, 395);
            this.deleteButton.Name = StringTable.DeleteButtonName();
            this.deleteButton.Size = new System.Drawing.Size(50, 23);
            this.deleteButton.TabIndex = 4;
            this.deleteButton.Text = StringTable.DeleteButtonText();
            this.deleteButton.UseVisualStyleBackColor = true;
            this.deleteButton.Click += new System.EventHandler(this.DeleteButton_Click);
            // 
            // dataGridView
            // 
            this.dataGridView.AllowUserToAddRows = false;
            this.dataGridView.AllowUserToDeleteRows = false;
            this.dataGridView.AllowUserToResizeRows = false;
            this.dataGridView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dataGridView.BackgroundColor = System.Drawing.SystemColors.Control;
            this.dataGridView.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle5.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle5.Font = new System.Drawing.Font(StringTable.GridFontName(), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle5.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle5.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle5.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle5.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridView.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle5;
            this.dataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewCellStyle6.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle6.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle6.Font = new System.Drawing.Font(StringTable.GridFontName(), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle6.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle6.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle6.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle6.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridView.DefaultCellStyle = dataGridViewCellStyle6;
            this.dataGridView.Location = new System.Drawing.Point(12, 37);
            this.dataGridView.MultiSelect = false;
            this.dataGridView.Name = StringTable.GridName();
            this.dataGridView.RowHeadersVisible = false;
            this.dataGridView.RowTemplate.Height = 20;
            this.dataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.dataGridView.Size = new System.Drawing.Size(506, 349);
            this.dataGridView.StandardTab = true;
            this.dataGridView.TabIndex = 1;
            // 
            // deleteVersionsCheckBox
            // 
            this.deleteVersionsCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.deleteVersionsCheckBox.AutoSize = true;
            this.deleteVersionsCheckBox.Checked = true;
            this.deleteVersionsCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.deleteVersionsCheckBox.Location = new System.Drawing.Point(100, 399);
            this.deleteVersionsCheckBox.Name = StringTable.DeleteFilesCheckBoxName();
            this.deleteVersionsCheckBox.Size = new System.Drawing.Size(303, 17);
            this.deleteVersionsCheckBox.TabIndex = 3;
            this.deleteVersionsCheckBox.Text = StringTable.DeleteFilesCheckBoxText();
            this.toolTipComponent.SetToolTip(this.deleteVersionsCheckBox, StringTable.DeleteFilesCheckBoxToolTip());
            this.deleteVersionsCheckBox.UseVisualStyleBackColor = true;
            // 
            // outerAllItemsCheckBox
            // 
            this.outerAllItemsCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.outerAllItemsCheckBox.AutoSize = true;
            this.outerAllItemsCheckBox.Location = new System.Drawing.Point(15, 399);
            this.outerAllItemsCheckBox.Name = StringTable.AllItemsCheckBoxName();
            this.outerAllItemsCheckBox.Size = new System.Drawing.Size(79, 17);
            this.outerAllItemsCheckBox.TabIndex = 2;
            this.outerAllItemsCheckBox.Text = StringTable.AllItemsCheckBoxText();
            this.outerAllItemsCheckBox.ThreeState = true;
            this.toolTipComponent.SetToolTip(this.outerAllItemsCheckBox, StringTable.AllItemsCheckBoxToolTip());
            this.outerAllItemsCheckBox.UseVisualStyleBackColor = true;
            // 
            // capturedPerformanceLabel
            // 
            this.capturedPerformanceLabel.Location = new System.Drawing.Point(12, 4);
            this.capturedPerformanceLabel.Name = StringTable.LabelName();
            this.capturedPerformanceLabel.Size = new System.Drawing.Size(506, 28);
            this.capturedPerformanceLabel.TabIndex = 0;
            this.capturedPerformanceLabel.Text = StringTable.LabelText();
            this.capturedPerformanceLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // RemoveCaptureRunsDialog
            // 
            this.AcceptButton = this.deleteButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.removeButton;
            this.ClientSize = new System.Drawing.Size(530, 427);
            this.Controls.Add(this.outerAllItemsCheckBox);
            this.Controls.Add(this.deleteVersionsCheckBox);
            this.Controls.Add(this.capturedPerformanceLabel);
            this.Controls.Add(this.dataGridView);
            this.Controls.Add(this.removeButton);
            this.Controls.Add(this.deleteButton);
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(546, 1000);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(546, 300);
            this.Name = StringTable.DialogName();
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = StringTable.DialogTitle();
            this.Load += new System.EventHandler(this.DeleteRunsDialog_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #region Properties

        /// <summary>
        /// Read by the caller after the dialog closes with OK to decide whether run files are
        /// removed as well.
        /// </summary>
        internal bool IsDeleteFilesChecked()
        {
            return deleteVersionsCheckBox.Checked;
        }

        /// <summary>
        /// Returns a new list on each call, built from the grid's checked rows in their current
        /// display order.
        /// </summary>
        internal System.Collections.Generic.List<CaptureRun> SelectedRuns()
        {
            return dataGridView.CheckedRuns();
        }

        #endregion Properties

        private System.Windows.Forms.Button removeButton;
        private System.Windows.Forms.Button deleteButton;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Grid that holds the runs and their check state. It is filled by LoadTarget in the Load
        /// handler.
        /// </summary>
        private PerformanceCaptureRunsGridView dataGridView;
        private BetterToolTip toolTipComponent;
        private System.Windows.Forms.Label capturedPerformanceLabel;
        private System.Windows.Forms.CheckBox deleteVersionsCheckBox;
        private AllItemsCheckBox outerAllItemsCheckBox;

        #endregion Windows Form Designer Generated Code
    }

    /// <summary>
    /// Each column index field stores the value returned when ConfigureColumns adds that column.
    /// All cell callbacks compare against these fields, so they are valid only after
    /// ConfigureColumns has run.
    /// </summary>
    public class PerformanceCaptureRunsGridView : BetterGridView
    {
        private System.ComponentModel.IContainer components = null;
        private int selectedColumnIndex;
        private int dateTimePerformanceColumnIndex;
        private int dateTimeRecordingColumnIndex;
        private int hoursPerformanceColumnIndex;
        private int numberOfPerformanceRunsColumnIndex;
        /// <summary>
        /// The run source. It is also the lock object shared by LoadTarget and SetAllChecked.
        /// </summary>
        private CaptureTarget target;

        public PerformanceCaptureRunsGridView()
            : base()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            SuspendLayout();
            // 
            // RowTemplate
            // 
            RowTemplate.Height = 20;
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            ResumeLayout(false);
        }

        private int SelectedColumnIndex
        {
            get { return selectedColumnIndex; }
        }

        #region Event Handlers

        /// <summary>
        /// Refits the last column whenever the grid's size changes.
        /// </summary>
        protected override void OnSizeChanged(System.EventArgs e)
        {
            base.OnSizeChanged(e);

            ResizeCommentColumn();
        }

        #endregion Event Handlers

        /// <summary>
        /// Holds one grid row's run and check state. It has no equality overrides, so rowLookup
        /// keys on the instance's reference.
        /// </summary>
        private class RowItem
        {
            internal bool isChecked;
            internal CaptureRun run;
        }

        private string checkColumnHeader = StringTable.DefaultColumnHeader();
        private System.Collections.Generic.List<RowItem> rows = new System.Collections.Generic.List<RowItem>();
        /// <summary>
        /// Maps each RowItem to its current index in rows. It is rebuilt after every load and every
        /// sort so that a focused item can be found again.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<RowItem, int> rowLookup = new System.Collections.Generic.Dictionary<RowItem, int>();
        /// <summary>
        /// Walks rows in display order and collects the runs whose flag is set. The result is an
        /// empty list when nothing is checked or nothing is loaded.
        /// </summary>
        internal System.Collections.Generic.List<CaptureRun> CheckedRuns()
        {
            System.Collections.Generic.List<CaptureRun> checkedRuns = new System.Collections.Generic.List<CaptureRun>();

            foreach (RowItem row in rows)
                if (row.isChecked)
                    checkedRuns.Add(row.run);

            return checkedRuns;
        }

        #region Methods

        internal void ConfigureColumns(string checkColumnHeader)
        {
            this.checkColumnHeader = checkColumnHeader;

            AllowUserToResizeColumns = true;
            HorizontalScrollBar.Visible = false;
            // Virtual mode means the grid stores no values. Each cell is filled on demand by
            // OnCellValueNeeded from the rows list.
            VirtualMode = true;
            Rows.Clear();
            Columns.Clear();

            selectedColumnIndex = AddCheckBoxColumnWithToolTip(this.checkColumnHeader, 60, this.checkColumnHeader + StringTable.CheckColumnToolTipSuffix(), true);
            dateTimePerformanceColumnIndex = AddTextColumnWithToolTip(StringTable.StartedColumnHeader(), 120, StringTable.StartedColumnToolTip());
            dateTimeRecordingColumnIndex = AddTextColumnWithToolTip(StringTable.EndedColumnHeader(), 120, StringTable.EndedColumnToolTip());
            hoursPerformanceColumnIndex = AddAlignedColumnWithToolTip(StringTable.DurationColumnHeader(), 100, StringTable.DurationColumnToolTip(), System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter);
            numberOfPerformanceRunsColumnIndex = AddAlignedColumnWithToolTip(StringTable.CountColumnHeader(), 100, StringTable.CountColumnToolTip(), System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter);

            // Fixed widths: the last column instead absorbs any leftover space through
            // ResizeCommentColumn.
            foreach (System.Windows.Forms.DataGridViewColumn column in Columns)
                column.Resizable = System.Windows.Forms.DataGridViewTriState.False;

            ResizeCommentColumn();

            ShowCellToolTips = PowerScheduler.Policy.EnableTooltips;
        }

        internal void OnInitialized()
        {
        }

        /// <summary>
        /// Sets every row's flag under the target lock and repaints only the check column. It
        /// raises no SelectedChanged event, and it does nothing when no target is loaded.
        /// </summary>
        internal void SetAllChecked(bool selected)
        {
            if (target != null)
            {
                lock (target)
                {
                    foreach (RowItem row in rows)
                        row.isChecked = selected;
                }
                InvalidateColumn(selectedColumnIndex);
            }
        }

        /// <summary>
        /// A column index of -1 selects the check column. The row is selected only if the indices
        /// pass validation and the row is visible, after which it is scrolled into view.
        /// </summary>
        internal void SelectRow(int rowIndex, int columnIndex = -1)
        {
            if (columnIndex == -1)
                columnIndex = SelectedColumnIndex;

            if (IsCellIndexValid(rowIndex, columnIndex))
            {
                System.Windows.Forms.DataGridViewRow row = Rows[rowIndex];
                if (row.Visible)
                {
                    row.Selected = true;
                    CurrentCell = row.Cells[columnIndex];
                    EnsureCurrentRowVisible();
                }
            }
        }

        /// <summary>
        /// Checks both the grid's row count and the backing list, since in virtual mode the two
        /// must agree before rows can be indexed.
        /// </summary>
        private bool IsCellIndexValid(int rowIndex, int columnIndex)
        {
            return rowIndex < Rows.Count && rowIndex >= 0 && columnIndex < Columns.Count && columnIndex >= 0
                && rows != null && rowIndex < rows.Count;
        }

        private bool IsRowIndexValid(int rowIndex)
        {
            return rowIndex < Rows.Count && rowIndex >= 0 && rows != null && rowIndex < rows.Count;
        }

        /// <summary>
        /// Rebuilds rows from the target's runs with the newest Started first. Drawing is suspended
        /// during the rebuild so the grid does not repaint half-filled. A null target leaves the
        /// grid empty.
        /// </summary>
        internal void LoadTarget(CaptureTarget target, CaptureRun useThisPerformanceCaptureRun)
        {
            this.target = target;

            SuspendDrawing();

            Rows.Clear();

            rows = new System.Collections.Generic.List<RowItem>();
            if (this.target != null)
            {
                lock (this.target)
                {
                    foreach (CaptureRun performanceCaptureRun in this.target.Runs.OrderByDescending(v => v.Started))
                        rows.Add(new RowItem
                        {
                            run = performanceCaptureRun
                        });
                }
            }

            // Records the start column with false as its sort state, in line with the newest-first
            // order just built.
            SetColumnSortParams(dateTimePerformanceColumnIndex, false);
            // Only the row count is given to the grid; values come from OnCellValueNeeded.
            AddRows(rows.Count);

            rowLookup.Clear();
            for (int rowItemIndex = 0; rowItemIndex < rows.Count; rowItemIndex++)
                rowLookup.Add(rows[rowItemIndex], rowItemIndex);

            // Finds the requested run by reference and makes its check cell current. A run not in
            // the list leaves the current cell unchanged.
            if (useThisPerformanceCaptureRun != null)
                for (int rowIndex = 0; rowIndex < RowCount; rowIndex++)
                    if (ReferenceEquals(rows[rowIndex].run, useThisPerformanceCaptureRun))
                    {
                        CurrentCell = Rows[rowIndex].Cells[SelectedColumnIndex];
                        break;
                    }

            ResizeCommentColumn();

            ResumeDrawing(false);
        }

        #endregion Methods

        #region Event Handlers

        /// <summary>
        /// Provides the raw value for a virtual cell from the matching RowItem. Out-of-range
        /// requests are ignored and leave the value empty.
        /// </summary>
        protected override void OnCellValueNeeded(System.Windows.Forms.DataGridViewCellValueEventArgs e)
        {
            if (!IsCellIndexValid(e.RowIndex, e.ColumnIndex))
                return;

            RowItem row = rows[e.RowIndex];
            CaptureRun run = row.run;

            if (e.ColumnIndex == selectedColumnIndex)
                e.Value = row.isChecked;
            else if (e.ColumnIndex == dateTimePerformanceColumnIndex)
                e.Value = run.Started;
            else if (e.ColumnIndex == dateTimeRecordingColumnIndex)
                e.Value = run.Ended;
            else if (e.ColumnIndex == hoursPerformanceColumnIndex)
                e.Value = run.GetDuration();
            else if (e.ColumnIndex == numberOfPerformanceRunsColumnIndex)
                e.Value = run.Records.Count;
        }

        private System.EventHandler selectedChanged;
        #region Events

        /// <summary>
        /// Lock-free subscribe: it combines the handler with the snapshot and swaps the result in
        /// only if the field still holds that snapshot. If another thread changed the field in
        /// between, it retries with the new value.
        /// </summary>
        internal void AddSelectedChanged(System.EventHandler value)
        {
            System.EventHandler currentValue = selectedChanged;
            System.EventHandler preValue;
            do
            {
                preValue = currentValue;
                System.EventHandler newValue = (System.EventHandler)System.Delegate.Combine(preValue, value);
                currentValue = System.Threading.Interlocked.CompareExchange(ref selectedChanged, newValue, preValue);
            } while (!System.Object.ReferenceEquals(currentValue, preValue));
        }

        /// <summary>
        /// The same compare-and-swap loop as AddSelectedChanged, using Delegate.Remove. Removing a
        /// handler that was never added leaves the field as it was.
        /// </summary>
        internal void RemoveSelectedChanged(System.EventHandler value)
        {
            System.EventHandler currentValue = selectedChanged;
            System.EventHandler preValue;
            do
            {
                preValue = currentValue;
                System.EventHandler newValue = (System.EventHandler)System.Delegate.Remove(preValue, value);
                currentValue = System.Threading.Interlocked.CompareExchange(ref selectedChanged, newValue, preValue);
            } while (!System.Object.ReferenceEquals(currentValue, preValue));
        }
        #endregion Events

        protected void RaiseSelectedChangedEvent()
        {
            selectedChanged?.Invoke(this, new System.EventArgs());
        }

        private bool resizing;
        /// <summary>
        /// A click in the check column stores the cell's new value. The resizing flag suppresses
        /// the change.
        /// </summary>
        protected override void OnCellValueChanged(System.Windows.Forms.DataGridViewCellEventArgs e)
        {
            if (!IsCellIndexValid(e.RowIndex, e.ColumnIndex))
                return;

            if (!resizing)
                if (e.ColumnIndex == selectedColumnIndex)
                {
                    RowItem row = rows[e.RowIndex];
                    // Reads EditedFormattedValue rather than Value because in virtual mode the
                    // cell holds no stored value; the edited checkbox state is the one that
                    // counts.
                    row.isChecked = (bool)this[e.ColumnIndex, e.RowIndex].EditedFormattedValue;
                    RaiseSelectedChangedEvent();
                }
        }

        /// <summary>
        /// Stretches the count column, which is the last one, to fill the remaining width.
        /// </summary>
        private void ResizeCommentColumn()
        {
            FitColumnToRemainingWidth(numberOfPerformanceRunsColumnIndex);
        }

        /// <summary>
        /// Turns the start, end and duration values into display text. The count column is shown
        /// unformatted, and null values are left alone.
        /// </summary>
        protected override void OnCellFormatting(System.Windows.Forms.DataGridViewCellFormattingEventArgs e)
        {
            if (e.Value == null)
                return;

            if (!IsCellIndexValid(e.RowIndex, e.ColumnIndex))
                return;

            CaptureRun run = rows[e.RowIndex].run;
            if (e.ColumnIndex == dateTimePerformanceColumnIndex)
            {
                e.Value = DateTimeFormatter.FormatDateAndTimeSeconds(run.Started);
                e.FormattingApplied = true;
            }
            else if (e.ColumnIndex == dateTimeRecordingColumnIndex)
            {
                e.Value = DateTimeFormatter.FormatDateAndTimeSeconds(run.Ended);
                e.FormattingApplied = true;
            }
            else if (e.ColumnIndex == hoursPerformanceColumnIndex)
            {
                e.Value = DurationFormatting.FormatHoursMinutes(run.GetDuration());
                e.FormattingApplied = true;
            }
        }

        /// <summary>
        /// Reorders rows in place. When IsAscending is not true, the order is descending.
        /// </summary>
        private void SortRows<T>(System.Func<RowItem, T> orderByFunction)
        {
            rows = (sortParams.IsAscending == true
                ? rows.OrderBy(orderByFunction)
                : rows.OrderByDescending(orderByFunction)).ToList();
        }

        protected override void OnColumnHeaderMouseClick(System.Windows.Forms.DataGridViewCellMouseEventArgs e)
        {
            base.OnColumnHeaderMouseClick(e);

            // Validating row 0 makes a click on the header of an empty grid do nothing.
            if (!IsCellIndexValid(0, e.ColumnIndex))
                return;

            // Remembers the focused RowItem and column so that focus can follow the same run after
            // the reorder.
            RowItem focussedRow = null;
            int focussedColumnIndex = -1;
            if (CurrentRow != null && IsRowIndexValid(CurrentRow.Index))
            {
                focussedRow = rows[CurrentRow.Index];
                focussedColumnIndex = CurrentCell.ColumnIndex;
            }

            ReverseColumnSortParams(e.ColumnIndex);

            if (e.ColumnIndex == selectedColumnIndex) SortRows(v => v.isChecked);
            else if (e.ColumnIndex == dateTimePerformanceColumnIndex) SortRows(v => v.run.Started);
            else if (e.ColumnIndex == dateTimeRecordingColumnIndex) SortRows(v => v.run.Ended);
            else if (e.ColumnIndex == hoursPerformanceColumnIndex) SortRows(v => v.run.GetDuration());
            else if (e.ColumnIndex == numberOfPerformanceRunsColumnIndex) SortRows(v => v.run.Records.Count);
            else return;

            // Each index has changed after sorting, so the lookup is rebuilt before the remembered
            // item is searched for.
            rowLookup.Clear();
            for (int rowIndex = 0; rowIndex < rows.Count; rowIndex++)
                rowLookup.Add(rows[rowIndex], rowIndex);
            if (focussedRow != null && rowLookup.ContainsKey(focussedRow))
            {
                int rowIndex = rowLookup[focussedRow];
                SelectRow(rowIndex, focussedColumnIndex);
            }
            else
                SelectRow(0);

            OnSorted(new System.EventArgs());
            // A repaint is enough for the new order to show, because virtual mode fetches values
            // again from the reordered list.
            Invalidate();
        }

        /// <summary>
        /// Tooltips show the full start and end times in the StringTable format and a longer
        /// duration text. The count column has no tooltip.
        /// </summary>
        protected override void OnCellToolTipTextNeeded(System.Windows.Forms.DataGridViewCellToolTipTextNeededEventArgs e)
        {
            if (!IsCellIndexValid(e.RowIndex, e.ColumnIndex))
                return;

            CaptureRun run = rows[e.RowIndex].run;
            if (e.ColumnIndex == dateTimePerformanceColumnIndex)
                e.ToolTipText = run.Started.ToString(StringTable.GetString352());
            else if (e.ColumnIndex == dateTimeRecordingColumnIndex)
                e.ToolTipText = run.Ended.ToString(StringTable.GetString352());
            else if (e.ColumnIndex == hoursPerformanceColumnIndex)
                e.ToolTipText = DateTimeFormatter.FormatDuration(run.GetDuration(), false);
        }

        #endregion Event Handlers
    }
}
