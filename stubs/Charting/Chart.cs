// Stand-in for System.Windows.Forms.DataVisualization.Charting (the Microsoft chart control). Mono's assembly of
// that name is an empty shell (ChartAreas.Add, Series.Add and HitTest throw NotImplementedException), so the
// project builds against this small replacement instead. It holds the chart's areas, series, points, axes,
// legends and annotations that TimeSeriesGraphControl and PerformanceGraphControl use, and draws them plainly with
// GDI+: range bars per day row and line series, axis labels and grid lines, the legend, arrow annotations, the
// drag-zoom selection and tooltips. HitTest answers from the drawn bars. Settings the program makes that change
// nothing in this drawing are kept only as plain properties.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Linq;

namespace System.Windows.Forms.DataVisualization.Charting
{
    /// <summary>
    /// Only the two chart types the program uses; the chart control's enum has many more, so member
    /// values here do not match its numbers.
    /// </summary>
    public enum SeriesChartType { Line, RangeBar }

    public enum ChartValueType { Auto, DateTime }

    public enum DateTimeIntervalType { Auto, Hours, Days }

    public enum IntervalAutoMode { FixedCount }

    public enum GradientStyle { HorizontalCenter }

    public enum Docking { Top }

    public enum BorderSkinStyle { Emboss }

    public enum ScrollBarButtonStyles { ResetZoom }

    /// <summary>
    /// Empty in this stub; the chart control's ViewEventArgs tells which axis and chart area
    /// changed and gives the new view position and size.
    /// </summary>
    public class ViewEventArgs : EventArgs
    {
    }

    /// <summary>
    /// A rectangle in percentages of the chart area.
    /// </summary>
    public class ElementPosition
    {
        internal readonly float X, Y, Width, Height;

        public ElementPosition(float x, float y, float width, float height)
        {
            this.X = x;
            this.Y = y;
            this.Width = width;
            this.Height = height;
        }
    }

    public class BorderSkin
    {
        public Color BackColor { get; set; }
        public Color PageColor { get; set; }
        public BorderSkinStyle SkinStyle { get; set; }
    }

    public class Grid
    {
        public double Interval { get; set; }
        public DateTimeIntervalType IntervalType { get; set; }
        public DateTimeIntervalType IntervalOffsetType { get; set; }
        public Color LineColor { get; set; } = Color.Black;
    }

    public class TickMark
    {
        public double Interval { get; set; }
        public DateTimeIntervalType IntervalType { get; set; }
    }

    public class LabelStyle
    {
        private static readonly Font DefaultFont = new Font(FontFamily.GenericSansSerif, 8f);

        public string Format { get; set; } = string.Empty;
        public Font Font { get; set; } = DefaultFont;
        public double Interval { get; set; }
        public DateTimeIntervalType IntervalType { get; set; }
        public DateTimeIntervalType IntervalOffsetType { get; set; }
        public bool IsEndLabelVisible { get; set; } = true;
        public int Angle { get; set; }
    }

    public class AxisScaleView
    {
        public bool Zoomable { get; set; }
        public double SmallScrollMinSize { get; set; }

        // The zoomed part of the axis; NaN while the whole axis is shown.
        internal double ViewMinimum = double.NaN;
        internal double ViewMaximum = double.NaN;

        internal bool IsZoomed { get { return !double.IsNaN(this.ViewMinimum); } }
    }

    public class AxisScrollBar
    {
        public bool IsPositionedInside { get; set; }
        public ScrollBarButtonStyles ButtonStyle { get; set; }
    }

    public class Axis
    {
        public double Minimum { get; set; } = double.NaN;
        public double Maximum { get; set; } = double.NaN;
        public bool IsLabelAutoFit { get; set; } = true;
        public LabelStyle LabelStyle { get; } = new LabelStyle();
        public string ToolTip { get; set; } = string.Empty;
        public DateTimeIntervalType IntervalType { get; set; }
        public DateTimeIntervalType IntervalOffsetType { get; set; }
        public IntervalAutoMode IntervalAutoMode { get; set; }
        public Grid MajorGrid { get; } = new Grid();
        public TickMark MajorTickMark { get; } = new TickMark();
        public int LabelAutoFitMinFontSize { get; set; } = 6;
        public int LabelAutoFitMaxFontSize { get; set; } = 10;
        public AxisScaleView ScaleView { get; } = new AxisScaleView();
        public AxisScrollBar ScrollBar { get; } = new AxisScrollBar();
    }

