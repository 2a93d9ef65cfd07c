using System;
using System.Windows.Forms;
using Activation;
using Localization;
using Models;
using Path = System.IO.Path;

namespace Sleeper
{
    /// <summary>
    /// A panel that holds the controls and their logic for checking external processes and
    /// taking actions based on their results.
    /// </summary>
    public class TaskPanel : BetterUserControl
    {
        /// <summary>
        /// A boolean value indicating whether the settings are currently being populated into the panel.
        /// If so, event handlers for the panel controls return without acting; this prevents constant updates
        /// of the settings while the control values are being reset.
        /// </summary>
        private bool _isLoading = false;

        /// <summary>
        /// Reference to the task item this panel displays.  It is used to replace the item's settings
        /// when the "Remove Task" button is pressed.
        /// </summary>
        private TaskItem _action;

        /// <summary>
        /// Reference to the task settings this panel displays.
        /// </summary>
        private TaskSettings _externalAction;

        /// <summary>
        /// Event for when conditions of this panel or its settings are updated.
        /// </summary>
        private EventHandler<EventArgs> SubscriptionUpdated;

        /// <summary>
        /// Design container.
        /// </summary>
        #pragma warning disable IDE1006
        private System.ComponentModel.IContainer components;
        #pragma warning restore IDE1006

        /// <summary>
        /// Group box holding this panel.
        /// </summary>
        private GroupBox _externalTaskBox;

        /// <summary>
        /// Checkbox enabling this panel's External Task checking condition.
        /// </summary>
        private CheckBox _externalTaskCheckBox;

        /// <summary>
        /// Textbox for the external Task Name.
        /// </summary>
        private TextBox _externalTaskTextBox;

        /// <summary>
        /// Label naming the "Task Name" as the task name of the external Task we need to check.
        /// </summary>
        private Label _externalTaskNameLabel;

        /// <summary>
        /// Browse button for finding the application we need to run to launch or take control of the
        /// external Task.
        /// </summary>
        private Button _externalTaskBrowseButton;

        /// <summary>
        /// Textbox holding the path of the application that controls the external Task.
        /// </summary>
        private TextBox _externalTaskAppTextBox;

        /// <summary>
        /// Label naming the "Controlling App" as the executable of the application we need to run to
        /// launch or take control of the external Task.
        /// </summary>
        private Label _externalTaskAppNameLabel;

        /// <summary>
        /// Remove Task button.
        /// </summary>
        private Button _removeExternalTaskButton;

        /// <summary>
        /// Find matching externalTasks button.
        /// </summary>
        private Button _findMatchingExternalTaskButton;

        /// <summary>
        /// Label naming the "condition" or conditions the external task under observation must have for this
        /// check as true.
        /// </summary>
        private Label _externalTaskMatchLabel;
        
        /// <summary>
        /// Disclosure for the external Task match conditions.
        /// </summary>
        private Label _externalTaskMatchDisclosure;

        /// <summary>
        /// Forget app after task quits.
        /// </summary>
        private CheckBox _forgetApplicationCheckBox;
        
        /// <summary>
        /// Dialog to open when browsing for the external application path.
        /// </summary>
        private OpenFileDialog _applicationOpenFileDialog;

        /// <summary>
        /// Tooltip display for the panel's controls.
        /// </summary>
        private ToolTip _tooltip;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public TaskPanel()
        {
            // Until LoadItem is called, the controls are enabled and _externalAction is null. The
            // change handlers still ignore edits because of their null check.
            InitializeComponent();
        }

        /// <summary>
        /// Populates the user interface controls in this panel with data from the given task item.
        /// </summary>
        /// <param name="item">The task item to reference</param>
        internal void LoadItem(TaskItem item)
        {
            _action = item;

            // Reset values on all controls.
            if (item != null)
            {
                // Prevent updates of the settings during the initial population of these controls.
                _externalAction = item.Task;
                // Set before any control is written. Assigning Checked or Text raises
                // CheckedChanged or TextChanged, and without this flag every handler would write
                // the value straight back into the settings and fire a notification for each
                // control.
                _isLoading = true;

                // Controls are enabled before they are populated so the panel is usable once
                // loading ends, including after an earlier call with a null item disabled them.
                ToggleControlState(true);

                // Populate the settings into the controls.
                _externalTaskCheckBox.Checked = _externalAction.Enabled;
                _externalTaskAppTextBox.Text = _externalAction.Target;
                _externalTaskTextBox.Text = _externalAction.Arguments;
                _forgetApplicationCheckBox.Checked = _externalAction.StartMinimized;

                // This relies on _externalAction having just been set from item.Settings.
                // RefreshSummary has no null guard of its own.
                RefreshSummary();

                // The flag must be cleared before returning. Otherwise later user edits would be
                // ignored by every handler.
                _isLoading = false;
                return;
            }

            // Without a task item, clear all controls and disable them.
            _externalAction = null;
            _externalTaskCheckBox.Checked = false;
            _externalTaskAppTextBox.Text = string.Empty;
            _externalTaskTextBox.Text = string.Empty;
            _forgetApplicationCheckBox.Checked = false;
            _externalTaskMatchDisclosure.Text = string.Empty;
            // Disabled last, after the values are cleared, so the panel shows as empty and cannot
            // be edited until a new item is loaded.
            ToggleControlState(false);
        }

