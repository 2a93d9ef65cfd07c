using System.Collections.Generic;
using System.Linq;
using Activation;
using Models;
using System;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using System.Text;
using Sleeper;
using Localization;

namespace Sleeper
{
	public class SleepJournalGridView : BetterGridView
	{
		// IContainer
		private System.ComponentModel.IContainer components;

		// Column indexes
		private int _duraColIndex;
		private int _powerColIndex;
		private int _startColIndex;
		private int _reasonColIndex;
		private int _reasonSrcColIndex;
		private int _durnextColIndex;
		private int _endColIndex;

		// Current sleep entries
		private bool _ignoreRowSelection;
		private List<SleepEntry> _entries = new List<SleepEntry>();
		/// <summary>
		/// SleepEntry does not override Equals or GetHashCode, so lookups here match by object
		/// reference. Only the instances held in _entries are found.
		/// </summary>
		private readonly Dictionary<SleepEntry, int> _entryIndexes = new Dictionary<SleepEntry, int>();

		// Class to contain information for a journal table row
		private class SleepEntry
		{
			internal PowerRecord StartRecord;
			internal PowerRecord EndRecord;
			internal TimeSpan SleepDuration;
			internal string StartLabel;
			internal string EndLabel;
			internal string StateText;
			/// <summary>
			/// This is derived from the two records, so it always reflects their timestamps rather
			/// than a stored value.
			/// </summary>
			internal TimeSpan Duration => EndRecord.GetTime() - StartRecord.GetTime();
		}

		// Constructor
		public SleepJournalGridView()
		{
			InitializeComponent();
		}

		// Initialize custom components; called by constructor
		private void InitializeComponent()
		{
			((System.ComponentModel.ISupportInitialize)this).BeginInit();
			this.SuspendLayout();
			this.RowTemplate.Height = 20;
			((System.ComponentModel.ISupportInitialize)this).EndInit();
			this.ResumeLayout(false);
		}
		
		// Get sleep timestamp from selected row index
		internal DateTime GetStartTime(int index)
		{
			// DateTime.MinValue is returned for an out-of-range index, and callers must treat it
			// as "no row".
			if (!CheckRowIndex(index)) return DateTime.MinValue;
			return _entries[index].StartRecord.GetTime();
		}

		// Get awake timestamp from selected row index
		internal DateTime GetEndTime(int index)
		{
			if (!CheckRowIndex(index)) return DateTime.MinValue;
			return _entries[index].EndRecord.GetTime();
		}

		// Get sleep row object of the current row
		internal PowerRecord GetCurrentRecord()
		{
			if (CurrentRow == null || !CheckRowIndex(CurrentRow.Index)) return null;
			return _entries[CurrentRow.Index].StartRecord;
		}