    public class Cursor
    {
        public bool IsUserEnabled { get; set; }
        public bool IsUserSelectionEnabled { get; set; }
        public double Interval { get; set; }

        // The axis value the cursor line is drawn at; NaN hides it.
        internal double Position = double.NaN;

        public void SetCursorPosition(double position)
        {
            this.Position = position;
        }
    }

    public class ChartArea
    {
        public Color BackColor { get; set; } = Color.White;
        public Axis AxisX { get; } = new Axis();
        public Axis AxisY { get; } = new Axis();
        public Cursor CursorX { get; } = new Cursor();
        public Cursor CursorY { get; } = new Cursor();
        public ElementPosition InnerPlotPosition { get; set; }

        /// <summary>
        /// Frees nothing in this stub, whereas the chart control's ChartArea releases its resources
        /// here.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class DataPoint
    {
        public double XValue { get; set; }
        public double[] YValues { get; set; }
        public Color Color { get; set; }
        public Color BorderColor { get; set; }
        public GradientStyle BackGradientStyle { get; set; }
        public string ToolTip { get; set; } = string.Empty;
        public object Tag { get; set; }
    }

    public class DataPointCollection : Collection<DataPoint>
    {
        private readonly Chart chart;

        internal DataPointCollection(Chart chart)
        {
            this.chart = chart;
        }

        /// <summary>
        /// Adds a point at x with one Y value per y argument; DateTime values are stored as OLE
        /// automation dates like the chart control does. Returns the new point's index.
        /// </summary>
        public int AddXY(object xValue, params object[] yValue)
        {
            this.Add(new DataPoint() { XValue = ToDouble(xValue), YValues = yValue.Select(ToDouble).ToArray() });
            this.chart.Invalidate();
            return this.Count - 1;
        }

        private static double ToDouble(object value)
        {
            return (value is DateTime) ? ((DateTime)value).ToOADate() : Convert.ToDouble(value, CultureInfo.InvariantCulture);
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            this.chart.Invalidate();
        }
    }

    public class Series
    {
        internal Series(Chart chart, string name)
        {
            this.Name = name;
            this.Points = new DataPointCollection(chart);
        }

        public string Name { get; }
        /// <summary>
        /// A new series is drawn as a line here; in the chart control a new series defaults to
        /// Column.
        /// </summary>
        public SeriesChartType ChartType { get; set; } = SeriesChartType.Line;
        public int YValuesPerPoint { get; set; } = 1;
        public ChartValueType XValueType { get; set; }
        public ChartValueType YValueType { get; set; }
        public string Legend { get; set; } = string.Empty;
        public bool IsVisibleInLegend { get; set; } = true;
        public Color Color { get; set; }
        public int BorderWidth { get; set; } = 1;
        public DataPointCollection Points { get; }

        /// <summary>
        /// The share of a day row (0..1) a range bar fills; the chart control's PointWidth property.
        /// </summary>
        internal double PointWidth = 0.8;

        /// <summary>
        /// Only PointWidth matters here; other properties are ignored.
        /// </summary>
        public void SetCustomProperty(string name, string propertyValue)
        {
            if (name == "PointWidth")
            {
                this.PointWidth = double.Parse(propertyValue, CultureInfo.InvariantCulture);
            }
        }
    }

    public class SeriesCollection : Collection<Series>
    {
        private readonly Chart chart;

        internal SeriesCollection(Chart chart)
        {
            this.chart = chart;
        }

        /// <summary>
        /// Duplicate names are accepted here, and FindByName then returns the first of them; the
        /// chart control throws an ArgumentException when a series name is already in use.
        /// </summary>
        public Series Add(string name)
        {
            var series = new Series(this.chart, name);
            this.Add(series);
            this.chart.Invalidate();
            return series;
        }

        public Series FindByName(string name)
        {
            return this.FirstOrDefault(series => series.Name == name);
        }

        /// <summary>
        /// Like the chart control, a name that is not in the collection throws.
        /// </summary>
        public Series this[string name]
        {
            get { return this.FindByName(name) ?? throw new ArgumentException("Series '" + name + "' not found.", nameof(name)); }
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            this.chart.Invalidate();
        }
    }