        /// <summary>
        /// Updates the tooltip activity state from the options.
        /// </summary>
        internal void RefreshTooltips()
        {
            // This reads the shared tooltip option each time it is called. Callers must call it
            // again after the option changes.
            _tooltip.Active = PowerScheduler.Policy.EnableTooltips;
        }

        ///<summary>
        /// Toggles the enabled state of all controls in this panel.
        ///</summary>
        ///<param name="state">true to enable, false to disable</param>
        private void ToggleControlState(bool state)
        {
            _externalTaskCheckBox.Enabled = state;
            _externalTaskTextBox.Enabled = state;
            _externalTaskBrowseButton.Enabled = state;
            _externalTaskAppTextBox.Enabled = state;
            _forgetApplicationCheckBox.Enabled = state;
            _removeExternalTaskButton.Enabled = state;
            _findMatchingExternalTaskButton.Enabled = state;
        }

        /// <summary>
        /// Updates text label containing the match summary.
        /// </summary>
        internal void RefreshSummary() { _externalTaskMatchDisclosure.Text = _externalAction.GetLastRunText(); }

        /// <summary>
        /// Adds a listener for updates of this panel's settings.
        /// </summary>
        /// <param name="handler">The listener to add.</param>
        internal void SubscribeSettingsChanged(EventHandler<EventArgs> handler)
        {
            // Adding the same handler twice means it is invoked twice per update.
            SubscriptionUpdated += handler;
        }

        /// <summary>
        /// Removes a listener for updates of this panel's settings.
        /// </summary>
        /// <param name="handler">The listener to remove.</param>
        internal void UnsubscribeSettingsChanged(EventHandler<EventArgs> handler)
        {
            // Removing a handler that was never added has no effect.
            SubscriptionUpdated -= handler;
        }

        /// <summary>
        /// Fires off an update event when a general event invocation needs to take place.
        /// </summary>
        private void FireNotifySubscriptionUpdated()
        {
            // Subscribers receive a null sender, so they cannot tell which panel raised the event.
            SubscriptionUpdated?.Invoke(null, new EventArgs());
        }

        /// <summary>
        /// Updates settings on check box change.
        /// </summary>
        /// <param name="sender">Event sender </param>
        /// <param name="e">Event arguments.</param>
        private void UpdateEnableCheckingOnChange(object sender, EventArgs e)
        {
            // Changes are ignored while loading or when no settings are attached. The same rule
            // applies in the other change handlers.
            if (_isLoading || _externalAction == null) return;

            _externalAction.Enabled = _externalTaskCheckBox.Checked;
            FireNotifySubscriptionUpdated();
        }

        /// <summary>
        /// Updates settings on external task textbox update.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments.</param>
        private void UpdateExternalAppOnChange(object sender, EventArgs e)
        {
            if (_isLoading || _externalAction == null) return;

            // The TaskID textbox maps to Application, not ApplicationFile.
            _externalAction.Arguments = _externalTaskTextBox.Text;
            FireNotifySubscriptionUpdated();
        }

        /// <summary>
        /// Updates settings on external task path textbox update.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments.</param>
        private void UpdateExternalAppFileOnChange(object sender, EventArgs e)
        {
            if (_isLoading || _externalAction == null) return;

            // Each keystroke updates ApplicationFile and fires a notification. The path is not
            // validated here.
            _externalAction.Target = _externalTaskAppTextBox.Text;
            FireNotifySubscriptionUpdated();
        }