		/// <summary>
		/// Extract events for the sleep event table
		/// </summary>
		/// <returns></returns>
		private List<SleepEntry> ExtractTableRows()
		{
			// Start with empty entries
			List<SleepEntry> displayEntries = new List<SleepEntry>();

			// PowerRecords is only read while DataLock is held, so the list cannot change between
			// the Count check and the indexed read inside the loop.
			lock (PowerScheduler.DataLock)
			{

				// Work through the timeline looking for sleep and awake state changes
				PowerRecord lastStateEntry = null;
				PowerRecord lastAwakeEntry = null;
				var lastStateTime = DateTime.MinValue;
				var lastAwakeTime = DateTime.MinValue;
				// TimeSpan.MinValue means "not measured yet". GetDurationString turns it into an
				// empty string, and the checks further down copy a duration into a row only once
				// it has been replaced.
				var lastSleepDuration = TimeSpan.MinValue;
				var sleepDuration = TimeSpan.MinValue;

				for (int count = 0; count < PowerScheduler.PowerRecords.Count; count++)
				{
					var journalEntry = PowerScheduler.PowerRecords[count];

					if (journalEntry.GetState() == MachinePowerState.Suspended || journalEntry.GetState() == MachinePowerState.Hibernating)
					{
						// Transition state is either to Suspend or Hibernate, save this entry
						lastStateEntry = journalEntry;
						if (lastAwakeTime > DateTime.MinValue)
						{
							// This is the time from the last Awake record to this suspend or
							// hibernate record. For example, awake at 10:00 and suspended at 12:30
							// gives 2:30. It stays unset until at least one Awake record has been
							// seen.
							sleepDuration = lastStateEntry.GetTime() - lastAwakeTime;
						}
					}
					else if (journalEntry.GetState() == MachinePowerState.NoSleepOn)
					{
						// Transition state is Nosleep On, save this entry
						lastAwakeEntry = journalEntry;
						if (lastStateTime > DateTime.MinValue)
						{
							// This is measured from lastStateTime, which only an Awake record
							// sets, so a NoSleepOn record that comes before any Awake record
							// leaves lastSleepDuration unset.
							lastSleepDuration = lastAwakeEntry.GetTime() - lastStateTime;
						}
					}
					else if (journalEntry.GetState() == MachinePowerState.Awake)
					{
						// Transition state is Awake
						if (count == 0)
						{
							// This is the first loop iteration and we've been Awake from the start so this is our timestamp
							lastStateTime = journalEntry.GetTime();
						}

						// Always save the timestamp of when we went awake
						lastAwakeTime = journalEntry.GetTime();

						// Create a table row entry, first specify the sleep start source which equals either a wake or a nosleep on entry (that order of precedence)
						PowerRecord powerStateSrcEntry = null;
						// A suspend or hibernate record takes precedence over a NoSleepOn record
						// when both were seen since the previous Awake record.
						if (lastStateEntry != null)
						{
							powerStateSrcEntry = lastStateEntry;
						}
						else if (lastAwakeEntry != null)
						{
							powerStateSrcEntry = lastAwakeEntry;
							// On the NoSleepOn path, the awake time of this row becomes the base
							// for the next NoSleepOn duration.
							lastStateTime = journalEntry.GetTime();
						}

						// We have an entry that is the source entry that triggered a state other than awake, create table row object (note, we display backward)
						if (powerStateSrcEntry != null)
						{
							// Assemble the data for the table row
							var newEntry = new SleepEntry()
							{
								StartRecord = powerStateSrcEntry,
								EndRecord = journalEntry
							};

							// Work through all possible combos to get and set strings
							var powerStateStr = powerStateSrcEntry.Reason;
							var awakeStateStr = journalEntry.Reason;
							var awakeStateSrcStr = StringTable.GetNoSleepAction();

							// SleepDuration is set only when a duration was measured. Otherwise it
							// keeps the default TimeSpan.Zero rather than the MinValue sentinel.
							if (powerStateSrcEntry.GetState() == MachinePowerState.Suspended || powerStateSrcEntry.GetState() == MachinePowerState.Hibernating)
							{
								// This awake transition happened because we [resumed] from a [suspended] or [hibernate] state
								if (sleepDuration > TimeSpan.MinValue)
								{
									// Add the interruption period duration
									newEntry.SleepDuration = sleepDuration;
								}
							}

							if (powerStateSrcEntry.GetState() == MachinePowerState.Suspended)
							{
								awakeStateSrcStr = StringTable.GetSuspendAction();
							}
							else if (powerStateSrcEntry.GetState() == MachinePowerState.Hibernating)
							{
								awakeStateSrcStr = StringTable.GetHibernateAction();
							}
							else
							{
								// We are coming out of awake state
								powerStateStr = StringTable.GetNoSleepStartLabel();
								// Rows that start with NoSleepOn show fixed labels instead of the
								// StateReason of the two records.
								awakeStateStr = StringTable.GetNoSleepEndLabel();

								if (lastSleepDuration > TimeSpan.MinValue)
								{
									// Add the awake period duration
									newEntry.SleepDuration = lastSleepDuration;
								}
							}

							// Populate strings
							newEntry.StartLabel = powerStateStr;
							newEntry.EndLabel = awakeStateStr;
							newEntry.StateText = awakeStateSrcStr;

							// Add this new display entry
							displayEntries.Insert(0, newEntry);
						}

						// Clear state info
						lastStateEntry = null;
						lastAwakeEntry = null;
					}
				}
			}

			// Populate all the table cells
			return displayEntries;
		}