    public class LegendItem
    {
        public string Name { get; set; }
        public Color Color { get; set; }
        public GradientStyle BackGradientStyle { get; set; }
        public string ToolTip { get; set; } = string.Empty;

        // Set for the entries of line series, which show a short line instead of a box.
        internal bool IsLine;
    }

    public class LegendItemsCollection : Collection<LegendItem>
    {
        public int Add(Color color, string text)
        {
            this.Add(new LegendItem() { Color = color, Name = text });
            return this.Count - 1;
        }
    }

    /// <summary>
    /// Drawn at the top (the only docking used here) with its custom items, then the series shown in legends.
    /// </summary>
    public class Legend
    {
        public string Name { get; set; } = string.Empty;
        public Color BackColor { get; set; }
        public Docking Docking { get; set; }
        public LegendItemsCollection CustomItems { get; } = new LegendItemsCollection();
    }

    /// <summary>
    /// An arrow pointing at the top of its anchor bar, Width and Height being percentages of the chart's size.
    /// </summary>
    public class ArrowAnnotation
    {
        public string Name { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public DataPoint AnchorDataPoint { get; set; }
    }

    /// <summary>
    /// Holds only the series and point index; the chart control's result also gives the element
    /// type and the object hit. Here only range bar points are ever found.
    /// </summary>
    public class HitTestResult
    {
        public Series Series { get; internal set; }
        public int PointIndex { get; internal set; } = -1;
    }

    public class Chart : Control, ISupportInitialize
    {
        private readonly ToolTip toolTip = new ToolTip();
        private string toolTipText = string.Empty;

        // Geometry of the last arrangement: legend cells, plot rectangle and the shown axis ranges.
        // With range bars the X axis runs upwards on the left and the Y axis to the right along the
        // bottom; with lines X runs along the bottom and Y upwards.
        private readonly List<KeyValuePair<RectangleF, LegendItem>> legendCells = new List<KeyValuePair<RectangleF, LegendItem>>();
        private RectangleF plot;
        private bool bars;
        private double xMin, xMax, yMin, yMax;
        private Rectangle resetButton;

        private Point? dragStart;
        private Point dragNow;

        public Chart()
        {
            this.Series = new SeriesCollection(this);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
        }

        /// <summary>
        /// Only the first area and the first legend are drawn.
        /// </summary>
        public Collection<ChartArea> ChartAreas { get; } = new Collection<ChartArea>();
        public SeriesCollection Series { get; }
        public Collection<Legend> Legends { get; } = new Collection<Legend>();
        public Collection<ArrowAnnotation> Annotations { get; } = new Collection<ArrowAnnotation>();
        public BorderSkin BorderSkin { get; } = new BorderSkin();
        public Color BorderlineColor { get; set; }

        public event EventHandler<ViewEventArgs> AxisViewChanged;

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        /// <summary>
        /// The series and index of the bar drawn at x, y; the last drawn wins. Elsewhere Series is
        /// null and PointIndex -1.
        /// </summary>
        public HitTestResult HitTest(int x, int y)
        {
            this.Arrange();
            foreach (var series in this.BarSeries.Reverse())
            {
                for (int i = series.Points.Count - 1; i >= 0; i--)
                {
                    if (this.BarBounds(series, series.Points[i]).Contains(x, y))
                    {
                        return new HitTestResult() { Series = series, PointIndex = i };
                    }
                }
            }
            return new HitTestResult();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.toolTip.Dispose();
            }
            base.Dispose(disposing);
        }

        private ChartArea Area { get { return this.ChartAreas.FirstOrDefault(); } }

        private IEnumerable<Series> BarSeries { get { return this.Series.Where(series => series.ChartType == SeriesChartType.RangeBar); } }

        private Axis LeftAxis { get { return this.bars ? this.Area.AxisX : this.Area.AxisY; } }

        private Axis BottomAxis { get { return this.bars ? this.Area.AxisY : this.Area.AxisX; } }

