/*
 * Tests the sleep journal window and the main window's time graph by swapping the engine's power
 * history for History, then opening the journal through the main window's tool strip as a user
 * would. Results are read from the grid, chart and controls. Private fields and protected handlers
 * are reached through TestHost.Field and TestHost.Call, so clicks, double-clicks and cell
 * formatting are raised without real input. The wrappers run on the UI thread and, in finally, put
 * the saved history back, close the journal and redraw the graph, so later tests see the engine as
 * it was. Export runs its click off the UI thread, because the save dialog and any message box are
 * modal and must be answered from the test.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using Activation;
using Localization;
using Models;
using Xunit;

namespace Sleeper.Tests
{
    /// <summary>
    /// The sleep journal and the main window's graph, opened from the main window over power history lines
    /// made here: three sleeps (a plain sleep, a hibernation across midnight, a sleep across midnight) and an
    /// unclean shutdown that makes no row.
    /// </summary>
    public class JournalTests
    {
        /// <summary>
        /// Column order as the grid shows it and as the export header line lists it.
        /// </summary>
        private const int DurationBeforeColumn = 0, ActionColumn = 1, StartColumn = 2, ReasonColumn = 3, DurationColumn = 4, EndColumn = 5, EndReasonColumn = 6;

        /// <summary>
        /// Midnight three days back: History's last line, at 68.1 hours, still lies before now, and
        /// the span fits the graph's default four days up to today.
        /// </summary>
        private static readonly DateTime Day0 = DateTime.Today.AddDays(-3);

        private static string Line(double hours, string state, string reason = "")
        {
            // One history line as PowerRecord(string) reads it: formatted time, tab, state name,
            // tab, optional reason.
            return SettingsParser.FormatDateTime(Day0.AddHours(hours)) + "\t" + state + "\t" + reason;
        }

        /// <summary>
        /// Hours are counted from Day0. Three sleeps make the three journal rows: 12 to 13, 23 to
        /// 31 and 46 to 54.5. The Unknown at 68, followed by Awake at 68.1, makes no row.
        /// </summary>
        private static readonly string[] History =
        {
            Line(8, "Awake"),
            Line(12, "Suspended", "Sleep plan: Idle"),
            Line(13, "Awake", "Power button"),
            Line(23, "Hibernating", "Battery, low"),
            Line(31, "Awake", "RTC"),
            Line(46, "Suspended", "Lid"),
            Line(54.5, "Awake", "Keyboard"),
            Line(68, "Unknown"),
            Line(68.1, "Awake"),
        };

        private static List<PowerRecord> UseHistory(IEnumerable<string> lines)
        {
            // Holding DataLock keeps other users of the lock from seeing the list half replaced;
            // the returned copy lets RestoreHistory put back the exact records.
            lock (PowerScheduler.DataLock)
            {
                var saved = PowerScheduler.PowerRecords.ToList();
                PowerScheduler.PowerRecords.Clear();
                PowerScheduler.PowerRecords.AddRange(lines.Select(line => new PowerRecord(line)));
                return saved;
            }
        }

        private static void RestoreHistory(List<PowerRecord> saved)
        {
            lock (PowerScheduler.DataLock)
            {
                PowerScheduler.PowerRecords.Clear();
                PowerScheduler.PowerRecords.AddRange(saved);
            }
        }

        private static void ClickToolButton(string name)
        {
            // Uses the first ToolStrip on the main window and finds the button by its item name.
            TestHost.Form.Controls.OfType<ToolStrip>().First().Items[name].PerformClick();
        }

        /// <summary>Opens the journal afresh from the main window's tool strip (UI thread).</summary>
        private static SleepJournalForm OpenJournal()
        {
            // Closing any open instance first makes the new journal build its rows from the
            // history now in place.
            SleepJournalForm.Instance?.Close();
            ClickToolButton("sleepJournalButton");
            return SleepJournalForm.Instance;
        }

        /// <summary>Runs the test on the UI thread with the history and the journal open, and puts both back.</summary>
        private static T WithJournal<T>(Func<SleepJournalForm, T> test)
        {
            return TestHost.Ui(() =>
            {
                // The history is swapped before the journal opens, since opening it reads the
                // history.
                var saved = UseHistory(History);
                var journal = OpenJournal();
                try
                {
                    return test(journal);
                }
                finally
                {
                    journal.Close();
                    RestoreHistory(saved);
                    // Redrawing removes the test history from the main window's graph now that the
                    // real history is back.
                    TestHost.Form.Graph.RedrawChart();
                }
            });
        }

        private static SleepJournalGridView Grid(SleepJournalForm journal)
        {
            // The grid lives in the journal's private field SJD.
            return TestHost.Field<SleepJournalGridView>(journal, "SJD");
        }

        private static string[] Row(SleepJournalForm journal, int row)
        {
            var grid = Grid(journal);
            // FormattedValue is the text as displayed, so durations come back as hh:mm:ss strings
            // and times as DateTimeFormatter writes them.
            return Enumerable.Range(0, grid.ColumnCount).Select(col => (string)grid.Rows[row].Cells[col].FormattedValue).ToArray();
        }

        private static DateTime CurrentStart(SleepJournalForm journal)
        {
            // The start time of the record behind the grid's current row.
            return Grid(journal).GetCurrentRecord().GetTime();
        }

        private static void ClickHeader(SleepJournalForm journal, int column)
        {
            // Row index -1 marks a header cell; the protected handler gets the same arguments a
            // left click there would pass.
            TestHost.Call(Grid(journal), "OnColumnHeaderMouseClick", new DataGridViewCellMouseEventArgs(column, -1, 5, 5, new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0)));
        }

        [Fact]
        public void JournalListsOneRowPerSleepNewestFirstWithDurationsAndReasons()
        {
            var rows = WithJournal(journal => Enumerable.Range(0, Grid(journal).RowCount).Select(row => Row(journal, row)).ToList());

            // Three sleeps give three rows; the Unknown record makes none.
            Assert.Equal(3, rows.Count);
            // TestHost's layout checks must find nothing for the two reason columns, the journal
            // window or the main window.
            Assert.Empty(WithJournal(journal => TestHost.CutColumns(Grid(journal), ReasonColumn, EndReasonColumn).Concat(TestHost.Misplaced(journal)).Concat(TestHost.Misplaced(TestHost.Form))));
            // Newest sleep first. Trace: awake before is 46 - 31 = 15 hours, and the sleep lasts
            // 54.5 - 46 = 8.5 hours, shown as 08:30:00.
            Assert.Equal(new[] { "15:00:00", StringTable.GetSuspendAction(), DateTimeFormatter.FormatDateTime(Day0.AddHours(46)), "Lid", "08:30:00", DateTimeFormatter.FormatDateTime(Day0.AddHours(54.5)), "Keyboard" }, rows[0]);
            // The hibernation: 23 - 13 = 10 hours awake before and 31 - 23 = 8 hours asleep.
            Assert.Equal(new[] { "10:00:00", StringTable.GetHibernateAction(), DateTimeFormatter.FormatDateTime(Day0.AddHours(23)), "Battery, low", "08:00:00", DateTimeFormatter.FormatDateTime(Day0.AddHours(31)), "RTC" }, rows[1]);
            // The oldest sleep: 12 - 8 = 4 hours awake before and one hour asleep.
            Assert.Equal(new[] { "04:00:00", StringTable.GetSuspendAction(), DateTimeFormatter.FormatDateTime(Day0.AddHours(12)), "Sleep plan: Idle", "01:00:00", DateTimeFormatter.FormatDateTime(Day0.AddHours(13)), "Power button" }, rows[2]);
        }

        [Fact]
        public void PickingADateSelectsTheFirstRowOnOrAfterIt()
        {
            var picked = WithJournal(journal =>
            {
                var picker = TestHost.Field<DateTimePicker>(journal, "DateToShow");
                var starts = new List<DateTime>();
                // Each day is taken at midnight. Day0 + 1 is past the sleep at 23, so 46 is the
                // first on or after it. Day0 gives 12, and Day0 - 1 has no sleep of its own, so it
                // gives the first after it, 12 again.
                foreach (var day in new[] { Day0.AddDays(1), Day0, Day0.AddDays(-1) })
                {
                    picker.Value = day;
                    starts.Add(CurrentStart(journal));
                }
                return starts;
            });

            Assert.Equal(new[] { Day0.AddHours(46), Day0.AddHours(12), Day0.AddHours(12) }, picked);
        }

        [Fact]
        public void SortingByAHeaderSortsAndKeepsTheCurrentEntry()
        {
            var result = WithJournal(journal =>
            {
                var grid = Grid(journal);
                // Row 0 is the sleep at 46; after sorting it must stay the current entry even
                // though its row moves.
                grid.SelectCell(0);
                ClickHeader(journal, ReasonColumn);
                var ascending = Enumerable.Range(0, grid.RowCount).Select(row => Row(journal, row)[ReasonColumn]).ToList();
                var kept = CurrentStart(journal);
                var glyph = grid.Columns[ReasonColumn].HeaderCell.SortGlyphDirection;
                // A second click on the same header reverses the order.
                ClickHeader(journal, ReasonColumn);
                var descending = Enumerable.Range(0, grid.RowCount).Select(row => Row(journal, row)[ReasonColumn]).ToList();
                var showAll = TestHost.Field<CheckBox>(journal, "ChkShowAll");
                // Captured after sorting: show all is unchecked but enabled, as the way back to
                // the default order, and the date picker is disabled while the grid is sorted.
                return new { ascending, kept, glyph, descending, keptAgain = CurrentStart(journal), showAll.Checked, showAll.Enabled, PickerEnabled = TestHost.Field<DateTimePicker>(journal, "DateToShow").Enabled };
            });

            Assert.Equal(new[] { "Battery, low", "Lid", "Sleep plan: Idle" }, result.ascending);
            Assert.Equal(SortOrder.Ascending, result.glyph);
            Assert.Equal(new[] { "Sleep plan: Idle", "Lid", "Battery, low" }, result.descending);
            Assert.Equal(Day0.AddHours(46), result.kept);
            Assert.Equal(Day0.AddHours(46), result.keptAgain);
            Assert.False(result.Checked);
            Assert.True(result.Enabled);
            Assert.False(result.PickerEnabled);
        }

        [Fact]
        public void ShowAllBringsTheDefaultOrderBackOnTheSameEntry()
        {
            var result = WithJournal(journal =>
            {
                var grid = Grid(journal);
                // Row 1 is the hibernation starting at 23.
                grid.SelectCell(1);
                ClickHeader(journal, DurationColumn);
                var showAll = TestHost.Field<CheckBox>(journal, "ChkShowAll");
                // Checking show all undoes the duration sort: rows return to newest first, the
                // hibernation stays current, the sort glyph is cleared and the box is disabled
                // again.
                showAll.Checked = true;
                var starts = Enumerable.Range(0, grid.RowCount).Select(row => Row(journal, row)[StartColumn]).ToList();
                return new { starts, current = CurrentStart(journal), showAll.Enabled, glyph = grid.Columns[DurationColumn].HeaderCell.SortGlyphDirection };
            });

            Assert.Equal(new[] { 46, 23, 12 }.Select(hours => DateTimeFormatter.FormatDateTime(Day0.AddHours(hours))), result.starts);
            Assert.Equal(Day0.AddHours(23), result.current);
            Assert.False(result.Enabled);
            Assert.Equal(SortOrder.None, result.glyph);
        }

        /// <summary>The cell's back colour as the grid paints it.</summary>
        private static Color Colour(SleepJournalGridView grid, int row, int col)
        {
            var cell = grid.Rows[row].Cells[col];
            // A copy of the inherited style lets the grid's formatting code set the colour without
            // touching the cell; the result is the colour painting would use.
            var e = new DataGridViewCellFormattingEventArgs(col, row, cell.Value, typeof(string), new DataGridViewCellStyle(cell.InheritedStyle));
            TestHost.Call(grid, "OnCellFormatting", e);
            return e.CellStyle.BackColor;
        }

        [Fact]
        public void ColourAndDetailsBoxesChangeTheViewAndAreSaved()
        {
            var result = WithJournal(journal =>
            {
                var grid = Grid(journal);
                var colourBox = TestHost.Field<CheckBox>(journal, "ChkHibernate");
                var detailsBox = TestHost.Field<CheckBox>(journal, "ChkDetails");
                // Colour is turned off first, so the plain colour is read before any colour is
                // set.
                colourBox.Checked = false;
                var plain = Colour(grid, 0, StartColumn);
                colourBox.Checked = true;
                // Row 0 is a sleep and row 1 the hibernation, whose start and end cells get
                // different colours.
                var coloured = new[] { Colour(grid, 0, StartColumn), Colour(grid, 1, StartColumn), Colour(grid, 1, EndColumn) };
                var colourSaved = PowerScheduler.Policy.ColorfulSleepJournal;
                // The box is toggled and then toggled back, so the saved setting ends as it began;
                // in between, the panel and the saved help flag follow the box.
                detailsBox.Checked = !detailsBox.Checked;
                var details = new[] { detailsBox.Checked, TestHost.Field<Panel>(journal, "PanDetails").Visible, PowerScheduler.Policy.ShowHelpSleepJournal };
                detailsBox.Checked = !detailsBox.Checked;
                return new { plain, coloured, colourSaved, details };
            });
            // A restart between the two journals shows the colour setting was saved, not only held
            // by the form.
            TestHost.Ui(() => TestHost.Restart());
            var reopened = WithJournal(journal =>
            {
                var colour = Colour(Grid(journal), 0, StartColumn);
                // Turns colour off again so the saved setting is off for later tests.
                TestHost.Field<CheckBox>(journal, "ChkHibernate").Checked = false;
                return new { colour, colourOff = PowerScheduler.Policy.ColorfulSleepJournal };
            });

            Assert.Equal(SystemColors.Control, result.plain);
            Assert.Equal(new[] { Color.Tan, Color.LightPink, Color.LightGreen }, result.coloured);
            Assert.True(result.colourSaved);
            Assert.Equal(Color.Tan, reopened.colour);
            Assert.False(reopened.colourOff);
            Assert.Equal(result.details[0], result.details[1]);
            Assert.Equal(result.details[0], result.details[2]);
        }

        /// <summary>
        /// Clicks Export and answers Mono's save dialog with the path; returns the text of the message box
        /// shown meanwhile, or null.
        /// </summary>
        private static string ExportTo(string path)
        {
            // Each UI step is its own TestHost.Ui call, since the export click blocks until its
            // dialogs close.
            var saved = TestHost.Ui(() => UseHistory(History));
            try
            {
                var journal = TestHost.Ui(() => OpenJournal());
                // The click runs asynchronously so the test can go on to answer the modal save
                // dialog.
                var export = TestHost.UiAsync(() => TestHost.Field<Button>(journal, "ButExportData").PerformClick());
                // Waits for the dialog's form to appear before touching the dialog object.
                var dialog = TestHost.WaitForForm(form => form.GetType().FullName.Contains("DialogForm"));
                TestHost.Ui(() =>
                {
                    // The field SFD holds the save dialog. The path is typed into Mono's file name
                    // box through its private field, and then the dialog's save button is pressed
                    // through its private handler.
                    var saveDialog = TestHost.Field<SaveFileDialog>(journal, "SFD");
                    ((ComboBox)typeof(FileDialog).GetField("fileNameComboBox", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(saveDialog)).Text = path;
                    typeof(FileDialog).GetMethod("OnClickOpenSaveButton", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(saveDialog, new object[] { null, EventArgs.Empty });
                });
                string message = null;
                // If the export has not finished within five seconds, it is taken to be held by a
                // message box. The box's text is read from its private field, and the box is then
                // closed.
                if (!export.Wait(TimeSpan.FromSeconds(5)))
                {
                    var box = TestHost.WaitForForm(form => form.GetType().FullName.Contains("MessageBoxForm"));
                    message = TestHost.Ui(() => { var text = TestHost.Field<string>(box, "msgbox_text"); box.Close(); return text; });
                }
                // Once any message box is closed, the export must end within 30 seconds.
                Assert.True(export.Wait(TimeSpan.FromSeconds(30)));
                TestHost.Ui(() => journal.Close());
                return message;
            }
            finally
            {
                // The history goes back in finally, even when the dialog steps fail.
                TestHost.Ui(() => RestoreHistory(saved));
            }
        }

        [Fact]
        public void ExportWritesTheVisibleHeadersAndOneQuotedLinePerRowInDisplayOrder()
        {
            var path = Path.Combine(TestHost.Home, "journal-export.csv");

            var message = ExportTo(path);

            Assert.Null(message);
            var lines = File.ReadAllLines(path);
            // The headers come from a fresh journal and are escaped the same way, so the header
            // line must equal them joined with commas.
            var headers = TestHost.Ui(() => { var journal = OpenJournal(); var texts = Grid(journal).Columns.Cast<DataGridViewColumn>().Select(col => CsvFormatter.Escape(col.HeaderText)).ToArray(); journal.Close(); return texts; });
            // One header line and three row lines, newest sleep first, as in the grid.
            Assert.Equal(4, lines.Length);
            Assert.Equal(string.Join(",", headers), lines[0]);
            Assert.Equal("Awake before,Action,Start,Reason,Duration,End,Woke by", lines[0]);
            Assert.Equal("15:00:00," + StringTable.GetSuspendAction() + "," + DateTimeFormatter.FormatDateTime(Day0.AddHours(46)) + ",Lid,08:30:00," + DateTimeFormatter.FormatDateTime(Day0.AddHours(54.5)) + ",Keyboard", lines[1]);
            // The one value containing a comma is quoted; values without one, as in the line
            // above, are written bare.
            Assert.Contains(",\"Battery, low\",", lines[2]);
            // The last line is the oldest sleep; its final column is the woke-by reason.
            Assert.EndsWith(",Power button", lines[3]);
        }

        [Fact]
        public void ExportToAFolderThatCannotBeWrittenShowsTheErrorMessage()
        {
            // Files cannot be created under /proc, so saving fails and the export shows its error
            // message instead.
            var message = ExportTo("/proc/journal-export.csv");

            Assert.NotNull(message);
            Assert.StartsWith(StringTable.ExportErrorPrefix(), message);
        }

        private static TimeSeriesGraphControl Graph
        {
            get { return TestHost.Form.Graph; }
        }

        private static Chart Chart
        {
            // The chart lives in the graph control's private field named graph.
            get { return TestHost.Field<Chart>(Graph, "graph"); }
        }

        /// <summary>The graph as the main window sets it up by default: 4 days until today, legend, power state and policies.</summary>
        private static void ResetGraph()
        {
            TestHost.Field<CheckBox>(Graph, "untilTodayCheckBox").Checked = true;
            Graph.Days = 4;
            Graph.ShowLegend = true;
            Graph.EnabledSeries = new List<string> { StringTable.PowerStateSeriesName(), StringTable.CombinedPoliciesSeriesName() };
            Graph.RefreshSettingsControls();
            Graph.RedrawChart();
        }

        [Fact]
        public void DoubleClickingAJournalRowMakesTheGraphShowAndBlinkThatPeriod()
        {
            var result = WithJournal(journal =>
            {
                ResetGraph();
                var grid = Grid(journal);
                // Row 1 is the hibernation, from 23:00 on Day0 to 07:00 the next day.
                grid.SelectCell(1);
                // Double-clicking its start cell starts the graph's blink animation over that
                // period.
                TestHost.Call(grid, "OnCellDoubleClick", new DataGridViewCellEventArgs(StartColumn, 1));
                var animation = TestHost.Field<object>(Graph, "animation");
                // The animation's points are that sleep's bars. The sleep crosses midnight, so
                // there are two, one per day. If no animation started, the list is empty and the
                // colour check fails.
                var points = animation == null ? new List<DataPoint>() : (List<DataPoint>)animation.GetType().GetField("Points", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(animation);
                // One timer tick turns the bars yellow; StopBlink then restores their red and
                // stops the timer.
                TestHost.Call(Graph, "BlinkTimer_Tick", null, EventArgs.Empty);
                var colours = points.Select(point => point.Color).ToList();
                Graph.StopBlink();
                return new { colours, blinking = TestHost.Field<System.Windows.Forms.Timer>(Graph, "blinkTimer"), start = Graph.RangeStartDate(), end = Graph.RangeEndDate(), after = points.Select(point => point.Color).ToList() };
            });

            Assert.Equal(new[] { Color.Yellow, Color.Yellow }, result.colours);
            Assert.Equal(new[] { Color.Red, Color.Red }, result.after);
            Assert.False(result.blinking.Enabled);
            // The graph's range must contain both days of the sleep.
            Assert.InRange(Day0, result.start, result.end);
            Assert.InRange(Day0.AddDays(1), result.start, result.end);
        }

        [Fact]
        public void DoubleClickingASleepBarOpensTheJournalAtThatTime()
        {
            var result = TestHost.Ui(() =>
            {
                var saved = UseHistory(History);
                SleepJournalForm.Instance?.Close();
                try
                {
                    ResetGraph();
                    var powerState = Chart.Series.FindByName(StringTable.PowerStateSeriesName());
                    // Suspended bars are tan, and a bar's X value is its day. The sleep from 46 to
                    // 54.5 starts at 22:00 on Day0 + 1, so this bar is its first part.
                    var bar = powerState.Points.First(point => point.Color == Color.Tan && DateTime.FromOADate(point.XValue) == Day0.AddDays(1));
                    // The bar runs 22:00-24:00, so it crosses the graph's 95 % column.
                    var x = Chart.Width * 95 / 100;
                    // Scans from the top for the first pixel row where the chart's hit test at x
                    // lands on that bar.
                    var y = Enumerable.Range(0, Chart.Height).First(row => { var hit = Chart.HitTest(x, row); return hit.Series == powerState && powerState.Points[hit.PointIndex] == bar; });
                    var target = new Point(x, y);
                    // The double-click arguments carry no location, so the real cursor is placed
                    // on the bar.
                    System.Windows.Forms.Cursor.Position = Chart.PointToScreen(target);
                    TestHost.Call(Graph, "Graph_DoubleClick", Chart, EventArgs.Empty);
                    var journal = SleepJournalForm.Instance;
                    // MinValue is returned when no journal opened, which fails the later check for
                    // the sleep at 46.
                    var start = journal == null ? DateTime.MinValue : CurrentStart(journal);
                    journal?.Close();
                    return start;
                }
                finally
                {
                    RestoreHistory(saved);
                    Graph.RedrawChart();
                }
            });

            Assert.Equal(Day0.AddHours(46), result);
        }

        [Fact]
        public void GraphDrawsTheChosenDaysWithItsSeriesAndLegendAndReloadsOnRefresh()
        {
            var result = TestHost.Ui(() =>
            {
                // Only the first three lines are used: the one sleep on Day0, from 12 to 13.
                var saved = UseHistory(History.Take(3));
                try
                {
                    ResetGraph();
                    // With two days until today, the range runs from yesterday to today, while the
                    // axis runs a day wider on each side, from two days ago to tomorrow.
                    Graph.Days = 2;
                    Graph.RedrawChart();
                    var area = Chart.ChartAreas[0];
                    var range = new[] { Graph.RangeStartDate(), Graph.RangeEndDate(), DateTime.FromOADate(area.AxisX.Minimum), DateTime.FromOADate(area.AxisX.Maximum) };
                    // Back to four days, so the reads below see the default view.
                    Graph.Days = 4;
                    var series = Chart.Series.Select(s => s.Name).ToList();
                    var legend = Chart.Legends[0].CustomItems.Select(item => item.Name).ToList();
                    // The NumericUpDown's child controls are sorted left to right; the text box
                    // must come first and end before the spin buttons begin.
                    var daysBox = TestHost.Field<NumericUpDown>(Graph, "daysControl").Controls.Cast<Control>().OrderBy(control => control.Left).ToList();
                    Assert.True(daysBox[0] is TextBox && daysBox[0].Right <= daysBox[1].Left, "the spin buttons cover the Days number");
                    // Point count of the power state series before more history is added.
                    var before = Chart.Series.FindByName(StringTable.PowerStateSeriesName()).Points.Count;
                    // Adds the next four lines, the hibernation and the sleep at 46, straight to
                    // the list.
                    PowerScheduler.PowerRecords.AddRange(History.Skip(3).Take(4).Select(line => new PowerRecord(line)));
                    // The refresh button must rebuild the chart from the history, which gives more
                    // power state points.
                    TestHost.Call(Graph, "RefreshButton_Click", TestHost.Field<Button>(Graph, "refreshButton"), EventArgs.Empty);
                    var after = Chart.Series.FindByName(StringTable.PowerStateSeriesName()).Points.Count;
                    return new { range, series, legend, before, after };
                }
                finally
                {
                    RestoreHistory(saved);
                    Graph.RedrawChart();
                }
            });

            var today = DateTime.Today;
            Assert.Equal(new[] { today.AddDays(-1), today, today.AddDays(-2), today.AddDays(1) }, result.range);
            // The chart holds the policies series before the power state one, the reverse of the
            // order in the EnabledSeries list.
            Assert.Equal(new[] { StringTable.CombinedPoliciesSeriesName(), StringTable.PowerStateSeriesName() }, result.series);
            Assert.Contains(StringTable.AwakeText(), result.legend);
            Assert.Contains(StringTable.SleepingText(), result.legend);
            Assert.True(result.after > result.before);
        }
    }
}
