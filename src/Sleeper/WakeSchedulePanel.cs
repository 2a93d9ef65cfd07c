/*
 * Edits one wake schedule. ShowSchedule copies a TaskItem's enabled flag, begin and end times and
 * frequency into the check box, the two time pickers and a ScheduleBinder, which owns the day,
 * month and type controls. Each user change, whether it comes from these controls or from the
 * binder's WakeScheduleChanged event, is read back from the controls into a
 * WakeScheduleChangedEventArgs and raised as ScheduleChanged. The panel does not write into the
 * TaskItem itself; subscribers receive the new values. A ReentryGuard shared with the binder is
 * held busy while ShowSchedule loads values, so those programmatic changes raise no event.
 */
using Activation;
using Models;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Sleeper
{
  public class WakeSchedulePanel : BetterUserControl
  {
    /// <summary>
    /// Shared with the binder. While it is busy, the item-check and type handlers return early and
    /// OnScheduleChanged raises nothing.
    /// </summary>
    private ReentryGuard updateGuard = new ReentryGuard();
    private ScheduleBinder binder;
    private IContainer components;
    private CheckBox checkBoxActive;
    private GroupBox groupBoxTimePeriod;
    private Label labelDaysWeeksMonths;
    private TimePicker datePickerBeginsAt;
    private CheckedListBox checkedListBoxMonths;
    private ComboBox comboBoxTypes;
    private CheckedListBox checkedListBoxDays;
    private Label labelPeriodEnds;
    private Label labelPeriodBeginsAt;
    private TimePicker datePickerEndsAt;
    private AllItemsCheckBox checkBoxAllDays;
    private BetterToolTip toolTip;

    public WakeSchedulePanel()
    {
      InitializeComponent();
      // The binder must be created after InitializeComponent, because it takes the controls that
      // method constructs.
      this.binder = new ScheduleBinder(this.checkedListBoxDays, this.checkedListBoxMonths, this.checkBoxAllDays, this.comboBoxTypes, this.updateGuard);
      this.binder.WakeScheduleChanged += new EventHandler<EventArgs>(this.binder_WakeScheduleChanged);
    }

    private void binder_WakeScheduleChanged(object sender, EventArgs e)
    {
      this.NotifyScheduleChanged();
    }

    internal void UpdateToolTipState()
    {
      this.toolTip.Active = PowerScheduler.Policy.EnableTooltips;
    }

    /// <summary>
    /// A null item, or one with no Frequency, blanks the panel: the controls are disabled and both
    /// pickers reset to their MinValue of 00:00.
    /// </summary>
    internal void ShowSchedule(TaskItem value)
    {
      this.updateGuard.SetBusy(true);
      if (value != null && value.Frequency != null)
      {
        this.checkBoxActive.Enabled = true;
        this.checkBoxActive.Checked = value.Enabled;
        this.datePickerBeginsAt.Enabled = true;
        this.datePickerBeginsAt.SetValue(value.WakeTime);
        this.datePickerEndsAt.Enabled = true;
        this.datePickerEndsAt.SetValue(value.EndsAt);
        this.binder.WakeSchedulePeriod = value.Frequency;
      }
      else
      {
        this.checkBoxActive.Enabled = false;
        this.checkBoxActive.Checked = false;
        this.datePickerBeginsAt.Enabled = false;
        this.datePickerBeginsAt.SetValue(this.datePickerBeginsAt.MinValue);
        this.datePickerEndsAt.Enabled = false;
        this.datePickerEndsAt.SetValue(this.datePickerEndsAt.MinValue);
        this.binder.WakeSchedulePeriod = null;
      }
      this.updateGuard.SetBusy(false);
    }

    private void activeCheckBox_CheckedChanged(object sender, EventArgs e)
    {
      this.NotifyScheduleChanged();
    }

    private void datePickerBeginsAt_ValueChanged(object sender, EventArgs e)
    {
      this.NotifyScheduleChanged();
    }

    private void datePickerEndsAt_ValueChanged(object sender, EventArgs e)
    {
      this.NotifyScheduleChanged();
    }

    private void comboBoxTypes_SelectedIndexChanged(object sender, EventArgs e)
    {
      // Skipped while ShowSchedule is loading, so setting WakeSchedulePeriod does not re-apply the
      // type the binder has just shown.
      if (this.updateGuard.IsBusy())
        return;
      this.binder.ApplySelectedType();
      this.NotifyScheduleChanged();
    }

    private void checkedListBoxDays_ItemCheck(object sender, ItemCheckEventArgs e)
    {
      if (this.updateGuard.IsBusy())
        return;
      // ItemCheck fires before the item's checked state changes, so the event args, which carry
      // the pending state, are passed to the binder to build the selection.
      DayCheckResult period = this.binder.HandleDayCheck(sender, e);
      this.RaiseScheduleChanged(period);
    }

    private void checkedListBoxMonths_ItemCheck(object sender, ItemCheckEventArgs e)
    {
      if (this.updateGuard.IsBusy())
        return;
      ItemCheckResult period = this.binder.HandleMonthCheck(sender, e);
      this.RaiseScheduleChanged(period);
    }

    internal TimeSpan StartTime
    {
      get
      {
        return this.datePickerBeginsAt.GetValue();
      }
    }

    internal TimeSpan EndTime
    {
      get
      {
        return this.datePickerEndsAt.GetValue();
      }
    }

    internal event EventHandler<WakeScheduleChangedEventArgs> ScheduleChanged;

    /// <summary>
    /// Handlers receive a null sender, so they must take everything they need from the event args.
    /// </summary>
    private void OnScheduleChanged(WakeScheduleChangedEventArgs e)
    {
      if (this.updateGuard.IsBusy())
        return;
      EventHandler<WakeScheduleChangedEventArgs> eventHandler = this.ScheduleChanged;
      if (eventHandler == null)
        return;
      eventHandler(null, e);
    }

    private void RaiseScheduleChanged(ScheduleSelection selection)
    {
      this.OnScheduleChanged(new WakeScheduleChangedEventArgs(this.StartTime, this.EndTime, selection, this.checkBoxActive.Checked));
    }

    private void NotifyScheduleChanged()
    {
      this.RaiseScheduleChanged(this.binder.BuildSelection());
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && this.components != null)
        this.components.Dispose();
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.components = (IContainer) new Container();
      this.checkBoxActive = new CheckBox();
      this.groupBoxTimePeriod = new GroupBox();
      this.checkedListBoxDays = new CheckedListBox();
      this.checkBoxAllDays = new AllItemsCheckBox();
      this.labelPeriodEnds = new Label();
      this.labelPeriodBeginsAt = new Label();
      this.datePickerEndsAt = new TimePicker();
      this.checkedListBoxMonths = new CheckedListBox();
      this.comboBoxTypes = new ComboBox();
      this.labelDaysWeeksMonths = new Label();
      this.datePickerBeginsAt = new TimePicker();
      this.toolTip = new BetterToolTip(this.components);
      this.groupBoxTimePeriod.SuspendLayout();
      this.SuspendLayout();
      this.checkBoxActive.AutoSize = true;
      this.checkBoxActive.Location = new Point(181, 0);
      this.checkBoxActive.Name = "checkBoxActive";
      this.checkBoxActive.Size = new Size(65, 17);
      this.checkBoxActive.TabIndex = 1;
      this.checkBoxActive.Text = "Active";
      this.toolTip.SetToolTip((Control) this.checkBoxActive, "If unchecked, the schedule will be disabled.");
      this.checkBoxActive.UseVisualStyleBackColor = true;
      this.checkBoxActive.CheckedChanged += new EventHandler(this.activeCheckBox_CheckedChanged);
      this.groupBoxTimePeriod.Controls.Add((Control) this.checkedListBoxDays);
      this.groupBoxTimePeriod.Controls.Add((Control) this.checkBoxAllDays);
      this.groupBoxTimePeriod.Controls.Add((Control) this.labelPeriodEnds);
      this.groupBoxTimePeriod.Controls.Add((Control) this.labelPeriodBeginsAt);
      this.groupBoxTimePeriod.Controls.Add((Control) this.datePickerEndsAt);
      this.groupBoxTimePeriod.Controls.Add((Control) this.checkedListBoxMonths);
      this.groupBoxTimePeriod.Controls.Add((Control) this.comboBoxTypes);
      this.groupBoxTimePeriod.Controls.Add((Control) this.labelDaysWeeksMonths);
      this.groupBoxTimePeriod.Controls.Add((Control) this.checkBoxActive);
      this.groupBoxTimePeriod.Controls.Add((Control) this.datePickerBeginsAt);
      this.groupBoxTimePeriod.Dock = DockStyle.Fill;
      this.groupBoxTimePeriod.Location = new Point(0, 0);
      this.groupBoxTimePeriod.Name = "groupBoxTimePeriod";
      this.groupBoxTimePeriod.Size = new Size(258, 207);
      this.groupBoxTimePeriod.TabIndex = 0;
      this.groupBoxTimePeriod.TabStop = false;
      this.groupBoxTimePeriod.Text = "Schedule";
      this.checkedListBoxDays.CheckOnClick = true;
      this.checkedListBoxDays.FormattingEnabled = true;
      this.checkedListBoxDays.Items.AddRange(new object[7]
      {
        (Object) "Monday",
        (Object) "Tuesday",
        (Object) "Wednesday",
        (Object) "Thursday",
        (Object) "Friday",
        (Object) "Saturday",
        (Object) "Sunday"
      });
      this.checkedListBoxDays.Location = new Point(16, 93);
      this.checkedListBoxDays.Name = "checkedListBoxDays";
      this.checkedListBoxDays.Size = new Size(96, 109);
      this.checkedListBoxDays.TabIndex = 8;
      this.checkedListBoxDays.ItemCheck += new ItemCheckEventHandler(this.checkedListBoxDays_ItemCheck);
      this.checkBoxAllDays.AutoSize = true;
      this.checkBoxAllDays.Location = new Point(19, 75);
      this.checkBoxAllDays.Name = "checkBoxAllDays";
      this.checkBoxAllDays.Size = new Size(62, 17);
      this.checkBoxAllDays.TabIndex = 6;
      this.checkBoxAllDays.Text = "All Days";
      this.checkBoxAllDays.ThreeState = true;
      this.toolTip.SetToolTip((Control) this.checkBoxAllDays, "Check/uncheck to control all the days of the weeks below.");
      this.checkBoxAllDays.UseVisualStyleBackColor = true;
      this.labelPeriodEnds.AutoSize = true;
      this.labelPeriodEnds.Location = new Point(164, 54);
      this.labelPeriodEnds.Name = "labelPeriodEnds";
      this.labelPeriodEnds.Size = new Size(78, 13);
      this.labelPeriodEnds.TabIndex = 5;
      this.labelPeriodEnds.Text = "Period Ends At";
      this.labelPeriodBeginsAt.AutoSize = true;
      this.labelPeriodBeginsAt.Location = new Point(7, 54);
      this.labelPeriodBeginsAt.Name = "labelPeriodBeginsAt";
      this.labelPeriodBeginsAt.Size = new Size(92, 13);
      this.labelPeriodBeginsAt.TabIndex = 3;
      this.labelPeriodBeginsAt.Text = "Period Begins At";
      this.datePickerEndsAt.CustomFormat = "hh:mm tt";
      this.datePickerEndsAt.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, (byte) 0);
      this.datePickerEndsAt.Format = DateTimePickerFormat.Custom;
      this.datePickerEndsAt.Location = new Point(100, 50);
      this.datePickerEndsAt.MaxValue = TimeSpan.Parse("23:59:00");
      this.datePickerEndsAt.MinValue = TimeSpan.Parse("00:00:00");
      this.datePickerEndsAt.Name = "datePickerEndsAt";
      this.datePickerEndsAt.ShowUpDown = true;
      this.datePickerEndsAt.Size = new Size(58, 20);
      this.datePickerEndsAt.TabIndex = 4;
      this.datePickerEndsAt.Value = new DateTime(2023, 5, 14, 0, 0, 0, 0);
      this.datePickerEndsAt.ValueChanged += new EventHandler(this.datePickerEndsAt_ValueChanged);
      this.checkedListBoxMonths.CheckOnClick = true;
      this.checkedListBoxMonths.ColumnWidth = 40;
      this.checkedListBoxMonths.FormattingEnabled = true;
      this.checkedListBoxMonths.Items.AddRange(new object[31]
      {
        (Object) "1",
        (Object) "2",
        (Object) "3",
        (Object) "4",
        (Object) "5",
        (Object) "6",
        (Object) "7",
        (Object) "8",
        (Object) "9",
        (Object) "10",
        (Object) "11",
        (Object) "12",
        (Object) "13",
        (Object) "14",
        (Object) "15",
        (Object) "16",
        (Object) "17",
        (Object) "18",
        (Object) "19",
        (Object) "20",
        (Object) "21",
        (Object) "22",
        (Object) "23",
        (Object) "24",
        (Object) "25",
        (Object) "26",
        (Object) "27",
        (Object) "28",
        (Object) "29",
        (Object) "30",
        (Object) "31"
      });
      this.checkedListBoxMonths.Location = new Point(16, 93);
      this.checkedListBoxMonths.MultiColumn = true;
      this.checkedListBoxMonths.Name = "checkedListBoxMonths";
      this.checkedListBoxMonths.Size = new Size(210, 109);
      this.checkedListBoxMonths.TabIndex = 7;
      this.checkedListBoxMonths.ItemCheck += new ItemCheckEventHandler(this.checkedListBoxMonths_ItemCheck);
      this.comboBoxTypes.DropDownStyle = ComboBoxStyle.DropDownList;
      this.comboBoxTypes.FormattingEnabled = true;
      this.comboBoxTypes.Items.AddRange(new object[3]
      {
        (Object) "Daily",
        (Object) "Weekly",
        (Object) "Monthly",
      });
      this.comboBoxTypes.Location = new Point(166, 23);
      this.comboBoxTypes.Name = "comboBoxTypes";
      this.comboBoxTypes.Size = new Size(74, 21);
      this.comboBoxTypes.TabIndex = 2;
      this.comboBoxTypes.SelectedIndexChanged += new EventHandler(this.comboBoxTypes_SelectedIndexChanged);
      this.labelDaysWeeksMonths.AutoSize = true;
      this.labelDaysWeeksMonths.Location = new Point(32, 27);
      this.labelDaysWeeksMonths.Name = "labelDaysWeeksMonths";
      this.labelDaysWeeksMonths.Size = new Size(66, 13);
      this.labelDaysWeeksMonths.TabIndex = 0;
      this.labelDaysWeeksMonths.Text = "Days of Week";
      this.datePickerBeginsAt.CustomFormat = "hh:mm tt";
      this.datePickerBeginsAt.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, (byte) 0);
      this.datePickerBeginsAt.Format = DateTimePickerFormat.Custom;
      this.datePickerBeginsAt.Location = new Point(100, 23);
      this.datePickerBeginsAt.MaxValue = TimeSpan.Parse("23:59:00");
      this.datePickerBeginsAt.MinValue = TimeSpan.Parse("00:00:00");
      this.datePickerBeginsAt.Name = "datePickerBeginsAt";
      this.datePickerBeginsAt.ShowUpDown = true;
      this.datePickerBeginsAt.Size = new Size(58, 20);
      this.datePickerBeginsAt.TabIndex = 1;
      this.toolTip.SetToolTip((Control) this.datePickerBeginsAt, "Set time of day when sleeping or waking should occur.");
      this.datePickerBeginsAt.Value = new DateTime(2023, 5, 14, 0, 0, 0, 0);
      this.datePickerBeginsAt.ValueChanged += new EventHandler(this.datePickerBeginsAt_ValueChanged);
      this.AutoScaleDimensions = new SizeF(6f, 13f);
      this.AutoScaleMode = AutoScaleMode.Font;
      this.Controls.Add((Control) this.groupBoxTimePeriod);
      this.Name = "WakeSchedulePanel";
      this.Size = new Size(258, 207);
      this.groupBoxTimePeriod.ResumeLayout(false);
      this.groupBoxTimePeriod.PerformLayout();
      this.ResumeLayout(false);
    }
  }
}
