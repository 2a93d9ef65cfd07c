/*
 * Lists wake schedules in a grid and edits the selected one through a schedule panel and a task
 * panel. Selecting a row loads it into both panels. Edits in either panel are written back to the
 * current TaskItem, stamped with LastChanged and redrawn in its row. Add, delete and reorder
 * reload the grid, and add and delete also notify MainForm. While open the form keeps a static
 * Instance, restores and saves its geometry through PowerScheduler.Policy, and leaves the taskbar
 * when minimized. An optional help log and a debug panel are shown by rebuilding the docked
 * controls in UpdateLayout.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using Sleeper;
using Activation;
using Localization;
using Models;

namespace Sleeper
{
    public class WakeSchedulesForm : Form
    {
        /// <summary>
        /// Passed to the check-all box as delegates, so it reads the grid's current counts on each
        /// query.
        /// </summary>
        int GetRowCount()
        {
            return dataGridView.Rows.Count;
        }

        int GetEnabledCount()
        {
            return dataGridView.EnabledCount;
        }

        /// <summary>
        /// Points at the most recently constructed form; FormClosed sets it back to null.
        /// </summary>
        internal static WakeSchedulesForm Instance;
        private IContainer components;
        private Button startAllButton;
        private Button stopAllButton;
        private Button deleteButton;
        private Button addButton;
        private Label menuLabel;
        private WakeSchedulePanel schedulePanel;
        private TaskPanel taskPanel;
        private ViewManagerControl sortFilterControl;
        private Panel topPanel;
        private Panel bottomPanel;
        private Splitter splitter;
        private RichTextBox logView;
        private CheckBox logCheckBox;
        private WakeSchedulesGridView dataGridView;
        private Panel logPanel;
        private CheckBox debugCheckBox;
        private Panel debugPanel;
        private Label debugLabel;
        private Button debugButton;
        private TextBox debugTime;
        private TextBox debugResults;
        private BetterToolTip toolTip;
        private AllItemsCheckBox checkAllCheckBox;

        public WakeSchedulesForm()
        {
            Instance = this;
            InitializeComponent();
            Icon = Icon.ExtractAssociatedIcon(Application.ExecutablePath);
            Text = StringTable.dqc() + Text;
        }

        void RestoreWindowState()
        {
            PowerScheduler.Policy.WakeSchedulesWindowGeometry.ApplyTo(this);
        }

        void SaveWindowState(bool state)
        {
            PowerScheduler.Policy.WakeSchedulesWindowGeometry.CaptureFrom(this, state);
        }

        /// <summary>
        /// FormClosed calls this with false before clearing Instance.
        /// </summary>
        internal void SetWindowState(bool state)
        {
            SaveWindowState(state);
        }

        /// <summary>
        /// Panel and grid events are wired before LoadSchedules fills the grid. The saved log
        /// preference is applied before the splitter limits and the final layout.
        /// </summary>
        private void WakeSchedulesForm_Load(object sender, EventArgs e)
        {
            RestoreWindowState();
            MainForm.PositionChild(this);
            AddressParser.SetRichText(logView, StringTable.ftm());
            schedulePanel.ScheduleChanged += SchedulePanel_ScheduleChanged;
            taskPanel.SubscribeSettingsChanged(TaskPanel_SettingsChanged);
            ConfigureCheckAll();
            dataGridView.BuildColumns();
            dataGridView.CurrentScheduleChanged += DataGridView_CurrentScheduleChanged;
            dataGridView.LoadSchedules();
            logCheckBox.Checked = PowerScheduler.Policy.ShowHelpWakeSettings;
            SetLogVisible(logCheckBox.Checked);
            RefreshOptions();
            // Adding splitter exceptions to limit their dragging
            splitter.MinExtra = topPanel.Height + logPanel.MinimumSize.Height;
            splitter.MinSize = bottomPanel.MinimumSize.Height;
            UpdateLayout();

        }

        void ConfigureCheckAll()
        {
            // Configuring the select all checkbox during the load event
            AllItemsCheckBox x = checkAllCheckBox;
            // Toggling the box calls SetAllEnabled on the grid, and the box starts unchecked.
            x.GetNumberOfItems = GetRowCount;
            x.GetNumberOfSelectedItems = GetEnabledCount;
            x.SetSelectedItems = dataGridView.SetAllEnabled;
            x.NoneSelectedStateLabel = StringTable.efj();
            x.SetCheckState(false);
        }

        /// <summary>
        /// Runs again whenever options change, reapplying tooltip settings on this form and both
        /// panels and refreshing the sort/filter view.
        /// </summary>
        internal void RefreshOptions()
        {
            // These are configuration settings that could change at any time.
            cuwToolTips();
            sortFilterControl.RefreshView();
            schedulePanel.UpdateToolTipState();
            taskPanel.RefreshTooltips();
        }

        void cuwToolTips()
        {
            // One policy flag drives both the form's tooltip component and the grid's own cell
            // tooltips.
            toolTip.Active = dataGridView.ShowCellToolTips = PowerScheduler.Policy.EnableTooltips;
        }


        private void WakeSchedulesForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Detaches the handlers added in Load before geometry is saved and Instance is
            // cleared.
            dataGridView.CurrentScheduleChanged -= DataGridView_CurrentScheduleChanged;
            schedulePanel.ScheduleChanged -= SchedulePanel_ScheduleChanged;
            taskPanel.UnsubscribeSettingsChanged(TaskPanel_SettingsChanged);
            SetWindowState(false);
            Instance = null;
        }

        internal void ShowAndActivate()
        {
            // Show undoes the Hide done on minimize, and WindowState returns the window to Normal
            // before it is focused and raised.
            Show();
            WindowState = FormWindowState.Normal;
            Focus();
            BringToFront();
        }

        private void WakeSchedulesForm_Resize(object sender, EventArgs e)
        {
            // Minimizing hides the window and its taskbar button. Any other size change shows it
            // again and runs UpdateLayout(false), which skips the rebuild and only rechecks the
            // log panel.
            if (WindowState == FormWindowState.Minimized)
            {
                Hide();
                ShowInTaskbar = false;
            }
            else
            {
                Show();
                ShowInTaskbar = true;
                UpdateLayout(false);
            }
        }

        // Logic for handling a selection change in the grid view.
        void DataGridView_CurrentScheduleChanged(object sender, CurrentScheduleEventArgs e)
        {
            checkAllCheckBox.SetCheckState(false);
            schedulePanel.ShowSchedule(e.Schedule);
            taskPanel.LoadItem(e.Schedule);
        }

        /// <summary>
        /// Needs a current item. Its Id is captured before LoadSchedules rebuilds the rows and is
        /// then used to reselect it. If the grid had focus, focus moves to the previous control and
        /// back to the grid.
        /// </summary>
        internal void RefreshSelection()
        {
            Guid id = GetCurrentItem().Id;
            dataGridView.LoadSchedules();
            dataGridView.SelectScheduleById(id);
            if (ActiveControl == dataGridView)
            {
                GetNextControl(ActiveControl, false).Select();
                dataGridView.Select();
            }
        }

        internal void ReloadItems()
        {
            dataGridView.RefreshAllRows();
            taskPanel.RefreshSummary();
        }

        /// <summary>
        /// Only the current row is redrawn, not the whole grid.
        /// </summary>
        void TaskPanel_SettingsChanged(object sender, EventArgs e)
        {
            GetCurrentItem().LastChanged = DateTime.Now;
            dataGridView.RefreshCurrentRow();
        }

        void AddButton_Click(object sender, EventArgs e)
        {
            TaskItem item = TaskItem.AddNew();
            // The grid is reloaded before selecting, so the new item already has a row.
            dataGridView.LoadSchedules();
            SelectItem(item);
            MainForm.Instance.RefreshSchedules();
        }

        void SelectItem(TaskItem item)
        {
            dataGridView.SelectSchedule(item);
        }

        TaskItem GetCurrentItem()
        {
            return dataGridView.GetCurrentSchedule();
        }

        /// <summary>
        /// With no current item it beeps instead of deleting. MainForm is refreshed on every path,
        /// including a declined confirmation.
        /// </summary>
        void DeleteButton_Click(object sender, EventArgs e2)
        {
            TaskItem row = GetCurrentItem();
            if (row != null)
            {
                if (MessageDialogs.AskYesNo(this, StringTable.ftn()))
                {
                    TaskItem.Remove(row);
                    dataGridView.LoadSchedules();
                }
            }
            else
            {
                PowerScheduler.PlayBeep(false);
            }
            MainForm.Instance.RefreshSchedules();
        }

        /// <summary>
        /// Moves the current item with TaskItem.MoveUp, reloads, and reselects the same TaskItem so
        /// the selection follows it; with nothing selected it beeps.
        /// </summary>
        void StopAllButton_Click(object sender, EventArgs e2)
        {
            TaskItem row = dataGridView.GetCurrentSchedule();
            if (row != null)
            {
                TaskItem.MoveUp(row);
                dataGridView.LoadSchedules();
                dataGridView.SelectSchedule(row);
            }
            else
            {
                PowerScheduler.PlayBeep(false);
            }
        }

        /// <summary>
        /// Works the same way as the Up handler, but calls TaskItem.MoveDown.
        /// </summary>
        void StartAllButton_Click(object sender, EventArgs e2)
        {
            TaskItem row = dataGridView.GetCurrentSchedule();
            if (row != null)
            {
                TaskItem.MoveDown(row);
                dataGridView.LoadSchedules();
                dataGridView.SelectSchedule(row);
            }
            else
            {
                PowerScheduler.PlayBeep(false);
            }
        }

        void SchedulePanel_ScheduleChanged(object sender, WakeScheduleChangedEventArgs e)
        {
            //schedule has been updated for the selected task, so reset the values.
            TaskItem row = dataGridView.GetCurrentSchedule();
            // Assumes a current row. All four schedule values are copied before LastChanged is
            // stamped and the row redrawn.
            row.Enabled = e.Enabled;
            row.Frequency = e.Schedule;
            row.WakeTime = e.Start;
            row.EndsAt = e.End;
            row.LastChanged = DateTime.Now;
            dataGridView.RefreshCurrentRow();
            checkAllCheckBox.SetCheckState(false);
            MainForm.Instance.RefreshSchedules();
        }

        // Logic for advanced options, showing the debug panel
        void DebugCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            debugPanel.Visible = debugCheckBox.Checked;
            UpdateLayout(true);
        }

        void LogCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Saved to policy so that Load restores the same choice next time.
            PowerScheduler.Policy.ShowHelpWakeSettings = logCheckBox.Checked;
            SetLogVisible(logCheckBox.Checked);
        }

        void SetLogVisible(bool visible)
        {
            // Toggle the log box
            logPanel.Visible = visible;
            splitter.Visible = visible;
            UpdateLayout(true);
        }

        void LogPanel_Resize(object sender, EventArgs e)
        {
            // Repaints the log text at the panel's new size.
            logView.Invalidate();
        }

        /// <summary>
        /// With refresh true, the form's top-level controls are rebuilt in docking order. With
        /// false, only the log visibility check at the end runs.
        /// </summary>
        void UpdateLayout(bool refresh = true)
        {
            // logic for showing the log toolbox which is hidden by default.
            if (refresh)
            {
                SuspendLayout();
                // Controls.Clear detaches the children without disposing them, so the same
                // instances can be added back.
                Controls.Clear();
                if (logCheckBox.Checked)
                {
                    logPanel.Controls.Clear();
                    logPanel.Controls.Add(logView);
                    Controls.Add(logPanel);
                    logView.Dock = DockStyle.Fill;
                    Controls.Add(splitter);
                }
                // logic for docking the menu panel first and last in order to make it stay visible while dragging
                Controls.Add(topPanel);
                Controls.Add(bottomPanel);
                // With the log shown, the bottom panel stays docked at the bottom and the log
                // panel fills the rest. Otherwise the bottom panel fills the form.
                bottomPanel.Dock = logCheckBox.Checked ? DockStyle.Bottom : DockStyle.Fill;
                // SendToBack moves topPanel to the back of the z-order, which WinForms docks
                // first, so it takes the full top edge.
                topPanel.SendToBack();
                if (debugCheckBox.Checked)
                {
                    Controls.Add(debugPanel);
                }
                ResumeLayout(true);
            }
            // If the log panel is not fully visible, the bottom panel shrinks to its 301-pixel
            // minimum to give the log room.
            if (logCheckBox.Checked && !MessageDialogs.IsFullyVisible(this, logPanel))
            {
                bottomPanel.Height = bottomPanel.MinimumSize.Height;
            }
        }

        /// <summary>
        /// A null list from AddressParser.cmx leaves the box unchanged. Otherwise the box is
        /// rewritten with a timestamped header and one line per entry, or a placeholder line when
        /// the list is empty. Exceptions are shown in a message dialog.
        /// </summary>
        void DebugButton_Click(object sender, EventArgs e)
        {
            //logic for handling the debug section being shown.
            try
            {
                List<string> debug = AddressParser.cmx();
                if (debug != null)
                {
                    debugResults.Text = StringTable.fto() + DateTimeFormatter.FormatDateAndTime(DateTime.Now) + StringTable.ftp() + Environment.NewLine;
                    if (debug.Count > 0)
                    {
                        foreach (var task in debug)
                        {
                            debugResults.Text += task + Environment.NewLine;
                        }
                    }
                    else
                    {
                        debugResults.Text += StringTable.ftq() + Environment.NewLine;
                    }
                    debugResults.SelectionStart = 0;
                    debugResults.SelectionLength = 0;
                }
            }
            catch (Exception ex)
            {
                MessageDialogs.ShowMessage(this, StringTable.ftr() + ex.Message, StringTable.GetString10(), false);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// startAllButton carries the Down text and runs the MoveDown handler, and stopAllButton
        /// carries the Up ones. UpdateLayout replaces the control order set here during Load.
        /// </summary>
        void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle21 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle22 = new System.Windows.Forms.DataGridViewCellStyle();
            this.startAllButton = new System.Windows.Forms.Button();
            this.stopAllButton = new System.Windows.Forms.Button();
            this.deleteButton = new System.Windows.Forms.Button();
            this.addButton = new System.Windows.Forms.Button();
            this.menuLabel = new System.Windows.Forms.Label();
            this.sortFilterControl = new Sleeper.ViewManagerControl();
            this.taskPanel = new Sleeper.TaskPanel();
            this.schedulePanel = new Sleeper.WakeSchedulePanel();
            this.topPanel = new System.Windows.Forms.Panel();
            this.checkAllCheckBox = new Sleeper.AllItemsCheckBox();
            this.debugCheckBox = new System.Windows.Forms.CheckBox();
            this.logCheckBox = new System.Windows.Forms.CheckBox();
            this.bottomPanel = new System.Windows.Forms.Panel();
            this.dataGridView = new Sleeper.WakeSchedulesGridView();
            this.splitter = new System.Windows.Forms.Splitter();
            this.logView = new System.Windows.Forms.RichTextBox();
            this.logPanel = new System.Windows.Forms.Panel();
            this.debugPanel = new System.Windows.Forms.Panel();
            this.debugResults = new System.Windows.Forms.TextBox();
            this.debugTime = new System.Windows.Forms.TextBox();
            this.debugButton = new System.Windows.Forms.Button();
            this.debugLabel = new System.Windows.Forms.Label();
            this.toolTip = new Sleeper.BetterToolTip(this.components);
            this.topPanel.SuspendLayout();
            this.bottomPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).BeginInit();
            this.logPanel.SuspendLayout();
            this.debugPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // startAllButton
            // 
            this.startAllButton.Location = new System.Drawing.Point(284, 5);
            this.startAllButton.Name = "startAllButton";
            this.startAllButton.Size = new System.Drawing.Size(79, 23);
            this.startAllButton.TabIndex = 4;
            this.startAllButton.Text = StringTable.DownButtonText();
            this.toolTip.SetToolTip(this.startAllButton, StringTable.DownButtonToolTip());
            this.startAllButton.UseVisualStyleBackColor = true;
            this.startAllButton.Click += new System.EventHandler(StartAllButton_Click);
            // 
            // stopAllButton
            // 
            this.stopAllButton.Location = new System.Drawing.Point(211, 5);
            this.stopAllButton.Name = "stopAllButton";
            this.stopAllButton.Size = new System.Drawing.Size(67, 23);
            this.stopAllButton.TabIndex = 3;
            this.stopAllButton.Text = StringTable.UpButtonText();
            this.toolTip.SetToolTip(this.stopAllButton, StringTable.UpButtonToolTip());
            this.stopAllButton.UseVisualStyleBackColor = true;
            this.stopAllButton.Click += new System.EventHandler(StopAllButton_Click);
            // 
            // deleteButton
            // 
            this.deleteButton.Location = new System.Drawing.Point(148, 5);
            this.deleteButton.Name = "deleteButton";
            this.deleteButton.Size = new System.Drawing.Size(57, 23);
            this.deleteButton.TabIndex = 2;
            this.deleteButton.Text = "&Delete";
            this.toolTip.SetToolTip(this.deleteButton, "Removes this schedule from the list.");
            this.deleteButton.UseVisualStyleBackColor = true;
            this.deleteButton.Click += new System.EventHandler(DeleteButton_Click);
            // 
            // addButton
            // 
            this.addButton.Location = new System.Drawing.Point(106, 5);
            this.addButton.Name = "addButton";
            this.addButton.Size = new System.Drawing.Size(36, 23);
            this.addButton.TabIndex = 1;
            this.addButton.Text = "&Add";
            this.toolTip.SetToolTip(this.addButton, "Adds a new default schedule to the list.");
            this.addButton.UseVisualStyleBackColor = true;
            this.addButton.Click += new System.EventHandler(AddButton_Click);
            // 
            // menuLabel
            // 
            this.menuLabel.AutoSize = true;
            this.menuLabel.Location = new System.Drawing.Point(11, 10);
            this.menuLabel.Name = "menuLabel";
            this.menuLabel.Size = new System.Drawing.Size(90, 13);
            this.menuLabel.TabIndex = 0;
            this.menuLabel.Text = "S&ort / Filter View:";
            // 
            // sortFilterControl
            // 
            this.sortFilterControl.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.sortFilterControl.Location = new System.Drawing.Point(640, 6);
            this.sortFilterControl.Margin = new System.Windows.Forms.Padding(0);
            this.sortFilterControl.Name = "sortFilterControl";
            this.sortFilterControl.Size = new System.Drawing.Size(63, 23);
            this.sortFilterControl.TabIndex = 8;
            // 
            // taskPanel
            // 
            this.taskPanel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.taskPanel.Location = new System.Drawing.Point(270, 91);
            this.taskPanel.MinimumSize = new System.Drawing.Size(300, 190);
            this.taskPanel.Name = "taskPanel";
            this.taskPanel.Size = new System.Drawing.Size(433, 207);
            this.taskPanel.TabIndex = 2;
            // 
            // schedulePanel1
            // 
            this.schedulePanel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.schedulePanel.Location = new System.Drawing.Point(5, 91);
            this.schedulePanel.Name = "schedulePanel1";
            this.schedulePanel.Size = new System.Drawing.Size(260, 207);
            this.schedulePanel.TabIndex = 1;
            // 
            // topPanel
            // 
            this.topPanel.Controls.Add(this.checkAllCheckBox);
            this.topPanel.Controls.Add(this.debugCheckBox);
            this.topPanel.Controls.Add(this.logCheckBox);
            this.topPanel.Controls.Add(this.menuLabel);
            this.topPanel.Controls.Add(this.sortFilterControl);
            this.topPanel.Controls.Add(this.addButton);
            this.topPanel.Controls.Add(this.deleteButton);
            this.topPanel.Controls.Add(this.stopAllButton);
            this.topPanel.Controls.Add(this.startAllButton);
            this.topPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.topPanel.Location = new System.Drawing.Point(0, 0);
            this.topPanel.MinimumSize = new System.Drawing.Size(0, 34);
            this.topPanel.Name = "topPanel";
            this.topPanel.Size = new System.Drawing.Size(708, 34);
            this.topPanel.TabIndex = 0;
            // 
            // checkAllCheckBox
            // 
            this.checkAllCheckBox.AutoSize = true;
            this.checkAllCheckBox.Location = new System.Drawing.Point(369, 10);
            this.checkAllCheckBox.Name = "checkAllCheckBox";
            this.checkAllCheckBox.Size = new System.Drawing.Size(72, 17);
            this.checkAllCheckBox.TabIndex = 5;
            this.checkAllCheckBox.Text = "Check &All";
            this.checkAllCheckBox.ThreeState = true;
            this.toolTip.SetToolTip(this.checkAllCheckBox, "Checks all items in the list");
            this.checkAllCheckBox.UseVisualStyleBackColor = true;
            // 
            // debugCheckBox
            // 
            this.debugCheckBox.AutoSize = true;
            this.debugCheckBox.Location = new System.Drawing.Point(525, 10);
            this.debugCheckBox.Name = "debugCheckBox";
            this.debugCheckBox.Size = new System.Drawing.Size(112, 17);
            this.debugCheckBox.TabIndex = 7;
            this.debugCheckBox.Text = "Show Debug Info";
            this.toolTip.SetToolTip(this.debugCheckBox, "Shows an area where you can run the application in Debug mode, to ensure it sets " +
        "scheduled wake up tasks.");
            this.debugCheckBox.UseVisualStyleBackColor = true;
            this.debugCheckBox.CheckedChanged += new System.EventHandler(DebugCheckBox_CheckedChanged);
            // 
            // logCheckBox
            // 
            this.logCheckBox.AutoSize = true;
            this.logCheckBox.Location = new System.Drawing.Point(443, 10);
            this.logCheckBox.Name = "logCheckBox";
            this.logCheckBox.Size = new System.Drawing.Size(76, 17);
            this.logCheckBox.TabIndex = 6;
            this.logCheckBox.Text = StringTable.ShowHelpCheckBoxText();
            this.toolTip.SetToolTip(this.logCheckBox, StringTable.ShowHelpCheckBoxToolTip());
            this.logCheckBox.UseVisualStyleBackColor = true;
            this.logCheckBox.CheckedChanged += new System.EventHandler(LogCheckBox_CheckedChanged);
            // 
            // bottomPanel
            // 
            this.bottomPanel.Controls.Add(this.dataGridView);
            this.bottomPanel.Controls.Add(this.taskPanel);
            this.bottomPanel.Controls.Add(this.schedulePanel);
            this.bottomPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.bottomPanel.Location = new System.Drawing.Point(0, 106);
            this.bottomPanel.MinimumSize = new System.Drawing.Size(0, 301);
            this.bottomPanel.Name = "bottomPanel";
            this.bottomPanel.Size = new System.Drawing.Size(708, 301);
            this.bottomPanel.TabIndex = 3;
            // 
            // wakepointGroupDataGridView
            // 
            this.dataGridView.AllowUserToAddRows = false;
            this.dataGridView.AllowUserToDeleteRows = false;
            this.dataGridView.AllowUserToResizeRows = false;
            this.dataGridView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.dataGridView.BackgroundColor = System.Drawing.SystemColors.Control;
            this.dataGridView.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            dataGridViewCellStyle21.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle21.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle21.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle21.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle21.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle21.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle21.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridView.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle21;
            this.dataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewCellStyle22.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle22.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle22.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle22.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle22.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle22.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle22.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridView.DefaultCellStyle = dataGridViewCellStyle22;
            this.dataGridView.Location = new System.Drawing.Point(3, 0);
            this.dataGridView.MultiSelect = false;
            this.dataGridView.Name = "dataGridView";
            this.dataGridView.RowHeadersVisible = false;
            this.dataGridView.RowTemplate.Height = 20;
            this.dataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.dataGridView.Size = new System.Drawing.Size(702, 86);
            this.dataGridView.StandardTab = true;
            this.dataGridView.TabIndex = 0;
            // 
            // splitter1
            // 
            this.splitter.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.splitter.Location = new System.Drawing.Point(0, 100);
            this.splitter.MinExtra = 100;
            this.splitter.MinSize = 100;
            this.splitter.Name = "splitter1";
            this.splitter.Size = new System.Drawing.Size(708, 6);
            this.splitter.TabIndex = 2;
            this.splitter.TabStop = false;
            // 
            // logView
            // 
            this.logView.BackColor = System.Drawing.SystemColors.Info;
            this.logView.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.logView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.logView.Location = new System.Drawing.Point(0, 0);
            this.logView.Name = "logView";
            this.logView.ReadOnly = true;
            this.logView.ShowSelectionMargin = true;
            this.logView.Size = new System.Drawing.Size(706, 64);
            this.logView.TabIndex = 0;
            this.logView.Text = "";
            // 
            // logPanel
            // 
            this.logPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.logPanel.Controls.Add(this.logView);
            this.logPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.logPanel.Location = new System.Drawing.Point(0, 34);
            this.logPanel.MinimumSize = new System.Drawing.Size(2, 65);
            this.logPanel.Name = "logPanel";
            this.logPanel.Size = new System.Drawing.Size(708, 66);
            this.logPanel.TabIndex = 1;
            this.logPanel.Visible = false;
            this.logPanel.Resize += new System.EventHandler(LogPanel_Resize);

            // 
            // debugPanel
            // 
            this.debugPanel.Controls.Add(this.debugResults);
            this.debugPanel.Controls.Add(this.debugTime);
            this.debugPanel.Controls.Add(this.debugButton);
            this.debugPanel.Controls.Add(this.debugLabel);
            this.debugPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.debugPanel.Location = new System.Drawing.Point(0, 407);
            this.debugPanel.MinimumSize = new System.Drawing.Size(0, 100);
            this.debugPanel.Name = "debugPanel";
            this.debugPanel.Size = new System.Drawing.Size(708, 141);
            this.debugPanel.TabIndex = 4;
            this.debugPanel.Visible = false;
            // 
            // debugResults
            // 
            this.debugResults.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.debugResults.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.debugResults.Location = new System.Drawing.Point(5, 33);
            this.debugResults.Multiline = true;
            this.debugResults.Name = "debugResults";
            this.debugResults.ReadOnly = true;
            this.debugResults.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.debugResults.Size = new System.Drawing.Size(696, 105);
            this.debugResults.TabIndex = 3;
            // 
            // debugTime
            // 
            this.debugTime.BackColor = System.Drawing.SystemColors.Info;
            this.debugTime.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.debugTime.Location = new System.Drawing.Point(121, 7);
            this.debugTime.Name = "debugTime";
            this.debugTime.ReadOnly = true;
            this.debugTime.Size = new System.Drawing.Size(388, 20);
            this.debugTime.TabIndex = 1;
            this.debugTime.TabStop = false;
            this.debugTime.Text = "Displaying last 100 log entries at the current time:";
            this.debugTime.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // debugButton
            // 
            this.debugButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.debugButton.AutoSize = true;
            this.debugButton.BackColor = System.Drawing.Color.Lime;
            this.debugButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.debugButton.Location = new System.Drawing.Point(589, 3);
            this.debugButton.Name = "debugButton";
            this.debugButton.Size = new System.Drawing.Size(95, 25);
            this.debugButton.TabIndex = 2;
            this.debugButton.Text = "Debug Refresh";
            this.toolTip.SetToolTip(this.debugButton, "Refreshes the list of log entries.");
            this.debugButton.UseVisualStyleBackColor = false;
            this.debugButton.Click += new System.EventHandler(DebugButton_Click);
            // 
            // debugLabel
            // 
            this.debugLabel.AutoSize = true;
            this.debugLabel.Location = new System.Drawing.Point(12, 11);
            this.debugLabel.Name = "debugLabel";
            this.debugLabel.Size = new System.Drawing.Size(103, 13);
            this.debugLabel.TabIndex = 0;
            this.debugLabel.Text = "Debug Active Tasks";
            // 
            // toolTip
            // 
            this.toolTip.AutoPopDelay = 8000;
            this.toolTip.InitialDelay = 500;
            this.toolTip.ReshowDelay = 100;
            // 
            // form
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(708, 548);
            this.Controls.Add(this.logPanel);
            this.Controls.Add(this.splitter);
            this.Controls.Add(this.topPanel);
            this.Controls.Add(this.bottomPanel);
            this.Controls.Add(this.debugPanel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(724, 587);
            this.Name = "form";
            this.Text = " Sleeper 1.6.6";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(WakeSchedulesForm_FormClosed);
            this.Load += new System.EventHandler(WakeSchedulesForm_Load);
            this.SizeChanged += new System.EventHandler(WakeSchedulesForm_Resize);
            this.topPanel.ResumeLayout(false);
            this.topPanel.PerformLayout();
            this.bottomPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).EndInit();
            this.logPanel.ResumeLayout(false);
            this.debugPanel.ResumeLayout(false);
            this.debugPanel.PerformLayout();
            this.ResumeLayout(false);

        }
    }
}
