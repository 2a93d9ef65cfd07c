using System;
using System.Windows.Forms;
using Activation;
using Localization;

namespace Sleeper
{
    internal static class Program
    {
        /// <summary>
        /// The main window is created first, because Initialize already refreshes its activity view. The licence
        /// is checked after Initialize, which opens the log and makes the data folder the current directory the
        /// licence file is read from. A refused licence shows its message and ends the program.
        /// </summary>
        [STAThread]
        private static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            KeyboardState.Install();
            MainForm mainForm = new MainForm();
            PowerScheduler.Initialize();
            try
            {
                LicenseRecordStore.LoadRecords();
                LicenseManager2.InitializeChannel();
                PowerScheduler.LogLicenseDetails(PowerScheduler.ValidateLicense());
            }
            catch (Exception ex)
            {
                SplashScreen.CloseSplash();
                MessageBox.Show(ex.Message, StringTable.GetString177(), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // The licence is checked again while the program runs.
            Timer licenseTimer = new Timer();
            licenseTimer.Interval = Licensing.License.RefreshMinutes * 60 * 1000;
            licenseTimer.Tick += (sender, e) => PowerScheduler.EnforceLicense();
            licenseTimer.Start();
            Application.Run(mainForm);
        }
    }
}
