/*
 * Window that pairs an on/off control for PowerScheduler.IdleWatcher with a policy panel, a
 * performance graph and an optional status text panel. Load restores the saved placement,
 * subscribes to policy selection, policy changes and watcher status changes, and points the graph
 * at the watcher. FormClosed undoes each subscription and stores the placement. Status changes go
 * through MessageDialogs.InvokeOnUi before controls are updated, and a 10-second timer refreshes
 * the elapsed-time label.
 */
namespace Sleeper
{
    using Localization;
    using Activation;
    using Models;
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    public class SystemInfoCaptureForm : Form
    {
        /// <summary>
        /// Set by the constructor and cleared in FormClosed.
        /// </summary>
        internal static SystemInfoCaptureForm Current;
        private System.ComponentModel.IContainer components;
        private ToolTip toolTip;
        private PerformanceGraphControl perfGraphControl1;
        private Button toggleOff;
        private Panel topPanel;
        private CheckBox cbPwrAction;
        private ViewManagerControl viewManager;
        private Panel statusTxt;
        private RichTextBox richTextBox4console;
        private Splitter splitter1;
        private Panel horzPane;
        private SleepPolicyPanel sleepPolUi;
        private Label infoLabel;
        private Button toggleOn;
        private Label applyingDur;
        private System.Windows.Forms.Timer refreshTimer;

        public SystemInfoCaptureForm()
        {
            SystemInfoCaptureForm.Current = this;
            InitializeComponent();
            this.Icon = Icon.ExtractAssociatedIcon(Application.ExecutablePath);
            this.Text = StringTable.ProgramName() + this.Text;
        }

        /// <summary>
        /// Applies the stored geometry to this form when it loads.
        /// </summary>
        private void RegisterWindowPlacement() => PowerScheduler.Policy.SystemInfoCaptureWindowGeometry.ApplyTo(this);

        /// <summary>
        /// Stores this form's geometry, passing isEnabled through to CaptureFrom.
        /// </summary>
        private void RegisterWindowPlacement(bool isEnabled) => PowerScheduler.Policy.SystemInfoCaptureWindowGeometry.CaptureFrom(this, isEnabled);
        internal void SetWindowPlacementEnabled(bool isEnabled)
        {
            RegisterWindowPlacement(isEnabled);
        }
        private IdleMonitor CurrentPowerRequestStatus => PowerScheduler.IdleWatcher;

        private void SystemTrayForm_Load(object sender, EventArgs e)
        {
            RegisterWindowPlacement();
            MainForm.PositionChild(this);

            AddressParser.SetRichText(this.richTextBox4console, StringTable.SystemState_Label());
            this.sleepPolUi.PolicySelected += new EventHandler<PolicySelectedEventArgs>(this.OnPolicySelected);
            PowerScheduler.PolicyChanged += new EventHandler<PolicyChangedEventArgs>(this.OnPolicyChanged);
            this.sleepPolUi.Attach(true);

            this.perfGraphControl1.InitializeCapture();
            this.perfGraphControl1.saveToCSVFile = true;
            this.perfGraphControl1.SetCaptureTarget(this.CurrentPowerRequestStatus);

            this.CurrentPowerRequestStatus.AddStatusChangedHandler(new EventHandler<EventArgs>(this.AppRqStatus_EvSleepStatus));

            // Reads the watcher state once now, so the buttons and label are right before the
            // first status event arrives.
            this.QueryForm_AppRqStatus_EvSleepStatus();

            // With the designer sizes, this keeps 34 + 65 = 99 pixels above the splitter and at
            // least 320 below it, replacing the designer's 100 and 100.
            this.splitter1.MinExtra = this.topPanel.Height + this.statusTxt.MinimumSize.Height;
            this.splitter1.MinSize = this.horzPane.MinimumSize.Height;

            // Setting Checked raises CheckedChanged only when the value actually changes, so the
            // layout is also applied explicitly.
            this.cbPwrAction.Checked = PowerScheduler.Policy.EnableDataCache;
            this.sptrGroupStats_Toggle(this.cbPwrAction.Checked);

            ApplyDisplayOptions();
        }

        /// <summary>
        /// Only a Modified change to the policy selected in the panel updates the graph.
        /// </summary>
        private void OnPolicyChanged(object sender, PolicyChangedEventArgs e)
        {
            if (e.Policy == this.sleepPolUi.SelectedPolicy && e.Kind == PolicyChangedEventArgs.PolicyChangeKind.Modified)
            {
                this.FilesNotify(e.Policy.Timeouts);
            }
        }

        /// <summary>
        /// Feeds the three timeouts into three chart series and redraws once after all are set.
        /// </summary>
        private void FilesNotify(PolicyTimeouts timeouts)
        {
            this.perfGraphControl1.SetSeriesValue(StringTable._RIDX_ChartTag_WinsleepStayAwake(), timeouts.TurnOffMonitorAfter);
            this.perfGraphControl1.SetSeriesValue(StringTable._RIDX_ChartTag_OtherAppStayAwake(), timeouts.LockWorkstationAfter);
            this.perfGraphControl1.SetSeriesValue(StringTable._RIDX_ChartTag_AdminAppStayAwake(), timeouts.ReducedBrightness);
            this.perfGraphControl1.RedrawChart();
        }

        /// <summary>
        /// A null policy, or one without timeouts, leaves the graph unchanged.
        /// </summary>
        private void OnPolicySelected(object sender, PolicySelectedEventArgs e)
        {
            if (e.Policy != null && e.Policy.Timeouts != null)
            {
                this.FilesNotify(e.Policy.Timeouts);
            }
        }

        private void SetHorizPane(object sender, EventArgs e)
        {
            PowerScheduler.Policy.EnableDataCache = cbPwrAction.Checked;
            this.sptrGroupStats_Toggle(cbPwrAction.Checked);
        }

        /// <summary>
        /// Controls at the back of the z-order dock first. When shown, the bottom pane is sent back
        /// so it claims the bottom edge before the status panel fills the rest. When hidden, the
        /// pane fills and is brought to the front, so it takes the space left below the top panel.
        /// </summary>
        private void sptrGroupStats_Toggle(bool show)
        {
            this.statusTxt.Visible = show;
            this.splitter1.Visible = show;
            if (show)
            {
                this.statusTxt.Controls.Clear();
                this.statusTxt.Controls.Add(this.richTextBox4console);
            }
            this.horzPane.Dock = show ? DockStyle.Bottom : DockStyle.Fill;
            if (show)
            {
                this.horzPane.SendToBack();
            }
            else
            {
                this.horzPane.BringToFront();
            }
            EnsureMinFooter();
        }

        private void statusTxt_Resize(object sender, EventArgs e) => this.richTextBox4console.Invalidate();

        private void AppRqStatus_EvSleepStatus(object sender, EventArgs e) => MessageDialogs.InvokeOnUi(this, new Action(this.OnStatusChangedUi));

        private void RefreshStatusAndGraph()
        {
            QueryForm_AppRqStatus_EvSleepStatus();
            this.perfGraphControl1.SetCaptureTarget(this.CurrentPowerRequestStatus);
        }

        /// <summary>
        /// Highlights toggleOff while the watcher is off and toggleOn while it is on.
        /// </summary>
        private void QueryForm_AppRqStatus_EvSleepStatus()
        {
            var isOn = PowerScheduler.IdleWatcher.IsEnabled();
            AddressParser.Highlight(toggleOff, !isOn, AppSettings.LightSkyBlueColor);
            AddressParser.Highlight(toggleOn, isOn, AppSettings.CoralColor);

            StatusControlUpdates();
        }

        internal void ActivateSleepPolicy()
        {
            this.sleepPolUi.Attach(true);
        }

        internal void ApplyDisplayOptions()
        {
            this.toolTip.Active = PowerScheduler.Policy.EnableTooltips;
            this.viewManager.RefreshView();
            this.sleepPolUi.ToggleToolTips();
            this.perfGraphControl1.RefreshOptions();
        }

        /// <summary>
        /// Undoes each subscription made in Load; the new delegate instances match the subscribed
        /// ones because delegates compare by target and method.
        /// </summary>
        private void SystemTrayForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            this.CurrentPowerRequestStatus.RemoveStatusChangedHandler(new EventHandler<EventArgs>(this.AppRqStatus_EvSleepStatus));
            this.sleepPolUi.PolicySelected -= new EventHandler<PolicySelectedEventArgs>(this.OnPolicySelected);
            PowerScheduler.PolicyChanged -= new EventHandler<PolicyChangedEventArgs>(this.OnPolicyChanged);
            this.sleepPolUi.Detach();
            this.perfGraphControl1.DetachCapture();
            this.SetWindowPlacementEnabled(false);

            SystemInfoCaptureForm.Current = null;
        }