        /// <summary>
        /// Checks the file selection and refreshes the match summary.
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event arguments</param>
        private void UpdateActions(object sender, EventArgs e)
        {
            // This is a button click, so it does not check _isLoading. It only needs settings to
            // be present.
            if (_externalAction == null) return;

            if (!_externalAction.Run())
            {
                MessageDialogs.ShowMessage(this, StringTable.GetInvalidCodeParameterHeader(),
                    StringTable.GetString10(), false);
            }

            // Update the synopsis.
            RefreshSummary();
            FireNotifySubscriptionUpdated();
        }

        /// <summary>
        /// Updates settings on forget closed app checkbox update.
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event arguments</param>
        private void UpdateForgetOnChange(object sender, EventArgs e)
        {
            if (_isLoading || _externalAction == null) return;

            _externalAction.StartMinimized = _forgetApplicationCheckBox.Checked;
            FireNotifySubscriptionUpdated();
        }

        /// <summary>
        /// Opens a dialog for selecting the controlling app.
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event arguments</param>
        private void OpenTaskDialog(object sender, EventArgs e)
        {
            _applicationOpenFileDialog.Title = StringTable.GetBrowseForAppTitle();
            // The dialog opens preselected on the path currently in the textbox.
            _applicationOpenFileDialog.FileName = _externalTaskAppTextBox.Text;
            _applicationOpenFileDialog.Filter = StringTable.GetAppExecutableFilter();
            _applicationOpenFileDialog.FilterIndex = 1;
            // The Personal folder is the fallback. It is replaced below when the current path has
            // an existing directory.
            _applicationOpenFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            try
            {
                // GetDirectoryName can throw for text that is not a valid path. The empty catch
                // keeps the fallback folder in that case. For an empty path, Directory.Exists
                // receives a null or empty value and returns false.
                string filePath = Path.GetDirectoryName(_externalTaskAppTextBox.Text);
                if (System.IO.Directory.Exists(filePath))
                    _applicationOpenFileDialog.InitialDirectory = filePath;
            }
            catch (Exception)
            {
            }

            // After the dialog closes, the process's current directory is restored to what it was
            // before browsing.
            _applicationOpenFileDialog.RestoreDirectory = true;
            _applicationOpenFileDialog.CheckPathExists = true;
            _applicationOpenFileDialog.CheckFileExists = true;
            if (_applicationOpenFileDialog.ShowDialog() == DialogResult.OK)
            {
                // Setting Text raises TextChanged, so UpdateExternalAppFileOnChange stores the
                // path and notifies subscribers. Nothing is changed when the dialog is cancelled.
                _externalTaskAppTextBox.Text = _applicationOpenFileDialog.FileName;
            }
        }

        /// <summary>
        /// Resets the task settings when the task removal button is pressed.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments.</param>
        private void RemoveExternalTask(object sender, EventArgs e)
        {
            // The confirmation dialog is shown only when an item is loaded. Cancelling it leaves
            // the settings untouched.
            if (_action == null || !MessageDialogs.AskYesNo(this,
                StringTable.GetRemoveExternalTaskBody())) return;

            // Both the item and the panel's own reference get the same new TaskSettings. LoadItem
            // reads item.Settings, so reloading shows the defaults, and _isLoading suppresses the
            // per-control events during that reload.
            _action.Task = _externalAction = new TaskSettings();
            LoadItem(_action);

            // This is the single notification for the removal, since the reload above fires none.
            FireNotifySubscriptionUpdated();
        }

