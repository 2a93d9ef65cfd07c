/*
 * Shows lines of script output under a warning and asks the user whether to continue. Yes closes
 * the form and records in ShowAgain whether it should appear again. No ends the whole process at
 * once. Callers must set WarningLines before the form loads.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace Sleeper {
  public class SleepStateWarningDialog : LimitSizingForm {

    internal List<string> WarningLines;
    /// <summary>
    /// Holds the ShowAgain value; it stays false unless Yes is clicked with the checkbox cleared.
    /// </summary>
    bool continueSleeping = false;

    /// <summary>
    /// Class style bit that disables the title-bar close button, leaving Yes or No as the ways out.
    /// </summary>
    const int CS_NOCLOSE = 0x200;

    #region UI Stuff
    IContainer components;
    Button noButton;
    Button yesButton;
    Label WarningLabel;
    TextBox ScriptDisplay;
    Label ScriptOutputLabel;
    CheckBox OnlyWarnMeOnceCheckBox;
    PictureBox WarningIcon;

    public SleepStateWarningDialog( ) {
      InitializeComponent();
      Icon = Icon.ExtractAssociatedIcon(Application.ExecutablePath);
      Text = About.Product + Text;
      allowHorizontalSizingOnly = false;
    }

    internal bool ShowAgain {
      get => continueSleeping;
      private set => continueSleeping = value;
    }

    /// <summary>
    /// Kills the current process outright, so no closing events or later caller code run.
    /// </summary>
    void NoButton_Click(object sender, EventArgs e) => Process.GetCurrentProcess().Kill();
    void YesButton_Click(object sender, EventArgs e) {
      // A cleared checkbox means the prompt should appear again.
      ShowAgain = !OnlyWarnMeOnceCheckBox.Checked;
      Close(); 
    }

    protected override CreateParams CreateParams {
      get {
        CreateParams cp = base.CreateParams;
        // Adds CS_NOCLOSE to the class styles the base form already sets.
        cp.ClassStyle = cp.ClassStyle | CS_NOCLOSE;
        return cp;
      }
    }

    void SleepStateWarningDialog_Load(object sender, EventArgs e) {
      WarningIcon.Image = SystemIcons.Error.ToBitmap();
      // Each entry becomes one line in the read-only box.
      ScriptDisplay.Lines = WarningLines.ToArray();
      // No gets the initial focus, so pressing Enter right away does not continue.
      ActiveControl = noButton;
    }

    /// <summary>
    /// Frees the bitmap made in Load.
    /// </summary>
    void SleepStateWarningDialog_FormClosed(object sender, FormClosedEventArgs e) => WarningIcon.Image?.Dispose();

    protected override void Dispose(bool disposing) {
      if(disposing && (components != null)) components.Dispose();
      base.Dispose(disposing);
    }

    void InitializeComponent() {
      ComponentResourceManager resources = new ComponentResourceManager(typeof(SleepStateWarningDialog));
      this.noButton = new System.Windows.Forms.Button();
      this.yesButton = new System.Windows.Forms.Button();
      this.WarningLabel = new System.Windows.Forms.Label();
      this.ScriptDisplay = new System.Windows.Forms.TextBox();
      this.ScriptOutputLabel = new System.Windows.Forms.Label();
      this.OnlyWarnMeOnceCheckBox = new System.Windows.Forms.CheckBox();
      this.WarningIcon = new System.Windows.Forms.PictureBox();
      ((System.ComponentModel.ISupportInitialize)(this.WarningIcon)).BeginInit();
      this.SuspendLayout();
      // 
      // noButton
      // 
      this.noButton.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
      this.noButton.Location = new System.Drawing.Point(240, 404);
      this.noButton.Name = nameof(noButton);
      this.noButton.Size = new System.Drawing.Size(102, 23);
      this.noButton.TabIndex = 4;
      this.noButton.Text = "No";
      this.noButton.UseVisualStyleBackColor = true;
      this.noButton.Click += NoButton_Click;
      // 
      // yesButton
      // 
      this.yesButton.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
      this.yesButton.Location = new System.Drawing.Point(348, 404);
      this.yesButton.Name = nameof(yesButton);
      this.yesButton.Size = new System.Drawing.Size(102, 23);
      this.yesButton.TabIndex = 5;
      this.yesButton.Text = "Yes";
      this.yesButton.UseVisualStyleBackColor = true;
      this.yesButton.Click += YesButton_Click;
      // 
      // WarningLabel
      // 
      this.WarningLabel.BackColor = System.Drawing.SystemColors.Window;
      this.WarningLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.WarningLabel.Location = new System.Drawing.Point(60, 22);
      this.WarningLabel.Name = nameof(WarningLabel);
      this.WarningLabel.Padding = new System.Windows.Forms.Padding(3);
      this.WarningLabel.Size = new System.Drawing.Size(390, 104);
      this.WarningLabel.TabIndex = 0;
      this.WarningLabel.Text = resources.GetString("$this.lrnPrompt.Text");
      // 
      // ScriptDisplay
      // 
      this.ScriptDisplay.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
      this.ScriptDisplay.BorderStyle = BorderStyle.FixedSingle;
      this.ScriptDisplay.Location = new System.Drawing.Point(17, 161);
      this.ScriptDisplay.Multiline = true;
      this.ScriptDisplay.Name = nameof(ScriptDisplay);
      this.ScriptDisplay.ReadOnly = true;
      this.ScriptDisplay.ScrollBars = ScrollBars.Vertical;
      this.ScriptDisplay.Size = new System.Drawing.Size(450, 224);
      this.ScriptDisplay.TabIndex = 2;
      // 
      // ScriptOutputLabel
      // 
      this.ScriptOutputLabel.AutoSize = true;
      this.ScriptOutputLabel.Location = new System.Drawing.Point(19, 143);
      this.ScriptOutputLabel.Name = nameof(ScriptOutputLabel);
      this.ScriptOutputLabel.Size = new System.Drawing.Size(112, 13);
      this.ScriptOutputLabel.TabIndex = 1;
      this.ScriptOutputLabel.Text = "Script Execution Output";
      // 
      // OnlyWarnMeOnceCheckBox
      // 
      this.OnlyWarnMeOnceCheckBox.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
      this.OnlyWarnMeOnceCheckBox.AutoSize = true;
      this.OnlyWarnMeOnceCheckBox.Location = new System.Drawing.Point(22, 408);
      this.OnlyWarnMeOnceCheckBox.Name = nameof(OnlyWarnMeOnceCheckBox);
      this.OnlyWarnMeOnceCheckBox.Size = new System.Drawing.Size(174, 17);
      this.OnlyWarnMeOnceCheckBox.TabIndex = 3;
      this.OnlyWarnMeOnceCheckBox.Text = "Only show this prompt once";
      this.OnlyWarnMeOnceCheckBox.UseVisualStyleBackColor = true;
      // 
      // WarningIcon
      // 
      this.WarningIcon.Location = new System.Drawing.Point(17, 58);
      this.WarningIcon.Name = nameof(WarningIcon);
      this.WarningIcon.Size = new System.Drawing.Size(32, 32);
      this.WarningIcon.SizeMode = PictureBoxSizeMode.StretchImage;
      this.WarningIcon.TabIndex = 6;
      this.WarningIcon.TabStop = false;
      // 
      // SleepStateWarningDialog
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(473, 439);
      this.Controls.Add(this.WarningIcon);
      this.Controls.Add(this.OnlyWarnMeOnceCheckBox);
      this.Controls.Add(this.ScriptOutputLabel);
      this.Controls.Add(this.ScriptDisplay);
      this.Controls.Add(this.WarningLabel);
      this.Controls.Add(this.yesButton);
      this.Controls.Add(this.noButton);
      this.MaximizeBox = false;
      this.MaximumSize = new System.Drawing.Size(489, 800);
      this.MinimizeBox = false;
      this.MinimumSize = new System.Drawing.Size(489, 400);
      this.Name = nameof(SleepStateWarningDialog);
      this.StartPosition = FormStartPosition.CenterScreen;
      this.Text = "Sleep State Warning";
      this.FormClosed += this.SleepStateWarningDialog_FormClosed;
      this.Load += this.SleepStateWarningDialog_Load;
      ((System.ComponentModel.ISupportInitialize)(this.WarningIcon)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion
  }
}
