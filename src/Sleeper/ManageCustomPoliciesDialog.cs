/*
 * Shows a checklist of custom policy names and turns the ticks into the list of excluded graph
 * series. On Load it restores the saved window bounds and fills the sorted list, ticking each name
 * whose prefixed series name is already excluded. On OK it rebuilds the excluded list and trims
 * the visible list to match. On close it stores the window bounds back in the policy settings.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Activation;
using Localization;

namespace Sleeper
{
    /// <summary>
    /// Lets the user leave custom policies out of the main-view graph. It lists the policy names
    /// with activity that are neither stay-awake rules nor the programs policy; a checked name is
    /// excluded. The caller hands its lists over in Policy.SeriesExcluded and SeriesVisible first
    /// and reads both back when the dialog ends with OK, which it does only when they changed.
    /// </summary>
    public class ManageCustomPoliciesDialog : Form
    {
        private Label labelIntro;
        private CheckedListBox listPolicies;
        private Button buttonOK;
        private Button buttonCancel;

        public ManageCustomPoliciesDialog()
        {
            InitializeComponent();
        }

        private void ManageCustomPoliciesDialog_Load(object sender, EventArgs e)
        {
            // These bounds were stored by FormClosed the last time the dialog closed; the Location
            // applies because StartPosition is Manual.
            Size = PowerScheduler.Policy.ManagePoliciesDialogSize;
            Location = PowerScheduler.Policy.ManagePoliciesDialogLocation;

            var excluded = PowerScheduler.Policy.SeriesExcluded;
            foreach (var policyName in PowerScheduler.ActivityIntervals.Keys)
            {
                if (!PowerScheduler.IsNameActive(policyName) && (policyName != StringTable.ProgramsPolicyName()))
                {
                    // The list shows bare names, but stored series names carry PolicySeriesPrefix,
                    // so the check state is looked up with the prefix added.
                    listPolicies.Items.Add(policyName, excluded.Contains(StringTable.PolicySeriesPrefix() + policyName));
                }
            }
        }

        /// <summary>
        /// A newly excluded series also leaves the visible list. Excluded series of policies that
        /// are no longer listed stay excluded.
        /// </summary>
        private void ButtonOK_Click(object sender, EventArgs e)
        {
            var listed = listPolicies.Items.Cast<string>().Select(policyName => StringTable.PolicySeriesPrefix() + policyName).ToList();
            var chosen = listPolicies.CheckedItems.Cast<string>().Select(policyName => StringTable.PolicySeriesPrefix() + policyName).ToList();
            var excluded = PowerScheduler.Policy.SeriesExcluded;
            // Example: excluded {P+A, P+Z}, listed A and B, only B ticked: P+A is dropped, P+Z is
            // kept, P+B is added, giving {P+Z, P+B}.
            var newExcluded = excluded.Where(seriesName => !listed.Contains(seriesName)).Concat(chosen).ToList();

            // Both lists are sorted before comparing, so a reordering alone does not count as a
            // change.
            if (newExcluded.OrderBy(seriesName => seriesName).SequenceEqual(excluded.OrderBy(seriesName => seriesName)))
            {
                DialogResult = DialogResult.Cancel;
                return;
            }

            PowerScheduler.Policy.SeriesExcluded = newExcluded;
            PowerScheduler.Policy.SeriesVisible = PowerScheduler.Policy.SeriesVisible.Where(seriesName => !newExcluded.Contains(seriesName)).ToList();
            DialogResult = DialogResult.OK;
        }

        private void ManageCustomPoliciesDialog_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Runs on every close, Cancel included.
            PowerScheduler.Policy.ManagePoliciesDialogSize = Size;
            PowerScheduler.Policy.ManagePoliciesDialogLocation = Location;
        }

        private void InitializeComponent()
        {
            labelIntro = new Label();
            listPolicies = new CheckedListBox();
            buttonOK = new Button();
            buttonCancel = new Button();
            SuspendLayout();
            // 
            // labelIntro
            // 
            labelIntro.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            labelIntro.Location = new Point(12, 9);
            labelIntro.Name = "labelIntro";
            labelIntro.Size = new Size(350, 30);
            labelIntro.TabIndex = 0;
            labelIntro.Text = "Checked policies are left out of the graph and of its policy list.";
            // 
            // listPolicies
            // 
            listPolicies.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            listPolicies.CheckOnClick = true;
            listPolicies.FormattingEnabled = true;
            listPolicies.Location = new Point(15, 42);
            listPolicies.Name = "listPolicies";
            listPolicies.Size = new Size(347, 184);
            listPolicies.Sorted = true;
            listPolicies.TabIndex = 1;
            // 
            // buttonOK
            // 
            buttonOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonOK.Location = new Point(206, 236);
            buttonOK.Name = "buttonOK";
            buttonOK.Size = new Size(75, 23);
            buttonOK.TabIndex = 2;
            buttonOK.Text = "OK";
            buttonOK.UseVisualStyleBackColor = true;
            buttonOK.Click += ButtonOK_Click;
            // 
            // buttonCancel
            // 
            buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonCancel.DialogResult = DialogResult.Cancel;
            buttonCancel.Location = new Point(287, 236);
            buttonCancel.Name = "buttonCancel";
            buttonCancel.Size = new Size(75, 23);
            buttonCancel.TabIndex = 3;
            buttonCancel.Text = "Cancel";
            buttonCancel.UseVisualStyleBackColor = true;
            // 
            // ManageCustomPoliciesDialog
            // 
            AcceptButton = buttonOK;
            CancelButton = buttonCancel;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(374, 271);
            Controls.Add(labelIntro);
            Controls.Add(listPolicies);
            Controls.Add(buttonOK);
            Controls.Add(buttonCancel);
            MaximizeBox = false;
            MinimizeBox = false;
            MinimumSize = new Size(300, 200);
            Name = "ManageCustomPoliciesDialog";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            Text = "Custom Policies";
            Load += ManageCustomPoliciesDialog_Load;
            FormClosed += ManageCustomPoliciesDialog_FormClosed;
            ResumeLayout(false);
        }
    }
}
