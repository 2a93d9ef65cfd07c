/*
 * Shows the stay-awake programs in a grid and allows at most one window through the static
 * Instance field. Load restores the saved geometry, wires the check-all box to the grid, builds
 * the columns, subscribes to row changes and loads the rows. FormClosed undoes this in reverse: it
 * suspends refresh, unsubscribes, saves the geometry and clears Instance. Showing or hiding help
 * rebuilds the docked panels in a fixed order. Minimizing hides the window and takes it off the
 * taskbar.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Activation;
using Localization;

namespace Sleeper
{
    /// <summary>
    /// Lists the stay-awake programs of the settings file with their live state. Programs are
    /// enabled, disabled and reordered here; they are added and removed only in the settings file.
    /// </summary>
    public class StayAwakeProgramsForm : Form
    {
        /// <summary>
        /// ShowWindow tests this field to decide whether to create a new window or reuse the open
        /// one.
        /// </summary>
        internal static StayAwakeProgramsForm Instance;
        private System.ComponentModel.IContainer components;
        private Panel toolbarPanel;
        private Panel programsPanel;
        private Panel helpPanel;
        private Label titleLabel;
        private Button buttonUp;
        private Button buttonDown;
        private AllItemsCheckBox allItemsCheckBox;
        private CheckBox showHelpCheckBox;
        private Splitter splitter;
        private RichTextBox helpTextBox;
        private StayAwakeProgramsGridView programsGrid;
        private BetterToolTip toolTip;

        public StayAwakeProgramsForm()
        {
            // Set before the controls exist and cleared only in FormClosed, so the open window
            // can be found again.
            Instance = this;
            InitializeComponent();
            Icon = Icon.ExtractAssociatedIcon(Application.ExecutablePath);
            // The prefix is put in front of the title set in InitializeComponent.
            Text = StringTable.TitlePrefix() + Text;
        }

        /// <summary>
        /// Opens the window, or shows and activates the one already open.
        /// </summary>
        internal static void ShowWindow()
        {
            if (Instance == null)
            {
                // The constructor stores the new form in Instance, so the next call takes the else
                // branch.
                new StayAwakeProgramsForm().Show();
            }
            else
            {
                Instance.ShowAndActivate();
            }
        }

        private void ShowAndActivate()
        {
            Show();
            // Setting Normal fires SizeChanged, which shows the window again and puts it back on
            // the taskbar after a minimize hid it.
            WindowState = FormWindowState.Normal;
            Focus();
            BringToFront();
        }

        internal void SetWindowState(bool visible)
        {
            // FormClosed passes false; the flag is handed to CaptureFrom together with the form.
            PowerScheduler.Policy.StayAwakeProgramsWindowGeometry.CaptureFrom(this, visible);
        }

        private void StayAwakeProgramsForm_Load(object sender, EventArgs e)
        {
            PowerScheduler.Policy.StayAwakeProgramsWindowGeometry.ApplyTo(this);
            MainForm.PositionChild(this);

            // The check-all box reads the row count and the checked count from these delegates and
            // checks or clears every program through SetAllChecked.
            allItemsCheckBox.GetNumberOfItems = GetRowCount;
            allItemsCheckBox.GetNumberOfSelectedItems = programsGrid.CountCheckedItems;
            allItemsCheckBox.SetSelectedItems = programsGrid.SetAllChecked;

            // Rows cannot be added before the columns exist.
            programsGrid.BuildColumns();
            // Removed again in FormClosed, so the grid stops calling OnRowChanged once the window
            // is closed.
            programsGrid.AddRowChangedHandler(OnRowChanged);
            programsGrid.ReloadItems();

            showHelpCheckBox.Checked = PowerScheduler.Policy.ShowHelpStayAwakePrograms;
            SetHelpVisible(showHelpCheckBox.Checked);
            // One policy setting switches both the toolbar tooltips and the grid's cell tooltips.
            toolTip.Active = programsGrid.ShowCellToolTips = PowerScheduler.Policy.EnableTooltips;

            // The splitter leaves room for the toolbar and the help panel's minimum height, and
            // never shrinks the programs panel below its own.
            splitter.MinExtra = toolbarPanel.Height + helpPanel.MinimumSize.Height;
            // These values replace the 100-pixel limits set in InitializeComponent.
            splitter.MinSize = programsPanel.MinimumSize.Height;
            ArrangePanels(true);
        }

        private void StayAwakeProgramsForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Refresh is suspended before unsubscribing, and the geometry is saved with visible
            // false before Instance is cleared.
            programsGrid.SuspendRefresh();
            programsGrid.RemoveRowChangedHandler(OnRowChanged);
            SetWindowState(false);
            Instance = null;
        }

        private void StayAwakeProgramsForm_SizeChanged(object sender, EventArgs e)
        {
            // Minimized, the window is hidden and off the taskbar, like the other windows.
            if (WindowState == FormWindowState.Minimized)
            {
                Hide();
                ShowInTaskbar = false;
            }
            else
            {
                Show();
                ShowInTaskbar = true;
                // After a resize only the help panel's visibility is checked; the controls are not
                // added again.
                ArrangePanels(false);
            }
        }

        private int GetRowCount()
        {
            return programsGrid.Rows.Count;
        }

        private void OnRowChanged(object sender, RowChangedArgs e)
        {
            // Lets the check-all box refresh its state after any change to a row.
            allItemsCheckBox.SetCheckState(false);
        }

        private void buttonUp_Click(object sender, EventArgs e)
        {
            MoveCurrentProgram(PowerScheduler.MoveTaskUp);
        }

        private void buttonDown_Click(object sender, EventArgs e)
        {
            MoveCurrentProgram(PowerScheduler.MoveTaskDown);
        }

        /// <summary>
        /// Moves the selected program and keeps it selected; beeps when it cannot move.
        /// </summary>
        private void MoveCurrentProgram(Func<PolicyNames, bool> move)
        {
            PolicyNames program = programsGrid.GetCurrentItem();
            // The move is not tried when nothing is selected, and both that case and a move that
            // returns false lead to the beep.
            if (program != null && move(program))
            {
                // The rows are reloaded to show the new order, then the same program is selected
                // again.
                programsGrid.ReloadItems();
                programsGrid.SelectItem(program);
            }
            else
            {
                PowerScheduler.PlayBeep(false);
            }
        }

        private void showHelpCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Stored in the policy so that Load shows the help panel the same way next time.
            PowerScheduler.Policy.ShowHelpStayAwakePrograms = showHelpCheckBox.Checked;
            SetHelpVisible(showHelpCheckBox.Checked);
        }

        private void SetHelpVisible(bool visible)
        {
            helpPanel.Visible = visible;
            splitter.Visible = visible;
            ArrangePanels(true);
        }

        private void ArrangePanels(bool rebuild)
        {
            if (rebuild)
            {
                // Docked controls claim their edges in reverse order of adding, so all are added
                // again in a fixed order.
                SuspendLayout();
                Controls.Clear();
                if (showHelpCheckBox.Checked)
                {
                    Controls.Add(helpPanel);
                    Controls.Add(splitter);
                }
                Controls.Add(toolbarPanel);
                Controls.Add(programsPanel);
                // Without help, the programs panel fills everything below the toolbar. With help,
                // it docks at the bottom under the splitter and the help panel fills the space
                // left above.
                programsPanel.Dock = showHelpCheckBox.Checked ? DockStyle.Bottom : DockStyle.Fill;
                // SendToBack moves the toolbar to the end of the collection, so it docks first and
                // takes the full top edge before the bottom-docked panels.
                toolbarPanel.SendToBack();
                ResumeLayout(true);
            }
            if (showHelpCheckBox.Checked && !MessageDialogs.IsFullyVisible(this, helpPanel))
            {
                // If the help panel does not fit in the window, the programs panel shrinks to its
                // minimum height of 150 to make room for it.
                programsPanel.Height = programsPanel.MinimumSize.Height;
            }
        }

        private void helpPanel_Resize(object sender, EventArgs e)
        {
            // Repaints the help text each time the panel's size changes.
            helpTextBox.Invalidate();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            toolbarPanel = new Panel();
            programsPanel = new Panel();
            helpPanel = new Panel();
            titleLabel = new Label();
            buttonUp = new Button();
            buttonDown = new Button();
            allItemsCheckBox = new AllItemsCheckBox();
            showHelpCheckBox = new CheckBox();
            splitter = new Splitter();
            helpTextBox = new RichTextBox();
            programsGrid = new StayAwakeProgramsGridView();
            toolTip = new BetterToolTip(components);
            toolbarPanel.SuspendLayout();
            programsPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)programsGrid).BeginInit();
            helpPanel.SuspendLayout();
            SuspendLayout();
            //
            // titleLabel
            //
            titleLabel.AutoSize = true;
            titleLabel.Location = new Point(10, 10);
            titleLabel.Name = "titleLabel";
            titleLabel.TabIndex = 0;
            titleLabel.Text = "Programs:";
            //
            // buttonUp
            //
            buttonUp.Location = new Point(80, 5);
            buttonUp.Name = "buttonUp";
            buttonUp.Size = new Size(67, 23);
            buttonUp.TabIndex = 1;
            buttonUp.Text = "&Up";
            toolTip.SetToolTip(buttonUp, "Moves the selected program up the list.");
            buttonUp.UseVisualStyleBackColor = true;
            buttonUp.Click += buttonUp_Click;
            //
            // buttonDown
            //
            buttonDown.Location = new Point(153, 5);
            buttonDown.Name = "buttonDown";
            buttonDown.Size = new Size(67, 23);
            buttonDown.TabIndex = 2;
            buttonDown.Text = "D&own";
            toolTip.SetToolTip(buttonDown, "Moves the selected program down the list.");
            buttonDown.UseVisualStyleBackColor = true;
            buttonDown.Click += buttonDown_Click;
            //
            // allItemsCheckBox
            //
            allItemsCheckBox.AutoSize = true;
            allItemsCheckBox.Location = new Point(236, 9);
            allItemsCheckBox.Name = "allItemsCheckBox";
            allItemsCheckBox.TabIndex = 3;
            allItemsCheckBox.Text = "Check &All";
            allItemsCheckBox.ThreeState = true;
            toolTip.SetToolTip(allItemsCheckBox, "Enables or disables all programs in the list.");
            allItemsCheckBox.UseVisualStyleBackColor = true;
            //
            // showHelpCheckBox
            //
            showHelpCheckBox.AutoSize = true;
            showHelpCheckBox.Location = new Point(330, 9);
            showHelpCheckBox.Name = "showHelpCheckBox";
            showHelpCheckBox.TabIndex = 4;
            showHelpCheckBox.Text = "Show &Help";
            toolTip.SetToolTip(showHelpCheckBox, "Shows an area above the list that explains this window.");
            showHelpCheckBox.UseVisualStyleBackColor = true;
            showHelpCheckBox.CheckedChanged += showHelpCheckBox_CheckedChanged;
            //
            // toolbarPanel
            //
            toolbarPanel.Controls.Add(titleLabel);
            toolbarPanel.Controls.Add(buttonUp);
            toolbarPanel.Controls.Add(buttonDown);
            toolbarPanel.Controls.Add(allItemsCheckBox);
            toolbarPanel.Controls.Add(showHelpCheckBox);
            toolbarPanel.Dock = DockStyle.Top;
            toolbarPanel.Location = new Point(0, 0);
            toolbarPanel.MinimumSize = new Size(0, 34);
            toolbarPanel.Name = "toolbarPanel";
            toolbarPanel.Size = new Size(646, 34);
            toolbarPanel.TabIndex = 0;
            //
            // programsGrid
            //
            programsGrid.AllowUserToAddRows = false;
            programsGrid.AllowUserToDeleteRows = false;
            programsGrid.AllowUserToResizeRows = false;
            programsGrid.BackgroundColor = SystemColors.Control;
            programsGrid.CellBorderStyle = DataGridViewCellBorderStyle.None;
            programsGrid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            programsGrid.Dock = DockStyle.Fill;
            programsGrid.MultiSelect = false;
            programsGrid.Name = "programsGrid";
            programsGrid.RowHeadersVisible = false;
            programsGrid.RowTemplate.Height = 20;
            programsGrid.SelectionMode = DataGridViewSelectionMode.CellSelect;
            programsGrid.StandardTab = true;
            programsGrid.TabIndex = 0;
            //
            // programsPanel
            //
            programsPanel.Controls.Add(programsGrid);
            programsPanel.Dock = DockStyle.Bottom;
            programsPanel.MinimumSize = new Size(0, 150);
            programsPanel.Name = "programsPanel";
            programsPanel.Size = new Size(646, 300);
            programsPanel.TabIndex = 3;
            //
            // splitter
            //
            splitter.Dock = DockStyle.Bottom;
            splitter.MinExtra = 100;
            splitter.MinSize = 100;
            splitter.Name = "splitter";
            splitter.Size = new Size(646, 6);
            splitter.TabIndex = 2;
            splitter.TabStop = false;
            //
            // helpTextBox
            //
            helpTextBox.BackColor = SystemColors.Info;
            helpTextBox.BorderStyle = BorderStyle.None;
            helpTextBox.Dock = DockStyle.Fill;
            helpTextBox.Name = "helpTextBox";
            helpTextBox.ReadOnly = true;
            helpTextBox.ShowSelectionMargin = true;
            helpTextBox.TabIndex = 0;
            helpTextBox.Text = "While an enabled program runs, the computer does not go to sleep. With the Simple method "
                + "it is enough that the program runs; with Maximum or Average its CPU or disk load over the last "
                + "interval must also be above its threshold. A marker shows the programs keeping the computer awake now. "
                + "Programs are added and removed in the settings file.";
            //
            // helpPanel
            //
            helpPanel.BorderStyle = BorderStyle.FixedSingle;
            helpPanel.Controls.Add(helpTextBox);
            helpPanel.Dock = DockStyle.Fill;
            helpPanel.MinimumSize = new Size(2, 65);
            helpPanel.Name = "helpPanel";
            helpPanel.Size = new Size(646, 79);
            helpPanel.TabIndex = 1;
            helpPanel.Visible = false;
            helpPanel.Resize += helpPanel_Resize;
            //
            // toolTip
            //
            toolTip.AutoPopDelay = 8000;
            toolTip.InitialDelay = 500;
            toolTip.ReshowDelay = 100;
            //
            // StayAwakeProgramsForm
            //
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(646, 425);
            Controls.Add(helpPanel);
            Controls.Add(splitter);
            Controls.Add(programsPanel);
            Controls.Add(toolbarPanel);
            MaximizeBox = false;
            MinimizeBox = false;
            MinimumSize = new Size(640, 300);
            Name = "StayAwakeProgramsForm";
            Text = "Stay-Awake Programs";
            FormClosed += StayAwakeProgramsForm_FormClosed;
            Load += StayAwakeProgramsForm_Load;
            SizeChanged += StayAwakeProgramsForm_SizeChanged;
            toolbarPanel.ResumeLayout(false);
            toolbarPanel.PerformLayout();
            programsPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)programsGrid).EndInit();
            helpPanel.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
