/*
 * Shows each TaskItem in TaskItem.Items as a grid row whose Tag holds the item, and writes edits
 * in the two check box columns straight back into that item. BuildColumns must run before
 * LoadSchedules or any refresh, because it records the column indexes that RefreshRow and
 * OnCellValueChanged use. Changes to the current row or to an edited value raise
 * CurrentScheduleChanged with the affected item. A ReentryGuard is held busy while code writes
 * cells, so those writes are not taken as user edits, and the loading flag mutes OnRowEnter while
 * rows are rebuilt.
 */
using Activation;
using Localization;
using Models;
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Sleeper
{
  public class WakeSchedulesGridView : BetterGridView
  {
    private ReentryGuard updateGuard = new ReentryGuard();
    private IContainer components;
    private int enabledColumn;
    private int stateColumn;
    private int timeColumn;
    private int typeColumn;
    private int muteColumn;
    private int soundColumn;
    private int argumentsColumn;
    /// <summary>
    /// True only inside LoadSchedules, so OnRowEnter does not raise an event for each row as it is
    /// added.
    /// </summary>
    private bool loading;

    public WakeSchedulesGridView() => this.InitializeComponent();

    private void InitializeComponent()
    {
      ((ISupportInitialize) this).BeginInit();
      this.SuspendLayout();
      this.RowTemplate.Height = 20;
      ((ISupportInitialize) this).EndInit();
      this.ResumeLayout(false);
    }

    /// <summary>
    /// Clears rows and columns before adding them, so calling it again leaves an empty grid and
    /// LoadSchedules is needed afterwards.
    /// </summary>
    internal void BuildColumns()
    {
      this.AllowUserToResizeColumns = true;
      this.BackgroundColor = Color.Honeydew;
      this.HorizontalScrollBar.Visible = false;
      this.Rows.Clear();
      this.Columns.Clear();
      this.enabledColumn = this.AddCheckBoxColumnWithToolTip("Active", 60, "If unchecked, the schedule will be disabled.", true);
      this.stateColumn = this.AddAlignedColumnWithToolTip(StringTable.ColumnState(), 60, StringTable.ColumnStateToolTip(), DataGridViewContentAlignment.MiddleCenter);
      this.timeColumn = this.AddAlignedColumnWithToolTip(StringTable.ColumnTime(), 60, "Set time of day when sleeping or waking should occur.", DataGridViewContentAlignment.MiddleCenter);
      this.typeColumn = this.AddTextColumnWithToolTip(StringTable.ColumnType(), 100, StringTable.ColumnTypeToolTip());
      this.muteColumn = this.AddCheckBoxColumnWithToolTip(StringTable.ColumnMuteSound(), 60, StringTable.ColumnMuteSoundToolTip(), true);
      this.soundColumn = this.AddTextColumnWithToolTip(StringTable.ColumnPlaySound(), 120, StringTable.ColumnPlaySoundToolTip());
      this.argumentsColumn = this.AddTextColumnWithToolTip(StringTable.ColumnArguments(), 120, StringTable.ColumnArgumentsToolTip());
      this.DisableColumnSorting();
      this.UpdateLayout();
    }

    /// <summary>
    /// Because loading mutes OnRowEnter, the first row is selected and announced here instead. An
    /// empty list raises the event with null so listeners can clear their view.
    /// </summary>
    internal void LoadSchedules()
    {
      this.loading = true;
      this.Rows.Clear();
      foreach (TaskItem wakeSchedule in TaskItem.Items)
      {
        int index = this.Rows.Add();
        this.Rows[index].Tag = (object) wakeSchedule;
        this.RefreshRow(index);
      }
      if (this.Rows.Count > 0)
      {
        this.CurrentCell = this.Rows[0].Cells[0];
        this.Rows[0].Selected = true;
        TaskItem schedule = this.GetScheduleAt(0);
        this.RaiseCurrentScheduleChanged(schedule);
      }
      else
        this.RaiseCurrentScheduleChanged(null);
      this.UpdateLayout();
      this.loading = false;
    }

    internal void RefreshAllRows()
    {
      foreach (DataGridViewRow row in this.Rows)
        this.RefreshRow(row.Index);
      this.UpdateLayout();
    }

    internal void RefreshCurrentRow()
    {
      if (this.CurrentRow == null)
        return;
      this.RefreshRow(this.CurrentRow.Index);
      this.EndEdit();
      this.UpdateLayout();
    }

    /// <summary>
    /// Matches by reference, not by Id, and raises CurrentScheduleChanged itself; moving
    /// CurrentCell to another row also passes through OnRowEnter.
    /// </summary>
    internal bool SelectSchedule(TaskItem schedule)
    {
      foreach (DataGridViewRow row in this.Rows)
      {
        if (row.Tag is TaskItem tag && object.ReferenceEquals((object) tag, (object) schedule))
        {
          this.CurrentCell = row.Cells[0];
          this.RaiseCurrentScheduleChanged(schedule);
          return true;
        }
      }
      return false;
    }

    internal void RefreshRowFor(TaskItem tmp)
    {
      DataGridViewRow dataGridViewRow = this.FindRow(tmp);
      if (dataGridViewRow != null)
        this.RefreshRow(dataGridViewRow.Index);
      this.UpdateLayout();
    }

    /// <summary>
    /// Tag is typed as object, so == compares references, and a separate item with the same Id is
    /// not found.
    /// </summary>
    private DataGridViewRow FindRow(TaskItem wsValue)
    {
      foreach (DataGridViewRow row in this.Rows)
      {
        if (row.Tag == wsValue)
          return row;
      }
      return null;
    }

    /// <summary>
    /// Matches by Id and raises no event itself; any notification comes through OnRowEnter if the
    /// current row changes.
    /// </summary>
    internal bool SelectScheduleById(Guid guid)
    {
      foreach (DataGridViewRow row in this.Rows)
      {
        if (row.Tag is TaskItem tag && tag.Id == guid)
        {
          this.CurrentCell = row.Cells[0];
          return true;
        }
      }
      return false;
    }

    internal TaskItem GetCurrentSchedule()
    {
      return this.CurrentRow?.Tag as TaskItem;
    }

    private bool IsValidRow(int index) => index >= 0 && index < this.RowCount;

    /// <summary>
    /// Requires the item's Frequency and Task to be non-null, because both are dereferenced without
    /// checks. The guard stays busy throughout, so these cell writes are ignored by
    /// OnCellValueChanged.
    /// </summary>
    private void RefreshRow(int index)
    {
      if (!this.IsValidRow(index))
        return;
      TaskItem wakeSchedule = this.GetScheduleAt(index);
      if (wakeSchedule == null)
        return;
      this.updateGuard.SetBusy(true);
      this.SetCellBoolValue(index, this.enabledColumn, wakeSchedule.Enabled);
      this.SetCellText(index, this.stateColumn, wakeSchedule.Frequency.GetKey());
      DateTime date = DateTime.Now.Date;
      TimeSpan beginsAt = wakeSchedule.WakeTime;
      // The wake time is placed on today's date so a DateTime format can be applied. For example,
      // 07:30:00 becomes today at 07:30, and fractions of a second are dropped.
      DateTime dateTime = new DateTime(date.Year, date.Month, date.Day, beginsAt.Hours, beginsAt.Minutes, beginsAt.Seconds);
      this.SetCellText(index, this.timeColumn, dateTime.ToString(StringTable.GetString337()));
      this.SetCellText(index, this.typeColumn, wakeSchedule.Frequency.Describe());
      this.SetCellBoolValue(index, this.muteColumn, wakeSchedule.Task.Enabled);
      string text = string.Empty;
      // Any exception while taking the file name from Target shows the Invalid text instead of
      // failing the refresh; a blank Target leaves the cell empty.
      try
      {
        if (!string.IsNullOrWhiteSpace(wakeSchedule.Task.Target))
          text = Path.GetFileName(wakeSchedule.Task.Target);
      }
      catch (Exception)
      {
        text = StringTable.Invalid();
      }
      this.SetCellText(index, this.soundColumn, text);
      this.SetCellText(index, this.argumentsColumn, wakeSchedule.Task.Arguments);
      this.Rows[index].Cells[this.argumentsColumn].ToolTipText = TextUtil.WordWrap(wakeSchedule.Task.Arguments);
      this.updateGuard.SetBusy(false);
    }

    /// <summary>
    /// The type column takes whatever width the other columns leave, so this runs after each size
    /// change and row refresh.
    /// </summary>
    private void UpdateLayout()
    {
      this.FitColumnToRemainingWidth(this.typeColumn);
      this.Invalidate();
    }

    protected override void OnSizeChanged(EventArgs e)
    {
      base.OnSizeChanged(e);
      this.UpdateLayout();
    }

    /// <summary>
    /// Only the Active and mute columns are written back, and each write stamps LastChanged with
    /// the current time. Changes made while the guard is busy are the code's own writes and are
    /// ignored.
    /// </summary>
    protected override void OnCellValueChanged(DataGridViewCellEventArgs e)
    {
      if (this.updateGuard.IsBusy() || !this.IsValidRow(e.RowIndex) || this.CurrentCell == null)
        return;
      if (e.ColumnIndex != this.enabledColumn && e.ColumnIndex != this.muteColumn)
        return;
      TaskItem wakeSchedule = this.GetScheduleAt(e.RowIndex);
      if (wakeSchedule == null)
        return;
      bool cbVal = this.IsCellChecked(this.CurrentRow, e.ColumnIndex);
      if (e.ColumnIndex == this.enabledColumn)
      {
        wakeSchedule.Enabled = cbVal;
        wakeSchedule.LastChanged = DateTime.Now;
      }
      else if (e.ColumnIndex == this.muteColumn && wakeSchedule.Task != null)
      {
        wakeSchedule.Task.Enabled = cbVal;
        wakeSchedule.LastChanged = DateTime.Now;
      }
      this.RaiseCurrentScheduleChanged(wakeSchedule);
    }

    /// <summary>
    /// Skipped during LoadSchedules, which announces the first row itself.
    /// </summary>
    protected override void OnRowEnter(DataGridViewCellEventArgs e)
    {
      if (this.loading || !this.IsValidRow(e.RowIndex))
        return;
      TaskItem schedule = this.GetScheduleAt(e.RowIndex);
      if (schedule == null)
        return;
      this.RaiseCurrentScheduleChanged(schedule);
    }

    /// <summary>
    /// Counts rows whose item is enabled. Rows without a TaskItem tag are not counted, and an empty
    /// grid gives 0.
    /// </summary>
    internal int EnabledCount
    {
      get
      {
        int num = 0;
        foreach (DataGridViewRow row in this.Rows)
        {
          TaskItem wakeSchedule = this.GetScheduleAt(row.Index);
          if (wakeSchedule != null && wakeSchedule.Enabled)
            ++num;
        }
        return num;
      }
    }

    /// <summary>
    /// Holding the guard busy keeps OnCellValueChanged from raising one event per row. A single
    /// event for the current item follows, and an empty grid only beeps.
    /// </summary>
    internal void SetAllEnabled(bool enabled)
    {
      if (this.RowCount > 0)
      {
        this.updateGuard.SetBusy(true);
        foreach (DataGridViewRow row in this.Rows)
        {
          TaskItem wakeSchedule = this.GetScheduleAt(row.Index);
          if (wakeSchedule != null)
          {
            wakeSchedule.Enabled = enabled;
            wakeSchedule.LastChanged = DateTime.Now;
            this.SetCellBoolValue(row.Index, this.enabledColumn, wakeSchedule.Enabled);
          }
        }
        this.updateGuard.SetBusy(false);
        this.RaiseCurrentScheduleChanged(this.GetCurrentSchedule());
        this.Refresh();
      }
      else
        PowerScheduler.PlayBeep(false);
    }

    /// <summary>
    /// Throws for an index outside Rows, and returns null when the Tag is not a TaskItem.
    /// </summary>
    private TaskItem GetScheduleAt(int index) => this.Rows[index].Tag as TaskItem;

    internal event EventHandler<CurrentScheduleEventArgs> CurrentScheduleChanged;

    private void OnCurrentScheduleChanged(CurrentScheduleEventArgs e)
    {
      EventHandler<CurrentScheduleEventArgs> eventHandler = this.CurrentScheduleChanged;
      if (eventHandler == null)
        return;
      eventHandler((object) this, e);
    }

    private void RaiseCurrentScheduleChanged(TaskItem e) => this.OnCurrentScheduleChanged(new CurrentScheduleEventArgs(e));
  }
}
