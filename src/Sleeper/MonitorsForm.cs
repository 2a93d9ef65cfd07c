/*
 * Edits the hosts kept awake and the keep-alive switch in one window, of which at most one exists
 * at a time. ShowWindow creates it or brings the existing one forward. Each add or remove changes
 * PowerScheduler.Display under PowerScheduler.StateLock, then saves the settings and rebuilds the
 * list from the stored collections. Closing the window clears the static instance.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Activation;
using Localization;

namespace Sleeper
{
    /// <summary>
    /// The monitor settings window: the hosts kept awake, added by address or by name, and the
    /// keep-alive switch. Every change is saved at once.
    /// </summary>
    public class MonitorsForm : Form
    {
        /// <summary>
        /// The open window, or null when none is open; FormClosed resets it so the next ShowWindow
        /// builds a fresh form.
        /// </summary>
        private static MonitorsForm instance;

        private ListBox hostListBox;
        private Button addAddressButton;
        private Button addNameButton;
        private Button removeButton;
        private CheckBox keepAliveCheckBox;

        internal static void ShowWindow()
        {
            if (instance == null)
            {
                instance = new MonitorsForm();
                instance.Show();
            }
            else
            {
                // Restores a minimized window before activating it.
                instance.WindowState = FormWindowState.Normal;
                instance.Activate();
            }
        }

        public MonitorsForm()
        {
            InitializeComponent();
            Icon = Icon.ExtractAssociatedIcon(Application.ExecutablePath);
            Text = StringTable.TitlePrefix() + Text;
            keepAliveCheckBox.Checked = PowerScheduler.Display.KeepAliveEnabled;
            // The handler is attached after the initial Checked value is set, so loading the
            // stored value does not start or stop keep-alive or save settings.
            keepAliveCheckBox.CheckedChanged += new EventHandler(KeepAliveCheckBox_CheckedChanged);
            UpdateList();
        }

        /// <summary>
        /// Addresses first, then names, in the order they were added.
        /// </summary>
        private void UpdateList()
        {
            hostListBox.Items.Clear();
            // The collections are read under the same lock that every edit in this form takes.
            lock (PowerScheduler.StateLock)
            {
                foreach (AddressPair pair in PowerScheduler.Display.Addresses)
                {
                    // The list keeps the AddressPair object itself, which RemoveButton_Click
                    // relies on to tell addresses from names.
                    hostListBox.Items.Add(pair);
                }
                foreach (string hostName in PowerScheduler.Display.HostNames)
                {
                    hostListBox.Items.Add(hostName);
                }
            }
        }

        private void AddAddressButton_Click(object sender, EventArgs e)
        {
            using (AddMonitorIPDialog dialog = new AddMonitorIPDialog())
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    lock (PowerScheduler.StateLock)
                    {
                        // The pair is read before the using block disposes the dialog.
                        PowerScheduler.Display.Addresses.Add(dialog.GetAddressPair());
                    }
                    SaveAndUpdate();
                }
            }
        }

        private void AddNameButton_Click(object sender, EventArgs e)
        {
            using (AddMonitorNameDialog dialog = new AddMonitorNameDialog())
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    lock (PowerScheduler.StateLock)
                    {
                        PowerScheduler.Display.HostNames.Add(dialog.GetSelectedName());
                    }
                    SaveAndUpdate();
                }
            }
        }

        private void RemoveButton_Click(object sender, EventArgs e)
        {
            object item = hostListBox.SelectedItem;
            if (item == null)
            {
                // With nothing selected, the form only beeps and leaves the settings alone.
                PowerScheduler.PlayBeep(false);
                return;
            }
            lock (PowerScheduler.StateLock)
            {
                // UpdateList adds only AddressPair objects and strings, so an item that is not an
                // AddressPair is a host name.
                if (item is AddressPair)
                {
                    PowerScheduler.Display.Addresses.Remove((AddressPair)item);
                }
                else
                {
                    PowerScheduler.Display.HostNames.Remove((string)item);
                }
            }
            SaveAndUpdate();
        }

        /// <summary>
        /// StartKeepAlive does nothing while keep-alive is off, so turning it off stops the worker
        /// and the host names cache explicitly.
        /// </summary>
        private void KeepAliveCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // The setting is stored before StartKeepAlive runs, because StartKeepAlive does
            // nothing while keep-alive is off.
            PowerScheduler.Display.KeepAliveEnabled = keepAliveCheckBox.Checked;
            if (keepAliveCheckBox.Checked)
            {
                PowerScheduler.StartKeepAlive();
            }
            else
            {
                PowerScheduler.StopKeepAlive();
            }
            PowerScheduler.SaveSettings();
        }

        private void SaveAndUpdate()
        {
            // Saving comes first; the list is then rebuilt from the stored collections.
            PowerScheduler.SaveSettings();
            UpdateList();
        }

        private void MonitorsForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            instance = null;
        }

        private void InitializeComponent()
        {
            hostListBox = new ListBox();
            addAddressButton = new Button();
            addNameButton = new Button();
            removeButton = new Button();
            keepAliveCheckBox = new CheckBox();
            SuspendLayout();
            // 
            // hostListBox
            // 
            hostListBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            hostListBox.IntegralHeight = false;
            hostListBox.Location = new Point(12, 12);
            hostListBox.Name = "hostListBox";
            hostListBox.Size = new Size(250, 200);
            hostListBox.TabIndex = 0;
            // 
            // addAddressButton
            // 
            addAddressButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            addAddressButton.Location = new Point(272, 12);
            addAddressButton.Name = "addAddressButton";
            addAddressButton.Size = new Size(110, 23);
            addAddressButton.TabIndex = 1;
            addAddressButton.Text = "Add by address...";
            addAddressButton.Click += new EventHandler(AddAddressButton_Click);
            // 
            // addNameButton
            // 
            addNameButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            addNameButton.Location = new Point(272, 41);
            addNameButton.Name = "addNameButton";
            addNameButton.Size = new Size(110, 23);
            addNameButton.TabIndex = 2;
            addNameButton.Text = "Add by name...";
            addNameButton.Click += new EventHandler(AddNameButton_Click);
            // 
            // removeButton
            // 
            removeButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            removeButton.Location = new Point(272, 70);
            removeButton.Name = "removeButton";
            removeButton.Size = new Size(110, 23);
            removeButton.TabIndex = 3;
            removeButton.Text = "Remove";
            removeButton.Click += new EventHandler(RemoveButton_Click);
            // 
            // keepAliveCheckBox
            // 
            keepAliveCheckBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            keepAliveCheckBox.AutoSize = true;
            keepAliveCheckBox.Location = new Point(12, 222);
            keepAliveCheckBox.Name = "keepAliveCheckBox";
            keepAliveCheckBox.TabIndex = 4;
            keepAliveCheckBox.Text = "Keep these hosts awake";
            // 
            // MonitorsForm
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(394, 250);
            Controls.Add(hostListBox);
            Controls.Add(addAddressButton);
            Controls.Add(addNameButton);
            Controls.Add(removeButton);
            Controls.Add(keepAliveCheckBox);
            MaximizeBox = false;
            MinimizeBox = false;
            MinimumSize = new Size(410, 200);
            Name = "MonitorsForm";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Monitors";
            FormClosed += new FormClosedEventHandler(MonitorsForm_FormClosed);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