        internal void ShowAndActivate()
        {
            this.Show();
            this.WindowState = FormWindowState.Normal;
            this.Focus();
            this.BringToFront();
        }

        /// <summary>
        /// Wired to toggleOff's Click; it enables the watcher.
        /// </summary>
        private void btnTrayClose_Click(object sender, EventArgs e) => this.CurrentPowerRequestStatus.SetEnabled(true);

        /// <summary>
        /// Shows ActiveDurationText followed by DateTime.Now minus GetEnabledSince. The label is
        /// empty when the watcher is off or the start time is not valid.
        /// </summary>
        private void StatusControlUpdates()
        {
            var text = string.Empty;
            if (this.CurrentPowerRequestStatus.IsEnabled())
            {
                DateTime since = this.CurrentPowerRequestStatus.GetEnabledSince();
                if (DateTimeFormatter.IsValid(since))
                {
                    text = StringTable.ActiveDurationText() + DateTimeFormatter.FormatDuration(DateTime.Now - since, false);
                }
            }
            this.applyingDur.Text = text;
        }

        /// <summary>
        /// The designer enables this timer, so it runs every 10 seconds from creation.
        /// </summary>
        private void refreshTimer_Tick(object sender, EventArgs e)
        {
            if (!this.DesignMode)
            {
                this.StatusControlUpdates();
            }
        }