		// Default column used when selecting a row
		private int DefaultColumnIndex
		{
			get { return this._duraColIndex; }
		}

		// Build a sleep journal table by setting up the default columns
		internal void BuildColumns()
		{
			// Cells are supplied on demand
			this.VirtualMode = true;

			// Clear columns
			this.Rows.Clear();
			this.Columns.Clear();

			// Setup the table columns
			this._duraColIndex = base.AddAlignedColumnWithToolTip(StringTable.SleepDetailsSleepLabel(), 30, StringTable.SleepDetailsSleepTooltip(), DataGridViewContentAlignment.MiddleCenter);
			this._powerColIndex = base.AddAlignedColumnWithToolTip(StringTable.SleepDetailsAction(), 100, StringTable.SleepDetailsActionTooltip(), DataGridViewContentAlignment.MiddleCenter);
			this._startColIndex = base.AddTextColumnWithToolTip(StringTable.SleepDetailsStart(), 90, StringTable.SleepDetailsStartTooltip());
			this._reasonColIndex = base.AddTextColumnWithToolTip(StringTable.SleepDetailsReason(), 80, StringTable.SleepDetailsReasonTooltip());
			this._reasonSrcColIndex = base.AddAlignedColumnWithToolTip(StringTable.SleepDetailsReasonSource(), 30, StringTable.SleepDetailsReasonSourceTooltip(), DataGridViewContentAlignment.MiddleCenter);
			this._endColIndex = base.AddTextColumnWithToolTip(StringTable.SleepDetailsEnd(), 90, StringTable.SleepDetailsEndTooltip());
			this._durnextColIndex = base.AddTextColumnWithToolTip(StringTable.SleepDetailsAwake(), 160, StringTable.SleepDetailsAwakeTooltip());
			foreach (DataGridViewColumn column in Columns) column.SortMode = DataGridViewColumnSortMode.Programmatic;

			// Resize to column content
			ResizeColumns();
		}

		// Resize the table columns
		private void ResizeColumns()
		{
			if (Columns.Count > 0)
			{
				int tableWidth = ClientRectangle.Width;

				if (tableWidth > 0)
				{
					int widthSet = 0;
					int width1 = 0;
					int width2 = 0;
					int width3 = 0;
					int width5 = 0;

					using (Graphics g = CreateGraphics())
					{
						SizeF size = g.MeasureString(StringTable.TableColumnSpacer() + Columns[_duraColIndex].HeaderText + StringTable.TableColumnSpacer(), Font);
						width1 = (int)size.Width;
						size = g.MeasureString(StringTable.TableColumnSpacer() + Columns[_reasonSrcColIndex].HeaderText + StringTable.TableColumnSpacer(), Font);
						width2 = (int)size.Width;
						size = g.MeasureString(StringTable.SleepDetailsActionSample(), Font);
						width3 = (int)size.Width;
						size = g.MeasureString(StringTable.SleepDetailsDateSample(), Font);
						width5 = (int)size.Width;
					}

					widthSet += Columns[_duraColIndex].Width = width1;
					widthSet += Columns[_powerColIndex].Width = width3;
					widthSet += Columns[_startColIndex].Width = width5;
					widthSet += Columns[_reasonSrcColIndex].Width = width2;
					widthSet += Columns[_endColIndex].Width = width5;

					VScrollBar vScrollBar = this.Controls.OfType<VScrollBar>().FirstOrDefault();
					var vertScrollVisible = vScrollBar != null && vScrollBar.Visible;
					// The space left over goes to the two text columns. For example, width 800,
					// fixed columns 400, scrollbar 17 and 7 columns give 800 - 400 - 17 - 7 + 5 =
					// 381.
					int totalSpace = tableWidth - widthSet - (vertScrollVisible ? SystemInformation.VerticalScrollBarWidth : 0) - Columns.Count + 5;

					// Splitting 381 gives 190 here and 191 in the next column. The remainder goes
					// to the second column so the two always add up to totalSpace.
					Columns[_reasonColIndex].Width = Math.Max(Columns[_reasonColIndex].MinimumWidth, totalSpace / 2);
					Columns[_durnextColIndex].Width = Math.Max(Columns[_durnextColIndex].MinimumWidth, totalSpace - Columns[_reasonColIndex].Width);
				}
			}
		}

