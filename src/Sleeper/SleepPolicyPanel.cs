/*
 * Edits the sleep policies held by PowerScheduler, and the selected policy's power mode and
 * timeouts, in a WinForms panel. The policy combo box drives selection: its change handler looks
 * the plan up by name, loads its values into the controls and raises PolicySelected. Each value
 * control writes back to SelectedPolicy only when the value differs, then stamps LastChanged and
 * notifies PowerScheduler with Modified. Attach subscribes to PowerScheduler.PolicyChanged and
 * fills the list, and Detach removes that subscription. Add, Remove and Rename go through
 * PowerScheduler, and the default policy cannot be removed or renamed.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Localization;
using Activation;
using Models;
namespace Sleeper
{
    public class SleepPolicyPanel : BetterUserControl
    {
        /// <summary>
        /// Null until a policy is shown or picked; every edit handler and the Remove and Rename
        /// handlers do nothing while it is null.
        /// </summary>
        private IdleSession selectedPolicy;
        private IContainer components;
        private GroupBox groupBoxPolicies;
        private Label labelPolicy;
        private Button buttonRemove;
        private Button buttonRename;
        private Button buttonAdd;
        private Label labelTurnOffMonitor;
        private Label labelDimScreen;
        private Label labelReduceBrightness;
        private Label labelLockWorkstation;
        private Label labelBrightnessPercent;
        private Label labelLockPercent;
        private Label labelMonitorPercent;
        private Label labelDimMinutes;
        private Label labelMode;
        private Label labelAt;
        private ComboBox comboBoxMode;
        private Label labelAwayMinutes;
        private Label labelAwayMode;
        private ToolTip toolTip;
        private BetterNumericUpDown numericTurnOffScreen;
        private BetterNumericUpDown numericLockScreenTimeout;
        private BetterNumericUpDown numericDimDisplayAfter;
        private BetterNumericUpDown numericDimScreenTimeout;
        private BetterNumericUpDown numericAwayModeDelay;
        private AutoResizeComboBox comboBoxPolicySelection;
        internal IdleSession SelectedPolicy
        {
            get
            {
                return selectedPolicy;
            }
            private set
            {
                selectedPolicy = value;
            }
        }
        /// <summary>
        /// Raised with a null sender whenever the list selection resolves to a known plan,
        /// including selections made in code, and after Add.
        /// </summary>
        internal event EventHandler<PolicySelectedEventArgs> PolicySelected;
        public SleepPolicyPanel()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Removing the handler before adding it keeps repeated Attach calls from subscribing
        /// twice. e decides whether FillPolicyList selects an item after rebuilding.
        /// </summary>
        internal void Attach(bool e = false)
        {
            PowerScheduler.PolicyChanged -= OnPolicyChanged;
            PowerScheduler.PolicyChanged += OnPolicyChanged;
            FillPolicyList(e);
        }
        internal void Detach()
        {
            PowerScheduler.PolicyChanged -= OnPolicyChanged;
        }
        /// <summary>
        /// Any change kind other than Modified rebuilds the list and restores the selection.
        /// Modified or Renamed changes to the selected policy then reload it, and ShowPolicy
        /// re-selects its current name.
        /// </summary>
        private void OnPolicyChanged(object e, PolicyChangedEventArgs m)
        {
            if (m.Kind != PolicyChangedEventArgs.PolicyChangeKind.Modified)
            {
                FillPolicyList(true);
            }
            if (SelectedPolicy == m.Policy)
            {
                if (m.Kind == PolicyChangedEventArgs.PolicyChangeKind.Modified || m.Kind == PolicyChangedEventArgs.PolicyChangeKind.Renamed)
                {
                    ShowPolicy(m.Policy);
                }
            }
        }
        /// <summary>
        /// SelectedPolicy is set first so that the ValueChanged handlers fired by LoadPolicyValues
        /// compare against this policy, and values that round-trip unchanged are not marked as
        /// edits. A null argument clears SelectedPolicy but leaves the controls showing the old
        /// values.
        /// </summary>
        internal void ShowPolicy(IdleSession e)
        {
            SelectedPolicy = e;
            if (e != null)
            {
                comboBoxPolicySelection.SelectedItem = e.GetName();
                LoadPolicyValues(e);
            }
        }
        internal void ToggleToolTips()
        {
            toolTip.Active = PowerScheduler.Policy.EnableTooltips;
        }
        private void LoadPolicyValues(IdleSession e)
        {
            // The mode list holds Suspend at index 0 and Hibernate at index 1, so this cast and
            // the one in OnModeChanged rely on PowerState using the same ordinals.
            comboBoxMode.SelectedIndex = (int)e.PowerMode;
            PolicyTimeouts timeouts = e.Timeouts;
            this.numericTurnOffScreen.Value = new decimal(timeouts.TurnOffMonitorAfter);
            this.numericLockScreenTimeout.Value = new decimal(timeouts.LockWorkstationAfter);
            this.numericDimDisplayAfter.Value = new decimal(timeouts.ReducedBrightness);
            this.numericDimScreenTimeout.Value = new decimal(timeouts.DimScreenAfter.TotalMinutes);
            // Away mode's control Minimum is 2, and setting a NumericUpDown Value below Minimum
            // throws ArgumentOutOfRangeException. A stored 0 or 1 minute is therefore raised to 2
            // minutes before the assignment.
            if (timeouts.AwayModeAfter.TotalMinutes < (double)this.numericAwayModeDelay.Minimum)
            {
                timeouts.AwayModeAfter = new TimeSpan(0, (int)this.numericAwayModeDelay.Minimum, 0);
            }
            this.numericAwayModeDelay.Value = new decimal(timeouts.AwayModeAfter.TotalMinutes);
        }
        /// <summary>
        /// With e false the list is rebuilt with nothing selected. With e true it re-selects the
        /// prior policy if SleepPlans still contains it, otherwise the default. For example, after
        /// the selected plan is removed, selectedExists is false and the default is chosen.
        /// </summary>
        private void FillPolicyList(bool e = false)
        {
            // Captured before the loop because each SelectedIndex assignment below runs
            // OnPolicySelectionChanged, which replaces SelectedPolicy.
            IdleSession selected = SelectedPolicy;
            bool selectedExists = selected != null && PowerScheduler.SleepPlans.Contains(selected);
            this.comboBoxPolicySelection.Items.Clear();
            foreach (IdleSession current in PowerScheduler.SleepPlans)
            {
                int num = this.comboBoxPolicySelection.Items.Add(current.GetName());
                if (e)
                {
                    if (selected != null)
                    {
                        if (current == selected)
                        {
                            this.comboBoxPolicySelection.SelectedIndex = num;
                        }
                        else
                        {
                            if (current.IsDefault() && !selectedExists)
                            {
                                this.comboBoxPolicySelection.SelectedIndex = num;
                            }
                        }
                    }
                    else
                    {
                        if (current.IsDefault())
                        {
                            this.comboBoxPolicySelection.SelectedIndex = num;
                        }
                    }
                }
            }
        }
        private void OnPolicySelectionChanged(object e, EventArgs m)
        {
            // Names are the link between the combo box and PowerScheduler. If FindSleepPlan
            // returns null, nothing is loaded or raised.
            string text = this.comboBoxPolicySelection.SelectedItem as string;
            this.SelectedPolicy = PowerScheduler.FindSleepPlan(text);
            if (this.SelectedPolicy != null)
            {
                this.LoadPolicyValues(this.SelectedPolicy);
                this.RaisePolicySelected(this.SelectedPolicy);
            }
        }
        private void OnPolicySelected(PolicySelectedEventArgs e)
        {
            if (this.PolicySelected != null)
            {
                this.PolicySelected(null, e);
            }
        }
        private void RaisePolicySelected(IdleSession e)
        {
            this.OnPolicySelected(new PolicySelectedEventArgs(e));
        }
        /// <summary>
        /// The timestamp is set before notifying, so listeners see the new LastChanged. If this
        /// reaches OnPolicyChanged as Modified, the list is not rebuilt, and the reloaded values
        /// compare equal to the controls, so they do not trigger another change.
        /// </summary>
        private void MarkPolicyChanged()
        {
            this.SelectedPolicy.LastChanged = DateTime.Now;
            PowerScheduler.NotifyPolicy(this.SelectedPolicy, PolicyChangedEventArgs.PolicyChangeKind.Modified);
        }
        private void OnModeChanged(object e, EventArgs m)
        {
            if (this.SelectedPolicy != null)
            {
                PowerState powerState = (PowerState)this.comboBoxMode.SelectedIndex;
                if (this.SelectedPolicy.PowerMode != powerState)
                {
                    this.SelectedPolicy.PowerMode = powerState;
                    this.MarkPolicyChanged();
                }
            }
        }
        private void OnTurnOffScreenChanged(object e, EventArgs m)
        {
            if (this.SelectedPolicy != null)
            {
                // Writes only on a real difference, so values pushed in by LoadPolicyValues do not
                // mark the policy modified; the other value handlers follow the same pattern.
                float value = (float)this.numericTurnOffScreen.Value;
                if (this.SelectedPolicy.Timeouts.TurnOffMonitorAfter != value)
                {
                    this.SelectedPolicy.Timeouts.TurnOffMonitorAfter = value;
                    this.MarkPolicyChanged();
                }
            }
        }
        private void OnLockScreenTimeoutChanged(object e, EventArgs m)
        {
            if (this.SelectedPolicy != null)
            {
                float value = (float)this.numericLockScreenTimeout.Value;
                if (this.SelectedPolicy.Timeouts.LockWorkstationAfter != value)
                {
                    this.SelectedPolicy.Timeouts.LockWorkstationAfter = value;
                    this.MarkPolicyChanged();
                }
            }
        }
        private void OnDimDisplayChanged(object e, EventArgs m)
        {
            if (this.SelectedPolicy != null)
            {
                float value = (float)this.numericDimDisplayAfter.Value;
                if (this.SelectedPolicy.Timeouts.ReducedBrightness != value)
                {
                    this.SelectedPolicy.Timeouts.ReducedBrightness = value;
                    this.MarkPolicyChanged();
                }
            }
        }
        private void OnDimScreenTimeoutChanged(object e, EventArgs m)
        {
            if (this.SelectedPolicy != null)
            {
                // Whole minutes become a TimeSpan, so 15 gives 00:15:00; the int cast drops any
                // fraction.
                TimeSpan timeSpan = new TimeSpan(0, (int)this.numericDimScreenTimeout.Value, 0);
                if (this.SelectedPolicy.Timeouts.DimScreenAfter != timeSpan)
                {
                    this.SelectedPolicy.Timeouts.DimScreenAfter = timeSpan;
                    this.MarkPolicyChanged();
                }
            }
        }
        private void OnAwayModeDelayChanged(object e, EventArgs m)
        {
            if (this.SelectedPolicy != null)
            {
                TimeSpan timeSpan = new TimeSpan(0, (int)this.numericAwayModeDelay.Value, 0);
                if (this.SelectedPolicy.Timeouts.AwayModeAfter != timeSpan)
                {
                    this.SelectedPolicy.Timeouts.AwayModeAfter = timeSpan;
                    this.MarkPolicyChanged();
                }
            }
        }
        private void OnAddClick(object e, EventArgs m)
        {
            IdleSession policy = PowerScheduler.CreateNewSleepPlan();
            // ShowPolicy selects the new plan by name and loads its values, then PolicySelected is
            // raised explicitly with that plan.
            this.ShowPolicy(policy);
            this.RaisePolicySelected(policy);
        }
        private void OnRemoveClick(object e, EventArgs m)
        {
            if (this.SelectedPolicy != null)
            {
                // Shows a message and changes nothing for the default policy.
                if (this.SelectedPolicy.IsDefault())
                {
                    MessageDialogs.ShowMessage(this, StringTable.DefaultPolicyRemoveError(), StringTable.GetString10(), false);
                    return;
                }
                if (MessageDialogs.AskYesNo(this, StringTable.RemovePolicyQuestionStart() + this.SelectedPolicy.GetName() + StringTable.RemovePolicyQuestionEnd()))
                {
                    PowerScheduler.RemoveSleepPlan(this.SelectedPolicy);
                }
            }
        }
        private void OnRenameClick(object e, EventArgs m)
        {
            if (this.SelectedPolicy != null)
            {
                if (this.SelectedPolicy.IsDefault())
                {
                    MessageDialogs.ShowMessage(this, StringTable.DefaultPolicyRenameError(), StringTable.GetString10(), false);
                    return;
                }
                RenameSleepPolicyDialog renameSleepPolicyDialog = new RenameSleepPolicyDialog();
                renameSleepPolicyDialog.OriginalName = this.SelectedPolicy.GetName();
                // An error is shown only when the dialog returns OK and RenameSleepPlan returns
                // false.
                if (renameSleepPolicyDialog.ShowDialog() == DialogResult.OK && !PowerScheduler.RenameSleepPlan(this.SelectedPolicy, renameSleepPolicyDialog.GetNewName()))
                {
                    // A blank or whitespace-only name gets its own message. Otherwise the message
                    // names the current and requested names, then a blank line from the two
                    // NewLines, then the hint.
                    string m2 = string.IsNullOrWhiteSpace(renameSleepPolicyDialog.GetNewName()) ? StringTable.EmptyNameError() : string.Concat(new string[]
					{
						StringTable.RenameErrorStart(),
						this.SelectedPolicy.GetName(),
						StringTable.RenameErrorMiddle(),
						renameSleepPolicyDialog.GetNewName(),
						StringTable.RenameErrorEnd(),
						Environment.NewLine,
						Environment.NewLine,
						StringTable.RenameErrorHint()
					});
                    MessageDialogs.ShowMessage(this, m2, StringTable.GetString10(), false);
                }
            }
        }
        protected override void Dispose(bool disposing)
        {
            // components owns the ToolTip, which was created with it as its container, so
            // disposing components also disposes the tooltip.
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// The percent controls run from 1 to 100 (the NumericUpDown default maximum), dim screen
        /// from 0 to 1440 minutes and away mode from 2 to 1440 minutes. Each ValueChanged handler
        /// is attached after the initial Value is set, so these defaults never reach a policy.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.groupBoxPolicies = new GroupBox();
            this.comboBoxPolicySelection = new AutoResizeComboBox();
            this.numericAwayModeDelay = new BetterNumericUpDown();
            this.numericDimScreenTimeout = new BetterNumericUpDown();
            this.numericDimDisplayAfter = new BetterNumericUpDown();
            this.numericLockScreenTimeout = new BetterNumericUpDown();
            this.numericTurnOffScreen = new BetterNumericUpDown();
            this.labelMode = new Label();
            this.labelAt = new Label();
            this.comboBoxMode = new ComboBox();
            this.labelAwayMinutes = new Label();
            this.labelAwayMode = new Label();
            this.labelBrightnessPercent = new Label();
            this.labelLockPercent = new Label();
            this.labelMonitorPercent = new Label();
            this.labelDimMinutes = new Label();
            this.labelDimScreen = new Label();
            this.labelReduceBrightness = new Label();
            this.labelLockWorkstation = new Label();
            this.labelTurnOffMonitor = new Label();
            this.buttonRemove = new Button();
            this.buttonRename = new Button();
            this.buttonAdd = new Button();
            this.labelPolicy = new Label();
            this.toolTip = new ToolTip(this.components);
            this.groupBoxPolicies.SuspendLayout();
            this.numericAwayModeDelay.BeginInit();
            this.numericDimScreenTimeout.BeginInit();
            this.numericDimDisplayAfter.BeginInit();
            this.numericLockScreenTimeout.BeginInit();
            this.numericTurnOffScreen.BeginInit();
            base.SuspendLayout();
            this.groupBoxPolicies.Controls.Add(this.comboBoxPolicySelection);
            this.groupBoxPolicies.Controls.Add(this.numericAwayModeDelay);
            this.groupBoxPolicies.Controls.Add(this.numericDimScreenTimeout);
            this.groupBoxPolicies.Controls.Add(this.numericDimDisplayAfter);
            this.groupBoxPolicies.Controls.Add(this.numericLockScreenTimeout);
            this.groupBoxPolicies.Controls.Add(this.numericTurnOffScreen);
            this.groupBoxPolicies.Controls.Add(this.labelMode);
            this.groupBoxPolicies.Controls.Add(this.labelAt);
            this.groupBoxPolicies.Controls.Add(this.comboBoxMode);
            this.groupBoxPolicies.Controls.Add(this.labelAwayMinutes);
            this.groupBoxPolicies.Controls.Add(this.labelAwayMode);
            this.groupBoxPolicies.Controls.Add(this.labelBrightnessPercent);
            this.groupBoxPolicies.Controls.Add(this.labelLockPercent);
            this.groupBoxPolicies.Controls.Add(this.labelMonitorPercent);
            this.groupBoxPolicies.Controls.Add(this.labelDimMinutes);
            this.groupBoxPolicies.Controls.Add(this.labelDimScreen);
            this.groupBoxPolicies.Controls.Add(this.labelReduceBrightness);
            this.groupBoxPolicies.Controls.Add(this.labelLockWorkstation);
            this.groupBoxPolicies.Controls.Add(this.labelTurnOffMonitor);
            this.groupBoxPolicies.Controls.Add(this.buttonRemove);
            this.groupBoxPolicies.Controls.Add(this.buttonRename);
            this.groupBoxPolicies.Controls.Add(this.buttonAdd);
            this.groupBoxPolicies.Controls.Add(this.labelPolicy);
            this.groupBoxPolicies.Location = new Point(3, 0);
            this.groupBoxPolicies.Name = "GroupBox1";
            this.groupBoxPolicies.Size = new Size(325, 207);
            this.groupBoxPolicies.TabIndex = 0;
            this.groupBoxPolicies.TabStop = false;
            this.groupBoxPolicies.Text = "Sleep Policies";
            this.comboBoxPolicySelection.Anchor = (AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top);
            this.comboBoxPolicySelection.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxPolicySelection.FormattingEnabled = true;
            this.comboBoxPolicySelection.IntegralHeight = false;
            this.comboBoxPolicySelection.Location = new Point(86, 18);
            this.comboBoxPolicySelection.Name = "comboBoxPowerPlanSelection";
            this.comboBoxPolicySelection.Size = new Size(233, 21);
            this.comboBoxPolicySelection.TabIndex = 1;
            this.comboBoxPolicySelection.SelectedIndexChanged += new EventHandler(this.OnPolicySelectionChanged);
            this.numericAwayModeDelay.Location = new Point(161, 147);
            this.numericAwayModeDelay.Maximum = new decimal(new int[]
			{
				1440,
				0,
				0,
				0
			});
            this.numericAwayModeDelay.Minimum = new decimal(new int[]
			{
				2,
				0,
				0,
				0
			});
            this.numericAwayModeDelay.Name = "numericUpAwayModeDelay";
            this.numericAwayModeDelay.Size = new Size(50, 20);
            this.numericAwayModeDelay.TabIndex = 16;
            this.numericAwayModeDelay.TextAlign = HorizontalAlignment.Right;
            this.toolTip.SetToolTip(this.numericAwayModeDelay, "Not available on mobile devices (e.g. tablets, laptops), or if they haven't been configured. \r\nThe battery level will drop faster if this mode is used, but files that help with backups\r\nand software updates will occur.");
            this.numericAwayModeDelay.Value = new decimal(new int[]
			{
				2,
				0,
				0,
				0
			});
            this.numericAwayModeDelay.ValueChanged += new EventHandler(this.OnAwayModeDelayChanged);
            this.numericDimScreenTimeout.Location = new Point(161, 123);
            this.numericDimScreenTimeout.Maximum = new decimal(new int[]
			{
				1440,
				0,
				0,
				0
			});
            this.numericDimScreenTimeout.Name = "numericDimScreenTimeout";
            this.numericDimScreenTimeout.Size = new Size(50, 20);
            this.numericDimScreenTimeout.TabIndex = 13;
            this.numericDimScreenTimeout.TextAlign = HorizontalAlignment.Right;
            this.toolTip.SetToolTip(this.numericDimScreenTimeout, StringTable.DimScreenToolTip());
            this.numericDimScreenTimeout.Value = new decimal(new int[]
			{
				1,
				0,
				0,
				0
			});
            this.numericDimScreenTimeout.ValueChanged += new EventHandler(this.OnDimScreenTimeoutChanged);
            this.numericDimDisplayAfter.Location = new Point(161, 99);
            this.numericDimDisplayAfter.Minimum = new decimal(new int[]
			{
				1,
				0,
				0,
				0
			});
            this.numericDimDisplayAfter.Name = "numericDimDisplayAfter";
            this.numericDimDisplayAfter.Size = new Size(50, 20);
            this.numericDimDisplayAfter.TabIndex = 10;
            this.numericDimDisplayAfter.TextAlign = HorizontalAlignment.Right;
            this.toolTip.SetToolTip(this.numericDimDisplayAfter, StringTable.ReduceBrightnessToolTip());
            this.numericDimDisplayAfter.Value = new decimal(new int[]
			{
				1,
				0,
				0,
				0
			});
            this.numericDimDisplayAfter.ValueChanged += new EventHandler(this.OnDimDisplayChanged);
            this.numericLockScreenTimeout.Location = new Point(161, 76);
            this.numericLockScreenTimeout.Minimum = new decimal(new int[]
			{
				1,
				0,
				0,
				0
			});
            this.numericLockScreenTimeout.Name = "numericLockScreenTimeout";
            this.numericLockScreenTimeout.Size = new Size(50, 20);
            this.numericLockScreenTimeout.TabIndex = 7;
            this.numericLockScreenTimeout.TextAlign = HorizontalAlignment.Right;
            this.toolTip.SetToolTip(this.numericLockScreenTimeout, "Use CTRL + L to lock Windows manually.");
            this.numericLockScreenTimeout.Value = new decimal(new int[]
			{
				1,
				0,
				0,
				0
			});
            this.numericLockScreenTimeout.ValueChanged += new EventHandler(this.OnLockScreenTimeoutChanged);
            this.numericTurnOffScreen.Location = new Point(161, 51);
            this.numericTurnOffScreen.Minimum = new decimal(new int[]
			{
				1,
				0,
				0,
				0
			});
            this.numericTurnOffScreen.Name = "numericTurnOffScreen";
            this.numericTurnOffScreen.Size = new Size(50, 20);
            this.numericTurnOffScreen.TabIndex = 4;
            this.numericTurnOffScreen.TextAlign = HorizontalAlignment.Right;
            this.toolTip.SetToolTip(this.numericTurnOffScreen, StringTable.TurnOffScreenToolTip());
            this.numericTurnOffScreen.Value = new decimal(new int[]
			{
				1,
				0,
				0,
				0
			});
            this.numericTurnOffScreen.ValueChanged += new EventHandler(this.OnTurnOffScreenChanged);
            this.labelMode.AutoSize = true;
            this.labelMode.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.labelMode.Location = new Point(5, 182);
            this.labelMode.Name = "label7";
            this.labelMode.Size = new Size(41, 13);
            this.labelMode.TabIndex = 18;
            this.labelMode.Text = "Mode:";
            this.labelAt.AutoSize = true;
            this.labelAt.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.labelAt.Location = new Point(5, 53);
            this.labelAt.Name = StringTable.AtLabelName();
            this.labelAt.Size = new Size(18, 13);
            this.labelAt.TabIndex = 2;
            this.labelAt.Text = "At:";
            this.comboBoxMode.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxMode.FormattingEnabled = true;
            this.comboBoxMode.Items.AddRange(new object[]
			{
				StringTable.SuspendText(),
				StringTable.HibernateText()
			});
            this.comboBoxMode.Location = new Point(51, 179);
            this.comboBoxMode.Name = "comboBoxMode";
            this.comboBoxMode.Size = new Size(100, 21);
            this.comboBoxMode.TabIndex = 19;
            this.comboBoxMode.SelectedIndexChanged += new EventHandler(this.OnModeChanged);
            this.labelAwayMinutes.AutoSize = true;
            this.labelAwayMinutes.Location = new Point(213, 149);
            this.labelAwayMinutes.Name = "label8";
            this.labelAwayMinutes.Size = new Size(43, 13);
            this.labelAwayMinutes.TabIndex = 17;
            this.labelAwayMinutes.Text = "minutes";
            this.labelAwayMode.AutoSize = true;
            this.labelAwayMode.Location = new Point(15, 149);
            this.labelAwayMode.Name = StringTable.AwayModeLabelName();
            this.labelAwayMode.Size = new Size(143, 13);
            this.labelAwayMode.TabIndex = 15;
            this.labelAwayMode.Text = "Enter \"Away Mode\" after:";
            this.labelBrightnessPercent.AutoSize = true;
            this.labelBrightnessPercent.Location = new Point(213, 101);
            this.labelBrightnessPercent.Name = "label4";
            this.labelBrightnessPercent.Size = new Size(15, 13);
            this.labelBrightnessPercent.TabIndex = 11;
            this.labelBrightnessPercent.Text = "%";
            this.labelLockPercent.AutoSize = true;
            this.labelLockPercent.Location = new Point(213, 77);
            this.labelLockPercent.Name = StringTable.LockPercentLabelName();
            this.labelLockPercent.Size = new Size(15, 13);
            this.labelLockPercent.TabIndex = 8;
            this.labelLockPercent.Text = "%";
            this.labelMonitorPercent.AutoSize = true;
            this.labelMonitorPercent.Location = new Point(213, 53);
            this.labelMonitorPercent.Name = "label2";
            this.labelMonitorPercent.Size = new Size(15, 13);
            this.labelMonitorPercent.TabIndex = 5;
            this.labelMonitorPercent.Text = "%";
            this.labelDimMinutes.AutoSize = true;
            this.labelDimMinutes.Location = new Point(213, 125);
            this.labelDimMinutes.Name = "label9";
            this.labelDimMinutes.Size = new Size(43, 13);
            this.labelDimMinutes.TabIndex = 14;
            this.labelDimMinutes.Text = "minutes";
            this.labelDimScreen.AutoSize = true;
            this.labelDimScreen.Location = new Point(6, 125);
            this.labelDimScreen.Name = "label6";
            this.labelDimScreen.Size = new Size(152, 13);
            this.labelDimScreen.TabIndex = 12;
            this.labelDimScreen.Text = "Dim screen brightness after:";
            this.labelReduceBrightness.AutoSize = true;
            this.labelReduceBrightness.Location = new Point(13, 101);
            this.labelReduceBrightness.Name = StringTable.ReduceBrightnessLabelName();
            this.labelReduceBrightness.Size = new Size(145, 13);
            this.labelReduceBrightness.TabIndex = 9;
            this.labelReduceBrightness.Text = "Reduce brightness level to:";
            this.labelLockWorkstation.AutoSize = true;
            this.labelLockWorkstation.Location = new Point(32, 77);
            this.labelLockWorkstation.Name = StringTable.LockWorkstationLabelName();
            this.labelLockWorkstation.Size = new Size(126, 13);
            this.labelLockWorkstation.TabIndex = 6;
            this.labelLockWorkstation.Text = "Lock workstation after:";
            this.labelTurnOffMonitor.AutoSize = true;
            this.labelTurnOffMonitor.Location = new Point(52, 53);
            this.labelTurnOffMonitor.Name = StringTable.TurnOffMonitorLabelName();
            this.labelTurnOffMonitor.Size = new Size(106, 13);
            this.labelTurnOffMonitor.TabIndex = 3;
            this.labelTurnOffMonitor.Text = "Turn off monitor after:";
            this.buttonRemove.Location = new Point(260, 77);
            this.buttonRemove.Name = "buttonRemove";
            this.buttonRemove.Size = new Size(59, 23);
            this.buttonRemove.TabIndex = 21;
            this.buttonRemove.Text = "Remove";
            this.toolTip.SetToolTip(this.buttonRemove, "Remove the selected Sleep Policy.");
            this.buttonRemove.UseVisualStyleBackColor = true;
            this.buttonRemove.Click += new EventHandler(this.OnRemoveClick);
            this.buttonRename.Location = new Point(260, 106);
            this.buttonRename.Name = "buttonRename";
            this.buttonRename.Size = new Size(59, 23);
            this.buttonRename.TabIndex = 22;
            this.buttonRename.Text = "Rename";
            this.toolTip.SetToolTip(this.buttonRename, "Rename the selected Sleep Policy.");
            this.buttonRename.UseVisualStyleBackColor = true;
            this.buttonRename.Click += new EventHandler(this.OnRenameClick);
            this.buttonAdd.Location = new Point(260, 48);
            this.buttonAdd.Name = "buttonAdd";
            this.buttonAdd.Size = new Size(59, 23);
            this.buttonAdd.TabIndex = 20;
            this.buttonAdd.Text = "Add";
            this.toolTip.SetToolTip(this.buttonAdd, "Add a new Sleep Policy.");
            this.buttonAdd.UseVisualStyleBackColor = true;
            this.buttonAdd.Click += new EventHandler(this.OnAddClick);
            this.labelPolicy.AutoSize = true;
            this.labelPolicy.Location = new Point(42, 21);
            this.labelPolicy.Name = "label12";
            this.labelPolicy.Size = new Size(38, 13);
            this.labelPolicy.TabIndex = 0;
            this.labelPolicy.Text = "Policy:";
            this.toolTip.AutoPopDelay = 8000;
            this.toolTip.InitialDelay = 500;
            this.toolTip.ReshowDelay = 100;
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.Controls.Add(this.groupBoxPolicies);
            base.Name = "SleepPolicyPanel";
            base.Size = new Size(331, 214);
            this.groupBoxPolicies.ResumeLayout(false);
            this.groupBoxPolicies.PerformLayout();
            this.numericAwayModeDelay.EndInit();
            this.numericDimScreenTimeout.EndInit();
            this.numericDimDisplayAfter.EndInit();
            this.numericLockScreenTimeout.EndInit();
            this.numericTurnOffScreen.EndInit();
            base.ResumeLayout(false);
        }
    }
}
