/*
 * Runs a modal dialog for picking a host name, either typed in or chosen from a list filled by
 * HostAddressCache. Picking a list entry copies it into the name box, and Scan refreshes the cache
 * before rebuilding the list. On OK the trimmed name must be non-empty and is tried against DNS. A
 * name that does not resolve is accepted only if the user confirms the warning. The accepted name
 * is read through GetSelectedName.
 */
using System;
using System.Net;
using System.Windows.Forms;
using Activation;
using Localization;
using Models;

namespace Sleeper
{
    public class AddMonitorNameDialog : Form
    {
        private System.ComponentModel.IContainer components;
        private Button okButton;
        private Button cancelButton;
        private Label nameLabel;
        private ListBox hostListBox;
        private Label hostListLabel;
        private TextBox nameTextBox;
        private Button scanButton;
        private TextBox infoTextBox;

        /// <summary>
        /// This stays empty until OK accepts a name.
        /// </summary>
        private string selectedName = string.Empty;

        public AddMonitorNameDialog()
        {
            InitializeComponent();
            Icon = System.Drawing.Icon.ExtractAssociatedIcon(Application.ExecutablePath);
            Text = StringTable.dqc() + Text;

            // The list is filled from whatever the cache already holds, without scanning.
            UpdateList();

            ActiveControl = nameTextBox;
        }

        private void UpdateList()
        {
            // The list is cleared first so that each rebuild mirrors the cache without duplicates.
            hostListBox.Items.Clear();
            foreach (var name in HostAddressCache.GetHostNames())
            {
                hostListBox.Items.Add(name);
            }
        }

        internal string GetSelectedName() => selectedName;

        private void SetSelectedName(string value)
        {
            selectedName = value;
        }

        private void OkButton_Click(object sender, EventArgs e)
        {
            // try to resolve the name, if not - warning
            var text = nameTextBox.Text.Trim();
            // Because the text is trimmed, a name made only of whitespace counts as empty.
            if (!string.IsNullOrEmpty(text))
            {
                var result = false;
                var hg = new WaitCursor(this, false);
                try
                {
                    var addresses = Dns.GetHostAddresses(text);
                    // An empty address array and a thrown lookup exception both leave result
                    // false, so they take the same warning path.
                    result = addresses.Length > 0;
                }
                catch (Exception)
                {
                }
                // The cursor is restored before any message box opens.
                hg.Restore();
                // Answering No keeps the dialog open for editing, and answering Yes accepts the
                // unresolved name.
                if (!result && !MessageDialogs.AskYesNo(this, StringTable.dsw(), false, MessageBoxIcon.Warning))
                {
                    return;
                }
            }
            else
            {
                MessageDialogs.ShowMessage(this, StringTable.dsx(), StringTable.GetString10(), false);
                return;
            }

            // The result is set and the name stored only when no branch returned early, so a
            // rejected name never reaches the caller.
            DialogResult = DialogResult.OK;
            SetSelectedName(text);
        }

        private void HostListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedIndex is -1 when nothing is selected, so there is no item to copy.
            if (hostListBox.SelectedIndex >= 0)
            {
                var target = hostListBox.Items[hostListBox.SelectedIndex].ToString();
                nameTextBox.Text = target;
            }
        }

