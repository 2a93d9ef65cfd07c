using System;

namespace Sleeper
{
    partial class SleepJournalForm
    {
        #region Dispose()

        protected override void Dispose(bool disposing)
        {
            if (disposing == true && IW != null)
            {
                IW.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion


        #region Ŀ뼺

        private System.Windows.Forms.CheckBox ChkHibernate;
        private System.Windows.Forms.Button ButExportData;
        private System.Windows.Forms.SaveFileDialog SFD;
        private System.Windows.Forms.DateTimePicker DateToShow;
        private System.ComponentModel.IContainer IW;
        private System.Windows.Forms.CheckBox ChkShowAll;
        private System.Windows.Forms.CheckBox ChkDetails;
        private System.Windows.Forms.RichTextBox RTBDetails;
        private System.Windows.Forms.Panel PanTop;
        private System.Windows.Forms.Splitter SpliDetails;
        private ViewManagerControl vmcViews;
        private SleepJournalGridView SJD;
        private System.Windows.Forms.Panel PanDetails;
        private System.Windows.Forms.ToolTip TTP;

        #endregion


        #region Դ¹

        private void InitializeComponent()
        {
            this.IW = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            this.ChkHibernate = new System.Windows.Forms.CheckBox();
            this.ButExportData = new System.Windows.Forms.Button();
            this.SFD = new System.Windows.Forms.SaveFileDialog();
            this.DateToShow = new System.Windows.Forms.DateTimePicker();
            this.ChkShowAll = new System.Windows.Forms.CheckBox();
            this.ChkDetails = new System.Windows.Forms.CheckBox();
            this.RTBDetails = new System.Windows.Forms.RichTextBox();
            this.PanTop = new System.Windows.Forms.Panel();
            this.vmcViews = new Sleeper.ViewManagerControl();
            this.SpliDetails = new System.Windows.Forms.Splitter();
            this.SJD = new Sleeper.SleepJournalGridView();
            this.PanDetails = new System.Windows.Forms.Panel();
            this.TTP = new System.Windows.Forms.ToolTip(this.IW);
            this.PanTop.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.SJD)).BeginInit();
            this.PanDetails.SuspendLayout();
            this.SuspendLayout();
            // 
            // ChkHibernate
            // 
            this.ChkHibernate.AutoSize = true;
            this.ChkHibernate.Location = new System.Drawing.Point(206, 10);
            this.ChkHibernate.Name = "ChkHibernate";
            this.ChkHibernate.Size = new System.Drawing.Size(61, 17);
            this.ChkHibernate.TabIndex = 2;
            this.ChkHibernate.Text = "Ĵߩ";
            this.TTP.SetToolTip(this.ChkHibernate, "<正見聞ݡΐ種>");
            this.ChkHibernate.UseVisualStyleBackColor = true;
            this.ChkHibernate.CheckedChanged += new System.EventHandler(this.ChkHibernate_CheckedChanged);
            // 
            // ButExportData
            // 
            this.ButExportData.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.ButExportData.Location = new System.Drawing.Point(606, 7);
            this.ButExportData.Name = "ButExportData";
            this.ButExportData.Size = new System.Drawing.Size(58, 23);
            this.ButExportData.TabIndex = 4;
            this.ButExportData.Text = "ޤ";
            this.TTP.SetToolTip(this.ButExportData, "<正見聞ݡΐ種>");
            this.ButExportData.UseVisualStyleBackColor = true;
            this.ButExportData.Click += new System.EventHandler(this.ButExportData_Click);
            // 
            // DateToShow
            // 
            this.DateToShow.CustomFormat = "yyyy/MM/dd";
            this.DateToShow.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.DateToShow.Location = new System.Drawing.Point(12, 8);
            this.DateToShow.Name = "DateToShow";
            this.DateToShow.Size = new System.Drawing.Size(80, 20);
            this.DateToShow.TabIndex = 0;
            this.TTP.SetToolTip(this.DateToShow, "̧Ή");
            this.DateToShow.ValueChanged += new System.EventHandler(this.DateToShow_ValueChanged);
            // 
            // ChkShowAll
            // 
            this.ChkShowAll.AutoSize = true;
            this.ChkShowAll.Checked = true;
            this.ChkShowAll.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ChkShowAll.Enabled = false;
            this.ChkShowAll.Location = new System.Drawing.Point(110, 10);
            this.ChkShowAll.Name = "ChkShowAll";
            this.ChkShowAll.Size = new System.Drawing.Size(90, 17);
            this.ChkShowAll.TabIndex = 1;
            this.ChkShowAll.Text = "ݡſ臀";
            this.TTP.SetToolTip(this.ChkShowAll, "<記Ύ>");
            this.ChkShowAll.UseVisualStyleBackColor = true;
            this.ChkShowAll.CheckedChanged += new System.EventHandler(this.ChkShowAll_CheckedChanged);
            // 
            // ChkDetails
            // 
            this.ChkDetails.AutoSize = true;
            this.ChkDetails.Location = new System.Drawing.Point(273, 10);
            this.ChkDetails.Name = "ChkDetails";
            this.ChkDetails.Size = new System.Drawing.Size(76, 17);
            this.ChkDetails.TabIndex = 3;
            this.ChkDetails.Text = "ܧˈˠ";
            this.TTP.SetToolTip(this.ChkDetails, "<ˈˠۼʼӥ>");
            this.ChkDetails.UseVisualStyleBackColor = true;
            this.ChkDetails.CheckedChanged += new System.EventHandler(this.ChkDetails_CheckedChanged);
            // 
            // RTBDetails
            // 
            this.RTBDetails.BackColor = System.Drawing.SystemColors.Info;
            this.RTBDetails.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.RTBDetails.Dock = System.Windows.Forms.DockStyle.Fill;
            this.RTBDetails.Location = new System.Drawing.Point(0, 0);
            this.RTBDetails.Name = "RTBDetails";
            this.RTBDetails.ReadOnly = true;
            this.RTBDetails.ShowSelectionMargin = true;
            this.RTBDetails.Size = new System.Drawing.Size(732, 83);
            this.RTBDetails.TabIndex = 0;
            this.RTBDetails.Text = "";
            // 
            // PanTop
            // 
            this.PanTop.Controls.Add(this.vmcViews);
            this.PanTop.Controls.Add(this.ChkShowAll);
            this.PanTop.Controls.Add(this.ChkDetails);
            this.PanTop.Controls.Add(this.ChkHibernate);
            this.PanTop.Controls.Add(this.ButExportData);
            this.PanTop.Controls.Add(this.DateToShow);
            this.PanTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.PanTop.Location = new System.Drawing.Point(0, 0);
            this.PanTop.Name = "PanTop";
            this.PanTop.Size = new System.Drawing.Size(734, 36);
            this.PanTop.TabIndex = 0;
            // 
            // vmcViews
            // 
            this.vmcViews.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.vmcViews.Location = new System.Drawing.Point(667, 7);
            this.vmcViews.Margin = new System.Windows.Forms.Padding(0);
            this.vmcViews.Name = "vmcViews";
            this.vmcViews.Size = new System.Drawing.Size(63, 23);
            this.vmcViews.TabIndex = 5;
            // 
            // SpliDetails
            // 
            this.SpliDetails.Dock = System.Windows.Forms.DockStyle.Top;
            this.SpliDetails.Location = new System.Drawing.Point(0, 121);
            this.SpliDetails.MinExtra = 100;
            this.SpliDetails.MinSize = 50;
            this.SpliDetails.Name = "SpliDetails";
            this.SpliDetails.Size = new System.Drawing.Size(734, 6);
            this.SpliDetails.TabIndex = 2;
            this.SpliDetails.TabStop = false;
            // 
            // SJD
            // 
            this.SJD.AllowUserToAddRows = false;
            this.SJD.AllowUserToDeleteRows = false;
            this.SJD.AllowUserToResizeRows = false;
            this.SJD.BackgroundColor = System.Drawing.SystemColors.Control;
            this.SJD.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("System", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.SJD.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.SJD.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("System", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.SJD.DefaultCellStyle = dataGridViewCellStyle2;
            this.SJD.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SJD.Location = new System.Drawing.Point(0, 127);
            this.SJD.MinimumSize = new System.Drawing.Size(0, 200);
            this.SJD.MultiSelect = false;
            this.SJD.Name = "SJD";
            this.SJD.RowHeadersVisible = false;
            this.SJD.RowTemplate.Height = 20;
            this.SJD.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.SJD.Size = new System.Drawing.Size(734, 419);
            this.SJD.StandardTab = true;
            this.SJD.TabIndex = 3;
            // 
            // PanDetails
            // 
            this.PanDetails.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.PanDetails.Controls.Add(this.RTBDetails);
            this.PanDetails.Dock = System.Windows.Forms.DockStyle.Top;
            this.PanDetails.Location = new System.Drawing.Point(0, 36);
            this.PanDetails.Name = "PanDetails";
            this.PanDetails.Size = new System.Drawing.Size(734, 85);
            this.PanDetails.TabIndex = 1;
            this.PanDetails.Visible = false;
            this.PanDetails.Resize += new System.EventHandler(this.PanDetails_Resize);
            // 
            // TTP
            // 
            this.TTP.AutoPopDelay = 8000;
            this.TTP.InitialDelay = 500;
            this.TTP.ReshowDelay = 100;
            // 
            // SleepJournalForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(734, 546);
            this.Controls.Add(this.SJD);
            this.Controls.Add(this.SpliDetails);
            this.Controls.Add(this.PanDetails);
            this.Controls.Add(this.PanTop);
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(2000, 2400);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(700, 420);
            this.Name = "SleepJournalForm";
            this.Text = "ସݡޘ";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.SleepJournalForm_FormClosed);
            this.Load += new System.EventHandler(this.SleepJournalForm_Load);
            this.SizeChanged += new System.EventHandler(this.SleepJournalForm_SizeChanged);
            this.PanTop.ResumeLayout(false);
            this.PanTop.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.SJD)).EndInit();
            this.PanDetails.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
