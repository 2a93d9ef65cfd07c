/*
 * Draws a range-bar chart with one column per day on the X axis and time of day on the Y axis,
 * showing machine power states and policy activity over a chosen span of days, with a settings
 * panel that picks which series appear. RedrawChart is the central path: holding
 * PowerScheduler.DataLock, it recomputes the date range, rebuilds the chart area and its series
 * through RebuildChartAreas, then walks power records, combined policy records, per-policy
 * intervals and stay-awake records. Each span is cut into per-day bars by the two AddBar
 * overloads. EnabledSeries and CustomPolicies decide through IsSeriesShown what gets drawn. The
 * settings checkboxes write into EnabledSeries and redraw, while settingsGuard keeps programmatic
 * checkbox updates from feeding back into their own handlers. Zoom mode freezes redraws, and
 * SelectDateRange can flash matching power-state bars with a timer-driven animation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;

namespace Sleeper
{
    using Activation;
    using Localization;
    using Models;

    public class TimeSeriesGraphControl : UserControl
    {
        private const string PowerStateKey = "PowerState";
        private const string CombinedPoliciesKey = "CombinedPolicies";
        private const string StayAwakeKey = "StayAwake";
        private const string DefaultKey = "Default";
        private const string PowerStateTitle = "Power state";
        /// <summary>
        /// Names of the series the user switched on; a series is drawn only if its name is in this
        /// list. The custom policies dialog can replace the whole list.
        /// </summary>
        internal List<string> EnabledSeries;
        /// <summary>
        /// Series names excluded by the user. A policy whose series name is here is hidden from its
        /// own series, the criteria list, combined descriptions and the policy count; the four
        /// built-in series names are not affected by this list.
        /// </summary>
        internal List<string> CustomPolicies;
        private Color defaultBackColor;
        /// <summary>
        /// Indexed by (int)BarType, so the eight entries must stay in the enum's order: Awake,
        /// Hibernating, Sleeping, Unknown, SinglePolicy, ManyPolicies, StayAwake, StayAwakeProgram.
        /// </summary>
        private Color[] barColors;
        /// <summary>
        /// Set by AddBar whenever a bar of that type is plotted and cleared at the start of each
        /// redraw, so the legend lists only colors actually present.
        /// </summary>
        private bool[] barTypeUsed;
        /// <summary>
        /// Holds the until-today checkbox state while zoom mode forces it off, so leaving zoom can
        /// restore it.
        /// </summary>
        private bool savedUntilToday;
        /// <summary>
        /// The inclusive day range being shown; mostly only the date parts are read, and
        /// UpdateDateRange overwrites both values from the day controls.
        /// </summary>
        private DateTime rangeStart;
        private DateTime rangeEnd;
        internal bool ShowLegend;
        /// <summary>
        /// Non-null only while a blink is running; RedrawChart then stops the blink instead of
        /// redrawing.
        /// </summary>
        private GraphAnimation animation;
        /// <summary>
        /// Set while code changes the settings checkboxes itself, so their CheckedChanged handlers
        /// do nothing.
        /// </summary>
        private ReentryGuard settingsGuard;
        /// <summary>
        /// Set while PolicyCriteriaList_ItemCheck re-applies a check state, so the ItemCheck it
        /// raises is ignored.
        /// </summary>
        private ReentryGuard itemCheckGuard;

        public TimeSeriesGraphControl()
        {
            this.EnabledSeries = new List<string>();
            this.CustomPolicies = new List<string>();

            this.barColors = new Color[] {
                    Color.DarkGreen,
                    Color.Red,
                    Color.Tan,
                    Color.Gray,
                    Color.CornflowerBlue,
                    Color.BlueViolet,
                    AppSettings.LimeColor,
                    AppSettings.LightPinkColor,
                };

            // MaxBarType is 8, giving one flag per color in barColors.
            this.barTypeUsed = new bool[(int)BarType.MaxBarType];

            this.savedUntilToday = true;

            // Initial span is today plus the four days before it, which matches the days control's
            // default value of 5.
            this.rangeStart = DateTime.Now.AddDays(-4).Date;
            this.rangeEnd = DateTime.Now;

            this.ShowLegend = true;

            this.settingsGuard = new ReentryGuard();
            this.itemCheckGuard = new ReentryGuard();

            this.InitializeComponent();
        }

        /// <summary>
        /// The same prefix-plus-name mapping is used for chart series names, EnabledSeries and
        /// CustomPolicies, so all three must go through this method to agree.
        /// </summary>
        private string SeriesNameFor(string policyName) { return StringTable.PolicySeriesPrefix() + policyName; }

        internal void RefreshTooltipState()
        {
            // Tooltips are written into points, legend items and axes while drawing, so a redraw
            // is needed for a change here to take effect.
            this.toolTip.Active = PowerScheduler.Policy.EnableTooltips;
            this.RedrawChart();
        }

        /// <summary>
        /// Keeps EnabledSeries free of duplicates; enabling a listed name or disabling an unlisted
        /// one changes nothing.
        /// </summary>
        private void SetSeriesEnabled(string seriesName, bool enabled)
        {
            if (enabled)
            {
                if (!this.EnabledSeries.Contains(seriesName))
                {
                    this.EnabledSeries.Add(seriesName);
                }
            }
            else if (this.EnabledSeries.Contains(seriesName))
            {
                this.EnabledSeries.Remove(seriesName);
            }
        }

        /// <summary>
        /// Affects every policy in ActivityIntervals for which IsNameActive is false, plus the
        /// stay-awake series; the power-state and combined-policies series are left untouched.
        /// </summary>
        internal void SetAllPoliciesEnabled(bool enabled)
        {
            foreach (var policyName in PowerScheduler.ActivityIntervals.Keys)
            {
                if (!PowerScheduler.IsNameActive(policyName))
                {
                    var seriesName = this.SeriesNameFor(policyName);
                    this.SetSeriesEnabled(seriesName, enabled);
                }
            }
            this.SetSeriesEnabled(StringTable.StayAwakeSeriesName(), enabled);
        }

        private bool IsSeriesShown(string seriesName)
        {
            // True only when the name is in EnabledSeries and is either one of the four built-in
            // series or not in CustomPolicies. Example: a policy series listed in both
            // EnabledSeries and CustomPolicies stays hidden.
            return ((seriesName == StringTable.PowerStateSeriesName()) || (seriesName == StringTable.CombinedPoliciesSeriesName()) || (seriesName == StringTable.StayAwakeSeriesName()) || (seriesName == this.SeriesNameFor(StringTable.ProgramsPolicyName())) || !this.CustomPolicies.Contains(seriesName)) && this.EnabledSeries.Contains(seriesName);
        }

        internal void RebuildChartAreas()
        {
            // Each call replaces the single chart area with a fresh one and clears all series, so
            // every redraw starts from an empty chart.
            foreach (var chartArea in this.graph.ChartAreas) { chartArea.Dispose(); }
            this.graph.ChartAreas.Clear();
            this.graph.ChartAreas.Add(new ChartArea());
            
            this.graph.AxisViewChanged += this.Graph_AxisViewChanged;

            // Captured from the new area before UpdateBackColor tints it, so the until-today view
            // can go back to the chart's own default color.
            this.defaultBackColor = this.graph.ChartAreas[0].BackColor;

            // The legend must exist before series are added, because AddSeries attaches each
            // series to the legend by name when ShowLegend is true.
            this.RebuildLegend();
            this.graph.Series.Clear();

            this.ConfigureAxes();

            // Series are added in this order: stay awake, each policy, combined policies, power
            // state. AddBar later looks them up by name and skips any series that was not added.
            if (this.IsSeriesShown(StringTable.StayAwakeSeriesName()))
            {
                this.AddSeries(StringTable.StayAwakeSeriesName());
            }

            foreach (var policyName in PowerScheduler.ActivityIntervals.Keys)
            {
                if (!PowerScheduler.IsNameActive(policyName))
                {
                    var seriesName = this.SeriesNameFor(policyName);
                    if (this.IsSeriesShown(seriesName))
                    {
                        this.AddSeries(this.SeriesNameFor(policyName));
                    }
                }
            }

            if (this.IsSeriesShown(StringTable.CombinedPoliciesSeriesName()))
            {
                this.AddSeries(StringTable.CombinedPoliciesSeriesName());
            }

            if (this.IsSeriesShown(StringTable.PowerStateSeriesName()))
            {
                this.AddSeries(StringTable.PowerStateSeriesName());
            }
            
            // Applies the plot margins and bar width to the series just created.
            this.UpdatePlotLayout();
        }

        private void Graph_AxisViewChanged(object sender, ViewEventArgs e)
        {
        }

        private void RebuildLegend()
        {
            this.graph.Legends.Clear();

            // With the legend off the chart has no legend at all, and AddLegendItem then adds
            // nothing.
            if (this.ShowLegend)
            {
                this.graph.Legends.Add(new Legend() {Name = StringTable.LegendName(), BackColor = Color.Transparent, Docking = Docking.Top});
            }
        }

        private void AddLegendItems()
        {
            // Must run after all bars are plotted, since each item appears only if barTypeUsed
            // marks its type as drawn in this redraw.
            this.AddLegendItem(BarType.MinBarType, StringTable.AwakeText(), StringTable.AwakeLegendToolTip());
            this.AddLegendItem(BarType.Hibernating, StringTable.HibernatingText(), StringTable.HibernatingLegendToolTip());
            this.AddLegendItem(BarType.Sleeping, StringTable.SleepingText(), StringTable.SleepingLegendToolTip());
            this.AddLegendItem(BarType.Unknown, StringTable.UnknownText(), StringTable.UnknownLegendToolTip());
            this.AddLegendItem(BarType.SinglePolicy, StringTable.SinglePolicyText(), StringTable.SinglePolicyLegendToolTip());
            this.AddLegendItem(BarType.ManyPolicies, StringTable.ManyPoliciesText(), StringTable.ManyPoliciesLegendToolTip());
            this.AddLegendItem(BarType.StayAwake, StringTable.StayAwakeText(), StringTable.StayAwakeLegendToolTip());
            this.AddLegendItem(BarType.StayAwakeProgram, StringTable.StayAwakeProgramText(), StringTable.StayAwakeProgramLegendToolTip());
        }

        private void AddLegendItem(BarType barType, string text, string toolTipText)
        {
            // Both conditions are needed: the type must have been drawn, and the legend must
            // exist, which is true only when ShowLegend is on.
            if (this.barTypeUsed[(int)barType] && (this.graph.Legends != null) && (this.graph.Legends.Count > 0))
            {
                var items = this.graph.Legends[0].CustomItems;
                var index =  items.Add(this.barColors[(int)barType], text);

                // Uses the same gradient style as the bars, so the legend swatch looks like the
                // bar it names.
                items[index].BackGradientStyle = GradientStyle.HorizontalCenter;
                
                if (PowerScheduler.Policy.EnableTooltips)
                {
                    items[index].ToolTip = toolTipText;
                }
            }
        }

        private static BarType ToBarType(MachinePowerState state)
        {
            // Awake maps to MinBarType, which has the same value as BarType.Awake; any state not
            // listed here maps to Unknown.
            switch (state)
            {
                case MachinePowerState.Hibernating: { return BarType.Hibernating; }
                case MachinePowerState.Suspended: { return BarType.Sleeping; }
                case MachinePowerState.Awake: { return BarType.MinBarType; }
                default: { return BarType.Unknown; }
            }
        }

        private Series AddSeries(string seriesName)
        {
            // Series are kept out of the legend because the legend is built from custom items per
            // bar type, not per series.
            Series series = this.graph.Series.Add(seriesName);
            series.IsVisibleInLegend = false;

            if (this.ShowLegend)
            {
                series.Legend = StringTable.LegendName();
            }

            // Each point is a RangeBar with two Y values, the bar's start and end time as
            // DateTimes on the range's first day.
            series.ChartType = SeriesChartType.RangeBar;
            series.YValuesPerPoint = 2;
            this.ApplySeriesStyle(series);
            series.XValueType = ChartValueType.DateTime;
            series.YValueType = ChartValueType.DateTime;
            series.Points.Clear();
            return series;
        }

        /// <summary>
        /// Puts a time of day onto the first day of the range, because the Y axis covers only that
        /// one day. Example: range starting 3 Mar with 14:30:15 gives 3 Mar 14:30:15. Milliseconds
        /// are dropped.
        /// </summary>
        private DateTime TimeOnStartDay(TimeSpan timeOfDay)
        {
            var graphStartDay = this.RangeStartDate();
            return new DateTime(graphStartDay.Year, graphStartDay.Month, graphStartDay.Day, timeOfDay.Hours, timeOfDay.Minutes, timeOfDay.Seconds);
        }

        private void ConfigureAxes()
        {
            // Nothing to configure before RebuildChartAreas has added an area.
            if (this.graph.ChartAreas.Count == 0)
            {
                return;
            }
            var startDay = this.rangeStart.Date;
            var endDay = this.rangeEnd.Date;

            var chartArea = this.graph.ChartAreas[0];
            // The X axis runs from the day before the range to the day after it, so the edge days'
            // bars are not drawn against the frame. Example: range 1–5 Mar gives an axis from the
            // last day of February to 6 Mar.
            chartArea.AxisX.Maximum = endDay.Date.AddDays(1).ToOADate();
            chartArea.AxisX.Minimum = startDay.Date.AddDays(-1).ToOADate();
            // Y spans exactly 24 hours of the range's first day, matching the dates produced by
            // TimeOnStartDay.
            chartArea.AxisY.Minimum = startDay.Date.ToOADate();
            chartArea.AxisY.Maximum = startDay.Date.AddDays(1).ToOADate();
            chartArea.AxisX.IsLabelAutoFit = false;

            var tooltipsEnabled = PowerScheduler.Policy.EnableTooltips;

            chartArea.AxisY.LabelStyle.Format = StringTable.GetString337();
            chartArea.AxisY.ToolTip = (tooltipsEnabled) ? StringTable.GetString339() : string.Empty;
            chartArea.AxisX.LabelStyle.Format = StringTable.DayAxisFormat();
            chartArea.AxisX.ToolTip = (tooltipsEnabled) ? StringTable.DayAxisToolTip() : string.Empty;
            // Hides the labels at the axis ends, which fall on the padding days.
            chartArea.AxisX.LabelStyle.IsEndLabelVisible = false;

            // One grid line, tick and label per day along X.
            chartArea.AxisX.IntervalType = DateTimeIntervalType.Days;
            chartArea.AxisX.IntervalOffsetType = DateTimeIntervalType.Days;
            chartArea.AxisX.IntervalAutoMode = IntervalAutoMode.FixedCount;
            chartArea.AxisY.IntervalType = DateTimeIntervalType.Hours;

            chartArea.AxisX.MajorGrid.Interval = 1;
            chartArea.AxisX.MajorGrid.IntervalOffsetType = DateTimeIntervalType.Days;
            chartArea.AxisX.MajorGrid.IntervalType = DateTimeIntervalType.Days;

            chartArea.AxisX.MajorTickMark.IntervalType = DateTimeIntervalType.Days;
            chartArea.AxisX.MajorTickMark.Interval = 1;

            chartArea.AxisX.LabelStyle.IntervalType = DateTimeIntervalType.Days;
            chartArea.AxisX.LabelStyle.IntervalOffsetType = DateTimeIntervalType.Days;
            chartArea.AxisX.LabelStyle.Interval = 1;
            chartArea.AxisX.LabelStyle.Angle = 0;

            // Min and max are set to the same value, so auto-fit cannot resize the Y labels away
            // from the X label size.
            chartArea.AxisY.LabelAutoFitMinFontSize = chartArea.AxisY.LabelAutoFitMaxFontSize = (int)chartArea.AxisX.LabelStyle.Font.Size;

            chartArea.AxisX.MajorGrid.LineColor = Color.LightGray;
            chartArea.AxisY.MajorGrid.LineColor = Color.LightGray;
        }

        private void AddBar(string seriesName, BarType barType, string text, DateTime day, TimeSpan start, TimeSpan end)
        {
            // The bar's X position is midnight of its day.
            var shutdownStart = day.Date;
            
            var series = this.graph.Series.FindByName(seriesName);
            if (series != null)
            {
                // A piece is plotted only when its day is inside the range and start comes before
                // end; zero-length or reversed pieces are dropped without notice.
                var inRange = (shutdownStart >= this.RangeStartDate()) && (shutdownStart <= this.RangeEndDate());
                var validData = start < end;
                if (inRange && validData)
                {
                    // Recorded here so AddLegendItems shows this color.
                    this.barTypeUsed[(int)barType] = true;
                    var points = series.Points;
                    // X is the real day, while both Y values are moved onto the range's first day.
                    var pointIndex = points.AddXY(shutdownStart, this.TimeOnStartDay(start), this.TimeOnStartDay(end));
                    var point = points[pointIndex];
                    point.Color = this.barColors[(int)barType];
                    point.BorderColor = Color.Black;
                    point.BackGradientStyle = GradientStyle.HorizontalCenter;
                    // Empty when tooltips are off; otherwise it shows the caption and the mapped
                    // start and end times.
                    var tooltip = (PowerScheduler.Policy.EnableTooltips) ? string.Format(StringTable.BarToolTipFormat(), text, this.TimeOnStartDay(start).ToString(StringTable.GetString332()), this.TimeOnStartDay(end).ToString(StringTable.GetString332())) : string.Empty;
                    // The tooltip text is cut to at most 500 characters.
                    point.ToolTip = CsvFormatter.Truncate(tooltip, 500);
                    // Keeps the real day and offsets, because the Y values no longer carry the
                    // true date; Graph_DoubleClick and SelectDateRange rebuild real times from
                    // this tag.
                    point.Tag = new PointTag(barType, shutdownStart, start, end);
                }
            }
        }

        /// <summary>
        /// Cuts a span into one piece per calendar day. Example: 2 Mar 22:00 to 4 Mar 06:00 gives 2
        /// Mar 22:00–23:59:59, 3 Mar 00:00–23:59:59 and 4 Mar 00:00–06:00. Pieces outside the range
        /// are then dropped by the per-day overload.
        /// </summary>
        private void AddBar(string seriesName, BarType barType, string text, DateTime start, DateTime end)
        {
            // oneDay is a zero TimeSpan, that is, midnight at the start of a day.
            var oneDay = new TimeSpan(0, 0, 0);
            // Full days end at 23:59:59 rather than midnight, so the end time stays on the same
            // day once mapped by TimeOnStartDay.
            var lastSecondOfDay = new TimeSpan(23, 59, 59);

            var totalDays = end.Date - start.Date;
            // Both operands are whole dates, so TotalDays is a whole number and zero means the
            // span starts and ends on the same day.
            if (totalDays.TotalDays == 0)
            {
                // -- All in one day:
                this.AddBar(seriesName, barType, text, start.Date, start.TimeOfDay, end.TimeOfDay);
                return;
            }

            // -- Start day:
            this.AddBar(seriesName, barType, text, start.Date, start.TimeOfDay, lastSecondOfDay);
            
            // -- Whole days:
            for (int i = 1; i < totalDays.TotalDays; i++)
            {
                // start.AddDays(i) keeps start's time of day, but the per-day overload uses only
                // its date.
                this.AddBar(seriesName, barType, text, start.AddDays(i), oneDay, lastSecondOfDay);
            }

            // -- End day:
            this.AddBar(seriesName, barType, text, end.Date, oneDay, end.TimeOfDay);
        }

        private void EnableZoom(bool enabled)
        {
            // Enables cursor-drag zoom on both axes, with the scrollbars drawn inside the plot and
            // showing a reset-zoom button.
            var chartArea = this.graph.ChartAreas[0];

            // enable autoscroll & zooming:
            chartArea.CursorX.IsUserEnabled = enabled;
            chartArea.CursorX.IsUserSelectionEnabled = enabled;
            chartArea.CursorX.Interval = 0;
            chartArea.AxisX.ScaleView.Zoomable = enabled;
            chartArea.AxisX.ScrollBar.IsPositionedInside = true;
            chartArea.AxisX.ScrollBar.ButtonStyle = ScrollBarButtonStyles.ResetZoom;
            chartArea.AxisX.ScaleView.SmallScrollMinSize = 0.0;

            chartArea.CursorY.IsUserEnabled = enabled;
            chartArea.CursorY.IsUserSelectionEnabled = enabled;
            chartArea.CursorY.Interval = 0;
            chartArea.AxisY.ScaleView.Zoomable = enabled;
            chartArea.AxisY.ScrollBar.IsPositionedInside = true;
            chartArea.AxisY.ScrollBar.ButtonStyle = ScrollBarButtonStyles.ResetZoom;
            chartArea.AxisY.ScaleView.SmallScrollMinSize = 0.0;
            
            if (!enabled)
            {
                // A NaN position removes the cursor line left over from zooming.
                chartArea.CursorX.SetCursorPosition(Double.NaN);
                chartArea.CursorY.SetCursorPosition(Double.NaN);

                // Turning zoom off redraws the full view; turning it on only re-tints the
                // background, since RedrawChart returns early while zoom is checked.
                this.RedrawChart();
            }
            else
            {
                this.UpdateBackColor();
            }
        }

        private void ZoomCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            var zoom = this.zoomCheckBox.Checked;
            this.SetZoomMode(zoom);
            // Leaving or entering zoom hides the note about setting changes not applying.
            this.ShowNoChangesNote(false);            
        }

        private void SetZoomMode(bool zoom)
        {
            // While zoomed, until-today is forced off and the day controls are disabled, so the
            // range cannot change under a zoomed view; the saved value is restored when zoom ends.
            if (zoom)
            {
                // Must be read before it is forced off, or the restore would always get false.
                this.savedUntilToday = this.untilTodayCheckBox.Checked;
                this.untilTodayCheckBox.Checked = false;
            }
            else
            {
                this.untilTodayCheckBox.Checked = this.savedUntilToday;
            }

            this.daysControl.Enabled = this.untilTodayCheckBox.Enabled = !zoom;
            // The start-day picker is usable only when not zoomed and not locked to today.
            this.startDayPicker.Enabled = (!zoom && !this.untilTodayCheckBox.Checked);
            
            this.EnableZoom(zoom);
        }

        internal DateTime RangeStartDate() { return this.rangeStart.Date; }

        internal DateTime RangeEndDate() { return this.rangeEnd.Date; }

        /// <summary>
        /// Inclusive by date: a record counts when its day lies anywhere in the range.
        /// </summary>
        private bool IsInRange(PowerRecord powerEvent) { return ((powerEvent.GetTime().Date >= this.RangeStartDate()) && (powerEvent.GetTime().Date <= this.RangeEndDate())); }
        /// <summary>
        /// Overlap test: an interval counts when it ends on or after the first day and starts on or
        /// before the last day, so one spanning the whole range is included.
        /// </summary>
        private bool IsInRange(ActivityInterval window) { return ((window.End.Date >= this.RangeStartDate()) && (window.Start.Date <= this.RangeEndDate())); }

        /// <summary>
        /// Bounds the start-day picker using the time of PowerRecords[0] and the day count.
        /// Example: 5 days and a record date of 10 Mar give a minimum of 5 Mar; the maximum is one
        /// day past now. With no power records the limits stay as they are.
        /// </summary>
        private void UpdateDateLimits()
        {
            lock (PowerScheduler.DataLock)
            {
                if (PowerScheduler.PowerRecords.Count > 0)
                {
                    var days = ((int)this.daysControl.Value - 1);
                    var latestDate = PowerScheduler.PowerRecords[0].GetTime().Date;
                    var minDate = latestDate.AddDays(-(days));
                    var maxDate = DateTime.Now;
                    this.startDayPicker.MinDate = minDate.AddDays(-1); // -- minus 1 day will at least allow today's data to show
                    this.startDayPicker.MaxDate = maxDate.AddDays(1); // -- plus 1 day will make today's data visible
                }
            }
        }

        internal void RedrawChart()
        {
            // A redraw request while blinking only ends the blink; StopBlink restores the point
            // colors and the next request redraws normally.
            if (this.animation != null)
            {
                this.StopBlink();
                return;
            }

            // Skipped while zoomed so the user's zoomed view is not reset.
            if (this.zoomCheckBox.Checked)
            {
                return;
            }

            // The data lock is held for the whole rebuild so the record collections do not change
            // mid-walk; UpdateDateLimits takes the same lock again on this thread, which lock
            // allows.
            lock (PowerScheduler.DataLock)
            {
                this.UpdateDateLimits();
                this.SuspendLayout();
                // Chart painting stays suspended until ResumeRedraw near the end, so partial
                // rebuilds are not shown.
                ControlRedraw.SuspendRedraw(this.graph);
                this.UpdateDateRange();

                // Example: range ending 5 Mar gives 5 Mar 23:59:59; if that is later than now it
                // is clipped to now, so bars never reach into the future.
                var graphEndTime = this.rangeEnd.Date.AddDays(1).AddSeconds(-1); // -- + 1 day, and then -1 second gets us to the end of the graph date range (i.e. "through 23:59:59"
                if (graphEndTime > DateTime.Now)
                {
                    graphEndTime = DateTime.Now;
                }

                // Resets all eight flags of barTypeUsed.
                for (int i = 0; i < 8; i++)
                {
                    this.barTypeUsed[i] = false;
                }

                // Rebuild first, since AddBar finds series by name and ignores missing ones.
                this.RebuildChartAreas();

                if (this.IsSeriesShown(StringTable.PowerStateSeriesName()))
                {
                    // -- gather the power states ("graph power states")

                    DateTime stateStart = this.rangeStart;
                    // Walks the power records, carrying a remembered start time and state. Each
                    // in-range record after index 0 closes a bar from the remembered time to its
                    // own time in the remembered state. The remembered values move forward only
                    // for records at or before graphEndTime.
                    var stateType = BarType.MinBarType;

                    for (int i = 0; i < PowerScheduler.PowerRecords.Count; i++)
                    {
                        PowerRecord record = PowerScheduler.PowerRecords[i];
                        if (this.IsInRange(record))
                        {
                            if (i > 0)
                            {
                                this.AddBar(StringTable.PowerStateSeriesName(), stateType, StringTable.PowerStatePrefix() + stateType.ToString(), stateStart, record.GetTime());
                            }
                        }

                        if (record.GetTime() <= graphEndTime)
                        {
                            stateStart = record.GetTime();
                            stateType = ToBarType(record.GetState());
                        }
                    }

                    // One last bar carries the remembered state up to graphEndTime, drawn only
                    // when PowerRecords[0]'s time falls before the day after the range.
                    if (PowerScheduler.PowerRecords.Count > 0)
                    {
                        var latestState = PowerScheduler.PowerRecords[0].GetTime();
                        if (latestState < this.RangeEndDate().AddDays(1))
                        {
                            this.AddBar(StringTable.PowerStateSeriesName(), stateType, StringTable.PowerStatePrefix() + stateType.ToString(), stateStart, graphEndTime);
                        }
                    }
                }

                // Each in-range record becomes a bar colored by GetBarType and captioned by
                // DescribePolicies; records whose description is empty, such as those whose
                // policies are all excluded, are skipped. Ends are clipped to graphEndTime.
                if (this.IsSeriesShown(StringTable.CombinedPoliciesSeriesName()))
                {
                    // -- gather the combined policy events ("graph combined policies")
                    foreach (PolicyRecord record in PowerHistory.Records)
                    {
                        if (this.IsInRange(record))
                        {
                            var policyName = this.DescribePolicies(record);
                            if (!string.IsNullOrEmpty(policyName))
                            {
                                this.AddBar(StringTable.CombinedPoliciesSeriesName(), this.GetBarType(record), policyName, record.Start, (record.End < graphEndTime ? record.End : graphEndTime));
                            }
                        }
                    }
                }

                // -- gather the separated policy events ("separate policy files")
                foreach (var policyName in PowerScheduler.ActivityIntervals.Keys)
                {
                    // Names for which IsNameActive is true get no series of their own, as in
                    // RebuildChartAreas.
                    if (!PowerScheduler.IsNameActive(policyName))
                    {
                        var policyKeyName = this.SeriesNameFor(policyName);
                        if (this.IsSeriesShown(policyKeyName))
                        {
                            foreach (ActivityInterval window in PowerScheduler.ActivityIntervals[policyName])
                            {
                                if (this.IsInRange(window))
                                {
                                    // Every interval of a policy series uses the SinglePolicy
                                    // color.
                                    this.AddBar(policyKeyName, BarType.SinglePolicy, StringTable.PolicyPrefix() + policyName, window.Start, (window.End < graphEndTime ? window.End : graphEndTime));
                                }
                            }
                        }
                    }
                }

                if (this.IsSeriesShown(StringTable.StayAwakeSeriesName()))
                {
                    // -- gather the StayAwake events ("graph stay awake")
                    foreach (PolicyRecord record in PowerHistory.StayAwakeRecords)
                    {
                        // Stay-awake records follow the same rules as the combined series, but go
                        // into the stay-awake series.
                        if (this.IsInRange(record))
                        {
                            var policyName = this.DescribePolicies(record);
                            if (!string.IsNullOrEmpty(policyName))
                            {
                                this.AddBar(StringTable.StayAwakeSeriesName(), this.GetBarType(record), policyName, record.Start, (record.End < graphEndTime ? record.End : graphEndTime));
                            }
                        }
                    }
                }

                // Runs after all bars so barTypeUsed is complete.
                this.AddLegendItems();
                
                // The new chart area starts with the default color, so the tint must be applied
                // again.
                this.UpdateBackColor();
                ControlRedraw.ResumeRedraw(this.graph);
                this.ResumeLayout(true);
                this.Update();
            }
        }

        /// <summary>
        /// Precedence is: any program name, then any running process name, then more than one
        /// counted policy, else single. Example: policies A and B, both counted, give ManyPolicies;
        /// A plus a program name gives StayAwakeProgram.
        /// </summary>
        private BarType GetBarType(PolicyRecord record)
        {
            var hasProgram = (record.Policies.Find(policyName => PolicyNames.IsProgramName(policyName)) != null);
            var hasStayAwake = (record.Policies.Find(policyName => PowerScheduler.IsProcessRunning(policyName)) != null);
            // Counts the names that pass IsCountedPolicy.
            var nonProgramCount = record.Policies.FindAll(this.IsCountedPolicy).Count;

            if (hasProgram)
            {
                return BarType.StayAwakeProgram;
            }
            if (hasStayAwake)
            {
                return BarType.StayAwake;
            }
            if (nonProgramCount > 1)
            {
                return BarType.ManyPolicies;
            }
            return BarType.SinglePolicy;
        }

        /// <summary>
        /// Sorts each name into one group, first match winning: a running process only sets a flag;
        /// an IsNameActive name goes to the stay-awake list by display name; anything else is
        /// listed unless excluded. It returns an empty string when nothing qualifies, and callers
        /// then draw no bar.
        /// </summary>
        private string DescribePolicies(PolicyRecord record)
        {
            var policies = new List<string>();
            var stayAwakePolicies = new List<string>();

            var gotProgram = false;

            foreach (var policyName in record.Policies)
            {
                if (PowerScheduler.IsProcessRunning(policyName))
                {
                    gotProgram = true;
                }
                else if (PowerScheduler.IsNameActive(policyName))
                {
                    stayAwakePolicies.Add(PolicyNames.DisplayName(policyName));
                }
                else if (!this.CustomPolicies.Contains(this.SeriesNameFor(policyName)))
                {
                    policies.Add(policyName);
                }
            }

            var s = string.Empty;
            if (policies.Count > 0)
            {
                // The label is singular or plural by count, followed by the list intro.
                s = ((policies.Count > 1) ? (StringTable.PoliciesLabel()) : StringTable.PolicyLabel()) + StringTable.PolicyListIntro();
                var i = 0;
                
                foreach (var value in policies)
                {
                    // A separator goes before every item except the first.
                    if (++i > 1)
                    {
                        s += StringTable.GetString33();
                    }
                    s += value;
                }
            }

            if (gotProgram)
            {
                // Parts after the first are joined with AndSeparator.
                if (!string.IsNullOrEmpty(s)) { s += StringTable.AndSeparator(); }

                s += StringTable.ProgramsRunningText();
            }

            if (stayAwakePolicies.Count > 0)
            {
                if (!string.IsNullOrEmpty(s)) { s += StringTable.AndSeparator(); }

                s += ((stayAwakePolicies.Count > 1) ? (StringTable.StayAwakeRulesLabel()) : StringTable.StayAwakeRuleLabel()) + StringTable.StayAwakeListIntro();
                var i = 0;

                foreach (string value in stayAwakePolicies)
                {
                    if (++i > 1)
                    {
                        s += StringTable.GetString33();
                    }
                    s += value;
                }
            }

            return s;
        }

        private void UpdateBackColor()
        {
            // Until-today uses the chart's default color; otherwise zoom gets khaki and a fixed
            // past range gets ControlLight. The two checkboxes each turn the other off, so the
            // until-today branch wins only when zoom is off.
            this.graph.ChartAreas[0].BackColor = this.untilTodayCheckBox.Checked ? this.defaultBackColor : (this.zoomCheckBox.Checked) ? AppSettings.KhakiColor : SystemColors.ControlLight;
        }

        private void StartDayPicker_ValueChanged(object sender, EventArgs e)
        {
            // The range changes first so the redraw uses it; settings are refreshed afterwards
            // because the criteria list shows only policies active in the range.
            this.UpdateDateRange();
            this.RedrawChart();
            this.RefreshSettingsControls();
        }

        private void DaysControl_ValueChanged(object sender, EventArgs e)
        {
            // Picker limits depend on the day count, so they are updated before the range is
            // recomputed.
            this.UpdateDateLimits();
            this.UpdateDateRange();
            this.RedrawChart();
        }

        public int Days
        {
            get
            {
                return (int) this.daysControl.Value;
            }

            set
            {
                // Assigning Value raises ValueChanged when it differs, which redraws the chart.
                this.daysControl.Value = value;
            }
        }

        private void UpdateDateRange()
        {
            // The range covers daysControl days inclusive. Example: 5 days with until-today on 10
            // Mar gives 6–10 Mar; otherwise a picker value of 6 Mar gives 6–10 Mar.
            int days = ((int)this.daysControl.Value - 1);
            if (this.untilTodayCheckBox.Checked)
            {
                this.rangeEnd = DateTime.Now.Date;
                this.rangeStart = this.rangeEnd.AddDays(-(days));
                // Assigning the picker a different date raises StartDayPicker_ValueChanged, which
                // recomputes the range and redraws.
                this.startDayPicker.Value = this.rangeStart;
            }
            else
            {
                this.rangeStart = this.startDayPicker.Value.Date;
                this.rangeEnd = this.rangeStart.AddDays(days);
            }
        }

        private void DaysControl_KeyDown(object sender, KeyEventArgs e)
        {
            // Return or Space re-applies the current value; SuppressKeyPress keeps the key from
            // reaching the control.
            if ((e.KeyCode == Keys.Return) || (e.KeyCode == Keys.Space))
            {
                e.SuppressKeyPress = true;
                this.DaysControl_ValueChanged(sender, e);
            }
        }

        private void UntilTodayCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // The range is recomputed before anything redraws.
            this.UpdateDateRange();
            var untilToday = this.untilTodayCheckBox.Checked;
            if (untilToday)
            {
                // Until-today and zoom cannot both be on.
                this.zoomCheckBox.Checked = false;
            }

            this.startDayPicker.Enabled = !untilToday;
            this.RedrawChart();
        }

        private void Graph_SizeChanged(object sender, EventArgs e)
        {
            // Margins depend on the chart width, so they are recomputed on every resize.
            this.UpdatePlotLayout();
        }

        private void UpdatePlotLayout()
        {
            if (this.graph.ChartAreas.Count > 0)
            {
	            // The left margin of the inner plot, in percent, shrinks as the chart widens
	            // relative to its minimum width of 426 px: under 852 px it is 5%, under 1278 px it
	            // is 3.5%, otherwise 2%. The bottom 7% is left for the day labels.
	            var area = this.graph.ChartAreas[0];
	            int width = this.graph.Width;
	            int minimumWidth = this.graph.MinimumSize.Width;
	
	            if (width < (2 * minimumWidth))
	            {
	                area.InnerPlotPosition = new ElementPosition(5f, 0f, 94f, 93f);
	            }
	            else if (width < (3 * minimumWidth))
	            {
	                area.InnerPlotPosition = new ElementPosition(3.5f, 0f, 96f, 93f);
	            }
	            else
	            {
	                area.InnerPlotPosition = new ElementPosition(2f, 0f, 99f, 93f);
	            }
	        }
	
	        // Re-applies the bar width property to each shown series after the layout change.
	        foreach (Series series in this.graph.Series)
	        {
	            if (this.IsSeriesShown(series.Name))
	            {
	            	this.ApplySeriesStyle(series);
	            }
	        }
        }

        private void ApplySeriesStyle(Series series)
        {
            var propertyName = StringTable.BarWidthPropertyName();
            var propertyValue = StringTable.BarWidthPropertyValue();

            // Sets a charting custom property whose name and value both come from StringTable.
            series.SetCustomProperty(propertyName, propertyValue);
        }

        private void RefreshButton_Click(object sender, EventArgs e)
        {
            // The data reload is done by the main form; this control redraws when asked.
            MainForm.Instance.RefreshData();
        }

        private void Graph_DoubleClick(object sender, EventArgs e)
        {
            Point cursorPosition = System.Windows.Forms.Cursor.Position;
            Point clientPosition = this.graph.PointToClient(cursorPosition);

            // Hit-tests the point under the mouse, converted to chart client coordinates.
            HitTestResult hit = this.graph.HitTest(clientPosition.X, clientPosition.Y);

            if (hit != null)
            {
                // PointIndex is range-checked because a hit on a non-point element can carry an
                // index outside the series.
                if ((hit.Series != null) && (hit.Series.Name == StringTable.PowerStateSeriesName()) && (hit.Series.Points != null) && (hit.PointIndex >= 0) && (hit.PointIndex < hit.Series.Points.Count))
                {
                    PointTag tag = hit.Series.Points[hit.PointIndex].Tag as PointTag;
                    if (tag != null)
                    {
                        // The real start time is rebuilt from the tag, since the point's Y value
                        // is mapped onto the range's first day.
                        var onTime = tag.Day.Add(tag.StartOffset);
                        MainForm.Instance.ShowTime(onTime);
                    }
                }
            }

            // Whatever was hit, the zoom cursor is cleared and the chart redrawn.
            var chartArea = this.graph.ChartAreas[0];
            chartArea.CursorX.SetCursorPosition(double.NaN);
            chartArea.CursorY.SetCursorPosition(double.NaN);

            this.RedrawChart();
        }
        
        /// <summary>
        /// Leaves zoom and redraws, moves the range if the target falls outside it, then flashes
        /// sleeping, hibernating or unknown power-state bars that fall within the target span plus
        /// 30 seconds on each side.
        /// </summary>
        internal void SelectDateRange(DateTime start, DateTime end)
        {
            if (this.zoomCheckBox.Checked)
            {
                this.zoomCheckBox.Checked = false;
            }
            
            this.RedrawChart();
            
            // -- ensure that the boundaries are contained within the graph:
            if (!(((this.rangeStart <= start.Date) && (start.Date <= this.rangeEnd)) && (((this.rangeStart <= end.Date) && (end.Date <= this.rangeEnd)) || (((end.Date - start.Date).TotalDays + 1) > this.Days))))
            {
                this.untilTodayCheckBox.Checked = false;
                this.startDayPicker.Value = start.Date.AddDays(Math.Max((1 - Days), 0));
            }

            // 30 seconds of slack at each side, so bars whose recorded times differ slightly from
            // the request still match.
            var windowStart = start.AddSeconds(-30);
            var windowEnd = end.AddSeconds(30);

            var matches = new List<DataPoint>();

            var powerStateSeries = this.graph.Series.FindByName(StringTable.PowerStateSeriesName());
            if (powerStateSeries == null)
            {
                return;
            }

            // Every point here was made by AddBar, so each carries a PointTag.
            foreach (var point in powerStateSeries.Points)
            {
                PointTag tag = point.Tag as PointTag;
                // Awake bars are never flashed.
                if ((tag.Kind == BarType.Hibernating) || (tag.Kind == BarType.Sleeping) || (tag.Kind == BarType.Unknown))
                {
                    var pointStart = tag.Day.Add(tag.StartOffset);
                    var pointEnd = tag.Day.Add(tag.EndOffset);

                    if ((windowStart <= pointStart) && (pointEnd <= windowEnd))
                    {
                        matches.Add(point);
                    }
                    else if (pointStart > windowEnd)
                    {
                        break;
                    }
                }
            }

            // With no match nothing blinks and the chart simply shows the range.
            if (matches.Count > 0)
            {
                this.StartBlink(matches);
            }
        }

        private void StartBlink(List<DataPoint> points)
        {
            // The first point's color is the one StopBlink sets back on every point.
            this.animation = new GraphAnimation();
            this.animation.Points = points;
            this.animation.OriginalColor = points[0].Color;
            // The timer ticks every 300 ms and drives BlinkTimer_Tick.
            this.blinkTimer.Enabled = true;
            this.blinkTimer.Start();
        }

        internal void StopBlink()
        {
            // The timer stops, annotations are cleared, and animation becomes null, so the next
            // RedrawChart draws normally.
            if ((this.animation != null) && (this.animation.Points != null))
            {
                foreach (var point in this.animation.Points)
                {
                    point.Color = this.animation.OriginalColor;
                }
            }

            this.blinkTimer.Stop();
            this.animation = null;
            this.graph.Annotations.Clear();
            this.graph.Invalidate();
            this.graph.Update();
        }

        private void BlinkTimer_Tick(object sender, EventArgs e)
        {
            // FramesLeft starts at 6. Even frames (6, 4, 2) turn points yellow and add an arrow to
            // each; odd frames (5, 3, 1) restore the color and clear the arrows. The tick after
            // frame 1 calls StopBlink, about 2.1 s after starting.
            if (this.animation != null)
            {
                if (this.animation.FramesLeft > 0)
                {
                    for (int i = 0; i < this.animation.Points.Count; i++)
                    {
                        var point = this.animation.Points[i];

                        if (this.animation.FramesLeft % 2 == 0)
                        {
                            var arrow = new ArrowAnnotation();
                            // The name mixes the current time and the point index, so names differ
                            // across points and frames.
                            arrow.Name = StringTable.BlinkArrowPrefix() + DateTime.Now.ToFileTimeUtc() + StringTable.GetString146() + i;
                            // A 4×4 arrow anchored to the point marks it while it is yellow.
                            arrow.Height = 4;
                            arrow.Width = 4;
                            arrow.AnchorDataPoint = point;
                            this.graph.Annotations.Add(arrow);
                        }

                        point.Color = (this.animation.FramesLeft % 2 == 0) ? Color.Yellow : this.animation.OriginalColor;
                    }

                    if (this.animation.FramesLeft % 2 != 0)
                    {
                        this.graph.Annotations.Clear();
                    }

                    this.graph.Invalidate();
                    this.graph.Update();

                    this.animation.FramesLeft--;
                }
                else
                {
                    this.StopBlink();
                }
            }
        }

        public bool GraphSettings
        {
            get
            {
                // Checking the box shows the settings panel through
                // SettingsCheckBox_CheckedChanged.
                return this.settingsCheckBox.Checked;
            }

            set
            {
                this.settingsCheckBox.Checked = value;
            }
        }

        private void SettingsCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            this.UpdateSettingsVisibility();
        }

        private void UpdateSettingsVisibility()
        {
            // Splitter and panel are shown and hidden together.
            this.settingsPanel.Visible = this.settingsSplitter.Visible = this.GraphSettings;
        }

        private void ShowLegendCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Ignored while RefreshSettingsControls or the default-view logic sets the box from
            // code.
            if (!this.settingsGuard.IsBusy())
            {
                this.ShowLegend = this.showLegendCheckBox.Checked;
                this.RedrawChart();
                this.UpdateDefaultViewCheckBox();
            }
        }

        /// <summary>
        /// Copies the current state into the settings controls with the guard set, so no handler
        /// redraws or changes EnabledSeries. The button and default-view updates run after the
        /// guard is cleared, since UpdateDefaultViewCheckBox sets and clears the guard itself.
        /// </summary>
        internal void RefreshSettingsControls()
        {
            this.UpdateSettingsVisibility();

            this.settingsGuard.SetBusy(true);
            this.showLegendCheckBox.Checked = this.ShowLegend;
            this.powerStateCheckBox.Checked = this.EnabledSeries.Contains(StringTable.PowerStateSeriesName());
            this.combinedPoliciesCheckBox.Checked = this.EnabledSeries.Contains(StringTable.CombinedPoliciesSeriesName());
            this.stayAwakeCheckBox.Checked = this.EnabledSeries.Contains(StringTable.StayAwakeSeriesName());
            this.programsCheckBox.Checked = this.EnabledSeries.Contains(this.SeriesNameFor(StringTable.ProgramsPolicyName()));
            this.FillPolicyCriteriaList();
            this.settingsGuard.SetBusy(false);

            this.UpdateCustomPoliciesButton();
            this.UpdateDefaultViewCheckBox();
        }

        private void FillPolicyCriteriaList()
        {
            var list = this.policyCriteriaList;
            ControlRedraw.SuspendRedraw(list);

            // Items.Clear resets the selection, so the index is saved to restore it afterwards.
            int selectedIndex = list.SelectedIndex; // -- store as it's cleared when we call Items.Clear()

            list.Items.Clear();
            foreach (var policyName in PowerScheduler.ActivityIntervals.Keys)
            {
                // Lists policies that are not IsNameActive names, not the programs policy, not
                // excluded, and active within the range. The end is moved one day later so
                // activity on the last day counts.
                if (!PowerScheduler.IsNameActive(policyName) && (policyName != StringTable.ProgramsPolicyName()))
                {
                    var seriesName = this.SeriesNameFor(policyName);
                    if ((!this.CustomPolicies.Contains(seriesName)) && PowerScheduler.HasActivityBetween(policyName, this.rangeStart, this.rangeEnd.AddDays(1)))
                    {
                        // Each item is checked when its series is currently shown; this runs with
                        // settingsGuard set when called from RefreshSettingsControls, so
                        // PolicyCriteriaList_ItemCheck ignores it.
                        list.Items.Add(policyName, this.IsSeriesShown(seriesName));
                    }
                }
            }

            // The old index is restored only if it is still in bounds.
            if ((selectedIndex >= 0) && (list.Items.Count > selectedIndex)) { list.SelectedIndex = selectedIndex; }

            // The list and its label are hidden when no policy qualifies.
            list.Visible = this.policyCriteriaLabel.Visible = (list.Items.Count > 0);

            ControlRedraw.ResumeRedraw(list);
        }

        private void UpdateCustomPoliciesButton()
        {
            // The button shows as soon as one policy is neither an IsNameActive name nor the
            // programs policy; the loop stops at the first.
            var hasAnyCustomCriteria = false;
            foreach (var policyName in PowerScheduler.ActivityIntervals.Keys)
            {
                var isCriteria = PowerScheduler.IsNameActive(policyName);
                var isPrograms = (policyName == StringTable.ProgramsPolicyName());

                if (!isCriteria && !isPrograms)
                {
                    hasAnyCustomCriteria = true;
                    break;
                }
            }

            this.customPoliciesButton.Visible = hasAnyCustomCriteria;
        }

        private void DefaultViewCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Acts only when the user checks the box; it is disabled whenever the view is already
            // default, so unchecking it is not meant to undo anything.
            if (!this.settingsGuard.IsBusy() && defaultViewCheckBox.Checked)
            {
                this.settingsGuard.SetBusy(true);
                this.ShowLegend = true;
                // The model is reset first and redrawn once; the checkbox assignments below run
                // with the guard set, so they do not redraw again.
                this.SetAllPoliciesEnabled(false);

                this.SetSeriesEnabled(StringTable.PowerStateSeriesName(), true);
                this.SetSeriesEnabled(StringTable.CombinedPoliciesSeriesName(), true);

                this.RedrawChart();

                this.showLegendCheckBox.Checked = true;
                this.powerStateCheckBox.Checked = true;
                this.combinedPoliciesCheckBox.Checked = true;

                this.stayAwakeCheckBox.Checked = false;
                this.programsCheckBox.Checked = false;

                // A copy of CheckedIndices is walked, because unchecking items changes that
                // collection while looping.
                foreach (int index in new System.Collections.ArrayList(this.policyCriteriaList.CheckedIndices)) { this.policyCriteriaList.SetItemChecked(index, false); }

                this.programsCheckBox.Checked = false;

                this.settingsGuard.SetBusy(false);

                this.UpdateDefaultViewCheckBox();

                this.ShowNoChangesNote(true);
            }
        }

        private void ShowNoChangesNote(bool show)
        {
            // The note appears only when asked to show while zoomed, since settings changes cannot
            // redraw a zoomed chart; show=true while not zoomed leaves it as it is.
            if (show && this.zoomCheckBox.Checked)
            {
                this.noChangesNote.Visible = true;
            }
            else if (!show)
            {
                this.noChangesNote.Visible = false;
            }
        }

        private void PowerStateCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Each series checkbox follows the same pattern: update EnabledSeries, redraw, resync
            // the default-view box, and show the note when zoomed.
            if (!this.settingsGuard.IsBusy())
            {
                this.SetSeriesEnabled(StringTable.PowerStateSeriesName(), powerStateCheckBox.Checked);
                this.RedrawChart();
                this.UpdateDefaultViewCheckBox();
                this.ShowNoChangesNote(true);
            }
        }

        private void CombinedPoliciesCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (!this.settingsGuard.IsBusy())
            {
                this.SetSeriesEnabled(StringTable.CombinedPoliciesSeriesName(), combinedPoliciesCheckBox.Checked);
                this.RedrawChart();
                this.UpdateDefaultViewCheckBox();
                this.ShowNoChangesNote(true);
            }
        }

        private void ProgramsCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (!this.settingsGuard.IsBusy())
            {
                this.SetSeriesEnabled(this.SeriesNameFor(StringTable.ProgramsPolicyName()), programsCheckBox.Checked);
                this.RedrawChart();
                this.UpdateDefaultViewCheckBox();
                this.ShowNoChangesNote(true);
            }
        }

        private void StayAwakeCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (!this.settingsGuard.IsBusy())
            {
                this.SetSeriesEnabled(StringTable.StayAwakeSeriesName(), stayAwakeCheckBox.Checked);
                this.RedrawChart();
                this.UpdateDefaultViewCheckBox();
                this.ShowNoChangesNote(true);
            }
        }

        private void PolicyCriteriaList_ItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e)
        {
            // ItemCheck fires again from SetItemCheckState below, and also when code fills or
            // unchecks the list; both guards turn those calls into no-ops.
            if (this.itemCheckGuard.IsBusy() || this.settingsGuard.IsBusy()) { return; } // -- avoid firing again, if we're auto checking/unchecking an item!

            if (e.Index >= 0)
            {
                var list = this.policyCriteriaList;

                // Items are added as policy name strings by FillPolicyCriteriaList.
                var policyName = list.Items[e.Index] as string;

                // ItemCheck fires before the check state changes, so the new state is read from
                // e.NewValue.
                this.SetSeriesEnabled(this.SeriesNameFor(policyName), e.NewValue == CheckState.Checked);
                this.RedrawChart();

                this.itemCheckGuard.SetBusy(true);
                // Applies the new state now, so CheckedItems already reflects it when
                // IsDefaultView counts checked items just below.
                list.SetItemCheckState(e.Index, e.NewValue);
                this.itemCheckGuard.SetBusy(false);

                this.UpdateDefaultViewCheckBox();
                this.ShowNoChangesNote(true);
            }
        }

        private void UpdateDefaultViewCheckBox()
        {
            var isDefault = this.IsDefaultView();

            // When already default the box is checked and disabled; it is enabled only as a way
            // back to the default.
            this.defaultViewCheckBox.Enabled = !isDefault;

            // Set with the guard on, so DefaultViewCheckBox_CheckedChanged does not apply the
            // default view.
            this.settingsGuard.SetBusy(true);
            this.defaultViewCheckBox.Checked = isDefault;
            this.settingsGuard.SetBusy(false);
        }

        /// <returns>user selected default views?</returns>
        internal bool IsDefaultView()
        {
            // Default means legend, power state and combined policies on, stay awake and programs
            // off, and no criteria items checked. It reads the checkboxes, not EnabledSeries.
            return ((this.showLegendCheckBox.Checked) && (this.powerStateCheckBox.Checked) && (this.combinedPoliciesCheckBox.Checked) && !(this.stayAwakeCheckBox.Checked) && !(this.programsCheckBox.Checked) && (this.policyCriteriaList.CheckedItems.Count == 0));
        }

        private void CustomPoliciesButton_Click(object sender, EventArgs e)
        {
            // The current lists go to the dialog through PowerScheduler.Policy; after OK both
            // lists are taken back from there and the chart and settings are refreshed. On any
            // other result they stay as they are.
            PowerScheduler.Policy.SeriesExcluded = this.CustomPolicies;
            PowerScheduler.Policy.SeriesVisible = this.EnabledSeries;
            var dialog = new ManageCustomPoliciesDialog();
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                this.CustomPolicies = PowerScheduler.Policy.SeriesExcluded;
                this.EnabledSeries = PowerScheduler.Policy.SeriesVisible;

                this.RedrawChart();
                this.RefreshSettingsControls();
                this.ShowNoChangesNote(true);
            }
        }
        
        #region Component Designer generated code

        private IContainer components;
        private Chart graph;
        private DateTimePicker startDayPicker;
        private CheckBox zoomCheckBox;
        private Label startDayLabel;
        private Label daysLabel;
        private BetterNumericUpDown daysControl;
        private CheckBox untilTodayCheckBox;
        private Button refreshButton;
        private Timer blinkTimer;
        private Panel criteriaPanel;
        private Panel graphPanel;
        private Splitter settingsSplitter;
        private Panel settingsPanel;
        private CheckBox settingsCheckBox;
        private CheckBox showLegendCheckBox;
        private CheckBox defaultViewCheckBox;
        private CheckBox powerStateCheckBox;
        private CheckBox combinedPoliciesCheckBox;
        private CheckBox programsCheckBox;
        private CheckBox stayAwakeCheckBox;
        private Label policyCriteriaLabel;
        private CheckedListBox policyCriteriaList;
        private Button customPoliciesButton;
        private Label noChangesNote;
        private ToolTip toolTip;

        /// <summary>
        /// Clean up any resources being used - Dispose of this control.
        /// </summary>
        /// <param name="disposing">true if disposing the managed resources or false if only unmanaged resources should be reclaimed</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the child controls. The days control spans 1–10 with a default of 5, until-today
        /// starts checked, the start picker starts disabled, the blink timer runs at 300 ms, and
        /// the settings panel and splitter start hidden. The days and until-today values are set
        /// before their handlers are attached, so construction triggers no redraw.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.graph = new System.Windows.Forms.DataVisualization.Charting.Chart();
            this.startDayPicker = new System.Windows.Forms.DateTimePicker();
            this.zoomCheckBox = new System.Windows.Forms.CheckBox();
            this.startDayLabel = new System.Windows.Forms.Label();
            this.daysLabel = new System.Windows.Forms.Label();
            this.daysControl = new BetterNumericUpDown();
            this.untilTodayCheckBox = new System.Windows.Forms.CheckBox();
            this.refreshButton = new System.Windows.Forms.Button();
            this.blinkTimer = new System.Windows.Forms.Timer(this.components);
            this.criteriaPanel = new System.Windows.Forms.Panel();
            this.settingsCheckBox = new System.Windows.Forms.CheckBox();
            this.graphPanel = new System.Windows.Forms.Panel();
            this.settingsSplitter = new System.Windows.Forms.Splitter();
            this.settingsPanel = new System.Windows.Forms.Panel();
            this.noChangesNote = new System.Windows.Forms.Label();
            this.customPoliciesButton = new System.Windows.Forms.Button();
            this.policyCriteriaLabel = new System.Windows.Forms.Label();
            this.policyCriteriaList = new System.Windows.Forms.CheckedListBox();
            this.programsCheckBox = new System.Windows.Forms.CheckBox();
            this.stayAwakeCheckBox = new System.Windows.Forms.CheckBox();
            this.combinedPoliciesCheckBox = new System.Windows.Forms.CheckBox();
            this.powerStateCheckBox = new System.Windows.Forms.CheckBox();
            this.defaultViewCheckBox = new System.Windows.Forms.CheckBox();
            this.showLegendCheckBox = new System.Windows.Forms.CheckBox();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.graph)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.daysControl)).BeginInit();
            this.criteriaPanel.SuspendLayout();
            this.graphPanel.SuspendLayout();
            this.settingsPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // graph
            // 
            this.graph.BackColor = System.Drawing.SystemColors.Control;
            this.graph.BorderlineColor = System.Drawing.SystemColors.WindowFrame;
            this.graph.BorderSkin.BackColor = System.Drawing.SystemColors.Control;
            this.graph.BorderSkin.PageColor = System.Drawing.SystemColors.Control;
            this.graph.BorderSkin.SkinStyle = System.Windows.Forms.DataVisualization.Charting.BorderSkinStyle.Emboss;
            this.graph.Dock = System.Windows.Forms.DockStyle.Fill;
            this.graph.Location = new System.Drawing.Point(0, 0);
            this.graph.MinimumSize = new System.Drawing.Size(426, 0);
            this.graph.Name = StringTable.GraphName();
            this.graph.Size = new System.Drawing.Size(426, 348);
            this.graph.TabIndex = 0;
            this.graph.TabStop = false;
            this.graph.Text = StringTable.GraphName();
            this.graph.SizeChanged += new System.EventHandler(this.Graph_SizeChanged);
            this.graph.DoubleClick += new System.EventHandler(this.Graph_DoubleClick);
            // 
            // startDayPicker
            // 
            this.startDayPicker.CustomFormat = StringTable.StartDayFormat();
            this.startDayPicker.Enabled = false;
            this.startDayPicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.startDayPicker.Location = new System.Drawing.Point(41, 6);
            this.startDayPicker.Name = StringTable.StartDayPickerName();
            this.startDayPicker.Size = new System.Drawing.Size(80, 20);
            this.startDayPicker.TabIndex = 1;
            this.toolTip.SetToolTip(this.startDayPicker, StringTable.StartDayPickerToolTip());
            this.startDayPicker.ValueChanged += new System.EventHandler(this.StartDayPicker_ValueChanged);
            // 
            // zoomCheckBox
            // 
            this.zoomCheckBox.AutoSize = true;
            this.zoomCheckBox.Location = new System.Drawing.Point(292, 8);
            this.zoomCheckBox.Name = StringTable.ZoomCheckBoxName();
            this.zoomCheckBox.Size = new System.Drawing.Size(53, 17);
            this.zoomCheckBox.TabIndex = 5;
            this.zoomCheckBox.Text = StringTable.ZoomCheckBoxText();
            this.toolTip.SetToolTip(this.zoomCheckBox, StringTable.ZoomCheckBoxToolTip());
            this.zoomCheckBox.UseVisualStyleBackColor = true;
            this.zoomCheckBox.CheckedChanged += new System.EventHandler(this.ZoomCheckBox_CheckedChanged);
            // 
            // startDayLabel
            // 
            this.startDayLabel.AutoSize = true;
            this.startDayLabel.Location = new System.Drawing.Point(6, 10);
            this.startDayLabel.Name = StringTable.StartDayLabelName();
            this.startDayLabel.Size = new System.Drawing.Size(32, 13);
            this.startDayLabel.TabIndex = 0;
            this.startDayLabel.Text = StringTable.StartDayLabelText();
            // 
            // daysLabel
            // 
            this.daysLabel.AutoSize = true;
            this.daysLabel.Location = new System.Drawing.Point(179, 9);
            this.daysLabel.Name = StringTable.DaysLabelName();
            this.daysLabel.Size = new System.Drawing.Size(44, 13);
            this.daysLabel.TabIndex = 3;
            this.daysLabel.Text = StringTable.DaysLabelText();
            // 
            // daysControl
            // 
            this.daysControl.Location = new System.Drawing.Point(223, 5);
            this.daysControl.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.daysControl.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.daysControl.Name = StringTable.DaysControlName();
            this.daysControl.ReadOnly = true;
            this.daysControl.Size = new System.Drawing.Size(40, 20);
            this.daysControl.TabIndex = 4;
            this.daysControl.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.toolTip.SetToolTip(this.daysControl, StringTable.DaysControlToolTip());
            this.daysControl.Value = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.daysControl.ValueChanged += new System.EventHandler(this.DaysControl_ValueChanged);
            this.daysControl.KeyDown += new System.Windows.Forms.KeyEventHandler(this.DaysControl_KeyDown);
            // 
            // untilTodayCheckBox
            // 
            this.untilTodayCheckBox.AutoSize = true;
            this.untilTodayCheckBox.Checked = true;
            this.untilTodayCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.untilTodayCheckBox.Location = new System.Drawing.Point(126, 8);
            this.untilTodayCheckBox.Name = StringTable.GetString368();
            this.untilTodayCheckBox.Size = new System.Drawing.Size(46, 17);
            this.untilTodayCheckBox.TabIndex = 2;
            this.untilTodayCheckBox.Text = StringTable.UntilTodayCheckBoxText();
            this.toolTip.SetToolTip(this.untilTodayCheckBox, StringTable.UntilTodayCheckBoxToolTip());
            this.untilTodayCheckBox.UseVisualStyleBackColor = true;
            this.untilTodayCheckBox.CheckedChanged += new System.EventHandler(this.UntilTodayCheckBox_CheckedChanged);
            // 
            // refreshButton
            // 
            this.refreshButton.Location = new System.Drawing.Point(389, 3);
            this.refreshButton.Name = StringTable.RefreshButtonName();
            this.refreshButton.Size = new System.Drawing.Size(99, 26);
            this.refreshButton.TabIndex = 6;
            this.refreshButton.Text = StringTable.RefreshButtonText();
            this.toolTip.SetToolTip(this.refreshButton, StringTable.RefreshButtonToolTip());
            this.refreshButton.UseVisualStyleBackColor = true;
            this.refreshButton.Click += new System.EventHandler(this.RefreshButton_Click);
            // 
            // blinkTimer
            // 
            this.blinkTimer.Interval = 300;
            this.blinkTimer.Tick += new System.EventHandler(this.BlinkTimer_Tick);
            // 
            // criteriaPanel
            // 
            this.criteriaPanel.Controls.Add(this.settingsCheckBox);
            this.criteriaPanel.Controls.Add(this.startDayPicker);
            this.criteriaPanel.Controls.Add(this.zoomCheckBox);
            this.criteriaPanel.Controls.Add(this.refreshButton);
            this.criteriaPanel.Controls.Add(this.startDayLabel);
            this.criteriaPanel.Controls.Add(this.daysLabel);
            this.criteriaPanel.Controls.Add(this.untilTodayCheckBox);
            this.criteriaPanel.Controls.Add(this.daysControl);
            this.criteriaPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.criteriaPanel.Location = new System.Drawing.Point(0, 0);
            this.criteriaPanel.Name = StringTable.CriteriaPanelName();
            this.criteriaPanel.Size = new System.Drawing.Size(601, 34);
            this.criteriaPanel.TabIndex = 0;
            // 
            // settingsCheckBox
            // 
            this.settingsCheckBox.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
            this.settingsCheckBox.AutoSize = true;
            this.settingsCheckBox.Location = new System.Drawing.Point(501, 7);
            this.settingsCheckBox.Name = StringTable.SettingsCheckBoxName();
            this.settingsCheckBox.Size = new System.Drawing.Size(94, 17);
            this.settingsCheckBox.TabIndex = 7;
            this.settingsCheckBox.Text = StringTable.SettingsCheckBoxText();
            this.toolTip.SetToolTip(this.settingsCheckBox, StringTable.SettingsCheckBoxToolTip());
            this.settingsCheckBox.UseVisualStyleBackColor = true;
            this.settingsCheckBox.CheckedChanged += new System.EventHandler(this.SettingsCheckBox_CheckedChanged);
            // 
            // graphPanel
            // 
            this.graphPanel.Controls.Add(this.graph);
            this.graphPanel.Controls.Add(this.settingsSplitter);
            this.graphPanel.Controls.Add(this.settingsPanel);
            this.graphPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.graphPanel.Location = new System.Drawing.Point(0, 34);
            this.graphPanel.Name = StringTable.GraphPanelName();
            this.graphPanel.Size = new System.Drawing.Size(601, 348);
            this.graphPanel.TabIndex = 1;
            // 
            // settingsSplitter
            // 
            this.settingsSplitter.Dock = System.Windows.Forms.DockStyle.Right;
            this.settingsSplitter.Location = new System.Drawing.Point(426, 0);
            this.settingsSplitter.MinExtra = 500;
            this.settingsSplitter.MinSize = 160;
            this.settingsSplitter.Name = StringTable.SettingsSplitterName();
            this.settingsSplitter.Size = new System.Drawing.Size(6, 348);
            this.settingsSplitter.TabIndex = 1;
            this.settingsSplitter.TabStop = false;
            this.settingsSplitter.Visible = false;
            // 
            // settingsPanel
            // 
            this.settingsPanel.Controls.Add(this.noChangesNote);
            this.settingsPanel.Controls.Add(this.customPoliciesButton);
            this.settingsPanel.Controls.Add(this.policyCriteriaLabel);
            this.settingsPanel.Controls.Add(this.policyCriteriaList);
            this.settingsPanel.Controls.Add(this.programsCheckBox);
            this.settingsPanel.Controls.Add(this.stayAwakeCheckBox);
            this.settingsPanel.Controls.Add(this.combinedPoliciesCheckBox);
            this.settingsPanel.Controls.Add(this.powerStateCheckBox);
            this.settingsPanel.Controls.Add(this.defaultViewCheckBox);
            this.settingsPanel.Controls.Add(this.showLegendCheckBox);
            this.settingsPanel.Dock = System.Windows.Forms.DockStyle.Right;
            this.settingsPanel.Location = new System.Drawing.Point(432, 0);
            this.settingsPanel.MinimumSize = new System.Drawing.Size(160 + 1 + 1 + 1, 300);
            this.settingsPanel.Name = StringTable.SettingsPanelName();
            this.settingsPanel.Size = new System.Drawing.Size(169, 348);
            this.settingsPanel.TabIndex = 2;
            this.settingsPanel.Visible = false;
            // 
            // noChangesNote
            // 
            this.noChangesNote.Anchor = ((AnchorStyles) (((AnchorStyles.Bottom | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            this.noChangesNote.BackColor = System.Drawing.SystemColors.Info;
            this.noChangesNote.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.noChangesNote.Location = new System.Drawing.Point(8, 281);
            this.noChangesNote.Name = StringTable.NoChangesNoteName();
            this.noChangesNote.Size = new System.Drawing.Size(152, 34);
            this.noChangesNote.TabIndex = 8;
            this.noChangesNote.Text = StringTable.NoChangesNoteText();
            this.noChangesNote.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.noChangesNote.Visible = false;
            // 
            // customPoliciesButton
            // 
            this.customPoliciesButton.Anchor = (AnchorStyles) (AnchorStyles.Bottom | AnchorStyles.Right);
            this.customPoliciesButton.Location = new System.Drawing.Point(55, 322);
            this.customPoliciesButton.Name = StringTable.CustomPoliciesButtonName();
            this.customPoliciesButton.Size = new System.Drawing.Size(106, 23);
            this.customPoliciesButton.TabIndex = 9;
            this.customPoliciesButton.Text = StringTable.CustomPoliciesButtonText();
            this.toolTip.SetToolTip(this.customPoliciesButton, StringTable.CustomPoliciesButtonToolTip());
            this.customPoliciesButton.UseVisualStyleBackColor = true;
            this.customPoliciesButton.Click += new System.EventHandler(this.CustomPoliciesButton_Click);
            // 
            // policyCriteriaLabel
            // 
            this.policyCriteriaLabel.AutoSize = true;
            this.policyCriteriaLabel.Location = new System.Drawing.Point(5, 130);
            this.policyCriteriaLabel.Name = StringTable.PolicyCriteriaLabelName();
            this.policyCriteriaLabel.Size = new System.Drawing.Size(95, 13);
            this.policyCriteriaLabel.TabIndex = 6;
            this.policyCriteriaLabel.Text = StringTable.PolicyCriteriaLabelText();
            this.toolTip.SetToolTip(this.policyCriteriaLabel, StringTable.PolicyCriteriaLabelToolTip());
            // 
            // policyCriteriaList
            // 
            this.policyCriteriaList.Anchor = ((AnchorStyles) (((((AnchorStyles.Top | AnchorStyles.Bottom)
                        | AnchorStyles.Left)
                        | AnchorStyles.Right))));
            this.policyCriteriaList.CheckOnClick = true;
            this.policyCriteriaList.FormattingEnabled = true;
            this.policyCriteriaList.Location = new System.Drawing.Point(8, 145);
            this.policyCriteriaList.Name = StringTable.PolicyCriteriaListName();
            this.policyCriteriaList.Size = new System.Drawing.Size(153, 124);
            this.policyCriteriaList.Sorted = true;
            this.policyCriteriaList.TabIndex = 7;
            this.toolTip.SetToolTip(this.policyCriteriaList, StringTable.PolicyCriteriaListToolTip());
            this.policyCriteriaList.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.PolicyCriteriaList_ItemCheck);
            // 
            // programsCheckBox
            // 
            this.programsCheckBox.AutoSize = true;
            this.programsCheckBox.Location = new System.Drawing.Point(21, 107);
            this.programsCheckBox.Name = StringTable.ProgramsCheckBoxName();
            this.programsCheckBox.Size = new System.Drawing.Size(136, 17);
            this.programsCheckBox.TabIndex = 5;
            this.programsCheckBox.Text = StringTable.ProgramsCheckBoxText();
            this.toolTip.SetToolTip(this.programsCheckBox, StringTable.ProgramsCheckBoxToolTip());
            this.programsCheckBox.UseVisualStyleBackColor = true;
            this.programsCheckBox.CheckedChanged += new System.EventHandler(this.ProgramsCheckBox_CheckedChanged);
            // 
            // stayAwakeCheckBox
            // 
            this.stayAwakeCheckBox.AutoSize = true;
            this.stayAwakeCheckBox.Location = new System.Drawing.Point(21, 87);
            this.stayAwakeCheckBox.Name = StringTable.StayAwakeCheckBoxName();
            this.stayAwakeCheckBox.Size = new System.Drawing.Size(101, 17);
            this.stayAwakeCheckBox.TabIndex = 4;
            this.stayAwakeCheckBox.Text = StringTable.StayAwakeCheckBoxText();
            this.toolTip.SetToolTip(this.stayAwakeCheckBox, StringTable.StayAwakeCheckBoxToolTip());
            this.stayAwakeCheckBox.UseVisualStyleBackColor = true;
            this.stayAwakeCheckBox.CheckedChanged += new System.EventHandler(this.StayAwakeCheckBox_CheckedChanged);
            // 
            // combinedPoliciesCheckBox
            // 
            this.combinedPoliciesCheckBox.AutoSize = true;
            this.combinedPoliciesCheckBox.Location = new System.Drawing.Point(21, 67);
            this.combinedPoliciesCheckBox.Name = StringTable.CombinedPoliciesCheckBoxName();
            this.combinedPoliciesCheckBox.Size = new System.Drawing.Size(129, 17);
            this.combinedPoliciesCheckBox.TabIndex = 3;
            this.combinedPoliciesCheckBox.Text = StringTable.CombinedPoliciesCheckBoxText();
            this.toolTip.SetToolTip(this.combinedPoliciesCheckBox, StringTable.CombinedPoliciesCheckBoxToolTip());
            this.combinedPoliciesCheckBox.UseVisualStyleBackColor = true;
            this.combinedPoliciesCheckBox.CheckedChanged += new System.EventHandler(this.CombinedPoliciesCheckBox_CheckedChanged);
            // 
            // powerStateCheckBox
            // 
            this.powerStateCheckBox.AutoSize = true;
            this.powerStateCheckBox.Location = new System.Drawing.Point(21, 47);
            this.powerStateCheckBox.Name = StringTable.PowerStateCheckBoxName();
            this.powerStateCheckBox.Size = new System.Drawing.Size(100, 17);
            this.powerStateCheckBox.TabIndex = 2;
            this.powerStateCheckBox.Text = StringTable.PowerStateCheckBoxText();
            this.toolTip.SetToolTip(this.powerStateCheckBox, StringTable.PowerStateCheckBoxToolTip());
            this.powerStateCheckBox.UseVisualStyleBackColor = true;
            this.powerStateCheckBox.CheckedChanged += new System.EventHandler(this.PowerStateCheckBox_CheckedChanged);
            // 
            // defaultViewCheckBox
            // 
            this.defaultViewCheckBox.AutoSize = true;
            this.defaultViewCheckBox.Location = new System.Drawing.Point(8, 7);
            this.defaultViewCheckBox.Name = StringTable.DefaultViewCheckBoxName();
            this.defaultViewCheckBox.Size = new System.Drawing.Size(138, 17);
            this.defaultViewCheckBox.TabIndex = 0;
            this.defaultViewCheckBox.Text = StringTable.DefaultViewCheckBoxText();
            this.toolTip.SetToolTip(this.defaultViewCheckBox, StringTable.DefaultViewCheckBoxToolTip());
            this.defaultViewCheckBox.UseVisualStyleBackColor = true;
            this.defaultViewCheckBox.CheckedChanged += new System.EventHandler(this.DefaultViewCheckBox_CheckedChanged);
            // 
            // showLegendCheckBox
            // 
            this.showLegendCheckBox.AutoSize = true;
            this.showLegendCheckBox.Location = new System.Drawing.Point(21, 27);
            this.showLegendCheckBox.Name = StringTable.ShowLegendCheckBoxName();
            this.showLegendCheckBox.Size = new System.Drawing.Size(90, 17);
            this.showLegendCheckBox.TabIndex = 1;
            this.showLegendCheckBox.Text = StringTable.ShowLegendCheckBoxText();
            this.toolTip.SetToolTip(this.showLegendCheckBox, StringTable.ShowLegendCheckBoxToolTip());
            this.showLegendCheckBox.UseVisualStyleBackColor = true;
            this.showLegendCheckBox.CheckedChanged += new System.EventHandler(this.ShowLegendCheckBox_CheckedChanged);
            // 
            // toolTip
            // 
            this.toolTip.AutoPopDelay = 8000;
            this.toolTip.InitialDelay = 500;
            this.toolTip.ReshowDelay = 100;
            // 
            // TimeSeriesGraphControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.graphPanel);
            this.Controls.Add(this.criteriaPanel);
            this.MinimumSize = new System.Drawing.Size(600, 350);
            this.Name = StringTable.TimeSeriesGraphControlName();
            this.Size = new System.Drawing.Size(601, 382);
            ((System.ComponentModel.ISupportInitialize)(this.graph)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.daysControl)).EndInit();
            this.criteriaPanel.ResumeLayout(false);
            this.criteriaPanel.PerformLayout();
            this.graphPanel.ResumeLayout(false);
            this.settingsPanel.ResumeLayout(false);
            this.settingsPanel.PerformLayout();
            this.ResumeLayout(false);

        }

        private bool IsCountedPolicy(string policyName)
        {
            // Used by GetBarType: counts names that are neither IsNameActive names nor excluded
            // series.
            return (!PowerScheduler.IsNameActive(policyName) && !this.CustomPolicies.Contains(this.SeriesNameFor(policyName)));
        }
        #endregion

        #region Other Classes

        /// <summary>
        /// Holds a bar's real day and time offsets, because its Y values are moved onto the range's
        /// first day.
        /// </summary>
        private class PointTag
        {
            internal BarType Kind;
            internal DateTime Day;
            internal TimeSpan StartOffset;
            internal TimeSpan EndOffset;
            internal PointTag(BarType kind, DateTime day, TimeSpan startOffset, TimeSpan endOffset)
            {
                this.Kind = kind;
                this.Day = day;
                this.StartOffset = startOffset;
                this.EndOffset = endOffset;
            }
        }

        private class GraphAnimation
        {
            /// <summary>
            /// Six frames make three on/off flashes.
            /// </summary>
            internal int FramesLeft = 3 * 2;
            internal List<DataPoint> Points = new List<DataPoint>();
            internal Color OriginalColor = Color.Black;
        }
        #endregion

        #region Enums
        #region Nested type: BarType

        /// <summary>
        /// Values index barColors and barTypeUsed. MinBarType and Awake share 0, and MaxBarType is
        /// the count of 8.
        /// </summary>
        public enum BarType
        {
            MinBarType = 0,
            Awake = 0,
            Hibernating = 1,
            Sleeping = 2,
            Unknown = 3,
            SinglePolicy = 4,
            ManyPolicies = 5,
            StayAwake = 6,
            StayAwakeProgram = 7,
            MaxBarType = 7 + 1,
        }
        #endregion

        #region Nested type: SeriesType
        public enum SeriesType
        {
            PowerState,
            PolicyEnabled
        }
        #endregion
        #endregion
    }
}