        private void ScanButton_Click(object sender, EventArgs e)
        {
            var hg = new WaitCursor(this, false);
            // The scan runs synchronously on the UI thread, so the wait cursor stays up until the
            // list is rebuilt.
            HostAddressCache.ScanDirectory();
            UpdateList();
            hg.Restore();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// The OK button is left without a DialogResult so that only OkButton_Click can close with
        /// OK. No AcceptButton is set, so Enter does not trigger it.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(AddMonitorNameDialog));
            okButton = new Button();
            cancelButton = new Button();
            nameLabel = new Label();
            hostListBox = new ListBox();
            hostListLabel = new Label();
            nameTextBox = new TextBox();
            scanButton = new Button();
            infoTextBox = new TextBox();
            SuspendLayout();

            okButton.Anchor = (AnchorStyles)((int)AnchorStyles.Bottom | (int)AnchorStyles.Right);
            okButton.DialogResult = DialogResult.None;
            okButton.Location = new System.Drawing.Point(292, 257);
            okButton.Name = StringTable.dqt();
            okButton.Size = new System.Drawing.Size(75, 23);
            okButton.TabIndex = 6;
            okButton.Text = StringTable.dqu();
            okButton.UseVisualStyleBackColor = true;
            okButton.Click += OkButton_Click;

            cancelButton.Anchor = (AnchorStyles)((int)AnchorStyles.Bottom | (int)AnchorStyles.Right);
            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.Location = new System.Drawing.Point(292, 292);
            cancelButton.Name = StringTable.dqr();
            cancelButton.Size = new System.Drawing.Size(75, 23);
            cancelButton.TabIndex = 7;
            cancelButton.Text = StringTable.dqs();
            cancelButton.UseVisualStyleBackColor = true;

            nameLabel.Anchor = (AnchorStyles)((int)AnchorStyles.Top | (int)AnchorStyles.Right);
            nameLabel.AutoSize = true;
            nameLabel.Location = new System.Drawing.Point(225, 164);
            nameLabel.Name = StringTable.dsy();
            nameLabel.Size = new System.Drawing.Size(121, 13);
            nameLabel.TabIndex = 3;
            nameLabel.Text = StringTable.dsz();

            hostListBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            hostListBox.FormattingEnabled = true;
            hostListBox.Location = new System.Drawing.Point(20, 179);
            hostListBox.Name = StringTable.dta();
            hostListBox.Size = new System.Drawing.Size(186, 95);
            hostListBox.TabIndex = 2;
            hostListBox.SelectedIndexChanged += HostListBox_SelectedIndexChanged;

            hostListLabel.AutoSize = true;
            hostListLabel.Location = new System.Drawing.Point(17, 164);
            hostListLabel.Name = StringTable.dtb();
            hostListLabel.Size = new System.Drawing.Size(184, 13);
            hostListLabel.TabIndex = 1;
            hostListLabel.Text = StringTable.dtc();

            nameTextBox.Anchor = (AnchorStyles)((int)AnchorStyles.Top | (int)AnchorStyles.Right);
            nameTextBox.Location = new System.Drawing.Point(228, 179);
            nameTextBox.Name = StringTable.dtd();
            nameTextBox.Size = new System.Drawing.Size(139, 20);
            nameTextBox.TabIndex = 4;

            scanButton.Anchor = (AnchorStyles)((int)AnchorStyles.Bottom | (int)AnchorStyles.Right);
            scanButton.Location = new System.Drawing.Point(129, 291);
            scanButton.Name = StringTable.dqm();
            scanButton.Size = new System.Drawing.Size(77, 24);
            scanButton.TabIndex = 5;
            scanButton.Text = StringTable.dqn();
            scanButton.UseVisualStyleBackColor = true;
            scanButton.Click += ScanButton_Click;

            infoTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            infoTextBox.BackColor = System.Drawing.SystemColors.Info;
            infoTextBox.Font = new System.Drawing.Font(StringTable.dqj(), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            infoTextBox.Location = new System.Drawing.Point(20, 12);
            infoTextBox.Multiline = true;
            infoTextBox.Name = StringTable.dqk();
            infoTextBox.ReadOnly = true;
            infoTextBox.Size = new System.Drawing.Size(352, 132);
            infoTextBox.TabIndex = 0;
            infoTextBox.TabStop = false;
            infoTextBox.Text = resources.GetString(StringTable.dql());

            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(384, 327);
            Controls.Add(infoTextBox);
            Controls.Add(scanButton);
            Controls.Add(nameTextBox);
            Controls.Add(hostListLabel);
            Controls.Add(hostListBox);
            Controls.Add(nameLabel);
            Controls.Add(cancelButton);
            Controls.Add(okButton);
            Icon = (System.Drawing.Icon)(resources.GetObject(StringTable.dst()));
            MaximizeBox = false;
            MinimizeBox = false;
            MinimumSize = new System.Drawing.Size(400, 300);
            Name = StringTable.dte();
            Text = StringTable.dtf();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
