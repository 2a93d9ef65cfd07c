/*
 * Shows the sleep schedules in a grid, with a schedule editor and a policy panel below it and an
 * optional help pane above. Selecting a row loads that schedule into both editors. Edits from
 * either editor are written back onto the selected SleepSchedule and stamped with LastChanged,
 * then the grid and the main form's list are refreshed. Toolbar buttons add, delete and reorder
 * schedules through PowerScheduler, then reload the rows and reselect. Handlers hooked on Load are
 * unhooked on FormClosed, and the static Instance refers to the open window until then.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using Localization;
using Activation;
using Models;

namespace Sleeper {
    public class SleepSchedulesForm : Form {
        /// <summary>
        /// Set in the constructor and cleared on FormClosed, so it is null whenever no window is
        /// open.
        /// </summary>
        internal static SleepSchedulesForm Instance;
        private System.ComponentModel.IContainer components;
        private Panel editorsPanel;
        private Button buttonDown, buttonUp, buttonDelete, buttonNew;
        private Label titleLabel;
        private SleepPolicyPanel policyPanel;
        private ScheduleEditor scheduleEditor;
        private ViewManagerControl viewManager;
        private CheckBox showHelpCheckBox;
        private Panel toolbarPanel, schedulesPanel;
        private Splitter splitter;
        private Panel helpPanel;
        private RichTextBox helpTextBox;
        private SleepSchedulesGridView schedulesGrid;
        private BetterToolTip toolTip;
        private AllItemsCheckBox allItemsCheckBox;

        public SleepSchedulesForm() {
            Instance = this;
            InitializeComponent();

            Icon = Icon.ExtractAssociatedIcon(Application.ExecutablePath);

            // Runs after InitializeComponent because it prefixes the title that
            // InitializeComponent assigns.
            Text = StringTable.TitlePrefix() + Text;
        }

        /// <summary>
        /// Applies the stored window geometry from the policy to this form. The bool overload below
        /// does the reverse and captures the form's geometry into the policy.
        /// </summary>
        void SavePosition() {
            PowerScheduler.Policy.SleepSchedulesWindowGeometry.ApplyTo(this);
        }

        void SavePosition(bool e) {
            PowerScheduler.Policy.SleepSchedulesWindowGeometry.CaptureFrom(this, e);
        }

        internal void ApplyLayout(bool e) {
            SavePosition(e);
        }

        /// <summary>
        /// Geometry is applied before MainForm positions the child window. Grid columns are built
        /// before any rows are loaded.
        /// </summary>
        void SleepSchedulesForm_Load(object e, EventArgs x) {
            SavePosition();
            MainForm.PositionChild(this);

            AddressParser.SetRichText(helpTextBox, StringTable.ScheduleHelpText());

			policyPanel.Attach(false);
            
            SetupAllItems();

			schedulesGrid.BuildColumns();
			schedulesGrid.ScheduleSelected += OnScheduleSelected;
			schedulesGrid.LoadRows();

            scheduleEditor.ScheduleChanged += OnScheduleChanged;
            policyPanel.PolicySelected += OnPolicySelected;
            PowerScheduler.PolicyChanged += OnPolicyChanged;

            showHelpCheckBox.Checked = PowerScheduler.Policy.ShowHelpSleepSettings;
            SetHelpVisible(showHelpCheckBox.Checked);
            RefreshState();

            // The schedules panel is docked to the bottom, so MinSize keeps it at least its
            // minimum height, 306 by default. MinExtra keeps room above it for the toolbar plus
            // the help panel's minimum of 65. These values replace the 100/100 set in
            // InitializeComponent.
            splitter.MinExtra = toolbarPanel.Height + helpPanel.MinimumSize.Height;
			splitter.MinSize = schedulesPanel.MinimumSize.Height;
            ArrangePanels(true);
        }

        /// <summary>
        /// Connects the tri-state box to the grid. The total comes from the row count and the
        /// selected count from EnabledCount. Toggling the box calls the grid's SetAllEnabled. The
        /// box starts unchecked.
        /// </summary>
        void SetupAllItems() {
            AllItemsCheckBox allItems = allItemsCheckBox;

            allItems.GetNumberOfItems = GetRowCount;
            allItems.GetNumberOfSelectedItems = GetEnabledCount;
			allItems.SetSelectedItems = schedulesGrid.SetAllEnabled;
			allItems.NoneSelectedStateLabel = StringTable.SchedulesNoun();

            allItems.SetCheckState(false);
        }

        /// <summary>
        /// Only Renamed and Removed changes reload and reselect the rows. Other kinds are ignored
        /// here.
        /// </summary>
        void OnPolicyChanged(object e, PolicyChangedEventArgs x) {
            if (x.Kind == PolicyChangedEventArgs.PolicyChangeKind.Renamed || x.Kind == PolicyChangedEventArgs.PolicyChangeKind.Removed)
                RefreshSelection();
        }

        internal void RefreshState() {
            // The grid's cell tooltips and the form's tooltip component both follow the single
            // EnableTooltips setting.
            toolTip.Active = schedulesGrid.ShowCellToolTips = PowerScheduler.Policy.EnableTooltips;
            viewManager.RefreshView();
            scheduleEditor.ApplyActiveState();
            policyPanel.ToggleToolTips();
		}

        /// <summary>
        /// Removes every subscription made in Load, then captures geometry into the policy before
        /// clearing Instance.
        /// </summary>
        void SleepSchedulesForm_FormClosed(object e, FormClosedEventArgs x) {
			schedulesGrid.ScheduleSelected -= OnScheduleSelected;
            scheduleEditor.ScheduleChanged -= OnScheduleChanged;
			policyPanel.PolicySelected -= OnPolicySelected;
			PowerScheduler.PolicyChanged -= OnPolicyChanged;
            policyPanel.Detach();
            ApplyLayout(false);
			Instance = null;
        }

        internal void ShowAndActivate() {
            Show();
            WindowState = FormWindowState.Normal;
            Focus();
            BringToFront();
        }

        /// <summary>
        /// Minimizing hides the window and drops its taskbar button. Any other state shows it again
        /// and re-runs only the help-pane height check, without rebuilding the controls.
        /// </summary>
        void SleepSchedulesForm_SizeChanged(object e, EventArgs x) {
            if (WindowState == FormWindowState.Minimized) {
                Hide();
                ShowInTaskbar = false;
            }
            else {
                Show();
                ShowInTaskbar = true;
                ArrangePanels(false);
            }
        }

        void OnScheduleSelected(object e, ScheduleEventArgs x) {
            allItemsCheckBox.SetCheckState(false);
            scheduleEditor.LoadRecord(x.Schedule);
            policyPanel.ShowPolicy(x.Schedule.SleepPlan);
		}

        internal void RefreshSelection() {
            // The Id is read before LoadRows rebuilds the rows, so the same schedule can be
            // reselected afterwards.
            Guid id = schedulesGrid.SelectedSchedule().Id;
            policyPanel.Attach(false);
            schedulesGrid.LoadRows();
            schedulesGrid.SelectScheduleById(id);

            // After the reload, keep focus in our list.
            if (ActiveControl == schedulesGrid) {
                // Runs only when the grid already has focus. Focus moves to the preceding control
                // and then back into the grid.
                GetNextControl(ActiveControl, false).Select();
                schedulesGrid.Select();
            }
        }

        void OnPolicySelected(object e, PolicySelectedEventArgs x) {
            SleepSchedule p = schedulesGrid.SelectedSchedule();
            if (p != null) {
                // This is a reference comparison. Only a different policy object clears
                // IsWorkingTime and recomputes working time. Choosing the same policy still
                // updates LastChanged and refreshes the row and the main list.
                if ((object)p.SleepPlan != (object)x.Policy) {// if it changed
                    p.IsWorkingTime = false;
                    p.SleepPlan = x.Policy;
                    p.UpdateWorkingTime();
                }
                p.LastChanged = DateTime.Now;
                schedulesGrid.RefreshCurrentRow();
                schedulesGrid.UpdateDisplay();
                MainForm.Instance.RefreshSchedules();// update the main list
            }
        }

        /// <summary>
        /// Copies each field carried by the editor event onto the selected schedule and recomputes
        /// working time. The all-items box is then reset, since Enabled may have changed.
        /// </summary>
        void OnScheduleChanged(object e, ScheduleChangedEventArgs x) {
            SleepSchedule p = schedulesGrid.SelectedSchedule();
            p.Enabled = x.Enabled;
            p.Frequency = x.Schedule;
            p.StartTime = x.Start;
            p.EndTime = x.End;
            p.WakeAtEnd = x.WakeAtEnd;
            p.LastChanged = DateTime.Now;
            p.UpdateWorkingTime();
            schedulesGrid.RefreshSchedule(p);
            schedulesGrid.UpdateDisplay();
            allItemsCheckBox.SetCheckState(false);
            MainForm.Instance.RefreshSchedules();
        }

        internal void RefreshGrid() {
            schedulesGrid.UpdateDisplay();
        }

        void buttonNew_Click(object e, EventArgs x) {
            SleepSchedule p = PowerScheduler.CreateDefaultWakeSchedule();
            // Rows are reloaded first so that the new schedule's row exists before it is selected.
            schedulesGrid.LoadRows();
            schedulesGrid.SelectSchedule(p);

			MainForm.Instance.RefreshSchedules();
        }

        void buttonDelete_Click(object e, EventArgs x) {
            SleepSchedule p = schedulesGrid.SelectedSchedule();
            if (p != null) {
                // Fewer than two schedules means the selected one is the last, so a message is
                // shown in place of the delete confirmation. The main list is refreshed on every
                // path, even when nothing was removed.
                if (PowerScheduler.WakeSchedules.Count < 2)
                    MessageDialogs.ShowMessage(this, StringTable.LastScheduleMessage(), StringTable.GetString10(), false);
                else if (MessageDialogs.AskYesNo(this, StringTable.DeleteConfirmMessage())) {
					PowerScheduler.RemoveWakeSchedule(p);
                    schedulesGrid.LoadRows();
                }
            }

            MainForm.Instance.RefreshSchedules();
        }

        void buttonUp_Click(object e, EventArgs x) {
            SleepSchedule p = schedulesGrid.SelectedSchedule();
            // The handler beeps when nothing is selected or the move returns false. Otherwise it
            // reloads the rows and reselects the moved schedule.
            if (p != null && PowerScheduler.MoveWakeScheduleUp(p)) {
                schedulesGrid.LoadRows();
                schedulesGrid.SelectSchedule(p);
			}
			else
                PowerScheduler.PlayBeep(false);
        }

        void buttonDown_Click(object e, EventArgs x) {
            SleepSchedule p = schedulesGrid.SelectedSchedule();
            if (p != null && PowerScheduler.MoveWakeScheduleDown(p)) {
                schedulesGrid.LoadRows();
                schedulesGrid.SelectSchedule(p);
			}
			else
                PowerScheduler.PlayBeep(false);
        }

        void showHelpCheckBox_CheckedChanged(object e, EventArgs x) {
            PowerScheduler.Policy.ShowHelpSleepSettings = showHelpCheckBox.Checked;
            SetHelpVisible(showHelpCheckBox.Checked);
        }

        /// <summary>
        /// The help panel and splitter are shown or hidden together, and then the top-level
        /// controls are rebuilt.
        /// </summary>
        void SetHelpVisible(bool e) {
            helpPanel.Visible = e;
            splitter.Visible = e;
            ArrangePanels(true);
        }

        /// <summary>
        /// When rebuild is true, the form's top-level controls are cleared and re-added, with the
        /// help panel and splitter included only while help is shown. SendToBack makes the toolbar
        /// dock first, so it takes the top strip before the filling control claims what remains.
        /// </summary>
        void ArrangePanels(bool rebuild = true) {
            if (rebuild) {
                SuspendLayout();
                Controls.Clear();

                if (showHelpCheckBox.Checked) {
                    helpPanel.Controls.Clear();
                    helpPanel.Controls.Add(helpTextBox);
                    Controls.Add(helpPanel);

                    helpTextBox.Dock = DockStyle.Fill;

                    Controls.Add(splitter);
                }

                Controls.Add(toolbarPanel);
                Controls.Add(schedulesPanel);
                schedulesPanel.Dock = showHelpCheckBox.Checked ? DockStyle.Bottom : DockStyle.Fill;// when help hidden, fill to bottom of form
                toolbarPanel.SendToBack();

                ResumeLayout(true);
            }

            // fix cramped layouts:
            if (showHelpCheckBox.Checked && !MessageDialogs.IsFullyVisible(this, helpPanel))
                schedulesPanel.Height = schedulesPanel.MinimumSize.Height;
        }

        void helpPanel_Resize(object e, EventArgs x) {
            // need to redraw our border
            helpTextBox.Invalidate();

        }

		/// <summary>
		/// Disposing the components container also disposes the tooltip created with it.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null))
				components.Dispose();
            base.Dispose(disposing);
		}

		/// <summary>
		/// Sets up all controls and their handlers. The Controls order given here is replaced on
		/// Load when ArrangePanels rebuilds the form's controls.
		/// </summary>
		void InitializeComponent() {
            components = new System.ComponentModel.Container();
            DataGridViewCellStyle cell = new DataGridViewCellStyle();
            DataGridViewCellStyle cell2 = new DataGridViewCellStyle();
			viewManager = new ViewManagerControl();
            buttonDown = new Button();
            buttonUp = new Button();
            buttonDelete = new Button();
            buttonNew = new Button();
            titleLabel = new Label();
            editorsPanel = new Panel();
            policyPanel = new SleepPolicyPanel();
            scheduleEditor = new ScheduleEditor();
            showHelpCheckBox = new CheckBox();
            toolbarPanel = new Panel();
            allItemsCheckBox = new AllItemsCheckBox();
            schedulesPanel = new Panel();
            schedulesGrid = new SleepSchedulesGridView();
            splitter = new Splitter();
            helpPanel = new Panel();
            helpTextBox = new RichTextBox();
            toolTip = new BetterToolTip(components);
            editorsPanel.SuspendLayout();
            toolbarPanel.SuspendLayout();
            schedulesPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)schedulesGrid).BeginInit();
            helpPanel.SuspendLayout();
            SuspendLayout();
            // 
            // viewManager
            // 
            viewManager.Anchor =  ( AnchorStyles.Top | AnchorStyles.Right );
            viewManager.Location = new Point(553, 5);
            viewManager.Margin = new Padding(0);
            viewManager.Name = StringTable.ViewManagerName();
            viewManager.Size = new Size(63, 23);
            viewManager.TabIndex = 7;
            // 
            // buttonDown
            // 
            buttonDown.Location = new Point(281, 5);
            buttonDown.Name = StringTable.DownButtonName();
            buttonDown.Size = new Size(79, 23);
            buttonDown.TabIndex = 4;
            buttonDown.Text = StringTable.DownButtonText();
            toolTip.SetToolTip(buttonDown, StringTable.DownButtonToolTip());
            buttonDown.UseVisualStyleBackColor = true;
            buttonDown.Click += buttonDown_Click;
            // 
            // buttonUp
            // 
            buttonUp.Location = new Point(208, 5);
            buttonUp.Name = StringTable.UpButtonName();
            buttonUp.Size = new Size(67, 23);
            buttonUp.TabIndex = 3;
            buttonUp.Text = StringTable.UpButtonText();
            toolTip.SetToolTip(buttonUp, StringTable.UpButtonToolTip());
            buttonUp.UseVisualStyleBackColor = true;
            buttonUp.Click += buttonUp_Click;
            // 
            // buttonDelete
            // 
            buttonDelete.Location = new Point(145, 5);
            buttonDelete.Name = StringTable.DeleteButtonName();
            buttonDelete.Size = new Size(57, 23);
            buttonDelete.TabIndex = 2;
			buttonDelete.Text = StringTable.DeleteText();
            toolTip.SetToolTip(buttonDelete, StringTable.DeleteButtonToolTip());
            buttonDelete.UseVisualStyleBackColor = true;
            buttonDelete.Click += buttonDelete_Click;
            // 
            // buttonNew
            // 
            buttonNew.Location = new Point(103, 5);
            buttonNew.Name = StringTable.NewButtonName();
            buttonNew.Size = new Size(36, 23);
            buttonNew.TabIndex = 1;
			buttonNew.Text = StringTable.NewText();
            toolTip.SetToolTip(buttonNew, StringTable.NewButtonToolTip());
            buttonNew.UseVisualStyleBackColor = true;
            buttonNew.Click += buttonNew_Click;
            // 
            // titleLabel
            // 
            titleLabel.AutoSize = true;
            titleLabel.Location = new Point(10, 10);
            titleLabel.Name = StringTable.TitleLabelName();
            titleLabel.Size = new Size(88, 13);
            titleLabel.TabIndex = 0;
            titleLabel.Text = StringTable.TitleLabelText();
            // 
            // editorsPanel
            // 
            editorsPanel.Controls.Add(policyPanel);
            editorsPanel.Controls.Add(scheduleEditor);
            editorsPanel.Dock = DockStyle.Bottom;
            editorsPanel.Location = new Point(0, 89);
            editorsPanel.MinimumSize = new Size(620, 180);
            editorsPanel.Name = StringTable.EditorsPanelName();
            editorsPanel.Size = new Size(625, 217);
            editorsPanel.TabIndex = 1;
            // 
            // policyPanel
            // 
            policyPanel.Location = new Point(294, 3);
            policyPanel.Name = StringTable.PolicyPanelName();
            policyPanel.Size = new Size(333, 207);
            policyPanel.TabIndex = 1;
            // 
            // scheduleEditor
            // 
            scheduleEditor.Location = new Point(6, 3);
            scheduleEditor.Name = StringTable.ScheduleEditorName();
            scheduleEditor.Size = new Size(285, 207);
            scheduleEditor.TabIndex = 0;
            // 
            // showHelpCheckBox
            // 
            showHelpCheckBox.AutoSize = true;
            showHelpCheckBox.Location = new Point(447, 9);
            showHelpCheckBox.Name = StringTable.ShowHelpCheckBoxName();
            showHelpCheckBox.Size = new Size(76, 17);
            showHelpCheckBox.TabIndex = 6;
            showHelpCheckBox.Text = StringTable.ShowHelpCheckBoxText();
            toolTip.SetToolTip(showHelpCheckBox, StringTable.ShowHelpCheckBoxToolTip());
            showHelpCheckBox.UseVisualStyleBackColor = true;
            showHelpCheckBox.CheckedChanged += showHelpCheckBox_CheckedChanged;
            // 
            // toolbarPanel
            // 
            toolbarPanel.Controls.Add(allItemsCheckBox);
            toolbarPanel.Controls.Add(showHelpCheckBox);
            toolbarPanel.Controls.Add(buttonDown);
            toolbarPanel.Controls.Add(viewManager);
            toolbarPanel.Controls.Add(titleLabel);
            toolbarPanel.Controls.Add(buttonNew);
            toolbarPanel.Controls.Add(buttonUp);
            toolbarPanel.Controls.Add(buttonDelete);
            toolbarPanel.Dock = DockStyle.Top;
            toolbarPanel.Location = new Point(0, 0);
            toolbarPanel.Name = StringTable.ToolbarPanelName();
            toolbarPanel.Size = new Size(625, 34);
            toolbarPanel.TabIndex = 0;
            // 
            // allItemsCheckBox
            // 
            allItemsCheckBox.AutoSize = true;
            allItemsCheckBox.Location = new Point(369, 9);
            allItemsCheckBox.Name = StringTable.AllItemsCheckBoxName();
            allItemsCheckBox.Size = new Size(72, 17);
            allItemsCheckBox.TabIndex = 5;
            allItemsCheckBox.Text = StringTable.AllItemsCheckBoxText();
            allItemsCheckBox.ThreeState = true;
            toolTip.SetToolTip(allItemsCheckBox, StringTable.AllItemsCheckBoxToolTip());
            allItemsCheckBox.UseVisualStyleBackColor = true;
            // 
            // schedulesPanel
            // 
            schedulesPanel.Controls.Add(schedulesGrid);
            schedulesPanel.Controls.Add(editorsPanel);
            schedulesPanel.Dock = DockStyle.Bottom;
            schedulesPanel.Location = new Point(0, 119);
            schedulesPanel.MinimumSize = new Size(0, 306);
            schedulesPanel.Name = StringTable.ContainerPanelName();
            schedulesPanel.Size = new Size(625, 306);
            schedulesPanel.TabIndex = 3;
            // 
            // schedulesGrid
            // 
            schedulesGrid.AllowUserToAddRows = false;
            schedulesGrid.AllowUserToDeleteRows = false;
            schedulesGrid.AllowUserToResizeRows = false;
            schedulesGrid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            schedulesGrid.BackgroundColor = SystemColors.Control;
            schedulesGrid.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            cell.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            cell.BackColor = System.Drawing.SystemColors.Control;
            cell.Font = new System.Drawing.Font(StringTable.DefaultFontName(), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            cell.ForeColor = System.Drawing.SystemColors.WindowText;
            cell.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            cell.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            cell.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            schedulesGrid.ColumnHeadersDefaultCellStyle = cell;
            schedulesGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            cell2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            cell2.BackColor = System.Drawing.SystemColors.Control;
            cell2.Font = new System.Drawing.Font(StringTable.DefaultFontName(), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            cell2.ForeColor = System.Drawing.SystemColors.ControlText;
            cell2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            cell2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            cell2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            schedulesGrid.DefaultCellStyle = cell2;
            schedulesGrid.Location = new Point(3, 0);
            schedulesGrid.MultiSelect = false;
            schedulesGrid.Name = StringTable.SchedulesGridName();
            schedulesGrid.RowHeadersVisible = false;
            schedulesGrid.RowTemplate.Height = 20;
            schedulesGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            schedulesGrid.Size = new Size(619, 86);
            schedulesGrid.StandardTab = true;
            schedulesGrid.TabIndex = 0;
            // 
            // splitter
            // 
            splitter.Dock = DockStyle.Bottom;
            splitter.Location = new Point(0, 113);
            splitter.MinExtra = 100;
            splitter.MinSize = 100;
            splitter.Name = StringTable.SplitterName();
            splitter.Size = new Size(625, 6);
            splitter.TabIndex = 2;
            splitter.TabStop = false;
            // 
            // helpPanel
            // 
            helpPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            helpPanel.Controls.Add(helpTextBox);
            helpPanel.Dock = DockStyle.Fill;
            helpPanel.Location = new Point(0, 34);
            helpPanel.MinimumSize = new Size(2, 65);
            helpPanel.Name = StringTable.HelpPanelName();
            helpPanel.Size = new Size(625, 79);
            helpPanel.TabIndex = 1;
            helpPanel.Visible = false;
            helpPanel.Resize += helpPanel_Resize;
            // 
            // helpTextBox
            // 
            helpTextBox.BackColor = SystemColors.Info;
            helpTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            helpTextBox.Dock = DockStyle.Fill;
            helpTextBox.Location = new Point(0, 0);
            helpTextBox.Name = StringTable.HelpTextBoxName();
            helpTextBox.ReadOnly = true;
            helpTextBox.ShowSelectionMargin = true;
            helpTextBox.Size = new Size(623, 77);
            helpTextBox.TabIndex = 0;
            helpTextBox.Text = StringTable.GetString10();
            // 
            // toolTip
            // 
            toolTip.AutoPopDelay = 8000;
            toolTip.InitialDelay = 500;
            toolTip.ReshowDelay = 100;
            // 
            // SleepSchedulesForm
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(625, 425);
            Controls.Add(helpPanel);
            Controls.Add(splitter);
            Controls.Add(schedulesPanel);
            Controls.Add(toolbarPanel);
            MaximizeBox = false;
            MinimizeBox = false;
            MinimumSize = new Size(641, 464);
            Name = StringTable.FormName();
            Text = StringTable.SleepSchedulesTitle();
            FormClosed += SleepSchedulesForm_FormClosed;
            Load += SleepSchedulesForm_Load;
            SizeChanged += SleepSchedulesForm_SizeChanged;
            editorsPanel.ResumeLayout(false);
            toolbarPanel.ResumeLayout(false);
            toolbarPanel.PerformLayout();
            schedulesPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)schedulesGrid).EndInit();
            helpPanel.ResumeLayout(false);
            ResumeLayout(false);

        }

        /// <summary>
        /// Total row count for the all-items box. User row-adding is off, so no placeholder row is
        /// included.
        /// </summary>
        int GetRowCount() {
            return schedulesGrid.Rows.Count;
        }

        /// <summary>
        /// Enabled count as tracked by the grid. Together with GetRowCount, it lets the all-items
        /// box decide between checked, unchecked and mixed.
        /// </summary>
        int GetEnabledCount() {
            return schedulesGrid.EnabledCount;
        }
    }
}