		// Populate table with journal entries
		internal void ReloadEntries()
		{
			SuspendDrawing();
			this.Rows.Clear();

			_entries = ExtractTableRows();
			// The rebuilt list is in journal order (newest first), so any previous sort column or
			// direction no longer applies.
			SetColumnSortParams(-1, true);
			// In VirtualMode this only creates the row count. OnCellValueNeeded reads each cell
			// from _entries by row index, so the rows and _entries must stay the same length.
			AddRows(_entries.Count);

			// Rebuild indexes whenever the journal or dataSouce changes 
			RebuildIndexes();

			// Optimize table column contents
			ResizeColumns();

			ResumeDrawing(false);
		}

		// Check user selected row index
		private bool CheckGridRowColIndex(int rowIndex, int colIndex)
		{
			return
				rowIndex < this.Rows.Count && rowIndex >= 0 &&
				colIndex < this.Columns.Count && colIndex >= 0 &&
				this._entries != null && rowIndex < this._entries.Count;
		}

		// Check user selected row index
		private bool CheckRowIndex(int rowIndex)
		{
			return 
				rowIndex < this.Rows.Count && rowIndex >= 0 &&
				this._entries != null && rowIndex < this._entries.Count;
		}

		/// <summary>
		/// Supply the content of cells
		/// </summary>
		protected override void OnCellValueNeeded(DataGridViewCellValueEventArgs e)
		{
			if (!this.CheckGridRowColIndex(e.RowIndex, e.ColumnIndex)) return;

			var entry = this._entries[e.RowIndex];
			if (e.ColumnIndex == _duraColIndex)
			{
				// Display sleeping duration preceding wake event
				e.Value = entry.SleepDuration;
			}
			else if (e.ColumnIndex == _powerColIndex)
			{
				// State description
				e.Value = entry.StateText;
			}
			else if (e.ColumnIndex == _startColIndex)
			{
				// State start date+time
				e.Value = entry.StartRecord.GetTime();
			}
			else if (e.ColumnIndex == _reasonColIndex)
			{
				// Reason
				e.Value = entry.StartLabel;
			}
			else if (e.ColumnIndex == _reasonSrcColIndex)
			{
				// Duration between start and end
				e.Value = entry.Duration;
			}
			else if (e.ColumnIndex == _endColIndex)
			{
				// Wake date+time
				e.Value = entry.EndRecord.GetTime();
			}
			else if (e.ColumnIndex == _durnextColIndex)
			{
				// End reason
				e.Value = entry.EndLabel;
			}
		}