        /// <summary>
        /// Lays out the first legend and the first chart area in the control's current size.
        /// </summary>
        private void Arrange()
        {
            var bounds = new RectangleF(4, 4, Math.Max(this.Width - 8, 1), Math.Max(this.Height - 8, 1));
            this.legendCells.Clear();

            if (this.Legends.Count > 0)
            {
                this.ArrangeLegend(this.Legends[0], ref bounds);
            }

            var area = this.Area;
            if (area == null)
            {
                this.plot = RectangleF.Empty;
                return;
            }

            this.bars = this.BarSeries.Any();
            this.ArrangeRanges(area);

            var leftLabels = this.Labels(this.LeftAxis, this.bars ? this.xMin : this.yMin, this.bars ? this.xMax : this.yMax, bounds.Height, true);
            var leftWidth = leftLabels.Select(label => (float)TextRenderer.MeasureText(label.Value, this.LeftAxis.LabelStyle.Font).Width).DefaultIfEmpty(0f).Max() + 8;
            var bottomHeight = this.BottomAxis.LabelStyle.Font.Height + 8;

            var inner = area.InnerPlotPosition ?? new ElementPosition(0f, 0f, 100f, 100f);
            var left = bounds.Left + Math.Max(bounds.Width * inner.X / 100f, leftWidth);
            var top = bounds.Top + Math.Max(bounds.Height * inner.Y / 100f, 6f);
            var right = bounds.Right - Math.Max(bounds.Width * (100f - inner.X - inner.Width) / 100f, 12f);
            var bottom = bounds.Bottom - Math.Max(bounds.Height * (100f - inner.Y - inner.Height) / 100f, bottomHeight);
            this.plot = new RectangleF(left, top, Math.Max(right - left, 1f), Math.Max(bottom - top, 1f));
            // A zoomed view gets only this small reset button at the plot's top left, not the
            // scroll bar the chart control shows along a zoomed axis.
            this.resetButton = (area.AxisX.ScaleView.IsZoomed || area.AxisY.ScaleView.IsZoomed) ? new Rectangle((int)this.plot.Left + 2, (int)this.plot.Top + 2, 14, 14) : Rectangle.Empty;
        }

        /// <summary>
        /// The legend's entries fill rows from the top left, each row centred.
        /// </summary>
        private void ArrangeLegend(Legend legend, ref RectangleF bounds)
        {
            var font = this.Font;
            var rowHeight = font.Height + 6;
            var seriesEntries = this.Series.Where(series => series.IsVisibleInLegend).Select(series => new LegendItem() { Name = series.Name, Color = series.Color, IsLine = (series.ChartType == SeriesChartType.Line) });
            var rows = new List<List<KeyValuePair<SizeF, LegendItem>>>();
            var rowWidth = 0f;
            foreach (var item in legend.CustomItems.Concat(seriesEntries))
            {
                var size = new SizeF(TextRenderer.MeasureText(item.Name ?? string.Empty, font).Width + 32, rowHeight);
                if ((rows.Count == 0) || (rowWidth + size.Width > bounds.Width))
                {
                    rows.Add(new List<KeyValuePair<SizeF, LegendItem>>());
                    rowWidth = 0f;
                }
                rows.Last().Add(new KeyValuePair<SizeF, LegendItem>(size, item));
                rowWidth += size.Width;
            }

            var y = bounds.Top;
            foreach (var row in rows)
            {
                var x = bounds.Left + ((bounds.Width - row.Sum(cell => cell.Key.Width)) / 2);
                foreach (var cell in row)
                {
                    this.legendCells.Add(new KeyValuePair<RectangleF, LegendItem>(new RectangleF(new PointF(x, y), cell.Key), cell.Value));
                    x += cell.Key.Width;
                }
                y += rowHeight;
            }

            bounds = new RectangleF(bounds.Left, y, bounds.Width, Math.Max(bounds.Bottom - y, 1));
        }

