/*
 * Prefills a text box with a sleep policy's current name and returns the edited text. OK or Cancel
 * closes the dialog through the buttons' DialogResult values.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Sleeper
{
    /// <summary>
    /// Asks for a new name of a sleep policy. The name is not checked here; the caller's rename
    /// validates it and reports a refusal.
    /// </summary>
    public class RenameSleepPolicyDialog : Form
    {
        private Label labelName;
        private TextBox textBoxName;
        private Button buttonOK;
        private Button buttonCancel;

        public RenameSleepPolicyDialog()
        {
            InitializeComponent();
        }

        internal string OriginalName
        {
            // Set it before showing the dialog; it fills the caption, the label and the text box,
            // and selects the text so typing replaces it.
            set
            {
                Text = "Rename Sleep Policy \"" + value + "\"";
                labelName.Text = "New name for \"" + value + "\":";
                textBoxName.Text = value;
                textBoxName.SelectAll();
            }
        }

        internal string GetNewName()
        {
            return textBoxName.Text;
        }

        private void InitializeComponent()
        {
            labelName = new Label();
            textBoxName = new TextBox();
            buttonOK = new Button();
            buttonCancel = new Button();
            SuspendLayout();
            // 
            // labelName
            // 
            labelName.AutoSize = true;
            labelName.Location = new Point(12, 12);
            labelName.Name = "labelName";
            labelName.Size = new Size(62, 13);
            labelName.TabIndex = 0;
            // 
            // textBoxName
            // 
            textBoxName.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            textBoxName.Location = new Point(15, 31);
            textBoxName.Name = "textBoxName";
            textBoxName.Size = new Size(297, 20);
            textBoxName.TabIndex = 1;
            // 
            // buttonOK
            // 
            buttonOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonOK.DialogResult = DialogResult.OK;
            buttonOK.Location = new Point(156, 62);
            buttonOK.Name = "buttonOK";
            buttonOK.Size = new Size(75, 23);
            buttonOK.TabIndex = 2;
            buttonOK.Text = "OK";
            buttonOK.UseVisualStyleBackColor = true;
            // 
            // buttonCancel
            // 
            buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonCancel.DialogResult = DialogResult.Cancel;
            buttonCancel.Location = new Point(237, 62);
            buttonCancel.Name = "buttonCancel";
            buttonCancel.Size = new Size(75, 23);
            buttonCancel.TabIndex = 3;
            buttonCancel.Text = "Cancel";
            buttonCancel.UseVisualStyleBackColor = true;
            // 
            // RenameSleepPolicyDialog
            // 
            AcceptButton = buttonOK;
            CancelButton = buttonCancel;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(324, 97);
            Controls.Add(labelName);
            Controls.Add(textBoxName);
            Controls.Add(buttonOK);
            Controls.Add(buttonCancel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "RenameSleepPolicyDialog";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