		/// <summary>
		/// Cell formatting
		/// </summary>
		protected override void OnCellFormatting(DataGridViewCellFormattingEventArgs e)
		{
			if (e.Value == null) return;
			if (!this.CheckGridRowColIndex(e.RowIndex, e.ColumnIndex)) return;

			var entry = this._entries[e.RowIndex];
			if (e.ColumnIndex == _duraColIndex || e.ColumnIndex == _reasonSrcColIndex)
			{
				// This cast relies on OnCellValueNeeded supplying a TimeSpan for exactly these two
				// columns. The DateTime cast below depends on the same thing.
				e.Value = this.GetDurationString((TimeSpan)e.Value);
				e.FormattingApplied = true;
			}
			else if (e.ColumnIndex == _startColIndex || e.ColumnIndex == _endColIndex)
			{
				e.Value = DateTimeFormatter.FormatDateTime((DateTime)e.Value);
				e.FormattingApplied = true;
			}

			// Color the cells
			// The columns for the end of the period are green. The start side uses a colour for
			// each state, and NoSleepOn rows are grey throughout.
			if (PowerScheduler.Policy.ColorfulSleepJournal)
			{
				var rightSide = e.ColumnIndex == _endColIndex || e.ColumnIndex == _durnextColIndex;

				if (entry.StartRecord.GetState() == MachinePowerState.Suspended)
				{
					e.CellStyle.BackColor = rightSide ? Color.LightGreen : Color.Tan; 
				}
				else if (entry.StartRecord.GetState() == MachinePowerState.Hibernating)
				{
					e.CellStyle.BackColor = rightSide ? Color.LightGreen : Color.LightPink;
				}
				else
				{
					e.CellStyle.BackColor = Color.LightGray;
				}
				e.FormattingApplied = true;
			}
			else
			{
				e.CellStyle.BackColor = this.BackgroundColor;
			}
		}

		/// <summary>
		/// Handle tool tip for cell
		/// </summary>
		protected override void OnCellToolTipTextNeeded(DataGridViewCellToolTipTextNeededEventArgs e)
		{
			if (!this.CheckGridRowColIndex(e.RowIndex, e.ColumnIndex)) return;

			var entry = this._entries[e.RowIndex];
			if (e.ColumnIndex == _duraColIndex)
			{
				e.ToolTipText = DateTimeFormatter.FormatDuration(entry.SleepDuration, false);
			}
			else if (e.ColumnIndex == _reasonSrcColIndex)
			{
				e.ToolTipText = DateTimeFormatter.FormatDuration(entry.Duration, false);
			}
			else if (e.ColumnIndex == _startColIndex)
			{
				e.ToolTipText = entry.StartRecord.GetTime().ToString(StringTable.GetString352());
			}
			else if (e.ColumnIndex == _endColIndex)
			{
				e.ToolTipText = entry.EndRecord.GetTime().ToString(StringTable.GetString352());
			}
		}

		/// <summary>
		/// Open sleep in inspect mode
		/// </summary>
		protected override void OnCellDoubleClick(DataGridViewCellEventArgs e)
		{
			// Validate coordinates
			if (!CheckRowIndex(e.RowIndex)) return;

			var entry = this._entries[CurrentRow.Index];
			MainForm.Instance.ExamineNoSleepState(entry.StartRecord.GetTime(), entry.EndRecord.GetTime());
		}

		// Sort the entries by the given key in the current sort direction
		private void SortBy<T>(Func<SleepEntry, T> keySelector)
		{
			// OrderBy and OrderByDescending are stable, so rows with equal keys keep their
			// previous relative order.
			this._entries = (sortParams.IsAscending ? this._entries.OrderBy(keySelector) : this._entries.OrderByDescending(keySelector)).ToList();
		}