        /// <summary>
        /// Axis ranges: the zoomed view, else a set Minimum/Maximum, else the data's.
        /// </summary>
        private void ArrangeRanges(ChartArea area)
        {
            var points = this.Series.SelectMany(series => series.Points).ToList();
            var xValues = points.Select(point => point.XValue).DefaultIfEmpty().ToList();
            var yValues = points.SelectMany(point => point.YValues).DefaultIfEmpty().ToList();
            Func<double[], double> first = values => values.First(value => !double.IsNaN(value));

            // Without a zoom or a set bound, an axis spans exactly from the data's smallest to its
            // largest value. It gets none of the rounding or margins the chart control applies to
            // automatic ranges.
            this.xMin = first(new[] { area.AxisX.ScaleView.ViewMinimum, area.AxisX.Minimum, xValues.Min() });
            this.xMax = first(new[] { area.AxisX.ScaleView.ViewMaximum, area.AxisX.Maximum, xValues.Max() });
            this.yMin = first(new[] { area.AxisY.ScaleView.ViewMinimum, area.AxisY.Minimum, yValues.Min() });
            this.yMax = first(new[] { area.AxisY.ScaleView.ViewMaximum, area.AxisY.Maximum, yValues.Max() });
            if (this.xMax <= this.xMin)
            {
                this.xMax = this.xMin + 1;
            }
            if (this.yMax <= this.yMin)
            {
                this.yMax = this.yMin + 1;
            }
        }

        /// <summary>
        /// The label values and texts of an axis: every LabelStyle.Interval units of its interval type, or
        /// an automatic step (whole hours, or 1-2-5 numbers) that leaves room for the labels.
        /// </summary>
        private List<KeyValuePair<double, string>> Labels(Axis axis, double min, double max, float length, bool vertical)
        {
            var style = axis.LabelStyle;
            var isDate = (axis == this.Area.AxisX) ? this.Series.Any(series => series.XValueType == ChartValueType.DateTime) : this.Series.Any(series => series.YValueType == ChartValueType.DateTime);
            var hours = (axis.IntervalType == DateTimeIntervalType.Hours);
            var unit = hours ? (1.0 / 24) : 1.0;
            Func<double, string> format = value => isDate ? DateTime.FromOADate(value).ToString(string.IsNullOrEmpty(style.Format) ? "g" : style.Format, CultureInfo.CurrentCulture) : value.ToString(style.Format, CultureInfo.CurrentCulture);

            var step = style.Interval * unit;
            if (step <= 0)
            {
                var sample = TextRenderer.MeasureText(format(max), style.Font);
                var room = vertical ? (sample.Height + 4) : (sample.Width + 16);
                var fitting = Math.Max(1, (int)(length / Math.Max(room, 1)));
                var steps = hours ? new double[] { 1, 2, 3, 4, 6, 12, 24 } : new double[] { 1, 2, 5, 10, 20, 50 };
                var scale = hours ? 1.0 : Math.Pow(10, Math.Floor(Math.Log10((max - min) / unit / fitting)));
                step = steps.Select(candidate => candidate * scale * unit).FirstOrDefault(candidate => (max - min) / candidate <= fitting);
                step = (step > 0) ? step : (max - min);
            }

            var labels = new List<KeyValuePair<double, string>>();
            var epsilon = step / 1000;
            for (var value = Math.Ceiling((min - epsilon) / step) * step; value <= max + epsilon; value += step)
            {
                var isEnd = (Math.Abs(value - min) < epsilon) || (Math.Abs(value - max) < epsilon);
                if (style.IsEndLabelVisible || !isEnd)
                {
                    labels.Add(new KeyValuePair<double, string>(value, format(value)));
                }
            }
            return labels;
        }

        private float XPixel(double x)
        {
            return this.bars ? (float)(this.plot.Bottom - (x - this.xMin) / (this.xMax - this.xMin) * this.plot.Height) : (float)(this.plot.Left + (x - this.xMin) / (this.xMax - this.xMin) * this.plot.Width);
        }

        private float YPixel(double y)
        {
            return this.bars ? (float)(this.plot.Left + (y - this.yMin) / (this.yMax - this.yMin) * this.plot.Width) : (float)(this.plot.Bottom - (y - this.yMin) / (this.yMax - this.yMin) * this.plot.Height);
        }

