/*
 * Extends the WinForms DataGridView with helpers for building read-only columns, filling cells and
 * exporting the grid as delimited text. It also keeps the current row on screen across scrolling,
 * and supports type-to-search in chosen columns. Typed characters build up SearchText, which runs
 * a wrap-around search through visible rows of the current column and reports progress through
 * StatusChanged. A one-second timer clears SearchText after ten idle seconds, as do focus changes,
 * mouse clicks, navigation keys and column header clicks. Sorting state lives in the header sort
 * glyphs, which SortParams and SetSortGlyphs keep in step. SuspendDrawing and ResumeDrawing nest
 * by counter, so calls must be paired.
 */
using Activation;
using Localization;
using Models;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace Sleeper
{
  public class BetterGridView : DataGridView
  {
    protected const char NBSP = '\u00A0';
    /// <summary>
    /// Idle time in seconds after which the next key press, key down or timer tick clears the
    /// search text.
    /// </summary>
    private const int SearchResetSeconds = 10;
    /// <summary>
    /// Background colour given to the current cell's selection while the grid has focus; cleared
    /// again when the cell or grid loses focus.
    /// </summary>
    internal Color CellSelectionColor = Color.Orchid;
    internal Color CellForeColor = Color.DarkBlue;
    /// <summary>
    /// Separator for ExportRows, ExportColumnHeaders and AppendColumnValue; a value containing it
    /// is wrapped in quotes.
    /// </summary>
    internal char ValueSeparator = ',';
    internal readonly string LineHeader = Environment.NewLine + StringTable.LineHeaderText();
    /// <summary>
    /// Column indexes in which typed characters start an incremental search; AddSearchableColumn
    /// keeps the list free of duplicates.
    /// </summary>
    private readonly List<int> foundInputColumns = new List<int>();
    private string findInputString = string.Empty;
    /// <summary>
    /// Column that was current when SearchText last changed; selecting a cell in another column
    /// clears the search.
    /// </summary>
    private int findInputColumn = -1;
    /// <summary>
    /// Time of the last key handled in a searchable column, compared with SearchResetSeconds to
    /// decide whether a new key starts a fresh search.
    /// </summary>
    private DateTime findInputTimeStamp = DateTime.MinValue;
    private Timer findInputResetTimer;
    protected readonly SortParams sortParams = new SortParams();
    private IContainer components;
    /// <summary>
    /// Nesting depth of SuspendDrawing calls; redraw only resumes when it falls back to zero.
    /// </summary>
    private int suspendCount;
    /// <summary>
    /// Row count above which CreateWaitState returns a wait cursor.
    /// </summary>
    protected int WaitStateRowCount = 10000;
    public BetterGridView()
    {
      // Must run first: it creates the search reset timer and hooks Enter and Leave before the
      // properties below are set.
      InitializeComponent();

      BackgroundColor = SystemColors.Control;
      DefaultCellStyle.BackColor = BackgroundColor;
      AllowUserToAddRows = false;
      AllowUserToDeleteRows = false;
      AllowUserToResizeRows = false;
      CellBorderStyle = DataGridViewCellBorderStyle.None;
      ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
      ColumnHeadersDefaultCellStyle.WrapMode = DataGridViewTriState.False;
      MultiSelect = false;
      RowHeadersVisible = false;
      SelectionMode = DataGridViewSelectionMode.CellSelect;
      StandardTab = true;
      RowTemplate.Height = 20;
      DoubleBuffered = true;

      // On grids of more than 10000 rows, a left double-click on a column divider sizes the column
      // from the displayed cells only, and Handled stops the default resize from running.
      ColumnDividerDoubleClick += (_, e) =>
      {
        if (e.Button == MouseButtons.Left && RowCount > 10000)
        {
          AutoResizeColumn(e.ColumnIndex, DataGridViewAutoSizeColumnMode.DisplayedCells);
          e.Handled = true;
        }
      };
    }

    internal void EnableHeaderWrap()
    {
      ColumnHeadersDefaultCellStyle.WrapMode = DataGridViewTriState.True;
      ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
    }

    protected override void OnCellEnter(DataGridViewCellEventArgs e)
    {
      base.OnCellEnter(e);
      // Only colours the cell while the grid has focus; OnEnter colours the current cell when
      // focus arrives later.
      if (e.RowIndex >= 0 && Focused)
        this[e.ColumnIndex, e.RowIndex].Style.SelectionBackColor = CellSelectionColor;
    }

    protected override void OnCellLeave(DataGridViewCellEventArgs e)
    {
      base.OnCellLeave(e);
      if (e.RowIndex >= 0)
        this[e.ColumnIndex, e.RowIndex].Style.SelectionBackColor = default(Color);
    }

    protected override void OnSizeChanged(EventArgs e)
    {
      base.OnSizeChanged(e);
      Invalidate();
    }

    protected override void OnEnter(EventArgs e)
    {
      // Scrolls the current row into view only when focus arrived with Tab held, so entering by
      // mouse click does not jump the view.
      if (KeyboardState.Of(Keys.Tab).IsPressed())
        EnsureCurrentRowVisible();
      if (CurrentCell != null)
        CurrentCell.Style.SelectionBackColor = CellSelectionColor;

      base.OnEnter(e);
    }

    protected override void OnLeave(EventArgs e)
    {
      base.OnLeave(e);
      // Leaving the grid ends any search in progress, which also clears the status text through
      // SearchText's setter.
      SearchText = string.Empty;
      if (CurrentCell != null)
        CurrentCell.Style.SelectionBackColor = default(Color);
    }

    protected override void OnColumnHeaderMouseClick(DataGridViewCellMouseEventArgs e)
    {
      base.OnColumnHeaderMouseClick(e);
      SearchText = string.Empty;
      EnsureCurrentRowVisible();
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
        components.Dispose();
      base.Dispose(disposing);
    }

    internal void SetCellToolTip(int row, int col, string text)
    {
      Rows[row].Cells[col].ToolTipText = text;
    }

    internal void SetFileSizeCell(int row, int col, string fileName)
    {
      try
      {
        var fileInfo = new FileInfo(fileName);
        // Integer division truncates to whole kilobytes, so a 5000-byte file shows as 4 and any
        // file under 1024 bytes shows as 0.
        var text = (fileInfo.Length / 1024L).ToString(StringTable.GetString347()) + StringTable.KilobyteUnit();
        SetCellText(row, col, text);
        Rows[row].Cells[col].Style.Alignment = DataGridViewContentAlignment.MiddleRight;
      }
      catch (IOException)
      {
      }
    }

    /// <summary>
    /// Adds a narrow, fixed-width, bold centred column and marks it with SetColumnAutoSize(false)
    /// so FitColumnToRemainingWidth leaves its 20-pixel width alone.
    /// </summary>
    internal int AddHeaderColumn(string header)
    {
      var col = new DataGridViewTextBoxColumn
      {
        HeaderText = header,
        ReadOnly = true,
        Width = 20,
        Resizable = DataGridViewTriState.False,
      };
      var style = col.DefaultCellStyle;
      style.Font = new Font(DefaultCellStyle.Font.FontFamily, 12.5f, FontStyle.Bold);
      style.Alignment = DataGridViewContentAlignment.MiddleCenter;
      style.ForeColor = Color.DarkRed;
      style.SelectionForeColor = Color.LightGreen;
      var iCol = Columns.Add(col);
      SetColumnToolTip(iCol, StringTable.HeaderColumnToolTip());
      SetColumnAutoSize(iCol, false);
      return iCol;
    }

    internal int AddComboColumn(string header)
    {
      var c = new DataGridViewComboBoxColumn { HeaderText = header };
      c.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
      return Columns.Add(c);
    }

    internal int AddTextColumn(string header)
    {
      var c = new DataGridViewTextBoxColumn { HeaderText = header, ReadOnly = true };
      c.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
      return Columns.Add(c);
    }

    internal int AddSizedTextColumn(string header, int width)
    {
      // The Add*Column helpers build on each other: each calls a simpler one, then sets one more
      // property on the returned index.
      var col = AddTextColumn(header);
      Columns[col].Width = width;
      return col;
    }

    internal int AddTextColumnWithMinWidth(string header, int width, int minimumWidth)
    {
      var col = AddSizedTextColumn(header, width);
      Columns[col].MinimumWidth = minimumWidth;
      return col;
    }

    internal int AddAlignedColumnWithToolTip(string header, int width, string toolTip, DataGridViewContentAlignment align)
    {
      var col = AddAlignedTextColumn(header, width, align);
      Columns[col].ToolTipText = toolTip;
      return col;
    }

    internal int AddAlignedTextColumn(string header, int width, DataGridViewContentAlignment align)
    {
      var col = AddSizedTextColumn(header, width);
      Columns[col].DefaultCellStyle.Alignment = align;
      return col;
    }

    internal int AddTextColumnWithToolTip(string header, int width, string toolTip)
    {
      var col = AddSizedTextColumn(header, width);
      Columns[col].ToolTipText = toolTip;
      return col;
    }

    internal void SetCellImage(int row, int col, Image image)
    {
      // The cell must be a DataGridViewImageCell, as added by AddImageColumn, for the value to be
      // set.
      var c = Rows[row].Cells[col] as DataGridViewImageCell;
      c.Value = image;
      c.ReadOnly = true;
      c.Style.ForeColor = CellForeColor;
      c.Style.BackColor = BackgroundColor;
    }

    internal void SetCellText(int row, int col, string message)
    {
      var c = Rows[row].Cells[col];
      c.Value = message;
      c.ReadOnly = true;
      c.Style.ForeColor = CellForeColor;
      c.Style.BackColor = BackgroundColor;
    }

    internal void SetCellBoolValue(int row, int col, bool value)
    {
      // Unlike SetCellText, the bool setters leave ReadOnly as it is, so check box cells keep
      // whatever editability SetCheckBoxCellState or the column gave them.
      var c = Rows[row].Cells[col];
      c.Value = value;
      c.Style.ForeColor = CellForeColor;
      c.Style.BackColor = BackgroundColor;
    }

    internal void SetCellNullableBool(int row, int col, bool? value)
    {
      var c = Rows[row].Cells[col];
      c.Value = value;
      c.Style.ForeColor = CellForeColor;
      c.Style.BackColor = BackgroundColor;
    }

    /// <summary>
    /// A readOnly argument of true makes the cell editable and gives it the Standard look; false makes
    /// it read-only and Flat. AddCheckBoxColumnWithEditing uses the same meaning.
    /// </summary>
    internal void SetCheckBoxCellState(int row, int col, bool readOnly)
    {
      var cb = (DataGridViewCheckBoxCell)Rows[row].Cells[col];
      cb.ReadOnly = !readOnly;
      cb.FlatStyle = readOnly ? FlatStyle.Standard : FlatStyle.Flat;
      cb.Style.BackColor = BackgroundColor;
    }

    protected override void OnCurrentCellDirtyStateChanged(EventArgs e)
    {
      base.OnCurrentCellDirtyStateChanged(e);
      // Commits each change at once, so a toggled check box or chosen combo value reaches the
      // cell's Value right away, not when the cell is left.
      CommitEdit(DataGridViewDataErrorContexts.Commit);
    }

    /// <summary>
    /// Mono toggles a clicked check box without raising CurrentCellDirtyStateChanged, so the click
    /// ends the edit here.
    /// </summary>
    protected override void OnCellContentClick(DataGridViewCellEventArgs e)
    {
      base.OnCellContentClick(e);
      if (CurrentCell is DataGridViewCheckBoxCell && IsCurrentCellInEditMode)
        EndEdit();
    }

    internal int AddCheckBoxColumn(string header)
    {
      return AddCheckBoxColumnWithEditing(header, false);
    }

    /// <summary>
    /// readOnly true gives an editable column with Standard look; false gives a read-only Flat
    /// column, matching SetCheckBoxCellState.
    /// </summary>
    internal int AddCheckBoxColumnWithEditing(string header, bool readOnly)
    {
      var col = new DataGridViewCheckBoxColumn
      {
        SortMode = DataGridViewColumnSortMode.Automatic,
        ReadOnly = !readOnly,
      };
      col.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
      col.FlatStyle = readOnly ? FlatStyle.Standard : FlatStyle.Flat;
      return AddColumn(header, col);
    }

    internal int AddImageColumn(string header, int width, DataGridViewImageCellLayout imageLayout = DataGridViewImageCellLayout.Zoom)
    {
      var col = new DataGridViewImageColumn
      {
        SortMode = DataGridViewColumnSortMode.Automatic,
        ReadOnly = true,
        Width = width,
        ImageLayout = imageLayout,
        Resizable = DataGridViewTriState.False,
      };
      col.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
      col.DefaultCellStyle.Padding = new Padding(1, 1, 1, 1);
      return AddColumn(header, col);
    }

    internal int AddFixedWidthCheckBoxColumn(string header, int width)
    {
      return AddCheckBoxColumnWithWidth(header, width, false);
    }

    internal int AddCheckBoxColumnWithWidth(string header, int width, bool readOnly)
    {
      var col = AddCheckBoxColumnWithEditing(header, readOnly);
      Columns[col].Width = width;
      Columns[col].Resizable = DataGridViewTriState.False;

      return col;
    }

    internal int AddCheckBoxColumnWithToolTip(string header, int width, string text, bool readOnly)
    {
      var col = AddCheckBoxColumnWithWidth(header, width, readOnly);
      Columns[col].ToolTipText = text;

      return col;
    }

    internal int AddColumn(string header, DataGridViewColumn template)
    {
      template.HeaderText = header;
      return Columns.Add(template);
    }

    internal void AppendToolTip(int col, string text)
    {
      SetColumnToolTip(col, Columns[col].ToolTipText + Environment.NewLine + text);
    }

    internal void DisableColumnSorting()
    {
      foreach (var column in Columns)
        ((DataGridViewColumn)column).SortMode = DataGridViewColumnSortMode.NotSortable;
    }

    internal void SetColumnAutoSize(int column, bool notAuto)
    {
      // Per-column auto-size state lives in the column's Tag as a ColumnState, created on first
      // use; a column with no Tag counts as auto-sizable.
      var c = Columns[column];

      if (c.Tag == null)
        c.Tag = new ColumnState();

      (c.Tag as ColumnState).AutoSizeAllowed = notAuto;
    }

    private class ColumnState
    {
      internal bool AutoSizeAllowed = true;
    }

    /// <summary>
    /// Sizes every other visible column to fit its header and cells plus 2 pixels, except columns marked by
    /// SetColumnAutoSize with false, then gives the chosen column whatever client width remains.
    /// Passing -1 means the last column. The 3-pixel slack and the scrollbar width keep the
    /// stretched column from causing horizontal scrolling.
    /// </summary>
    internal void FitColumnToRemainingWidth(int columnToSizeAround)
    {
      if (Columns.Count > 0 && columnToSizeAround < Columns.Count)
      {
        if (columnToSizeAround == -1)
          columnToSizeAround = Columns.Count - 1;
        if (Columns[columnToSizeAround].Visible)
        {
          var gridViewClientWidth = ClientRectangle.Width;
          if (gridViewClientWidth > 0)
          {
            int totalWidth = 0;
            for (int i = 0; i < Columns.Count; i++)
              if (i != columnToSizeAround)
                if (Columns[i].Visible)
                {
                  // Each other visible column becomes as wide as its widest cell or header plus 2
                  // pixels, never below its MinimumWidth; columns with AutoSizeAllowed false keep
                  // their width but still count toward totalWidth.
                  var tag = Columns[i].Tag as ColumnState;
                  if (tag == null || tag.AutoSizeAllowed)
                    Columns[i].Width = Math.Max(Columns[i].MinimumWidth, Rows.Cast<DataGridViewRow>().Select(row => row.Cells[i].PreferredSize.Width).Concat(new[] { Columns[i].HeaderCell.PreferredSize.Width }).Max() + 2);
                  totalWidth += Columns[i].Width;
                }
            var vScroll = Controls.OfType<VScrollBar>().FirstOrDefault();
            var hScroll = Controls.OfType<HScrollBar>().FirstOrDefault();
            // Counts the vertical scrollbar only when it is visible and its Maximum exceeds the
            // grid height less any horizontal scrollbar height.
            var hasVerticalScrollbar = vScroll != null ? vScroll.Visible && vScroll.Maximum > Height - (hScroll != null ? hScroll.Height : 0) : false;
            // Example: client width 600, other columns 150 and 120, vertical scrollbar 17 pixels
            // wide gives 600 - 270 - 17 - 3 = 310.
            Columns[columnToSizeAround].Width = Math.Max(Columns[columnToSizeAround].MinimumWidth, gridViewClientWidth - totalWidth - (hasVerticalScrollbar ? SystemInformation.VerticalScrollBarWidth : 0) - 3);
          }
        }
      }
    }

    internal void SetRowBackColor(int row, Color color)
    {
      // A negative row index is ignored.
      if (row >= 0)
      {
        var rowObj = Rows[row];

        foreach (DataGridViewCell cell in rowObj.Cells)
          cell.Style.BackColor = color;
      }
    }

    internal void ScrollToCurrentRow()
    {
      if (CurrentRow != null)
        try
        {
          // Places the current row at the top of the view; any exception from setting the scroll
          // position is ignored.
          FirstDisplayedScrollingRowIndex = CurrentRow.Index;
        }
        catch (Exception)
        {
        }
    }

    internal void CenterCurrentRow()
    {
      if (CurrentRow != null)
        try
        {
          // Value of DisplayedRowCount() Includes partially visible rows and the values differ by one if the row itself is visible or not. We use to callers advantage:
          var displayedRowCount = DisplayedRowCount(true);
          // Example: with 21 rows displayed and the current row at index 50, the first displayed
          // row becomes 50 - 10 = 40.
          if (displayedRowCount > 2)
            FirstDisplayedScrollingRowIndex = Math.Max(CurrentRow.Index - displayedRowCount / 2, 0); // The max is only for the case where FirstDisplayedScrollingRowIndex goes negative. 
          else
            FirstDisplayedScrollingRowIndex = CurrentRow.Index;
        }
        catch (Exception)
        {
        }
    }

    private bool RowIsVisible(int index)
    {
      return Rows[index].Visible;
    }

    private bool IndexInRange(int index)
    {
      // True only for 0 <= index < Rows.Count.
      return index >= 0 && Rows.Count > index;
    }

    protected void AddRows(int count)
    {
      if (count > 0)
        Rows.Add(count);  // Note that this is much faster than using Rows.Add inside the loop
    }

    /// <summary>
    /// Returns the row index of a row which is guaranteed visible. The closest available row is returned for inputs outside the range 0..rows.count-1. If none exist in the inputs direction (i.e no visible rows below row x in a grid with no visible rows in any rows >= x), -1 is returned.
    /// </summary>
    private int FindClosestVisibleRow(int ri)
    {
      // An index outside 0..Rows.Count-1 skips the search and yields -1. Otherwise the row itself
      // wins, then the nearest visible row above it, then the nearest below.
      var rix = -1;

      if (IndexInRange(ri))
      {
        if (RowIsVisible(ri))
          rix = ri;
        // Row ri not visible, find another row, preferably up but down if there are no rows above:
        if (rix == -1)
          for (var i = ri - 1; i >= 0; i--)
            if (RowIsVisible(i))
            {
              rix = i;
              break;
            }
        if (rix == -1)
          for (var i = ri + 1; i < Rows.Count; i++)
            if (RowIsVisible(i))
            {
              rix = i;
              break;
            }
      }

      return rix;
    }

    /// <summary>
    /// Calculates the index of the last visible row currently visible in the grid.
    /// </summary>
    /// <returns>the 0-base index value of the last visible row currently visible in the grid.</returns>
    private int LastVisibleIndex()
    {
      var last = FirstDisplayedScrollingRowIndex;
      var last_ = last;
      if (Rows.Count > 0 && last_ >= 0)
        try
        {
          // Fix for C# not returning rows that are not currently displayed in the last index. We piggyback on the fact it does return half displayed rows. First, locate the last real visible row:
          for (; last_ < Rows.Count - 1 && Rows[last_ + 1].Displayed && last_ < last + 1000; last_++) ;
        }
        catch (Exception)
        {
        }

      return last_;
    }

    /// <summary>
    /// Calculates the maximum number of rows visible in the client area given the current scroll position
    /// </summary>
    /// <returns>Maximum number of rows visible in the client area given the current scroll position. If last row index - first row displayed = = 0 then there may be one partially visible row in the viewport.</returns>
    private int MaxVisibleRowCount()
    {
      // Example: first displayed row 100 and last displayed row 120 give 20; when both are equal,
      // or either is -1, the result is 0.
      var rows = 0;
      if (Rows.Count > 0)
      {
        var last = LastVisibleIndex();
        try
        {
          var firstDisplayedRowIndex = FirstDisplayedScrollingRowIndex;
          if (firstDisplayedRowIndex > -1 && last > -1)
            if (last > firstDisplayedRowIndex)
              rows = last - firstDisplayedRowIndex;
        }
        catch (Exception)
        {
        }
      }
      return rows;
    }

    internal void ScrollIntoView(int ri)
    {
      try
      {
        // The target moves to a visible row first, since hidden rows cannot be scrolled to.
        ri = FindClosestVisibleRow(ri);

        if (ri >= 0)
        {
          var maxVisibleRowCount = MaxVisibleRowCount();
          var firstDisplayedRowIndex = FirstDisplayedScrollingRowIndex;

          // A row above the view becomes the first displayed row, while a row below the view lands
          // near the middle. Rows already in view cause no scroll.
          if (ri < firstDisplayedRowIndex)
            FirstDisplayedScrollingRowIndex = ri;
          else if (ri >= firstDisplayedRowIndex + maxVisibleRowCount)
          {
            // Example: first displayed row 100, 20 rows in view, target 130: 130 >= 120, so the
            // view starts at the visible row closest to 130 - 10 + 1 = 121.
            var closestVisibleRowBelowRowIndex = FindClosestVisibleRow(ri - maxVisibleRowCount / 2 + 1);
            if (closestVisibleRowBelowRowIndex >= 0)
              FirstDisplayedScrollingRowIndex = closestVisibleRowBelowRowIndex;
          }
        }
      }
      catch (Exception)
      {
      }
    }

    internal void ScrollIntoViewFromBelow(int ri)
    {
      try
      {
        ri = FindClosestVisibleRow(ri);

        if (ri >= 0)
        {
          var maxVisibleRowCount = MaxVisibleRowCount();
          var firstDisplayedRowIndex = FirstDisplayedScrollingRowIndex;

          // Scrolls only when the row lies outside the view, then places it at the bottom of the
          // view rather than the top.
          if (ri < firstDisplayedRowIndex || ri > firstDisplayedRowIndex + maxVisibleRowCount - 1)
          {
            // Example: target 130 with 20 rows in view gives first = 111, so rows 111 to 130 fill
            // the view.
            var first = ri - maxVisibleRowCount + 1;
            if (first < 0)
              first = 0;
            if (first >= RowCount)
              first = RowCount - maxVisibleRowCount;
            FirstDisplayedScrollingRowIndex = first;
          }
        }
      }
      catch (Exception)
      { }
    }

    internal bool IsCellChecked(DataGridViewRow r, int col)
    {
      bool ret = false;
      object value = r.Cells[col].Value;
      // The cell value must be null or a boxed bool; null counts as unchecked.
      if (value != null && (bool)value)
        ret = true;
      return ret;
    }

    protected void SuspendDrawing()
    {
      // Only the outermost call suspends redraw and layout; nested calls only raise the counter.
      if (suspendCount++ <= 0)
      {
        ControlRedraw.SuspendRedraw(this);
        SuspendLayout();
      }
    }

    protected void ResumeDrawing(bool force = false)
    {
      // force sets the counter to 1, so this call resumes drawing regardless of how many
      // SuspendDrawing calls are still open.
      if (force)
        suspendCount = 1;
      if (--suspendCount <= 0)
      {
        suspendCount = 0;
        // Resumes layout, then redraw, then invalidates and paints at once so changes made while
        // suspended appear immediately.
        ResumeLayout();
        ControlRedraw.ResumeRedraw(this);
        Invalidate();
        Update();
      }
    }

    internal void EnsureCurrentRowVisible()
    {
      if (CurrentRow != null)
      {
        var currentRowIsDisplayed = false;
        try
        {
          // Reading Displayed is guarded; if it throws, the row is treated as not displayed and
          // scrolled to.
          currentRowIsDisplayed = CurrentRow.Displayed;
        }
        catch (Exception)
        {
        }
        if (!currentRowIsDisplayed)
          ScrollIntoView(CurrentRow.Index);
      }
    }

    internal void EnsureRowVisible(int ri)
    {
      // Out-of-range indexes are ignored; otherwise this works like EnsureCurrentRowVisible for
      // any row.
      if (ri >= 0 && ri < Rows.Count)
      {
        var r = Rows[ri];
        var displayed = false;
        try
        {
          displayed = r.Displayed;
        }
        catch (Exception)
        {
        }
        if (!displayed)
          ScrollIntoView(ri);
      }
    }

    internal void SetColumnToolTip(int col, string text)
    {
      Columns[col].ToolTipText = text;
    }

    /// <summary>
    /// Builds text from every non-excluded column, hidden ones included, with no quoting. Each data
    /// row starts with a newline, so the result has no trailing newline.
    /// </summary>
    internal virtual string BuildDelimitedText(char delimitCol, int[] excludedCols = null)
    {
      var contents = new System.Text.StringBuilder();

      bool firstCol = true;
      foreach (DataGridViewColumn col in Columns)
        if (excludedCols == null || excludedCols.Contains(col.Index) == false)
        {
          if (!firstCol)
            contents.Append(delimitCol);
          contents.Append(col.HeaderText);
          firstCol = false;
        }

      foreach (DataGridViewRow row in Rows)
      {
        bool firstCell = true;
        foreach (DataGridViewColumn col in Columns)
          if (excludedCols == null || excludedCols.Contains(col.Index) == false)
          {
            if (!firstCell)
              contents.Append(delimitCol);
            else
              contents.Append(Environment.NewLine);
            contents.Append(row.Cells[col.Index].FormattedValue.ToString());
            firstCell = false;
          }
      }
      return contents.ToString();
    }

    /// <summary>
    /// Writes the header line for the visible, non-excluded columns, escaping each header with
    /// CsvFormatter.Escape; nothing, not even a newline, is written when no column qualifies.
    /// </summary>
    protected virtual void ExportColumnHeaders(StreamWriter writer, int[] excludedCols = null)
    {
      bool firstColumn = true;
      foreach (DataGridViewColumn col in Columns)
      {
        if (col.Visible)
          if (excludedCols == null || excludedCols.Contains(col.Index) == false)
          {
            if (!firstColumn)
              writer.Write(ValueSeparator);
            writer.Write(CsvFormatter.Escape(col.HeaderText));
            firstColumn = false;
          }
      }
      if (!firstColumn)
        writer.Write(Environment.NewLine);
    }

    /// <summary>
    /// Appends a value only for visible, non-excluded columns, quoting it as ExportRows does; with
    /// appendSeparator left true the separator follows every value, so callers pass false for the
    /// last column.
    /// </summary>
    protected void AppendColumnValue(System.Text.StringBuilder sb, int colNumber, string value, int[] excludedCols, bool appendSeparator = true)
    {
      if (Columns[colNumber].Visible)
        if (excludedCols == null || excludedCols.Contains(colNumber) == false)
        {
          if (value.Contains(ValueSeparator))
            value = StringTable.DoubleQuote() + value.Replace(StringTable.DoubleQuote(), StringTable.DoubleQuotePair()) + StringTable.DoubleQuote();
          sb.Append(value);
          if (appendSeparator)
            sb.Append(ValueSeparator);
        }
    }

    /// <summary>
    /// Unlike BuildDelimitedText, only visible columns are written, with header escaping and value
    /// quoting. Each row ends with a newline, even when every column is excluded.
    /// </summary>
    internal virtual void ExportRows(StreamWriter writer, int[] excludedCols = null)
    {
      ExportColumnHeaders(writer, excludedCols);

      foreach (DataGridViewRow row in Rows)
      {
        bool firstCell = true;
        foreach (DataGridViewColumn col in Columns)
          if (col.Visible)
            if (excludedCols == null || excludedCols.Contains(col.Index) == false)
            {
              if (!firstCell)
                writer.Write(ValueSeparator);

              var text = row.Cells[col.Index].FormattedValue.ToString();
              // A value containing the separator is wrapped in quote strings from StringTable,
              // with inner quotes replaced by the StringTable quote pair.
              if (text.Contains(ValueSeparator))
                text = StringTable.DoubleQuote() + text.Replace(StringTable.DoubleQuote(), StringTable.DoubleQuotePair()) + StringTable.DoubleQuote();
              writer.Write(text);
              firstCell = false;
            }
        writer.Write(Environment.NewLine);
      }
    }

    private void InitializeComponent()
    {
      components = new Container();
      findInputResetTimer = new Timer(components);
      ((ISupportInitialize)this).BeginInit();
      SuspendLayout();
      // 
      // findInputResetTimer
      // 
      findInputResetTimer.Interval = 1000;
      findInputResetTimer.Tick += findInputResetTimer_Tick;
      // 
      // BetterGridView
      // 
      Enter += new System.EventHandler(this.BetterGridView_Enter);
      Leave += new System.EventHandler(this.BetterGridView_Leave);
      ((ISupportInitialize)this).EndInit();
      ResumeLayout(false);
    }

    internal void AddSearchableColumn(int col)
    {
      if (!foundInputColumns.Contains(col))
        foundInputColumns.Add(col);
    }

    internal void ClearSearchableColumns()
    {
      foundInputColumns.Clear();
    }

    internal bool HasSearchableColumns => foundInputColumns != null && foundInputColumns.Count >= 0;

    internal void SetSearchTimerEnabled(bool value)
    {
      // Turning the timer on or off also clears the current search.
      SearchText = string.Empty;
      findInputResetTimer.Enabled = value;
    }

    protected override void OnSelectionChanged(EventArgs e)
    {
      // Moving to a cell in a different column ends the current search; moving within the same
      // column keeps it.
      if (CurrentCell != null && CurrentCell.ColumnIndex != findInputColumn)
        SearchText = string.Empty;
      base.OnSelectionChanged(e);
    }

    private void ShowFindInputString()
    {
      // The status shows the 1-based row number and the column header followed by the typed text.
      // A blank search, or no current cell, sends an empty message that clears the status.
      var message = string.IsNullOrWhiteSpace(findInputString) || CurrentCell == null ? string.Empty : string.Format(StringTable.SearchStatusFormat(), CurrentCell.RowIndex + 1, Columns[CurrentCell.ColumnIndex].HeaderText) + StringTable.SearchStatusSeparator() + findInputString + StringTable.SearchStatusSuffix();
      ShowTextUpdateEvent(message);
    }

    internal string SearchText
    {
      get
      {
        return findInputString;
      }
      set
      {
        // Setting the same value again does nothing. A change records the current column and
        // raises StatusChanged.
        if (findInputString != value)
        {
          findInputString = value;
          findInputColumn = CurrentCell != null ? CurrentCell.ColumnIndex : -1;
          ShowFindInputString();
        }
      }
    }

    internal bool HasSearchText => !string.IsNullOrEmpty(findInputString);

    internal event EventHandler<StatusMessageEventArgs> StatusChanged;

    internal class StatusMessageEventArgs : EventArgs
    {
      private readonly string text = string.Empty;

      internal StatusMessageEventArgs(string s)
        : base()
      {
        text = s;
      }

      internal string Message => text;
    }

    private void OnDateTextUpdateEvent(StatusMessageEventArgs e)
    {
      if (StatusChanged != null)
        StatusChanged(null, e);
    }

    private void ShowTextUpdateEvent(string s)
    {
      OnDateTextUpdateEvent(new StatusMessageEventArgs(s));
    }

    private void BetterGridView_Enter(object sender, EventArgs e)
    {
      SearchText = string.Empty;
    }

    private void BetterGridView_Leave(object sender, EventArgs e)
    {
      SearchText = string.Empty;
    }

    private void findInputResetTimer_Tick(object sender, EventArgs e)
    {
      // Clears the search once SearchResetSeconds have passed since the last key.
      if (DateTime.Now.Subtract(findInputTimeStamp).TotalSeconds >= SearchResetSeconds)
        SearchText = string.Empty;
    }

    private int DecrementOrIncrement(bool decrement, int index)
    {
      // Steps one row and wraps around the grid. Example: with 5 rows, stepping down from 0 gives
      // 4, and stepping up from 4 gives 0.
      var ret = decrement ? index - 1 : index + 1;
      if (ret < 0)
        ret = RowCount + ret;
      else if (ret >= RowCount)
        ret -= RowCount;
      return ret;
    }

    private void FindInputRow(bool forward, bool startAtCurrentCell, int col, bool contains = false)
    {
      bool bFound = false;
      // Searches only with non-empty text, a current row and more than one row; in every other
      // case, and when nothing matches, the system exclamation sound plays.
      if (!string.IsNullOrEmpty(SearchText))
        if (CurrentCell != null)
          if (CurrentCell.RowIndex >= 0)
            if (RowCount > 1)
            {
              int srcRow = CurrentCell.RowIndex;
              // When startAtCurrentCell is false the search begins one row away from the current
              // row. It stops on returning to the current row, so that row itself is not tested.
              if (!startAtCurrentCell)
                srcRow = DecrementOrIncrement(forward, srcRow);
              do
              {
                if (Rows[srcRow].Visible)
                {
                  var strField = Rows[srcRow].Cells[col].FormattedValue.ToString();
                  // With contains false the comparison ignores case through ToLower; with contains
                  // true it is case-sensitive.
                  if (contains ? strField.Contains(SearchText) : strField.ToLower().Contains(SearchText.ToLower()))
                  {//goto the first match of what you were looking for
                    // A match becomes the current cell, is scrolled into view, updates the status
                    // and raises SelectionChanged.
                    CurrentCell = Rows[srcRow].Cells[col];
                    EnsureCurrentRowVisible();
                    ShowFindInputString();
                    OnSelectionChanged(new EventArgs());
                    bFound = true;
                    break;
                  }
                }
                srcRow = DecrementOrIncrement(forward, srcRow);
              } while (srcRow != CurrentCell.RowIndex);
            }
      if (!bFound)
        System.Media.SystemSounds.Exclamation.Play();
    }

    protected override void OnKeyPress(KeyPressEventArgs e)
    {
      // Typing only searches in a column registered with AddSearchableColumn and only while
      // Control is not held; other key presses go to the base handler unchanged.
      if (HasSearchableColumns && CurrentCell != null && foundInputColumns.Contains(CurrentCell.ColumnIndex) && !AddressParser.IsControlPressed())
      {
        if (DateTime.Now.Subtract(findInputTimeStamp).TotalSeconds >= SearchResetSeconds)
          SearchText = string.Empty;
        findInputTimeStamp = DateTime.Now;
        // Backspace (char 8) shortens the search text without searching again.
        if (e.KeyChar == 8 && SearchText.Length > 0)
        {//backspace
          SearchText = findInputString.Substring(0, findInputString.Length - 1);
          e.Handled = true;
        }
        else if (!char.IsControl(e.KeyChar))
        {
          SearchText += e.KeyChar.ToString();
          // Each printable character extends the text and searches from the current row itself,
          // with forward false, so the current row matches first if it still fits.
          FindInputRow(false, true, CurrentCell.ColumnIndex);
          e.Handled = true;
        }
        else
        {
          // Any other control character ends the search and is passed on to the base grid.
          SearchText = string.Empty;
          base.OnKeyPress(e);
        }
      }
      else
        base.OnKeyPress(e);
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
      bool ev = true;
      if (HasSearchableColumns && CurrentCell != null && foundInputColumns.Contains(CurrentCell.ColumnIndex))
      {
        if (DateTime.Now.Subtract(findInputTimeStamp).TotalSeconds >= SearchResetSeconds)
          SearchText = string.Empty;
        findInputTimeStamp = DateTime.Now;
        bool Up = KeyboardState.Of(Keys.Up).IsPressed();
        bool Down = KeyboardState.Of(Keys.Down).IsPressed();
        if (Up || Down)
        {
          // Alt with Up or Down jumps to the previous or next match and skips base handling, so
          // the grid does not also move the selection; plain Up or Down ends the search and moves
          // normally.
          if (AddressParser.IsAltPressed())
          {
            ev = false;
            FindInputRow(Up, false, CurrentCell.ColumnIndex);
          }
          else
            SearchText = string.Empty;
        }
        else if (KeyboardState.Of(Keys.PageUp).IsPressed() || KeyboardState.Of(Keys.PageDown).IsPressed() || KeyboardState.Of(Keys.Home).IsPressed() || KeyboardState.Of(Keys.End).IsPressed() || KeyboardState.Of(Keys.Enter).IsPressed())
          SearchText = string.Empty;
      }
      if (ev)
        base.OnKeyDown(e);
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
      base.OnMouseDown(e);
      SearchText = string.Empty;
    }

    protected bool SetColumnSortParams(int column = -1, bool ascending = true)
    {
      // Updates the stored sort state and redraws the header glyphs to match; returns the
      // direction that was set.
      sortParams.ColumnIndex = column;
      sortParams.IsAscending = ascending;
      SetSortGlyphs(sortParams);
      return sortParams.IsAscending;
    }

    protected bool SetColumnSortParams(SortParams sortParams)
    {
      return SetColumnSortParams(sortParams.ColumnIndex, sortParams.IsAscending);
    }

    protected bool ReverseColumnSortParams(int column)
    {
      // Example: a column showing no glyph or a descending glyph is set ascending, and an
      // ascending one is set descending.
      return SetColumnSortParams(column, !IsColumnAscending(column));
    }

    protected bool IsColumnAscending(int column)
    {
      return Columns[column].HeaderCell.SortGlyphDirection == SortOrder.Ascending;
    }

    protected void SetSortGlyphs(SortParams sortParams)
    {
      // Clears every glyph first, so at most one column shows a sort direction; an index outside
      // the column range leaves none.
      foreach (DataGridViewColumn c in Columns)
        c.HeaderCell.SortGlyphDirection = SortOrder.None;
      if (sortParams.ColumnIndex >= 0 && sortParams.ColumnIndex < ColumnCount)
        Columns[sortParams.ColumnIndex].HeaderCell.SortGlyphDirection = sortParams.IsAscending ? SortOrder.Ascending : SortOrder.Descending;
    }

    protected int SortColumn
    {
      get
      {
        // Reads the sort column back from the glyphs: the first column with a direction, or -1
        // when none has one.
        foreach (DataGridViewColumn c in Columns)
          if (c.HeaderCell.SortGlyphDirection != SortOrder.None)
            return c.Index;
        return -1;
      }
    }

    protected class SortParams
    {
      internal int ColumnIndex = -1;
      internal bool IsAscending = true;

      internal SortParams()
      {
      }

      /// <summary>
      /// Copies another instance's column and direction.
      /// </summary>
      internal SortParams(SortParams other)
      {
        ColumnIndex = other.ColumnIndex;
        IsAscending = other.IsAscending;
      }
    }

    internal WaitCursor CreateWaitState(bool condition = true)
    {
      // Returns null when condition is false or the grid has no more than WaitStateRowCount rows,
      // so callers must allow for null.
      return condition && Rows.Count > WaitStateRowCount ? new WaitCursor(FindForm(), false) : null;
    }
  }
}