		/// <summary>
		/// Perform a table sort on the selected column
		/// </summary>
		protected override void OnColumnHeaderMouseClick(DataGridViewCellMouseEventArgs e)
		{
			base.OnColumnHeaderMouseClick(e);
			// Row 0 is checked so that clicking a header on an empty grid does nothing.
			if (!this.CheckGridRowColIndex(0, e.ColumnIndex)) return;

			// Determine if list has prior selection and get the index of the current selection
			SleepEntry currentItem = null;
			// -1 makes SelectCell fall back to the default column when there was no selection.
			var activeColumn = -1;

			if (CurrentRow != null && CheckRowIndex(CurrentRow.Index))
			{
				// Determine index of the current selection
				currentItem = this._entries[CurrentRow.Index];
				activeColumn = CurrentCell.ColumnIndex;
			}

			// Perform sort
			this.ReverseColumnSortParams(e.ColumnIndex);

			// Sort by the clicked column
			if (e.ColumnIndex == _duraColIndex)
			{
				this.SortBy(c1 => c1.SleepDuration);
			}
			else if (e.ColumnIndex == _powerColIndex)
			{
				this.SortBy(c1 => c1.StateText);
			}
			else if (e.ColumnIndex == _startColIndex)
			{
				this.SortBy(c1 => c1.StartRecord.GetTime());
			}
			else if (e.ColumnIndex == _reasonColIndex)
			{
				this.SortBy(c1 => c1.StartLabel);
			}
			else if (e.ColumnIndex == _reasonSrcColIndex)
			{
				this.SortBy(c1 => c1.Duration);
			}
			else if (e.ColumnIndex == _endColIndex)
			{
				this.SortBy(c1 => c1.EndRecord.GetTime());
			}
			else if (e.ColumnIndex == _durnextColIndex)
			{
				this.SortBy(c1 => c1.EndLabel);
			}
			else
			{
				return;
			}

			// The index has to match the new order before the previous selection can be found by
			// reference.
			RebuildIndexes();

			// Highlight current selection
			if (currentItem != null && this._entryIndexes.ContainsKey(currentItem))
			{
				// Highlight selection by index
				var rowIndex = this._entryIndexes[currentItem];

				// State flag
				this._ignoreRowSelection = true;
				SelectCell(rowIndex, activeColumn);
				this._ignoreRowSelection = false;
			}
			else
			{
				// When nothing was selected before, the first row of the new order is selected.
				SelectCell(0);
			}

			// Notify that sorting has finished
			OnSorted(new EventArgs());

			// Redraw the table
			Invalidate();
		}

		// Select a specific row
		internal void SelectCell(int rowIndex, int columnIndex = -1)
		{
			if (columnIndex == -1)
			{
				columnIndex = DefaultColumnIndex;
			}

			// Select target row
			if (CheckGridRowColIndex(rowIndex, columnIndex))
			{
				// Table color change, highlight the row
				DataGridViewRow row = Rows[rowIndex];

				// Do not allow hidden rows to respond
				if (!row.Visible) return;

				row.Selected = true;
				// Setting CurrentCell moves the current row as well. Row visibility was checked
				// first because a hidden row cannot become current.
				CurrentCell = row.Cells[columnIndex];

				// Ensure selection is visible
				EnsureCurrentRowVisible();
			}
		}

		/// <summary>
		/// Re-builds the journal index that's used for O(1) reverse look-up
		/// </summary>
		private void RebuildIndexes()
		{
			// Rebuild all indexes
			this._entryIndexes.Clear();
			for (int rowIndex = 0; rowIndex < this._entries.Count; rowIndex++)
			{
				this._entryIndexes.Add(this._entries[rowIndex], rowIndex);
			}
		}

		// Search for index by entry
		private int GetItemIndex(SleepEntry entry)
		{
			if (entry == null || !this._entryIndexes.ContainsKey(entry))
			{
				return -1;
			}

			return this._entryIndexes[entry];
		}

		// Find a sleep event that encapsulates the specified timestamp
		internal void SelectRowContaining(DateTime timestamp)
		{
			for (int x = 0; x < this.RowCount; x++)
			{
				var entry = this._entries[x];
				// The 30-second margin on both sides matches timestamps that fall just outside the
				// recorded start or end of a row.
				if (entry.StartRecord.GetTime().AddSeconds(-30) <= timestamp)
				{
					if (timestamp <= entry.EndRecord.GetTime().AddSeconds(30))
					{
						CurrentCell = this.Rows[x].Cells[_startColIndex];
						ScrollIntoViewFromBelow(x);
						Focus();
						break;
					}
				}
			}
		}