        /// <summary>
        /// A range bar's rectangle from its first to its second Y value: range bar series share each X
        /// row side by side within PointWidth of it, the first series at the bottom.
        /// </summary>
        private RectangleF BarBounds(Series series, DataPoint point)
        {
            var barSeries = this.BarSeries.ToList();
            var slot = (float)(this.plot.Height / (this.xMax - this.xMin) * series.PointWidth / barSeries.Count);
            var bottom = this.XPixel(point.XValue) + (slot * barSeries.Count / 2) - (slot * barSeries.IndexOf(series));
            var start = this.YPixel(point.YValues[0]);
            var end = this.YPixel(point.YValues[1]);
            return new RectangleF(Math.Min(start, end), bottom - slot, Math.Abs(end - start), slot);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var g = e.Graphics;
            this.Arrange();

            if (!this.BorderlineColor.IsEmpty)
            {
                using (var pen = new Pen(this.BorderlineColor))
                {
                    g.DrawRectangle(pen, 0, 0, this.Width - 1, this.Height - 1);
                }
            }

            this.PaintLegend(g);

            var area = this.Area;
            if (area == null)
            {
                return;
            }

            using (var brush = new SolidBrush(area.BackColor))
            {
                g.FillRectangle(brush, this.plot);
            }

            this.PaintAxis(g, this.LeftAxis, true);
            this.PaintAxis(g, this.BottomAxis, false);

            var clip = g.Clip;
            g.SetClip(this.plot);
            foreach (var series in this.Series)
            {
                this.PaintSeries(g, series);
            }
            this.PaintCursors(g, area);
            g.Clip = clip;

            foreach (var annotation in this.Annotations)
            {
                this.PaintAnnotation(g, annotation);
            }

            g.DrawRectangle(Pens.Gray, this.plot.X, this.plot.Y, this.plot.Width, this.plot.Height);

            if (!this.resetButton.IsEmpty)
            {
                ControlPaint.DrawButton(g, this.resetButton, ButtonState.Normal);
                g.DrawLine(Pens.Black, this.resetButton.Left + 4, this.resetButton.Top + 7, this.resetButton.Right - 4, this.resetButton.Top + 7);
            }
        }

        private void PaintLegend(Graphics g)
        {
            foreach (var cell in this.legendCells)
            {
                var swatch = new RectangleF(cell.Key.Left + 4, cell.Key.Top + (cell.Key.Height - 10) / 2, 20, 10);
                if (cell.Value.IsLine)
                {
                    using (var pen = new Pen(cell.Value.Color, 2))
                    {
                        g.DrawLine(pen, swatch.Left, swatch.Top + 5, swatch.Right, swatch.Top + 5);
                    }
                }
                else
                {
                    FillBox(g, swatch, cell.Value.Color);
                    g.DrawRectangle(Pens.Black, swatch.X, swatch.Y, swatch.Width, swatch.Height);
                }
                TextRenderer.DrawText(g, cell.Value.Name, this.Font, new Point((int)swatch.Right + 4, (int)cell.Key.Top + 3), this.ForeColor);
            }
        }

        /// <summary>
        /// Fills a bar or legend box lighter along its middle: the HorizontalCenter gradient, the only style used.
        /// </summary>
        private static void FillBox(Graphics g, RectangleF box, Color color)
        {
            using (var brush = new LinearGradientBrush(new RectangleF(box.X, box.Y - 1, Math.Max(box.Width, 1), box.Height + 2), color, color, LinearGradientMode.Vertical))
            {
                brush.InterpolationColors = new ColorBlend() { Colors = new[] { color, ControlPaint.LightLight(color), color }, Positions = new[] { 0f, 0.5f, 1f } };
                g.FillRectangle(brush, box);
            }
        }

        private void PaintAxis(Graphics g, Axis axis, bool vertical)
        {
            var isX = (axis == this.Area.AxisX);
            var labels = this.Labels(axis, isX ? this.xMin : this.yMin, isX ? this.xMax : this.yMax, vertical ? this.plot.Height : this.plot.Width, vertical);

            using (var pen = new Pen(axis.MajorGrid.LineColor))
            {
                foreach (var label in labels)
                {
                    var at = isX ? this.XPixel(label.Key) : this.YPixel(label.Key);
                    var size = TextRenderer.MeasureText(label.Value, axis.LabelStyle.Font);
                    if (vertical)
                    {
                        g.DrawLine(pen, this.plot.Left, at, this.plot.Right, at);
                        TextRenderer.DrawText(g, label.Value, axis.LabelStyle.Font, new Point((int)this.plot.Left - size.Width - 4, (int)at - size.Height / 2), this.ForeColor);
                    }
                    else
                    {
                        g.DrawLine(pen, at, this.plot.Top, at, this.plot.Bottom);
                        TextRenderer.DrawText(g, label.Value, axis.LabelStyle.Font, new Point((int)at - size.Width / 2, (int)this.plot.Bottom + 4), this.ForeColor);
                    }
                }
            }
        }

