/*
 * Shows one SleepSchedule in its pickers, check boxes and a ScheduleBinder, and reports each user
 * edit as a ScheduleChangedEventArgs that carries the start, end, frequency, enabled and
 * wake-at-end values together. Every value handler ends in RaiseScheduleChanged, which returns at
 * once while updateGuard is busy. LoadRecord holds the guard busy for its whole load, so the
 * changes it makes raise nothing. The binder shares the same guard and reports all-days changes
 * back through control_ValueChanged.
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
    /// <summary>
    /// Edits one sleep schedule: enabled, period start and end, frequency and wake at end. Every
    /// user edit is reported through ScheduleChanged; loads made by LoadRecord are not.
    /// </summary>
    public class ScheduleEditor : BetterUserControl
    {
        /// <summary>
        /// The same instance goes to the binder, so one busy flag silences both this control's
        /// handlers and the binder's loads.
        /// </summary>
        private ReentryGuard updateGuard = new ReentryGuard();
        private ScheduleBinder binder;
        private IContainer components;
        private GroupBox groupBoxSchedule;
        private CheckBox checkBoxEnabled;
        private Label labelStart;
        private TimePicker timePickerStart;
        private Label labelEnd;
        private TimePicker timePickerEnd;
        private CheckBox checkBoxWakeAtEnd;
        private Label labelTypes;
        private ComboBox comboBoxTypes;
        private AllItemsCheckBox checkBoxAllDays;
        private CheckedListBox checkedListBoxDays;
        private CheckedListBox checkedListBoxMonthDays;
        private BetterToolTip toolTip;

        internal event EventHandler<ScheduleChangedEventArgs> ScheduleChanged;

        public ScheduleEditor()
        {
            InitializeComponent();
            // Wake at end is offered only where the grid shows its column.
            checkBoxWakeAtEnd.Visible = PowerScheduler.CanRun;
            // Created after InitializeComponent because it takes the controls that method builds.
            binder = new ScheduleBinder(checkedListBoxDays, checkedListBoxMonthDays, checkBoxAllDays, comboBoxTypes, updateGuard);
            binder.WakeScheduleChanged += control_ValueChanged;
        }

        /// <summary>
        /// Loads a schedule with the guard busy; null clears and disables the controls.
        /// </summary>
        internal void LoadRecord(SleepSchedule schedule)
        {
            // The flag is set to false at the end rather than restored to its earlier value.
            updateGuard.SetBusy(true);
            bool loaded = schedule != null;
            // A null schedule disables editing, unchecks the boxes and resets both pickers to
            // their MinValue.
            checkBoxEnabled.Enabled = timePickerStart.Enabled = timePickerEnd.Enabled = checkBoxWakeAtEnd.Enabled = loaded;
            checkBoxEnabled.Checked = loaded && schedule.Enabled;
            timePickerStart.SetValue(loaded ? schedule.StartTime : timePickerStart.MinValue);
            timePickerEnd.SetValue(loaded ? schedule.EndTime : timePickerEnd.MinValue);
            checkBoxWakeAtEnd.Checked = loaded && schedule.WakeAtEnd;
            // The binder's setter saves and restores the busy flag, so the guard is still busy
            // when it returns.
            binder.WakeSchedulePeriod = loaded ? schedule.Frequency : null;
            updateGuard.SetBusy(false);
        }

        internal void ApplyActiveState()
        {
            toolTip.Active = PowerScheduler.Policy.EnableTooltips;
        }

        private void control_ValueChanged(object sender, EventArgs e)
        {
            NotifyScheduleChanged();
        }

        private void comboBoxTypes_SelectedIndexChanged(object sender, EventArgs e)
        {
            // During a load the binder sets SelectedIndex while busy and calls ApplySelectedType
            // itself, so nothing is done twice.
            if (updateGuard.IsBusy())
                return;
            binder.ApplySelectedType();
            NotifyScheduleChanged();
        }

        private void checkedListBoxDays_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            // ItemCheck fires before the list updates, so the binder applies the pending check.
            if (updateGuard.IsBusy())
                return;
            // HandleDayCheck also updates the day count behind the all-days box before the event
            // is raised.
            RaiseScheduleChanged(binder.HandleDayCheck(sender, e));
        }

        private void checkedListBoxMonthDays_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            if (updateGuard.IsBusy())
                return;
            RaiseScheduleChanged(binder.HandleMonthCheck(sender, e));
        }

        private void NotifyScheduleChanged()
        {
            // With no type selected (index -1), BuildSelection returns null and the event carries
            // a null frequency.
            RaiseScheduleChanged(binder.BuildSelection());
        }

        private void RaiseScheduleChanged(ScheduleSelection frequency)
        {
            // control_ValueChanged has no guard check of its own, so picker and check-box changes
            // made during LoadRecord are stopped here.
            if (updateGuard.IsBusy())
                return;
            // Every field is read fresh, so each event carries the full current state and not only
            // the edited value.
            ScheduleChanged?.Invoke(this, new ScheduleChangedEventArgs(timePickerStart.GetValue(), timePickerEnd.GetValue(), frequency, checkBoxEnabled.Checked, checkBoxWakeAtEnd.Checked));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
            groupBoxSchedule = new GroupBox();
            checkBoxEnabled = new CheckBox();
            labelStart = new Label();
            timePickerStart = new TimePicker();
            labelEnd = new Label();
            timePickerEnd = new TimePicker();
            checkBoxWakeAtEnd = new CheckBox();
            labelTypes = new Label();
            comboBoxTypes = new ComboBox();
            checkBoxAllDays = new AllItemsCheckBox();
            checkedListBoxDays = new CheckedListBox();
            checkedListBoxMonthDays = new CheckedListBox();
            toolTip = new BetterToolTip(components);
            groupBoxSchedule.SuspendLayout();
            SuspendLayout();
            // 
            // groupBoxSchedule
            // 
            groupBoxSchedule.Controls.Add(checkBoxEnabled);
            groupBoxSchedule.Controls.Add(labelStart);
            groupBoxSchedule.Controls.Add(timePickerStart);
            groupBoxSchedule.Controls.Add(labelEnd);
            groupBoxSchedule.Controls.Add(timePickerEnd);
            groupBoxSchedule.Controls.Add(checkBoxWakeAtEnd);
            groupBoxSchedule.Controls.Add(labelTypes);
            groupBoxSchedule.Controls.Add(comboBoxTypes);
            groupBoxSchedule.Controls.Add(checkBoxAllDays);
            groupBoxSchedule.Controls.Add(checkedListBoxDays);
            groupBoxSchedule.Controls.Add(checkedListBoxMonthDays);
            groupBoxSchedule.Dock = DockStyle.Fill;
            groupBoxSchedule.Location = new Point(0, 0);
            groupBoxSchedule.Name = "groupBoxSchedule";
            groupBoxSchedule.Size = new Size(285, 207);
            groupBoxSchedule.TabIndex = 0;
            groupBoxSchedule.TabStop = false;
            groupBoxSchedule.Text = "Sleep Schedule";
            // 
            // checkBoxEnabled
            // 
            checkBoxEnabled.AutoSize = true;
            checkBoxEnabled.Location = new Point(190, 0);
            checkBoxEnabled.Name = "checkBoxEnabled";
            checkBoxEnabled.Size = new Size(80, 17);
            checkBoxEnabled.TabIndex = 0;
            checkBoxEnabled.Text = StringTable.equ();
            toolTip.SetToolTip(checkBoxEnabled, StringTable.esk());
            checkBoxEnabled.UseVisualStyleBackColor = true;
            checkBoxEnabled.CheckedChanged += control_ValueChanged;
            // 
            // labelStart
            // 
            labelStart.AutoSize = true;
            labelStart.Location = new Point(7, 24);
            labelStart.Name = "labelStart";
            labelStart.Size = new Size(88, 13);
            labelStart.TabIndex = 1;
            labelStart.Text = StringTable.fys();
            // 
            // timePickerStart
            // 
            timePickerStart.CustomFormat = "HH:mm";
            timePickerStart.Format = DateTimePickerFormat.Custom;
            timePickerStart.Location = new Point(100, 20);
            timePickerStart.Name = "timePickerStart";
            timePickerStart.ShowUpDown = true;
            timePickerStart.Size = new Size(60, 20);
            timePickerStart.TabIndex = 2;
            toolTip.SetToolTip(timePickerStart, StringTable.etz());
            timePickerStart.ValueChanged += control_ValueChanged;
            // 
            // labelEnd
            // 
            labelEnd.AutoSize = true;
            labelEnd.Location = new Point(7, 48);
            labelEnd.Name = "labelEnd";
            labelEnd.Size = new Size(88, 13);
            labelEnd.TabIndex = 3;
            labelEnd.Text = StringTable.fyu();
            // 
            // timePickerEnd
            // 
            timePickerEnd.CustomFormat = "HH:mm";
            timePickerEnd.Format = DateTimePickerFormat.Custom;
            timePickerEnd.Location = new Point(100, 44);
            timePickerEnd.Name = "timePickerEnd";
            timePickerEnd.ShowUpDown = true;
            timePickerEnd.Size = new Size(60, 20);
            timePickerEnd.TabIndex = 4;
            toolTip.SetToolTip(timePickerEnd, StringTable.etx());
            timePickerEnd.ValueChanged += control_ValueChanged;
            // 
            // checkBoxWakeAtEnd
            // 
            checkBoxWakeAtEnd.AutoSize = true;
            checkBoxWakeAtEnd.Location = new Point(168, 46);
            checkBoxWakeAtEnd.Name = "checkBoxWakeAtEnd";
            checkBoxWakeAtEnd.Size = new Size(110, 17);
            checkBoxWakeAtEnd.TabIndex = 5;
            checkBoxWakeAtEnd.Text = StringTable.eru();
            toolTip.SetToolTip(checkBoxWakeAtEnd, StringTable.erv() + Environment.NewLine + StringTable.gdd() + Environment.NewLine + StringTable.gde());
            checkBoxWakeAtEnd.UseVisualStyleBackColor = true;
            checkBoxWakeAtEnd.CheckedChanged += control_ValueChanged;
            // 
            // labelTypes
            // 
            labelTypes.AutoSize = true;
            labelTypes.Location = new Point(7, 72);
            labelTypes.Name = "labelTypes";
            labelTypes.Size = new Size(88, 13);
            labelTypes.TabIndex = 6;
            labelTypes.Text = StringTable.gbw();
            // 
            // comboBoxTypes
            // 
            comboBoxTypes.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBoxTypes.FormattingEnabled = true;
            comboBoxTypes.Items.AddRange(new object[] { StringTable.DailyKey(), StringTable.WeeklyKey(), StringTable.MonthlyKey() });
            comboBoxTypes.Location = new Point(100, 68);
            comboBoxTypes.Name = "comboBoxTypes";
            comboBoxTypes.Size = new Size(80, 21);
            comboBoxTypes.TabIndex = 7;
            toolTip.SetToolTip(comboBoxTypes, StringTable.gdc());
            comboBoxTypes.SelectedIndexChanged += comboBoxTypes_SelectedIndexChanged;
            // 
            // checkBoxAllDays
            // 
            checkBoxAllDays.AutoSize = true;
            checkBoxAllDays.Location = new Point(190, 70);
            checkBoxAllDays.Name = "checkBoxAllDays";
            checkBoxAllDays.Size = new Size(62, 17);
            checkBoxAllDays.TabIndex = 8;
            checkBoxAllDays.Text = "All Days";
            checkBoxAllDays.ThreeState = true;
            toolTip.SetToolTip(checkBoxAllDays, "Check/uncheck to control all the days of the week below.");
            checkBoxAllDays.UseVisualStyleBackColor = true;
            // 
            // checkedListBoxDays
            // 
            checkedListBoxDays.CheckOnClick = true;
            checkedListBoxDays.FormattingEnabled = true;
            checkedListBoxDays.Items.AddRange(new object[] { "Monday", "Tuesday", "Wednesday", "Thursday", "Friday", "Saturday", "Sunday" });
            checkedListBoxDays.Location = new Point(10, 95);
            checkedListBoxDays.Name = "checkedListBoxDays";
            checkedListBoxDays.Size = new Size(100, 104);
            checkedListBoxDays.TabIndex = 9;
            toolTip.SetToolTip(checkedListBoxDays, StringTable.gdg());
            checkedListBoxDays.ItemCheck += checkedListBoxDays_ItemCheck;
            // 
            // checkedListBoxMonthDays
            // 
            checkedListBoxMonthDays.CheckOnClick = true;
            checkedListBoxMonthDays.ColumnWidth = 40;
            checkedListBoxMonthDays.FormattingEnabled = true;
            for (int day = 1; day <= 31; day++)
                checkedListBoxMonthDays.Items.Add(day.ToString());
            checkedListBoxMonthDays.Location = new Point(10, 95);
            checkedListBoxMonthDays.MultiColumn = true;
            checkedListBoxMonthDays.Name = "checkedListBoxMonthDays";
            checkedListBoxMonthDays.Size = new Size(265, 104);
            checkedListBoxMonthDays.TabIndex = 10;
            toolTip.SetToolTip(checkedListBoxMonthDays, StringTable.gdg());
            checkedListBoxMonthDays.ItemCheck += checkedListBoxMonthDays_ItemCheck;
            // 
            // toolTip
            // 
            toolTip.AutoPopDelay = 8000;
            toolTip.InitialDelay = 500;
            toolTip.ReshowDelay = 100;
            // 
            // ScheduleEditor
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(groupBoxSchedule);
            Name = "ScheduleEditor";
            Size = new Size(285, 207);
            groupBoxSchedule.ResumeLayout(false);
            groupBoxSchedule.PerformLayout();
            ResumeLayout(false);
        }
    }
}
