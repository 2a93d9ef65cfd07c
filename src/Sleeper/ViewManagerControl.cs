using System;
using System.Drawing;
using System.Windows.Forms;
using Activation;

namespace Sleeper
{
    /// <summary>
    /// The small strip at the top right of the child windows. Its button brings the main window to
    /// the front.
    /// </summary>
    internal class ViewManagerControl : UserControl
    {
        private readonly Button mainWindowButton;
        private readonly ToolTip toolTip;

        internal ViewManagerControl()
        {
            mainWindowButton = new Button();
            mainWindowButton.Dock = DockStyle.Fill;
            mainWindowButton.Name = "mainWindowButton";
            mainWindowButton.Text = "Main";
            mainWindowButton.UseVisualStyleBackColor = true;
            mainWindowButton.Click += MainWindowButton_Click;
            toolTip = new ToolTip();
            toolTip.SetToolTip(mainWindowButton, "Show the main window.");
            Controls.Add(mainWindowButton);
            Size = new Size(63, 23);
        }

        /// <summary>
        /// Re-reads the display settings (tooltips on or off).
        /// </summary>
        internal void RefreshView()
        {
            toolTip.Active = PowerScheduler.Policy.EnableTooltips;
        }

        private void MainWindowButton_Click(object sender, EventArgs e)
        {
            if (MainForm.Instance != null)
            {
                MainForm.Instance.Show();
                MainForm.Instance.Activate();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                toolTip.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
