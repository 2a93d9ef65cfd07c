/*
 * Runs a modal dialog that collects an address and an optional broadcast address and returns them
 * as one AddressPair. Keystroke and text-change filters keep the address box to digits and dots.
 * OkButton_Click parses both fields through AddressParser.cmu, reports the first failure through
 * ShowValidationError, and on success stores the pair and sets DialogResult to OK. The caller
 * reads the pair through GetAddressPair after the dialog closes with OK.
 */
using System;
using System.Windows.Forms;
using Activation;
using Models;
using Localization;

namespace Sleeper
{
public class AddMonitorIPDialog : Form
{
    private AddressPair addressPair;
    private System.ComponentModel.IContainer components;
    private Button cancelButton;
    private Button okButton;
    private Label addressLabel;
    private Label broadcastLabel;
    private TextBox addressTextBox;
    private TextBox broadcastTextBox;
    private TextBox infoTextBox;

    public AddMonitorIPDialog() {
        InitializeComponent();
        // This replaces the icon loaded from resources in InitializeComponent with the
        // executable's own icon.
        Icon = System.Drawing.Icon.ExtractAssociatedIcon(Application.ExecutablePath);
        Text = StringTable.dqc() + Text;
        addressTextBox.Focus();
    }

    private void AddressTextBox_KeyPress(object obj, KeyPressEventArgs str) {
        // Control characters are let through so that Backspace and clipboard shortcuts still work
        // in the box.
        if (IsAddressChar(str.KeyChar) || char.IsControl(str.KeyChar)) return;
        str.Handled = true;
        Console.Beep();
    }

    private void AddressTextBox_TextChanged(object obj, EventArgs str) {
        // This catches pasted text, which bypasses KeyPress. Setting the text to empty raises
        // TextChanged again, but an empty string passes IsAddressText, so it does not recurse
        // further.
        if (!IsAddressText(addressTextBox.Text))
            addressTextBox.Text = string.Empty;
    }

    private bool IsAddressChar(char chr) {
        // char.IsNumber also accepts non-ASCII numeric characters such as superscript digits, so
        // the parser still has to reject those.
        return char.IsNumber(chr) || chr == '.';
    }

    private bool IsAddressText(string str) {
        foreach (var chr in str) {
            if (!IsAddressChar(chr))
                return false;
        }
        return true;
    }

    private void OkButton_Click(object sender, EventArgs e) {
        var addrText = addressTextBox.Text;
        if (string.IsNullOrWhiteSpace(addrText)) {
            ShowValidationError(StringTable.dsj(), addressTextBox);
            return;
        }
        System.Net.IPAddress addr;
        if (!AddressParser.cmu(addrText, out addr)) {
            ShowValidationError(StringTable.dsk(), addressTextBox);
            return;
        }
        var bcastText = broadcastTextBox.Text;
        System.Net.IPAddress bcast;
        if (string.IsNullOrWhiteSpace(bcastText)) {
            // An empty broadcast field is not an error; the default broadcast address is parsed
            // from the string table.
            bcast = System.Net.IPAddress.Parse(StringTable.dsl());
            SetAddressPair(new AddressPair(addr, bcast));
            DialogResult = DialogResult.OK;
            return;
        }
        if (!AddressParser.cmu(bcastText, out bcast)) {
            ShowValidationError(StringTable.dsm(), broadcastTextBox);
            return;
        }
        SetAddressPair(new AddressPair(addr, bcast));
        DialogResult = DialogResult.OK;
    }

    /// <summary>
    /// Focus is moved to the field that failed so the user can correct it without clicking.
    /// </summary>
    private void ShowValidationError(string message, TextBox field) {
        MessageDialogs.ShowMessage(this, message, StringTable.GetString10(), false);
        field.Focus();
        // The OK button carries no DialogResult and the handler sets OK only on success, so the
        // dialog stays open after an error.
        DialogResult = DialogResult.None;
    }

    /// <summary>
    /// This stays null unless OK succeeded.
    /// </summary>
    internal AddressPair GetAddressPair() => addressPair;

    private void SetAddressPair(AddressPair value) {
        addressPair = value;
    }

    protected override void Dispose(bool disposing) {
        if (disposing && components != null) components.Dispose();
        base.Dispose(disposing);
    }

