using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using Activation;
using Localization;

namespace Sleeper
{
    /// <summary>
    /// The system info capture's graph: the CPU, disk and network use of the latest capture run, each
    /// with the selected policy's threshold as a level line of the same colour. Its button opens
    /// RemoveCaptureRunsDialog.
    /// </summary>
    public class PerformanceGraphControl : UserControl
    {
        /// <summary>
        /// When set, each update writes the shown run to its CSV file.
        /// </summary>
        public bool saveToCSVFile;

        private static readonly string[] UsageSeriesNames = { "CPU", "Disk", "Network" };
        private static readonly Color[] UsageColors = { Color.SteelBlue, Color.OrangeRed, Color.SeaGreen };

        private readonly Dictionary<string, float> thresholds = new Dictionary<string, float>();
        private readonly Button removeRunsButton = new Button();
        private readonly ToolTip toolTip = new ToolTip();
        private Chart chart;
        private IdleMonitor monitor;
        private CaptureRun run;
        private List<CaptureRecord> records = new List<CaptureRecord>();

        public PerformanceGraphControl()
        {
            removeRunsButton.AutoSize = true;
            removeRunsButton.Dock = DockStyle.Bottom;
            removeRunsButton.Text = "Remove runs...";
            toolTip.SetToolTip(removeRunsButton, "Remove captured runs and, if chosen, their files.");
            removeRunsButton.Click += new EventHandler(RemoveRunsButton_Click);
            Controls.Add(removeRunsButton);
        }

        /// <summary>
        /// The policy's threshold tags, in the order of the usage series they belong to.
        /// </summary>
        private static string[] ThresholdTags
        {
            get
            {
                return new[] { StringTable._RIDX_ChartTag_WinsleepStayAwake(), StringTable._RIDX_ChartTag_OtherAppStayAwake(), StringTable._RIDX_ChartTag_AdminAppStayAwake() };
            }
        }

        internal void InitializeCapture()
        {
            chart = new Chart();
            chart.Dock = DockStyle.Fill;
            ChartArea area = new ChartArea();
            area.AxisY.Minimum = 0;
            area.AxisY.Maximum = 100;
            area.AxisX.LabelStyle.Format = "T";
            chart.ChartAreas.Add(area);
            chart.Legends.Add(new Legend() { Docking = Docking.Top });
            for (int i = 0; i < UsageSeriesNames.Length; i++)
            {
                Series usage = chart.Series.Add(UsageSeriesNames[i]);
                usage.Color = UsageColors[i];
                usage.BorderWidth = 2;
                usage.XValueType = ChartValueType.DateTime;
                Series threshold = chart.Series.Add(ThresholdTags[i]);
                threshold.Color = UsageColors[i];
                threshold.IsVisibleInLegend = false;
                threshold.XValueType = ChartValueType.DateTime;
            }
            Controls.Add(chart);
            // The fill control must come first in the z-order to dock after the button.
            chart.BringToFront();
            RedrawChart();
        }

        /// <summary>
        /// Keeps a threshold for the next RedrawChart; it may come before InitializeCapture.
        /// </summary>
        internal void SetSeriesValue(string tag, float value)
        {
            thresholds[tag] = value;
        }

        /// <summary>
        /// Plots the shown run and the threshold lines across its time span (a minute from now
        /// when there is no run yet). Does nothing before InitializeCapture.
        /// </summary>
        internal void RedrawChart()
        {
            if (chart == null)
            {
                return;
            }
            DateTime start = records.Count > 0 ? records[0].Time : DateTime.Now;
            DateTime end = records.Count > 1 ? records[records.Count - 1].Time : start.AddMinutes(1);
            string[] tags = ThresholdTags;
            for (int i = 0; i < UsageSeriesNames.Length; i++)
            {
                Series usage = chart.Series[UsageSeriesNames[i]];
                usage.Points.Clear();
                foreach (CaptureRecord record in records)
                {
                    usage.Points.AddXY(record.Time, i == 0 ? record.Cpu : i == 1 ? record.Disk : record.Network);
                }
                Series threshold = chart.Series[tags[i]];
                threshold.Points.Clear();
                float value;
                if (thresholds.TryGetValue(tags[i], out value))
                {
                    threshold.Points.AddXY(start, value);
                    threshold.Points.AddXY(end, value);
                }
            }
        }

        /// <summary>
        /// Shows the monitor's latest run, the one in progress while it captures. Called again on
        /// each of its status changes.
        /// </summary>
        internal void SetCaptureTarget(IdleMonitor monitor)
        {
            this.monitor = monitor;
            lock (monitor.Target)
            {
                run = monitor.Target.Runs.LastOrDefault();
                records = (run != null) ? new List<CaptureRecord>(run.Records) : new List<CaptureRecord>();
            }
            if (saveToCSVFile && run != null)
            {
                monitor.Captures.SaveRun(monitor.Target, run);
            }
            RedrawChart();
        }

        internal void DetachCapture()
        {
            monitor = null;
        }

        internal void RefreshOptions()
        {
            toolTip.Active = PowerScheduler.Policy.EnableTooltips;
        }

        /// <summary>
        /// The dialog only picks the runs; they are removed here, from every target, with their
        /// files when that box is ticked.
        /// </summary>
        private void RemoveRunsButton_Click(object sender, EventArgs e)
        {
            if (monitor == null)
            {
                return;
            }
            using (RemoveCaptureRunsDialog dialog = new RemoveCaptureRunsDialog())
            {
                dialog.Target = monitor.Target;
                dialog.TargetSet = monitor.Captures;
                dialog.SelectedRun = run;
                if (dialog.ShowDialog(FindForm()) == DialogResult.OK)
                {
                    monitor.Captures.RemoveRuns(dialog.SelectedRuns(), dialog.IsDeleteFilesChecked());
                    SetCaptureTarget(monitor);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                toolTip.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