        /// <summary>
        /// Wired to toggleOn's Click; it disables the watcher.
        /// </summary>
        private void btnTrayExit_Click(object sender, EventArgs e) => this.CurrentPowerRequestStatus.SetEnabled(false);

        /// <summary>
        /// Minimizing hides the form and its taskbar button; any other size change shows it again
        /// and re-checks the footer.
        /// </summary>
        private void SystemInfoCaptureForm_SizeChanged(object sender, EventArgs e)
        {
            if (WindowState == FormWindowState.Minimized)
            {
                this.Hide();
                ShowInTaskbar = false;
            }
            else
            {
                this.Show();
                ShowInTaskbar = true;
                EnsureMinFooter();
            }
        }

        /// <summary>
        /// When the status panel is shown but not fully visible, shrinks the bottom pane to its
        /// 320-pixel minimum.
        /// </summary>
        private void EnsureMinFooter()
        {
            if (this.cbPwrAction.Checked)
            {
                if (!MessageDialogs.IsFullyVisible(this, this.statusTxt))
                {
                    this.horzPane.Height = this.horzPane.MinimumSize.Height;
                }
            }
        }

        /// <summary>
        /// The container disposes the tooltip and the refresh timer, which were both created with
        /// it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The splitter limits set here are replaced in Load, and the status panel stays hidden
        /// until Load applies the data-cache setting.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SystemInfoCaptureForm));
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.toggleOff = new System.Windows.Forms.Button();
            this.cbPwrAction = new System.Windows.Forms.CheckBox();
            this.toggleOn = new System.Windows.Forms.Button();
            this.perfGraphControl1 = new PerformanceGraphControl();
            this.topPanel = new System.Windows.Forms.Panel();
            this.applyingDur = new System.Windows.Forms.Label();
            this.viewManager = new ViewManagerControl();
            this.statusTxt = new System.Windows.Forms.Panel();
            this.richTextBox4console = new System.Windows.Forms.RichTextBox();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.horzPane = new System.Windows.Forms.Panel();
            this.infoLabel = new System.Windows.Forms.Label();
            this.sleepPolUi = new SleepPolicyPanel();
            this.refreshTimer = new System.Windows.Forms.Timer(this.components);
            this.topPanel.SuspendLayout();
            this.statusTxt.SuspendLayout();
            this.horzPane.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolTip
            // 
            this.toolTip.AutoPopDelay = 8000;
            this.toolTip.InitialDelay = 500;
            this.toolTip.ReshowDelay = 100;
            // 
            // toggleOff
            // 
            this.toggleOff.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.toggleOff.Location = new System.Drawing.Point(12, 5);
            this.toggleOff.Name = StringTable.ToggleOffButtonName();
            this.toggleOff.Size = new System.Drawing.Size(64, 24);
            this.toggleOff.TabIndex = 0;
            this.toggleOff.Text = StringTable.ColHead_Captions();
            this.toolTip.SetToolTip(this.toggleOff, StringTable.ToggleOffToolTip());
            this.toggleOff.UseVisualStyleBackColor = true;
            this.toggleOff.Click += new System.EventHandler(this.btnTrayClose_Click);
            // 
            // cbPwrAction
            // 
            this.cbPwrAction.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.cbPwrAction.AutoSize = true;
            this.cbPwrAction.Location = new System.Drawing.Point(596, 9);
            this.cbPwrAction.Name = StringTable.DataCacheCheckBoxName();
            this.cbPwrAction.Size = new System.Drawing.Size(76, 17);
            this.cbPwrAction.TabIndex = 2;
            this.cbPwrAction.Text = StringTable.DataCacheCheckBoxText();
            this.toolTip.SetToolTip(this.cbPwrAction, StringTable.DataCacheCheckBoxToolTip());
            this.cbPwrAction.UseVisualStyleBackColor = true;
            this.cbPwrAction.CheckedChanged += new System.EventHandler(this.SetHorizPane);
            // 
            // toggleOn
            // 
            this.toggleOn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.toggleOn.Location = new System.Drawing.Point(82, 5);
            this.toggleOn.Name = StringTable.ToggleOnButtonName();
            this.toggleOn.Size = new System.Drawing.Size(42, 25);
            this.toggleOn.TabIndex = 4;
            this.toggleOn.Text = StringTable.ToggleOnText();
            this.toolTip.SetToolTip(this.toggleOn, StringTable.ToggleOnToolTip());
            this.toggleOn.UseVisualStyleBackColor = true;
            this.toggleOn.Click += new System.EventHandler(this.btnTrayExit_Click);
            // 
            // perfGraphControl1
            // 
            this.perfGraphControl1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.perfGraphControl1.BackColor = System.Drawing.SystemColors.Control;
            this.perfGraphControl1.Location = new System.Drawing.Point(336, 3);
            this.perfGraphControl1.Name = StringTable.GraphControlName();
            this.perfGraphControl1.Size = new System.Drawing.Size(408, 314);
            this.perfGraphControl1.TabIndex = 0;
            // 
            // topPanel
            // 
            this.topPanel.Controls.Add(this.applyingDur);
            this.topPanel.Controls.Add(this.toggleOn);
            this.topPanel.Controls.Add(this.toggleOff);
            this.topPanel.Controls.Add(this.cbPwrAction);
            this.topPanel.Controls.Add(this.viewManager);
            this.topPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.topPanel.Location = new System.Drawing.Point(0, 0);
            this.topPanel.Name = StringTable.TopPanelName();
            this.topPanel.Size = new System.Drawing.Size(747, 34);
            this.topPanel.TabIndex = 0;
            // 
            // applyingDur
            // 
            this.applyingDur.AutoSize = true;
            this.applyingDur.ForeColor = System.Drawing.SystemColors.HotTrack;
            this.applyingDur.Location = new System.Drawing.Point(130, 11);
            this.applyingDur.Name = StringTable.DurationLabelName();
            this.applyingDur.Size = new System.Drawing.Size(230, 13);
            this.applyingDur.TabIndex = 17;
            this.applyingDur.Text = StringTable.DurationLabelText();
            // 
            // viewManager
            // 
            this.viewManager.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.viewManager.Location = new System.Drawing.Point(675, 5);
            this.viewManager.Margin = new System.Windows.Forms.Padding(0);
            this.viewManager.Name = StringTable.ViewManagerName();
            this.viewManager.Size = new System.Drawing.Size(63, 23);
            this.viewManager.TabIndex = 3;
            // 
            // statusTxt
            // 
            this.statusTxt.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.statusTxt.Controls.Add(this.richTextBox4console);
            this.statusTxt.Dock = System.Windows.Forms.DockStyle.Fill;
            this.statusTxt.Location = new System.Drawing.Point(0, 34);
            this.statusTxt.MinimumSize = new System.Drawing.Size(2, 65);
            this.statusTxt.Name = StringTable.StatusPanelName();
            this.statusTxt.Size = new System.Drawing.Size(747, 151);
            this.statusTxt.TabIndex = 1;
            this.statusTxt.Visible = false;
            this.statusTxt.Resize += new System.EventHandler(this.statusTxt_Resize);
            // 
            // richTextBox4console
            // 
            this.richTextBox4console.BackColor = System.Drawing.SystemColors.Info;
            this.richTextBox4console.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.richTextBox4console.Dock = System.Windows.Forms.DockStyle.Fill;
            this.richTextBox4console.Location = new System.Drawing.Point(0, 0);
            this.richTextBox4console.Name = StringTable.ConsoleBoxName();
            this.richTextBox4console.ReadOnly = true;
            this.richTextBox4console.ShowSelectionMargin = true;
            this.richTextBox4console.Size = new System.Drawing.Size(745, 149);
            this.richTextBox4console.TabIndex = 0;
            this.richTextBox4console.Text = StringTable.GetString10();
            // 
            // splitter1
            // 
            this.splitter1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.splitter1.Location = new System.Drawing.Point(0, 185);
            this.splitter1.MinExtra = 100;
            this.splitter1.MinSize = 100;
            this.splitter1.Name = StringTable.SplitterName();
            this.splitter1.Size = new System.Drawing.Size(747, 6);
            this.splitter1.TabIndex = 2;
            this.splitter1.TabStop = false;
            // 
            // horzPane
            // 
            this.horzPane.Controls.Add(this.infoLabel);
            this.horzPane.Controls.Add(this.sleepPolUi);
            this.horzPane.Controls.Add(this.perfGraphControl1);
            this.horzPane.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.horzPane.Location = new System.Drawing.Point(0, 191);
            this.horzPane.MinimumSize = new System.Drawing.Size(0, 320);
            this.horzPane.Name = StringTable.BottomPanelName();
            this.horzPane.Size = new System.Drawing.Size(747, 320);
            this.horzPane.TabIndex = 3;
            // 
            // infoLabel
            // 
            this.infoLabel.BackColor = System.Drawing.SystemColors.Info;
            this.infoLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.infoLabel.Location = new System.Drawing.Point(6, 220);
            this.infoLabel.Name = StringTable.InfoLabelName();
            this.infoLabel.Padding = new System.Windows.Forms.Padding(4);
            this.infoLabel.Size = new System.Drawing.Size(325, 91);
            this.infoLabel.TabIndex = 2;
            this.infoLabel.Text = resources.GetString(StringTable.InfoLabelResourceKey());
            // 
            // sleepPolUi
            // 
            this.sleepPolUi.Location = new System.Drawing.Point(3, 3);
            this.sleepPolUi.Name = StringTable.PolicyPanelName();
            this.sleepPolUi.Size = new System.Drawing.Size(331, 214);
            this.sleepPolUi.TabIndex = 1;
            // 
            // refreshTimer
            // 
            this.refreshTimer.Enabled = true;
            this.refreshTimer.Interval = 10000;
            this.refreshTimer.Tick += new System.EventHandler(this.refreshTimer_Tick);
            // 
            // SystemInfoCaptureForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(747, 511);
            this.Controls.Add(this.statusTxt);
            this.Controls.Add(this.topPanel);
            this.Controls.Add(this.splitter1);
            this.Controls.Add(this.horzPane);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(763, 550);
            this.Name = StringTable.FormName();
            this.Text = StringTable.FormTitle();
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.SystemTrayForm_FormClosed);
            this.Load += new System.EventHandler(this.SystemTrayForm_Load);
            this.SizeChanged += new System.EventHandler(this.SystemInfoCaptureForm_SizeChanged);
            this.topPanel.ResumeLayout(false);
            this.topPanel.PerformLayout();
            this.statusTxt.ResumeLayout(false);
            this.horzPane.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Runs through InvokeOnUi; it refreshes the buttons and label and points the graph at the
        /// watcher again.
        /// </summary>
        private void OnStatusChangedUi()
        {
            RefreshStatusAndGraph();
        }
    }
}