		// Determines if sleep event collection might be truncated
		internal bool IsLatestEntryUnchanged()
		{
			var currentSelectionAwake = true;

			lock (PowerScheduler.DataLock)
			{
				if (RowCount > 0 && PowerScheduler.PowerRecords.Count > 0)
				{
					// Check if the event preceding the first row is a sleep event or a awake event
					// This means that there is more table event list content that's not being displayed
					var precedentEventAwake = this._entries[0].EndRecord;
					// In the default order, row 0 holds the newest period, whose end record is an
					// Awake record.
					if (precedentEventAwake != null && precedentEventAwake.GetState() == MachinePowerState.Awake)
					{
						// Check if the sleep event at index 0 in the entry list matches the last sleep event in the list
						// this verifies whether the sleep event list is truncated
						var mostRecentPowerEvent = PowerScheduler.PowerRecords.Last();

						// A later Awake record in the journal means rows exist that this list has
						// not loaded yet.
						if (mostRecentPowerEvent.GetState() == MachinePowerState.Awake && mostRecentPowerEvent.GetTime() > precedentEventAwake.GetTime())
						{
							// State changes exist in the journal after the current sleep event set
							currentSelectionAwake = false;
						}
					}
				}
			}

			return currentSelectionAwake;
		}

		// Select the last row whose start date is on or after the specified date
		internal void SelectRowOnOrAfterDate(DateTime timestamp)
		{
			// The scan runs from the bottom, which in the default order is the oldest row. It
			// stops at the first row dated on or after the target date and falls back to row 0
			// when no row qualifies.
			for (int indexReverse = Rows.Count - 1; indexReverse >= 0; indexReverse--)
			{
				var displayEntry = this._entries[indexReverse];

				// Scroll past events on any less pivot-stamp iteration
				if (displayEntry.StartRecord.GetTime().Date >= timestamp.Date || indexReverse == 0)
				{
					// Select row
					CurrentCell = this.Rows[indexReverse].Cells[_startColIndex];

					// Ensure we are still visible
					ScrollIntoViewFromBelow(indexReverse);
					break;
				}
			}
		}

		// Format TimeSpan durations
		private string GetDurationString(TimeSpan duration)
		{
			var durationStr = string.Empty;

			// Handle display of duration
			if (duration > TimeSpan.MinValue)
			{
				// The cast truncates, so 1.5 days counts as 1 and any duration shorter than a day
				// gets no day prefix.
				var totalDays = (int)duration.TotalDays;
				durationStr = duration.ToString(StringTable.DurationFormatMaxPrecision());

				if (totalDays > 0)
				{
					durationStr = totalDays + StringTable.GetString313() + durationStr;
				}
			}
			return durationStr;
		}

		// User resized control
		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			ResizeColumns();
		}

		/// <summary>
		/// Export data to a writer stream
		/// </summary>
		internal override void ExportRows(StreamWriter writer, int[] cols = null)
		{
			// Export columns
			ExportColumnHeaders(writer, cols);

			// Write each row
			for (var count = 0; count < Rows.Count; count++)
			{
				// Prepare string builder
				StringBuilder row = new StringBuilder(1024);
				var entry = this._entries[count];

				AppendColumnValue(row, _duraColIndex, GetDurationString(entry.SleepDuration), cols);
				AppendColumnValue(row, _powerColIndex, entry.StateText, cols);
				AppendColumnValue(row, _startColIndex, DateTimeFormatter.FormatDateTime(entry.StartRecord.GetTime()), cols);
				AppendColumnValue(row, _reasonColIndex, entry.StartLabel, cols);
				AppendColumnValue(row, _reasonSrcColIndex, GetDurationString(entry.Duration), cols);
				AppendColumnValue(row, _endColIndex, DateTimeFormatter.FormatDateTime(entry.EndRecord.GetTime()), cols);
				AppendColumnValue(row, _durnextColIndex, entry.EndLabel, cols, false);

				// Write the row
				writer.WriteLine(row.ToString());
			}
		}
	}
}