        /// <summary>
        /// A line through the series' points in its colour, or a bordered bar per point in the point's colour.
        /// </summary>
        private void PaintSeries(Graphics g, Series series)
        {
            if (series.ChartType == SeriesChartType.Line)
            {
                if (series.Points.Count > 1)
                {
                    // An unset series colour is used as it is, not replaced by a palette colour as
                    // in the chart control.
                    using (var pen = new Pen(series.Color, series.BorderWidth))
                    {
                        g.DrawLines(pen, series.Points.Select(point => new PointF(this.XPixel(point.XValue), this.YPixel(point.YValues[0]))).ToArray());
                    }
                }
                return;
            }

            foreach (var point in series.Points)
            {
                var bounds = this.BarBounds(series, point);
                // Bars use only the point's own colour; an unset one is not taken from the series
                // colour or the palette as the chart control does.
                FillBox(g, bounds, point.Color);
                using (var pen = new Pen(point.BorderColor))
                {
                    g.DrawRectangle(pen, bounds.X, bounds.Y, bounds.Width, bounds.Height);
                }
            }
        }

        /// <summary>
        /// The cursor lines at their positions and, while the mouse drags, the selection.
        /// </summary>
        private void PaintCursors(Graphics g, ChartArea area)
        {
            if (!double.IsNaN(area.CursorX.Position))
            {
                var at = this.XPixel(area.CursorX.Position);
                if (this.bars) { g.DrawLine(Pens.Red, this.plot.Left, at, this.plot.Right, at); } else { g.DrawLine(Pens.Red, at, this.plot.Top, at, this.plot.Bottom); }
            }
            if (!double.IsNaN(area.CursorY.Position))
            {
                var at = this.YPixel(area.CursorY.Position);
                if (this.bars) { g.DrawLine(Pens.Red, at, this.plot.Top, at, this.plot.Bottom); } else { g.DrawLine(Pens.Red, this.plot.Left, at, this.plot.Right, at); }
            }
            if (this.dragStart.HasValue)
            {
                using (var brush = new SolidBrush(Color.FromArgb(64, Color.SteelBlue)))
                {
                    g.FillRectangle(brush, this.Selection());
                }
            }
        }

        private void PaintAnnotation(Graphics g, ArrowAnnotation annotation)
        {
            var series = this.BarSeries.FirstOrDefault(candidate => candidate.Points.Contains(annotation.AnchorDataPoint));
            if (series == null)
            {
                return;
            }

            var bounds = this.BarBounds(series, annotation.AnchorDataPoint);
            var tip = new PointF(bounds.Left + bounds.Width / 2, bounds.Top);
            var tail = new PointF(tip.X + (float)(this.Width * annotation.Width / 100), tip.Y - (float)(this.Height * annotation.Height / 100));
            using (var pen = new Pen(Color.Black, 2) { CustomEndCap = new AdjustableArrowCap(4, 4) })
            {
                g.DrawLine(pen, tail, tip);
            }
        }