        /// <summary>
        /// Cleans up unused environment objects.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // components owns the tooltip, so disposing it releases the tooltip as well.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            _externalTaskBox = new GroupBox();
            _forgetApplicationCheckBox = new CheckBox();
            _removeExternalTaskButton = new Button();
            _findMatchingExternalTaskButton = new Button();
            _externalTaskMatchLabel = new Label();
            _externalTaskMatchDisclosure = new Label();
            _externalTaskTextBox = new TextBox();
            _externalTaskNameLabel = new Label();
            _externalTaskBrowseButton = new Button();
            _externalTaskAppTextBox = new TextBox();
            _externalTaskAppNameLabel = new Label();
            _externalTaskCheckBox = new CheckBox();
            _applicationOpenFileDialog = new OpenFileDialog();
            _tooltip = new ToolTip(components);
            _externalTaskBox.SuspendLayout();
            SuspendLayout();
            // 
            // _externalTaskBox
            // 
            _externalTaskBox.Controls.Add(_forgetApplicationCheckBox);
            _externalTaskBox.Controls.Add(_removeExternalTaskButton);
            _externalTaskBox.Controls.Add(_findMatchingExternalTaskButton);
            _externalTaskBox.Controls.Add(_externalTaskMatchLabel);
            _externalTaskBox.Controls.Add(_externalTaskMatchDisclosure);
            _externalTaskBox.Controls.Add(_externalTaskTextBox);
            _externalTaskBox.Controls.Add(_externalTaskNameLabel);
            _externalTaskBox.Controls.Add(_externalTaskBrowseButton);
            _externalTaskBox.Controls.Add(_externalTaskAppTextBox);
            _externalTaskBox.Controls.Add(_externalTaskAppNameLabel);
            _externalTaskBox.Controls.Add(_externalTaskCheckBox);
            _externalTaskBox.Dock = DockStyle.Fill;
            _externalTaskBox.Location = new System.Drawing.Point(0, 0);
            _externalTaskBox.Name = "_externalTaskBox";
            _externalTaskBox.Size = new System.Drawing.Size(325, 202);
            _externalTaskBox.TabIndex = 0;
            _externalTaskBox.TabStop = false;
            _externalTaskBox.Text = "When External Task Running ଯ";
            // 
            // _forgetApplicationCheckBox
            // 
            _forgetApplicationCheckBox.AutoSize = true;
            _forgetApplicationCheckBox.Location = new System.Drawing.Point(20, 179);
            _forgetApplicationCheckBox.Name = "_forgetApplicationCheckBox";
            _forgetApplicationCheckBox.Size = new System.Drawing.Size(96, 17);
            _forgetApplicationCheckBox.TabIndex = 9;
            _forgetApplicationCheckBox.Text = "Forget This App";
            _tooltip.SetToolTip(_forgetApplicationCheckBox,
                "If checked, Sleeper removes this app from the Desired program list after the app closes");
            _forgetApplicationCheckBox.UseVisualStyleBackColor = true;
            _forgetApplicationCheckBox.CheckedChanged += UpdateForgetOnChange;
            // 
            // _removeExternalTaskButton
            // 
            _removeExternalTaskButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            _removeExternalTaskButton.Location = new System.Drawing.Point(224, 176);
            _removeExternalTaskButton.Name = "_removeExternalTaskButton";
            _removeExternalTaskButton.Size = new System.Drawing.Size(83, 23);
            _removeExternalTaskButton.TabIndex = 10;
            _removeExternalTaskButton.Text = "Remove Task";
            _tooltip.SetToolTip(_removeExternalTaskButton,
                "Remove this task setup data.  \nSleeper will no longer wait for this task or launch its controlling app when pausing.");
            _removeExternalTaskButton.UseVisualStyleBackColor = true;
            _removeExternalTaskButton.Click += RemoveExternalTask;
            // 
            // _findMatchingExternalTaskButton
            // 
            _findMatchingExternalTaskButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            _findMatchingExternalTaskButton.Location = new System.Drawing.Point(224, 145);
            _findMatchingExternalTaskButton.Name = "_findMatchingExternalTaskButton";
            _findMatchingExternalTaskButton.Size = new System.Drawing.Size(83, 23);
            _findMatchingExternalTaskButton.TabIndex = 8;
            _findMatchingExternalTaskButton.Text = "Find Task";
            _tooltip.SetToolTip(_findMatchingExternalTaskButton, "Find tasks matching the name for this TaskID to aid task monitoring, \nor find optional subscribed tasks.");
            _findMatchingExternalTaskButton.UseVisualStyleBackColor = true;
            _findMatchingExternalTaskButton.Click += UpdateActions;
            // 
            // _externalTaskMatchLabel
            // 
            _externalTaskMatchLabel.AutoSize = true;
            _externalTaskMatchLabel.Location = new System.Drawing.Point(17, 127);
            _externalTaskMatchLabel.Name = "_externalTaskMatchLabel";
            _externalTaskMatchLabel.Size = new System.Drawing.Size(67, 13);
            _externalTaskMatchLabel.TabIndex = 6;
            _externalTaskMatchLabel.Text = "TaskID Match:";
            // 
            // _externalTaskMatchDisclosure
            // 
            _externalTaskMatchDisclosure.BackColor = System.Drawing.SystemColors.ControlLightLight;
            _externalTaskMatchDisclosure.BorderStyle = BorderStyle.FixedSingle;
            _externalTaskMatchDisclosure.Location = new System.Drawing.Point(20, 146);
            _externalTaskMatchDisclosure.Name = "_externalTaskMatchDisclosure";
            _externalTaskMatchDisclosure.Size = new System.Drawing.Size(121, 20);
            _externalTaskMatchDisclosure.TabIndex = 7;
            _externalTaskMatchDisclosure.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            _tooltip.SetToolTip(_externalTaskMatchDisclosure,
                "Sleeper can match by one or more task properties.");
            // 
            // _externalTaskTextBox
            // 
            _externalTaskTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            _externalTaskTextBox.Location = new System.Drawing.Point(20, 97);
            _externalTaskTextBox.Name = "_externalTaskTextBox";
            _externalTaskTextBox.Size = new System.Drawing.Size(288, 20);
            _externalTaskTextBox.TabIndex = 5;
            _tooltip.SetToolTip(_externalTaskTextBox, "Unique name of task or application to run.");
            _externalTaskTextBox.TextChanged += UpdateExternalAppOnChange;
            // 
            // _externalTaskNameLabel
            // 
            _externalTaskNameLabel.AutoSize = true;
            _externalTaskNameLabel.Location = new System.Drawing.Point(17, 79);
            _externalTaskNameLabel.Name = "_externalTaskNameLabel";
            _externalTaskNameLabel.Size = new System.Drawing.Size(98, 13);
            _externalTaskNameLabel.TabIndex = 4;
            _externalTaskNameLabel.Text = "TaskID:";
            // 
            // _externalTaskBrowseButton
            // 
            _externalTaskBrowseButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            _externalTaskBrowseButton.Location = new System.Drawing.Point(255, 27);
            _externalTaskBrowseButton.Name = "_externalTaskBrowseButton";
            _externalTaskBrowseButton.Size = new System.Drawing.Size(53, 22);
            _externalTaskBrowseButton.TabIndex = 2;
            _externalTaskBrowseButton.Text = "Browse";
            _tooltip.SetToolTip(_externalTaskBrowseButton, "Browse for app to control selected TaskID.");
            _externalTaskBrowseButton.UseVisualStyleBackColor = true;
            _externalTaskBrowseButton.Click += OpenTaskDialog;
            // 
            // _externalTaskAppTextBox
            // 
            _externalTaskAppTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            _externalTaskAppTextBox.Location = new System.Drawing.Point(20, 51);
            _externalTaskAppTextBox.Name = "_externalTaskAppTextBox";
            _externalTaskAppTextBox.Size = new System.Drawing.Size(288, 20);
            _externalTaskAppTextBox.TabIndex = 3;
            _tooltip.SetToolTip(_externalTaskAppTextBox, "Controlling app path");
            _externalTaskAppTextBox.TextChanged += UpdateExternalAppFileOnChange;
            // 
            // _externalTaskAppNameLabel
            // 
            _externalTaskAppNameLabel.AutoSize = true;
            _externalTaskAppNameLabel.Location = new System.Drawing.Point(17, 32);
            _externalTaskAppNameLabel.Name = "_externalTaskAppNameLabel";
            _externalTaskAppNameLabel.Size = new System.Drawing.Size(147, 13);
            _externalTaskAppNameLabel.TabIndex = 1;
            _externalTaskAppNameLabel.Text = "Launch or control this app until:";
            // 
            // _externalTaskCheckBox
            // 
            _externalTaskCheckBox.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            _externalTaskCheckBox.AutoSize = true;
            _externalTaskCheckBox.Location = new System.Drawing.Point(246, -1);
            _externalTaskCheckBox.Name = "_externalTaskCheckBox";
            _externalTaskCheckBox.Size = new System.Drawing.Size(65, 17);
            _externalTaskCheckBox.TabIndex = 0;
            _externalTaskCheckBox.Text = "Enable";
            _tooltip.SetToolTip(_externalTaskCheckBox, "Check this box to enable task monitoring");
            _externalTaskCheckBox.UseVisualStyleBackColor = true;
            _externalTaskCheckBox.CheckedChanged += UpdateEnableCheckingOnChange;
            // 
            // _applicationOpenFileDialog
            // 
            _applicationOpenFileDialog.FileName = "_applicationOpenFileDialog";
            // 
            // _tooltip
            // 
            _tooltip.AutoPopDelay = 8000;
            _tooltip.InitialDelay = 500;
            _tooltip.ReshowDelay = 100;
            // 
            // UserControl1
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(_externalTaskBox);
            MinimumSize = new System.Drawing.Size(300, 190);
            Name = "UserControl1";
            Size = new System.Drawing.Size(325, 202);
            _externalTaskBox.ResumeLayout(false);
            _externalTaskBox.PerformLayout();
            ResumeLayout(false);
        }

        #endregion
    }
}
