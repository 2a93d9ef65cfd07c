/*
 * Shows a splash form on its own STA background thread, which runs its own message loop. Startup
 * code reports progress through the static methods. Each status change records a checkpoint.
 * Checkpoint times, as fractions of the total run time, are saved on close and reused on the next
 * start to animate the bar. The two saved values travel through LoadSettings and
 * BuildSettingsString. A 50 ms timer fades the form in, fills the bar toward the next expected
 * fraction, and fades out after CloseSplash. Once the fade-out ends it saves the data and closes,
 * which raises Finished.
 */
using System;
 using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Activation;
using Localization;
using System.Collections.Generic;
using System.Reflection;
using System.Globalization;
using System.ComponentModel;
using System.Drawing.Drawing2D;
namespace Sleeper
{
    public class SplashScreen : Form
    {
        private const int TimerIntervalMs = 50;
        /// <summary>
        /// Positive while fading in. CloseSplash makes it negative, which switches the timer to
        /// fading out.
        /// </summary>
        private double fadeStep = 0.050;
        private double fadeOutStep = 0.080;
        private string statusText = "";
        /// <summary>
        /// Fraction of the bar added per timer tick. It is loaded from sm_ProgressTime and
        /// recomputed on save.
        /// </summary>
        private double progressStep = 0.0150;
        private double targetProgress = 0.0;
        private double currentProgress = 0.0;
        /// <summary>
        /// Fractions of the total startup time at which each checkpoint was reached on the previous
        /// run.
        /// </summary>
        private List<double> expectedProgress = new List<double>();
        /// <summary>
        /// Starts at 1 because entry 0 is recorded when the clock starts and is therefore near 0.
        /// The first target is the next checkpoint's fraction.
        /// </summary>
        private int checkpointIndex = 1;
        private List<double> checkpointTimes = new List<double>();
        private DateTime startTime = DateTime.MinValue;
        /// <summary>
        /// Ticks counted while fading in, which lasts until CloseSplash. It sets the per-tick step
        /// saved for the next run.
        /// </summary>
        private int fadeInTicks = 0;
        internal static Point splashLocation = Point.Empty;
        public SplashScreen()
        {
            InitializeComponent();
            labelProgressCaption.Text = labelEstimatedTime.Text = string.Empty;
            this.Icon = Icon.ExtractAssociatedIcon(System.Windows.Forms.Application.ExecutablePath);
        }
        /// <summary>
        /// Starts the splash thread and waits up to 199 polls of 50 ms, about 10 seconds, for the
        /// form's handle. The location is stored even if a splash already exists. On timeout it
        /// sets startupTimedOut and drops the reference. Otherwise ProgressCallback is attached to
        /// Finished, which is raised on the splash thread.
        /// </summary>
        internal static void ShowSplash(Point startupLocation)
        {
            splashLocation = startupLocation;
            if (sm_SplashScreen != null)
            {
                return;
            }
            _splashScreenThread = new Thread(new ThreadStart(runSplashScreen)) { IsBackground = true };
            _splashScreenThread.SetApartmentState(ApartmentState.STA);
            _splashScreenThread.Start();
            int attemptsLeft = 200;
            while (--attemptsLeft > 0 && (sm_SplashScreen == null || !sm_SplashScreen.IsHandleCreated))
            {
                Thread.Sleep(50);
            }
            if (attemptsLeft <= 0)
            {
                startupTimedOut = true;
                try
                {
                    _splashScreenThread.Abort();
                    sm_SplashScreen = null;
                }
                catch (Exception)
                {
                }
            }
            else if (ProgressCallback != null)
            {
                sm_SplashScreen.Finished += new EventHandler<EventArgs>(ProgressCallback.Invoke);
            }
        }
        /// <summary>
        /// Does not close the form directly. It turns fading negative so the splash thread fades
        /// out and closes itself. Clearing the static references makes later status calls do
        /// nothing.
        /// </summary>
        internal static void CloseSplash()
        {
            if (sm_SplashScreen != null && !sm_SplashScreen.IsDisposed)
            {
                sm_SplashScreen.fadeStep = -sm_SplashScreen.fadeOutStep;
            }
            _splashScreenThread = null;
            sm_SplashScreen = null;
        }
        /// <summary>
        /// Sleeps one second per status when Policy.cju is set.
        /// </summary>
        internal static void SetStatus(string text)
        {
            if (PowerScheduler.Policy != null && PowerScheduler.Policy.cju)
            {
                Thread.Sleep(1_000);
            }
            SetStatusAndRefresh(text, true);
        }
        /// <summary>
        /// With display false, only the text is stored and no checkpoint is recorded. Exceptions
        /// are swallowed so reporting cannot stop startup.
        /// </summary>
        internal static void SetStatusAndRefresh(string s, bool display)
        {
            try
            {
                if (sm_SplashScreen != null)
                {
                    sm_SplashScreen.statusText = s;
                    if (display)
                    {
                        sm_SplashScreen.recordCheckpoint();
                    }
                }
            }
            catch (Exception)
            {
            } 
        }
        internal static void RefreshSplash()
        {
            sm_SplashScreen?.recordCheckpoint();
        }
        private static void runSplashScreen()
        {
            sm_SplashScreen = new SplashScreen();
            System.Windows.Forms.Application.Run(sm_SplashScreen);
        }
        /// <summary>
        /// The first call starts the clock and loads the previous run's data. Each call snaps the
        /// bar to the old target and moves the target to the next expected fraction. Once the list
        /// runs out, the target is 1, since checkpointIndex starts at 1 and only grows. For
        /// example, saved data 0 0.3 0.8 gives targets 0.3, 0.8, then 1.
        /// </summary>
        private void recordCheckpoint()
        {
            if (this.startTime == DateTime.MinValue)
            {
                this.startTime = DateTime.Now;
                this.loadProgressData();
            }
            this.checkpointTimes.Add(this.elapsedMilliseconds());
            this.currentProgress = targetProgress;
            this.targetProgress = ((checkpointIndex < expectedProgress.Count) ? this.expectedProgress[checkpointIndex++] : (checkpointIndex > 0 ? 1 : 0));
        }
        private double elapsedMilliseconds()
        {
            var t = DateTime.Now - this.startTime;
            return t.TotalMilliseconds;
        }
        /// <summary>
        /// Entries that fail to parse count as 1, and an unparsable step falls back to 0.0015.
        /// </summary>
        private void loadProgressData()
        {
            double v;
            this.progressStep = double.TryParse(sm_ProgressTime, NumberStyles.Float, NumberFormatInfo.InvariantInfo, out v) ? v : 0.0015;
            foreach (string ss in sm_ProgressData.Split())
            {
                bool success;
                double val;
                success = double.TryParse(ss, NumberStyles.Float, NumberFormatInfo.InvariantInfo, out val);
                this.expectedProgress.Add(success ? val : 1);
            }
        }
        /// <summary>
        /// Stores each checkpoint time divided by the time elapsed at save, which includes the
        /// fade-out. For example, checkpoints at 0, 600 and 1500 ms closing at 3000 ms give 0, 0.2
        /// and 0.5. The step becomes 1/fadeInTicks, so 200 fade-in ticks give 0.005.
        /// </summary>
        private void saveProgressData()
        {
            sm_ProgressData = string.Empty;
            double ticks = this.elapsedMilliseconds();
            foreach (var d in this.checkpointTimes)
            {
                sm_ProgressData += (d / ticks).ToString(StringTable.ffv(), NumberFormatInfo.InvariantInfo) + StringTable.GetString146();
            }
            if (this.fadeInTicks > 0)
            {
                this.progressStep = 1.0d / this.fadeInTicks;
            }
            sm_ProgressTime = this.progressStep.ToString(StringTable.ffw(), NumberFormatInfo.InvariantInfo);
        }
        internal event EventHandler<EventArgs> Finished;
        private void onFinished(EventArgs e)
        {
            this.Finished?.Invoke(null, e);
        }
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                cp.ExStyle |= 0x00000008; // Turn on WS_EX_TOPMOST
                return cp;
            }
        }
        /// <summary>
        /// The status label is copied here because SetStatus writes statusText from another thread.
        /// When the fade-out reaches zero opacity, data is saved, the timer stops and the form
        /// closes, which ends Application.Run on the splash thread.
        /// </summary>
        private void onTimerTick(object e, EventArgs a)
        {
            this.labelProgressCaption.Text = this.statusText;
            if (this.fadeStep > 0)
            {
                this.fadeInTicks++;
                if (this.Opacity < 1)
                {
                    this.Opacity += this.fadeStep;
                }
            }
            else if (this.Opacity > 0)
            {
                this.Opacity += this.fadeStep;
            }
            else
            {
                this.saveProgressData();
                this.timerSplashScreen.Stop();
                this.Close();
               return;
            }
            // The bar only grows up to the current target. Without saved data it is not drawn at
            // all.
            if (!this.progressDataMissing && this.currentProgress < this.targetProgress)
            {
                this.currentProgress += this.progressStep;
                this.drawProgress(this.currentProgress);
            }
        }
        /// <summary>
        /// Paints directly with CreateGraphics over floor(width × fraction) pixels. For example,
        /// 392 × 0.25 gives 98.
        /// </summary>
        private void drawProgress(double percentageAsDouble)
        {
            var rectangle = this.panelProgress.ClientRectangle;
            int progressBarWidth = (int) Math.Floor(rectangle.Width * percentageAsDouble);
            int height = rectangle.Height;
            if (progressBarWidth > 0 && height > 0)
            {
                var rect = new Rectangle(rectangle.X, rectangle.Y, progressBarWidth, height);
                if (!this.panelProgress.IsDisposed)
                {
                    Graphics g = this.panelProgress.CreateGraphics();
                    LinearGradientBrush dark2whiteBrush = new LinearGradientBrush(rect, Color.FromArgb(58, 96, 151), Color.FromArgb(181, 237, 254), LinearGradientMode.Horizontal);
                    g.FillRectangle(dark2whiteBrush, rect);
                    g.Dispose();
                }
                // The remaining fraction divided by the step gives remaining ticks. The 50 ms per
                // tick turns that into whole seconds, plus one. For example, at 0.4 with step
                // 0.005, 120 ticks make 6000 ms, shown as 7 seconds.
                int timeLeft = 1 + (int) (50d * ((1.0d - percentageAsDouble)/progressStep))/1_000; 
                this.labelEstimatedTime.Text = CsvFormatter.FormatCount(StringTable.ffx(), timeLeft) +StringTable.ffy();
            }
        }
        /// <summary>
        /// Double-click only hides the splash. The timer keeps running.
        /// </summary>
        private void onDoubleClick(object e, EventArgs a)
        {
            Visible = false;
        }
        private void onFormClosed(object e, FormClosedEventArgs a)
        {
            onFinished(new EventArgs());
        }
        /// <summary>
        /// The form starts fully transparent and fades in. It is sized to its background image and
        /// centred on the screen that contains splashLocation.
        /// </summary>
        private void onLoad(object sender, EventArgs e)
        {
            Opacity = 0;
            timerSplashScreen.Interval = TimerIntervalMs;
            timerSplashScreen.Start();
            this.ClientSize = this.BackgroundImage.Size;
            Rectangle display = Screen.FromPoint(splashLocation).Bounds;
            this.Location = new Point(display.X + (display.Width - this.Width) / 2, display.Y + (display.Height - this.Height) / 2);
            this.labelVersion.Text = StringTable.evf() + Assembly.GetExecutingAssembly().GetName().Version.ToString();
            this.labelEstimatedTime.Visible = !this.progressDataMissing;
        }
        /// <summary>
        /// Splits on '§' into key/value pairs. Only the two keys matching table strings are used,
        /// and all others are ignored.
        /// </summary>
        internal static void LoadSettings(string progressData)
        {
            foreach (string bc in progressData.Split(SeparatorChar))
            {
                string left, right;
                if (SettingsParser.TryParseKeyValue(bc, out left, out right))
                {
                    if (left == StringTable.ffz())
                    {
                        sm_ProgressData = right;
                    }
                    else if (left == StringTable.fga())
                    {
                        sm_ProgressTime = right;
                    }
                }
            }
        }
        /// <summary>
        /// Writes both saved values after their table-string markers, for storage between runs.
        /// </summary>
        internal static string BuildSettingsString()
        {
            return string.Empty + StringTable.fgb()
                + sm_ProgressData + StringTable.fgc()
                + sm_ProgressTime;
        }
        internal delegate void SplashCallback(object sender, EventArgs e);
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SplashScreen));
            timerSplashScreen = new System.Windows.Forms.Timer(components);
            labelVersion = new Label();
            labelEstimatedTime = new Label();
            panelProgress = new Panel();
            labelProgressCaption = new Label();
            
            SuspendLayout();
            
            timerSplashScreen.Tick += new EventHandler(onTimerTick);
            
            labelVersion.AutoSize = true;
            labelVersion.BackColor = Color.Transparent;
            labelVersion.Font = new Font(StringTable.dqj(), 12f, FontStyle.Regular, GraphicsUnit.Point, 0);
            labelVersion.ForeColor = SystemColors.ControlText;
            labelVersion.Location = new Point(27, 305);
            labelVersion.Name = StringTable.evp();
            labelVersion.Size = new Size(107, 20);
            labelVersion.TabIndex = 0;
            labelVersion.Text = StringTable.fgd();
            
            labelEstimatedTime.BackColor = Color.Transparent;
            labelEstimatedTime.Font = new Font(StringTable.dqj(), 9.75f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            labelEstimatedTime.Location = new Point(186, 352);
            labelEstimatedTime.Name = StringTable.fge();
            labelEstimatedTime.Size = new Size(392, 16);
            labelEstimatedTime.TabIndex = 3;
            labelEstimatedTime.Text = StringTable.fgf();
            
            panelProgress.BackColor = Color.Transparent;
            panelProgress.Font = new Font(StringTable.dqj(), 9.75f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            panelProgress.Location = new Point(186, 305);
            panelProgress.Name = StringTable.dpn();
            panelProgress.Size = new Size(392, 24);
            panelProgress.TabIndex = 2;
            
            labelProgressCaption.BackColor = Color.Transparent;
            labelProgressCaption.Font = new Font(StringTable.dqj(), 9.75f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            labelProgressCaption.Location = new Point(186, 266);
            labelProgressCaption.Name = StringTable.dpo();
            labelProgressCaption.Size = new Size(392, 26);
            labelProgressCaption.TabIndex = 1;
            labelProgressCaption.Text = StringTable.fgg();
            
            AutoScaleBaseSize = new Size(5, 13);
            BackColor = Color.LightGray;
            BackgroundImage = (Image) resources.GetObject(StringTable.fgh());
            ClientSize = new Size(601, 400);
            Controls.Add(labelEstimatedTime);
            Controls.Add(panelProgress);
            Controls.Add(labelProgressCaption);
            Controls.Add(labelVersion);
            FormBorderStyle = FormBorderStyle.None;
            Name = StringTable.fgi();
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            Text = StringTable.fgi();
            
            FormClosed += new FormClosedEventHandler(onFormClosed);
            Load += new EventHandler(onLoad);
            DoubleClick += new EventHandler(onDoubleClick);
            ResumeLayout(false);
            PerformLayout();
        }
        private IContainer components = null;
        private const char SeparatorChar = '§';
        private const string PercentsKey = "percents";
        private const string IntervalKey = "interval";
        private static SplashScreen sm_SplashScreen = null;
        private System.Windows.Forms.Timer timerSplashScreen;
        private Label labelVersion;
        private Label labelEstimatedTime;
        private Panel panelProgress;
        private Label labelProgressCaption;
        private static Thread _splashScreenThread = null;
 internal static SplashCallback ProgressCallback = null; internal static bool startupTimedOut = false;
        private static string sm_ProgressData = string.Empty;
        private static string sm_ProgressTime = StringTable.fgj();
        /// <summary>
        /// True when no earlier run saved checkpoint data. The progress bar and time estimate are
        /// then suppressed.
        /// </summary>
        private bool progressDataMissing
        {
            get { return string.IsNullOrWhiteSpace(sm_ProgressData); }
        }
    }
}