        /// <summary>
        /// The dragged rectangle within the plot.
        /// </summary>
        private RectangleF Selection()
        {
            var start = this.dragStart.Value;
            var dragged = RectangleF.FromLTRB(Math.Min(start.X, this.dragNow.X), Math.Min(start.Y, this.dragNow.Y), Math.Max(start.X, this.dragNow.X), Math.Max(start.Y, this.dragNow.Y));
            return RectangleF.Intersect(dragged, this.plot);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            var area = this.Area;
            if ((area == null) || (e.Button != MouseButtons.Left))
            {
                return;
            }

            this.Arrange();
            if (this.resetButton.Contains(e.Location))
            {
                foreach (var view in new[] { area.AxisX.ScaleView, area.AxisY.ScaleView })
                {
                    view.ViewMinimum = view.ViewMaximum = double.NaN;
                }
                this.AxisViewChanged?.Invoke(this, new ViewEventArgs());
                this.Invalidate();
            }
            else if (this.plot.Contains(e.Location) && (area.CursorX.IsUserSelectionEnabled || area.CursorY.IsUserSelectionEnabled))
            {
                this.dragStart = this.dragNow = e.Location;
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (this.dragStart.HasValue)
            {
                this.dragNow = e.Location;
                this.Invalidate();
                return;
            }

            var text = this.ToolTipAt(e.Location);
            if (text != this.toolTipText)
            {
                this.toolTipText = text;
                this.toolTip.SetToolTip(this, text);
            }
        }

        /// <summary>
        /// A drag zooms the zoomable axes to the selection; a plain click moves the user-enabled cursors.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (!this.dragStart.HasValue)
            {
                return;
            }

            var area = this.Area;
            this.dragNow = e.Location;
            var selection = this.Selection();
            var start = this.dragStart.Value;
            this.dragStart = null;

            if ((Math.Abs(start.X - e.X) < 4) && (Math.Abs(start.Y - e.Y) < 4))
            {
                var xAt = this.bars ? e.Y : e.X;
                var yAt = this.bars ? e.X : e.Y;
                // The cursor goes to the exact value under the mouse. Cursor.Interval, to which
                // the chart control snaps cursor positions and selections, is not applied.
                if (area.CursorX.IsUserEnabled) { area.CursorX.SetCursorPosition(this.XValueAt(xAt)); }
                if (area.CursorY.IsUserEnabled) { area.CursorY.SetCursorPosition(this.YValueAt(yAt)); }
            }
            else
            {
                if (area.AxisX.ScaleView.Zoomable)
                {
                    var from = this.XValueAt(this.bars ? selection.Bottom : selection.Left);
                    var to = this.XValueAt(this.bars ? selection.Top : selection.Right);
                    area.AxisX.ScaleView.ViewMinimum = Math.Min(from, to);
                    area.AxisX.ScaleView.ViewMaximum = Math.Max(from, to);
                }
                if (area.AxisY.ScaleView.Zoomable)
                {
                    var from = this.YValueAt(this.bars ? selection.Left : selection.Bottom);
                    var to = this.YValueAt(this.bars ? selection.Right : selection.Top);
                    area.AxisY.ScaleView.ViewMinimum = Math.Min(from, to);
                    area.AxisY.ScaleView.ViewMaximum = Math.Max(from, to);
                }
                this.AxisViewChanged?.Invoke(this, new ViewEventArgs());
            }
            this.Invalidate();
        }

        private double XValueAt(float pixel)
        {
            return this.bars ? this.xMin + (this.plot.Bottom - pixel) / this.plot.Height * (this.xMax - this.xMin) : this.xMin + (pixel - this.plot.Left) / this.plot.Width * (this.xMax - this.xMin);
        }

        private double YValueAt(float pixel)
        {
            return this.bars ? this.yMin + (pixel - this.plot.Left) / this.plot.Width * (this.yMax - this.yMin) : this.yMin + (this.plot.Bottom - pixel) / this.plot.Height * (this.yMax - this.yMin);
        }

        /// <summary>
        /// The tooltip of the legend entry, bar or axis labels under the mouse.
        /// </summary>
        private string ToolTipAt(Point location)
        {
            this.Arrange();
            foreach (var cell in this.legendCells)
            {
                if (cell.Key.Contains(location))
                {
                    return cell.Value.ToolTip ?? string.Empty;
                }
            }

            if (this.Area == null)
            {
                return string.Empty;
            }

            var hit = this.HitTest(location.X, location.Y);
            if (hit.Series != null)
            {
                // The text is returned as set; keywords such as #VALY or #SERIESNAME, which the
                // chart control replaces with the point's values, stay as written.
                return hit.Series.Points[hit.PointIndex].ToolTip ?? string.Empty;
            }
            if ((location.X < this.plot.Left) && (location.Y >= this.plot.Top) && (location.Y <= this.plot.Bottom))
            {
                return this.LeftAxis.ToolTip ?? string.Empty;
            }
            if ((location.Y > this.plot.Bottom) && (location.X >= this.plot.Left) && (location.X <= this.plot.Right))
            {
                return this.BottomAxis.ToolTip ?? string.Empty;
            }
            return string.Empty;
        }
    }
}
