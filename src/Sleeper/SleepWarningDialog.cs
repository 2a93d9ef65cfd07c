/*
 * Shows a topmost countdown before the system enters pendingPowerState. The caller sets session,
 * countdownSeconds and pendingPowerState before the form loads, because onLoad and the timer read
 * them. The one-second timer starts in the constructor and closes the dialog with OK when the
 * countdown runs out. It closes with Cancel when the button is clicked or when activity is
 * detected. Both cancel paths write a log line through logResult.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Localization;
using Activation;
using Models;
namespace Sleeper
{
    public class SleepWarningDialog: Form
    {
        private int secondsElapsed = 0;
        /// <summary>
        /// Optional. When null, activity is never checked and the log line omits the session name.
        /// </summary>
        internal IdleSession session = null;
        /// <summary>
        /// Number of one-second ticks before the dialog returns OK.
        /// </summary>
        internal int countdownSeconds;
        internal PowerState pendingPowerState = PowerState.Suspend;
        public SleepWarningDialog()
        {
            InitializeComponent();
            timerDialogCountdown.Start();
        }
        private void onButtonCancelClicked(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            logResult(StringTable.ffi());
            this.Close();
        }
        private void onTimerTick(object sender, EventArgs e)
        {
            // Activity is only checked when CancelSleepCountdownIfBusy is set and a session is attached. It
            // cancels the power-down before the countdown can finish.
            if (PowerScheduler.Policy.CancelSleepCountdownIfBusy && session != null && (session.IsBusy(PowerScheduler.GetPowerContext()) || PowerScheduler.UpdateActiveTasks()))
            {
                timerDialogCountdown.Stop();
                this.DialogResult = DialogResult.Cancel;
                logResult(StringTable.ffj());
                this.Close();
            }
            else if (++secondsElapsed >= countdownSeconds)
            {
                timerDialogCountdown.Stop();
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
            showSecondsLeft(countdownSeconds - secondsElapsed);
        }
        /// <summary>
        /// Splits whole seconds into minutes and seconds for the format string. For example, 125
        /// becomes 2 minutes 5 seconds.
        /// </summary>
        private void showSecondsLeft(int secondsLeft)
        {
            TimeSpan t = new TimeSpan(0, secondsLeft / 60, secondsLeft % 60);
            labelCountdown.Text = t.ToString(StringTable.ffk());
        }
        /// <summary>
        /// Chooses the action text from pendingPowerState. Suspend and Hibernate have their own
        /// strings, and other states use a default. When a recent wake reason matches one specific
        /// string, the title gets a suffix.
        /// </summary>
        private void onLoad(object sender, EventArgs e)
        {
            string actionName = StringTable.ffl();
            if (pendingPowerState == PowerState.Suspend)
            {
                actionName = StringTable.ffm();
            }
            else if (pendingPowerState == PowerState.Hibernate)
            {
                actionName = StringTable.ffn();
            }
            labelMessage.Text = string.Format(StringTable.ffo(), actionName);
            showSecondsLeft(countdownSeconds);
            if (PowerScheduler.IsWakeReasonRecent() && PowerScheduler.LastWakeReason == StringTable.eai())
            {
                this.Text = this.Text + StringTable.ffp();
            }
        }
        /// <summary>
        /// Logs the session name between table strings when a session is attached, the pending
        /// state, and the given outcome text.
        /// </summary>
        private void logResult(string actionResult)
        {
            PowerScheduler.LogMessage(string.Format(StringTable.ffq(), session != null ? StringTable.ffr() + session.GetName() + StringTable.dxi() : StringTable.GetString10(), this.pendingPowerState, actionResult));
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
        /// The cancel button is also the form's CancelButton, and its DialogResult is Cancel. The
        /// form has no control box and stays topmost.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SleepWarningDialog));
            _buttonCancel = new Button();
            timerDialogCountdown = new Timer(components);
            labelMessage = new Label();
            pictureBoxAlarm = new PictureBox();
            labelCountdown = new Label();
            ((ISupportInitialize)pictureBoxAlarm).BeginInit();
            
            SuspendLayout();
            
            _buttonCancel.BackColor = Color.Lime;
            _buttonCancel.DialogResult = DialogResult.Cancel;
            _buttonCancel.FlatStyle = FlatStyle.Flat;
            _buttonCancel.Font = new Font(StringTable.dqj(), 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
            _buttonCancel.Location = new Point(68, 98);
            _buttonCancel.Name = StringTable.dqr();
            _buttonCancel.Size = new Size(104, 28);
            _buttonCancel.TabIndex = 0;
            _buttonCancel.Text = StringTable.eck();
            _buttonCancel.UseVisualStyleBackColor = false;
            _buttonCancel.Click += new EventHandler(onButtonCancelClicked);
            
            timerDialogCountdown.Interval = 1000;
            timerDialogCountdown.Tick += new EventHandler(onTimerTick);
            
            labelMessage.Font = new Font(StringTable.dqj(), 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
            labelMessage.Location = new Point(6, 4);
            labelMessage.Name = StringTable.ffs();
            labelMessage.Size = new Size(228, 38);
            labelMessage.TabIndex = 1;
            labelMessage.TextAlign = ContentAlignment.MiddleCenter;
            
            pictureBoxAlarm.Image = (Image) resources.GetObject(StringTable.evq());
            pictureBoxAlarm.Location = new Point(12, 42);
            pictureBoxAlarm.Name = StringTable.evr();
            pictureBoxAlarm.Size = new Size(43, 43);
            pictureBoxAlarm.SizeMode = PictureBoxSizeMode.StretchImage;
            pictureBoxAlarm.TabIndex = 2;
            pictureBoxAlarm.TabStop = false;
            
            labelCountdown.BackColor = SystemColors.HighlightText;
            labelCountdown.BorderStyle = BorderStyle.FixedSingle;
            labelCountdown.Font = new Font(StringTable.dqj(), 15.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
            labelCountdown.Location = new Point(76, 48);
            labelCountdown.Name = StringTable.fft();
            labelCountdown.Size = new Size(90, 34);
            labelCountdown.TabIndex = 3;
            labelCountdown.TextAlign = ContentAlignment.MiddleCenter;
            
            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            AutoSize = true;
            CancelButton = _buttonCancel;
            ClientSize = new Size(240, 135);
            ControlBox = false;
            Controls.Add(labelCountdown);
            Controls.Add(pictureBoxAlarm);
            Controls.Add(labelMessage);
            Controls.Add(_buttonCancel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = StringTable.ffu();
            ShowIcon = false;
            ShowInTaskbar = false;
            SizeGripStyle = SizeGripStyle.Hide;
            StartPosition = FormStartPosition.CenterScreen;
            Text = StringTable.GetString177();
            TopMost = true;
            
            Load += new EventHandler(onLoad);
            ((ISupportInitialize)pictureBoxAlarm).EndInit();
            ResumeLayout(false);
        }
        private IContainer components;
        private Button _buttonCancel;
        private Timer timerDialogCountdown;
        private Label labelMessage;
        private PictureBox pictureBoxAlarm;
        private Label labelCountdown;
    }
}