    /// <summary>
    /// AcceptButton sends Enter to the OK handler, and CancelButton makes Escape close the dialog
    /// with Cancel.
    /// </summary>
    private void InitializeComponent() {
        var resources = new System.ComponentModel.ComponentResourceManager(typeof(AddMonitorIPDialog));
        cancelButton = new Button();
        okButton = new Button();
        addressLabel = new Label();
        broadcastLabel = new Label();
        addressTextBox = new TextBox();
        broadcastTextBox = new TextBox();
        infoTextBox = new TextBox();
        SuspendLayout();
        cancelButton.Anchor = (AnchorStyles)((int)AnchorStyles.Bottom | (int)AnchorStyles.Left);
        cancelButton.DialogResult = DialogResult.Cancel;
        cancelButton.Location = new System.Drawing.Point(231, 227);
        cancelButton.Name = StringTable.dqr();
        cancelButton.Size = new System.Drawing.Size(75, 23);
        cancelButton.TabIndex = 6;
        cancelButton.Text = StringTable.dqs();
        cancelButton.UseVisualStyleBackColor = true;
        okButton.Anchor = (AnchorStyles)((int)AnchorStyles.Bottom | (int)AnchorStyles.Left);
        okButton.DialogResult = DialogResult.None;
        okButton.Location = new System.Drawing.Point(134, 227);
        okButton.Name = StringTable.dqt();
        okButton.Size = new System.Drawing.Size(75, 23);
        okButton.TabIndex = 5;
        okButton.Text = StringTable.dqu();
        okButton.UseVisualStyleBackColor = true;
        okButton.Click += OkButton_Click;
        addressLabel.Anchor = (AnchorStyles)((int)AnchorStyles.Bottom | (int)AnchorStyles.Left);
        addressLabel.AutoSize = true;
        addressLabel.Location = new System.Drawing.Point(34, 172);
        addressLabel.Name = StringTable.dsn();
        addressLabel.Size = new System.Drawing.Size(99, 13);
        addressLabel.TabIndex = 1;
        addressLabel.Text = StringTable.dso();
        broadcastLabel.Anchor = (AnchorStyles)((int)AnchorStyles.Bottom | (int)AnchorStyles.Left);
        broadcastLabel.AutoSize = true;
        broadcastLabel.Location = new System.Drawing.Point(46, 198);
        broadcastLabel.Name = StringTable.dsp();
        broadcastLabel.Size = new System.Drawing.Size(87, 13);
        broadcastLabel.TabIndex = 3;
        broadcastLabel.Text = StringTable.dsq();
        addressTextBox.Anchor = (AnchorStyles)((int)AnchorStyles.Bottom | (int)AnchorStyles.Left);
        addressTextBox.Location = new System.Drawing.Point(135, 169);
        addressTextBox.Name = StringTable.dsr();
        addressTextBox.Size = new System.Drawing.Size(100, 20);
        addressTextBox.TabIndex = 2;
        addressTextBox.TextChanged += AddressTextBox_TextChanged;
        addressTextBox.KeyPress += AddressTextBox_KeyPress;
        broadcastTextBox.Anchor = (AnchorStyles)((int)AnchorStyles.Bottom | (int)AnchorStyles.Left);
        broadcastTextBox.Location = new System.Drawing.Point(135, 195);
        broadcastTextBox.Name = StringTable.dss();
        broadcastTextBox.Size = new System.Drawing.Size(100, 20);
        broadcastTextBox.TabIndex = 4;
        infoTextBox.Anchor = (AnchorStyles)((int)(AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right));
        infoTextBox.BackColor = System.Drawing.SystemColors.Info;
        infoTextBox.Font = new System.Drawing.Font(StringTable.dqj(), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        infoTextBox.Location = new System.Drawing.Point(12, 12);
        infoTextBox.MinimumSize = new System.Drawing.Size(305, 139);
        infoTextBox.Multiline = true;
        infoTextBox.Name = StringTable.dqk();
        infoTextBox.ReadOnly = true;
        infoTextBox.Size = new System.Drawing.Size(305, 139);
        infoTextBox.TabIndex = 0;
        infoTextBox.TabStop = false;
        infoTextBox.Text = resources.GetString(StringTable.dql());
        AcceptButton = (IButtonControl)okButton;
        AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        AutoScaleMode = AutoScaleMode.Font;
        CancelButton = (IButtonControl)cancelButton;
        ClientSize = new System.Drawing.Size(329, 270);
        Controls.Add(infoTextBox);
        Controls.Add(broadcastTextBox);
        Controls.Add(addressTextBox);
        Controls.Add(broadcastLabel);
        Controls.Add(addressLabel);
        Controls.Add(cancelButton);
        Controls.Add(okButton);
        FormBorderStyle = FormBorderStyle.FixedDialog;
        Icon = ((System.Drawing.Icon)(resources.GetObject(StringTable.dst())));
        MaximizeBox = false;
        MinimizeBox = false;
        MinimumSize = new System.Drawing.Size(345, 180);
        Name = StringTable.dsu();
        Text = StringTable.dsv();
        ResumeLayout(false);
        PerformLayout();
    }
}
}
