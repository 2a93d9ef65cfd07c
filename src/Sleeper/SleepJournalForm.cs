/*
 * Shows the records from PowerScheduler.PowerRecords in the SJD grid, with a date picker for
 * jumping to a day, an optional details panel and an export to a text file. Date picker and grid
 * selection follow each other in both directions. Four flags stop a handler from reacting when the
 * form itself changed the control. Sorting the grid unchecks ChkShowAll and locks the date picker;
 * checking ChkShowAll again reloads the data. Record reads take PowerScheduler.DataLock, and
 * window geometry is applied on Load and captured on close.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Localization;
using Activation;
using Models;

namespace Sleeper
{
    public partial class SleepJournalForm : Form
    {
        /// <summary>
        /// Set by the constructor and cleared in FormClosed, so it is null whenever no form has
        /// been created or the last one was closed.
        /// </summary>
        internal static SleepJournalForm Instance = null;

        /// <summary>
        /// True while Load sets ChkHibernate from the policy, so its handler neither writes the
        /// same value back nor invalidates the grid.
        /// </summary>
        private bool E_DS;
        /// <summary>
        /// True while SJD_RowEnter moves DateToShow, so DateToShow_ValueChanged does not select a
        /// row again.
        /// </summary>
        private bool E_DTS;
        /// <summary>
        /// True while SJD_Sorted unchecks ChkShowAll, so ChkShowAll_CheckedChanged does not treat
        /// it as a user action.
        /// </summary>
        private bool E_SRF;
        /// <summary>
        /// True while the date picker drives the grid selection, so SJD_RowEnter does not push the
        /// row's date back into the picker.
        /// </summary>
        private bool E_DGRI;

        /// <summary>
        /// Grid height applied each time the details panel is shown.
        /// </summary>
        private const int SJDS = 300;

        /// <summary>
        /// Minimum form height while the details panel is hidden; FHSotsd is the minimum while it
        /// is shown.
        /// </summary>
        private const int FHS = 400;

        private const int FHSotsd = 420;
        /// <summary>
        /// Last height handled by OnSizeChanged; -1 makes the first visible size change always
        /// count.
        /// </summary>
        private int F_CWHX = -1;
        public SleepJournalForm()
        {
            Instance = this;
            InitializeComponent();

            this.Icon = Icon.ExtractAssociatedIcon(Application.ExecutablePath);
        }


        #region ӜȰܸƋ

        private void ApplyLayoutState()
        {
            PowerScheduler.Policy.SleepJournalWindowGeometry.ApplyTo(this);
        }
        private void ApplyLayoutState(bool save)
        {
            PowerScheduler.Policy.SleepJournalWindowGeometry.CaptureFrom(this, save);
        }
        internal void SaveLayoutState(bool save)
        {
            ApplyLayoutState(save);
        }

        /// <summary>
        /// Detaches the two grid handlers attached in Load, stores the geometry, and clears
        /// Instance so a new form can be created.
        /// </summary>
        private void SleepJournalForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            SJD.RowEnter -= SJD_RowEnter;
            SJD.Sorted -= SJD_Sorted;
            SaveLayoutState(false);
            Instance = null;
        }
        internal void ShowAndActivate()
        {
            Show();
            WindowState = FormWindowState.Normal;
            Focus();
            BringToFront();
        }
        /// <summary>
        /// Minimizing hides the form and drops its taskbar button; any other size change shows it
        /// again. The IsHandleCreated check keeps size changes made before the window exists from
        /// calling Show.
        /// </summary>
        private void SleepJournalForm_SizeChanged(object sender, EventArgs e)
        {
            if (WindowState == FormWindowState.Minimized)
            {
                Hide();
                ShowInTaskbar = false;
            }
            else if (IsHandleCreated)
            {
                Show();
                ShowInTaskbar = true;
            }
        }

        /// <summary>
        /// E_DS is set around the ChkHibernate assignment only. Columns are built before the
        /// handlers are attached and before ReloadData, so the first row entered already moves the
        /// date picker.
        /// </summary>
        private void SleepJournalForm_Load(object sender, EventArgs e)
        {
            Text = StringTable.TitlePrefix() + Text;

            E_DS = true;
            ChkHibernate.Checked = PowerScheduler.Policy.ColorfulSleepJournal;
            E_DS = false;

            ChkDetails.Checked = PowerScheduler.Policy.ShowHelpSleepJournal;
            ShowDetailsPanel(ChkDetails.Checked);

            ApplyLayoutState();
            MainForm.PositionChild(this);
            SJD.BuildColumns();
            SJD.RowEnter += SJD_RowEnter;
            SJD.Sorted += SJD_Sorted;
            ReloadData();
            SJD.Select();
            AddressParser.SetRichText(RTBDetails, StringTable.DetailsText());

            ApplyDisplaySettings();
        }
        internal void ApplyDisplaySettings()
        {
            TTP.Active = SJD.ShowCellToolTips = PowerScheduler.Policy.EnableTooltips;
            vmcViews.RefreshView();
        }
        /// <summary>
        /// With no records MaxDate is left alone; otherwise it is set to the last record's time
        /// before the grid reloads, and UpdateControlStates then widens the range.
        /// </summary>
        private void ReloadData()
        {
            lock (PowerScheduler.DataLock)
            {
                if (PowerScheduler.PowerRecords.Count > 0)
                {
                    DateToShow.MaxDate = PowerScheduler.PowerRecords.Last().GetTime();
                }

                SJD.ReloadEntries();
                UpdateControlStates();
            }
        }
        /// <summary>
        /// When ChkShowAll is unchecked, checking it runs ChkShowAll_CheckedChanged, which does the
        /// reload, but only if the grid has a current record.
        /// </summary>
        internal void RefreshFilter()
        {
            if (ChkShowAll.Checked)
            {
                ReloadData();
            }
            else
            {
                ChkShowAll.Checked = true;
            }
        }
        /// <summary>
        /// While the grid is sorted (ChkShowAll unchecked) this is always true; otherwise
        /// SJD.IsLatestEntryUnchanged decides.
        /// </summary>
        internal bool CanCommitEdits
        {
            get
            {
                if (!ChkShowAll.Checked)
                {
                    return true;
                }

                return SJD.IsLatestEntryUnchanged();
            }
        }

        /// <summary>
        /// An empty grid disables every control here. With rows and ChkShowAll checked, the picker
        /// runs from midnight one day before the first record to one day after the last record's
        /// time.
        /// </summary>
        private void UpdateControlStates()
        {
            bool e = SJD.RowCount == 0;

            ChkShowAll.Enabled = !e && !ChkShowAll.Checked;

            ButExportData.Enabled = ChkHibernate.Enabled
                = !e;

            DateToShow.Enabled = !e && ChkShowAll.Checked;

            lock (PowerScheduler.DataLock)
            {
                if (!e && DateToShow.Enabled && PowerScheduler.PowerRecords.Count > 0)
                {
                    DateTime min = PowerScheduler.PowerRecords[0].GetTime().Date;
                    DateTime max = PowerScheduler.PowerRecords.Last().GetTime();

                    DateToShow.MinDate = min.AddDays(-1);
                    DateToShow.MaxDate = max.AddDays(1);
                }
            }
        }
        private void ActivateMainForm(object sender, EventArgs e)
        {
            MainForm.Instance.Activate();
        }
        private void ChkHibernate_CheckedChanged(object sender, EventArgs e)
        {
            if (!E_DS)
            {
                PowerScheduler.Policy.ColorfulSleepJournal = ChkHibernate.Checked;
                SJD.Invalidate();
            }
        }
        private void ButExportData_Click(object sender, EventArgs e)
        {
            if (SJD.RowCount > 0)
            {
                SFD.Title = StringTable.ExportTitle();
                SFD.RestoreDirectory = true;

                SFD.Filter = StringTable.ExportFilter();
                SFD.FileName = StringTable.ExportFileName();
                SFD.DefaultExt = StringTable.ExportDefaultExt();
                SFD.ValidateNames = true;

                if (SFD.ShowDialog(this) == DialogResult.OK)
                {
                    string fname = SFD.FileName.Trim();

                    WaitCursor wc = new WaitCursor(this.FindForm(), false);

                    try
                    {
                        // Overwrites any existing file, writing UTF-8 through a 64 KB buffer.
                        using (StreamWriter sw = new StreamWriter(fname, false, Encoding.UTF8, 65536))
                        {
                            SJD.ExportRows(sw, null);
                            PowerScheduler.PlayWarningBeep();
                        }
                    }
                    catch (Exception ex)
                    {
                        // The exception is shown, not rethrown, so the lines after it still run
                        // and the wait cursor is always restored.
                        MessageDialogs.ShowMessage(this, StringTable.ExportErrorPrefix() + ex.Message + StringTable.GetString313(), StringTable.GetString10(), false);
                    }

                    GC.Collect();

                    wc.Restore();
                }
            }
            else
            {
                PowerScheduler.PlayBeep(false);
            }
        }
        internal void SelectDate(DateTime dt)
        {
            SJD.SelectRowContaining(dt);
        }
        private void DateToShow_ValueChanged(object sender, EventArgs e)
        {
            if (!E_DTS)
            {
                DateTime dt = DateToShow.Value;

                E_DGRI = true;
                SJD.SelectRowOnOrAfterDate(dt);
                E_DGRI = false;
            }
        }
        /// <summary>
        /// Negative row indexes are skipped. The range check matters because a DateTimePicker
        /// throws when Value falls outside MinDate or MaxDate.
        /// </summary>
        private void SJD_RowEnter(object sender, DataGridViewCellEventArgs e)
        {
            if (!E_DGRI && e.RowIndex >= 0)
            {
                DateTime dt = SJD.GetStartTime(e.RowIndex);

                if (dt <= DateToShow.MaxDate && dt >= DateToShow.MinDate)
                {
                    E_DTS = true;
                    DateToShow.Value = dt;
                    E_DTS = false;
                }
            }
        }
        /// <summary>
        /// Acts only when the box becomes checked and a record is selected: it reloads, selects the
        /// row with that record's time again, and disables the box until the next sort.
        /// </summary>
        private void ChkShowAll_CheckedChanged(object sender, EventArgs e)
        {
            if (!E_SRF)
            {
                PowerRecord record = SJD.GetCurrentRecord();

                if (ChkShowAll.Checked && record != null)
                {
                    ReloadData();
                    if (record != null)
                    {
                        SJD.SelectRowContaining(record.GetTime());
                    }
                    ChkShowAll.Enabled = false;
                }
            }
        }
        /// <summary>
        /// Unchecking here, not by the user, lets ChkShowAll turn the original order back on. The
        /// date picker stays off until then.
        /// </summary>
        private void SJD_Sorted(object sender, EventArgs e)
        {
            E_SRF = true;
            ChkShowAll.Checked = false;
            E_SRF = false;

            ChkShowAll.Enabled = true;
            DateToShow.Enabled = false;
        }
        private void ChkDetails_CheckedChanged(object sender, EventArgs e)
        {
            PowerScheduler.Policy.ShowHelpSleepJournal = ChkDetails.Checked;
            ShowDetailsPanel(ChkDetails.Checked);

            if (ChkDetails.Checked)
            {
                SJD.EnsureCurrentRowVisible();
            }
        }
        /// <summary>
        /// On show the minimum height is raised to FHSotsd but never lowered, and RTBDetails is put
        /// back as the panel's only child. On hide the minimum is set straight to FHS.
        /// </summary>
        private void ShowDetailsPanel(bool dhb)
        {
            PanDetails.Visible = dhb;
            SpliDetails.Visible = dhb;

            if (dhb)
            {
                if (MinimumSize.Height < FHSotsd)
                {
                    MinimumSize = new Size(MinimumSize.Width, FHSotsd);
                }

                SJD.Height = SJDS;

                PanDetails.Controls.Clear();
                PanDetails.Controls.Add(RTBDetails);
            }
            else
            {
                MinimumSize = new Size(MinimumSize.Width, FHS);
            }
        }
        private void PanDetails_Resize(object sender, EventArgs e)
        {
            RTBDetails.Invalidate();
        }
        #endregion


        #region д

        /// <summary>
        /// Runs only while visible and only when Height changed. If the splitter lies within
        /// MinExtra of the bottom, the panel gets a third of the client height. Example: client
        /// height 500 with the splitter at 450 (above 400) sets the panel to 166.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            if (Visible && F_CWHX != Height)
            {
                F_CWHX = Height;

                if (ChkDetails.Checked)
                {
                    if (SpliDetails.Location.Y > ClientRectangle.Height - SpliDetails.MinExtra) // MinSize=50,MinExtra=100
                    {
                        PanDetails.Height = ClientRectangle.Height / 3;
                    }
                }
            }
        }
        #endregion
    }
}
