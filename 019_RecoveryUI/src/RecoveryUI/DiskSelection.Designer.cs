namespace RecoveryUI
{
    partial class DiskSelection
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DiskSelection));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle7 = new System.Windows.Forms.DataGridViewCellStyle();
            this.comboBox_diskPage = new System.Windows.Forms.ComboBox();
            this.dataGridView_summary = new System.Windows.Forms.DataGridView();
            this.panel_summary = new System.Windows.Forms.Panel();
            this.diskProgress = new EncryptionProcess.DiskProgress();
            this.diskNumber = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.diskSize = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.actionStatus = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_summary)).BeginInit();
            this.panel_summary.SuspendLayout();
            this.SuspendLayout();
            // 
            // comboBox_diskPage
            // 
            this.comboBox_diskPage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_diskPage.FormattingEnabled = true;
            this.comboBox_diskPage.Items.AddRange(new object[] {
            resources.GetString("comboBox_diskPage.Text")});
            resources.ApplyResources(this.comboBox_diskPage, "comboBox_diskPage");
            this.comboBox_diskPage.Name = "comboBox_diskPage";
            this.comboBox_diskPage.SelectedIndexChanged += new System.EventHandler(this.comboBox_diskPage_SelectedIndexChanged);
            // 
            // dataGridView_summary
            // 
            this.dataGridView_summary.AllowUserToAddRows = false;
            this.dataGridView_summary.AllowUserToDeleteRows = false;
            this.dataGridView_summary.AllowUserToResizeColumns = false;
            this.dataGridView_summary.AllowUserToResizeRows = false;
            this.dataGridView_summary.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dataGridView_summary.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dataGridView_summary.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            this.dataGridView_summary.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.Disable;
            this.dataGridView_summary.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(221)))), ((int)(((byte)(221)))));
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(221)))), ((int)(((byte)(221)))));
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridView_summary.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            resources.ApplyResources(this.dataGridView_summary, "dataGridView_summary");
            this.dataGridView_summary.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dataGridView_summary.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.diskNumber,
            this.diskSize,
            this.actionStatus});
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.Color.White;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.Color.White;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridView_summary.DefaultCellStyle = dataGridViewCellStyle2;
            this.dataGridView_summary.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            this.dataGridView_summary.EnableHeadersVisualStyles = false;
            this.dataGridView_summary.GridColor = System.Drawing.SystemColors.Control;
            this.dataGridView_summary.MultiSelect = false;
            this.dataGridView_summary.Name = "dataGridView_summary";
            this.dataGridView_summary.ReadOnly = true;
            this.dataGridView_summary.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.Color.White;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.Color.White;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridView_summary.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this.dataGridView_summary.RowHeadersVisible = false;
            this.dataGridView_summary.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            dataGridViewCellStyle4.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle4.SelectionBackColor = System.Drawing.Color.White;
            dataGridViewCellStyle4.SelectionForeColor = System.Drawing.Color.Black;
            this.dataGridView_summary.RowsDefaultCellStyle = dataGridViewCellStyle4;
            this.dataGridView_summary.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView_summary.ShowEditingIcon = false;
            this.dataGridView_summary.SelectionChanged += new System.EventHandler(this.dataGridView_summary_SelectionChanged);
            // 
            // panel_summary
            // 
            this.panel_summary.BackColor = System.Drawing.Color.White;
            this.panel_summary.Controls.Add(this.dataGridView_summary);
            resources.ApplyResources(this.panel_summary, "panel_summary");
            this.panel_summary.Name = "panel_summary";
            // 
            // diskProgress
            // 
            resources.ApplyResources(this.diskProgress, "diskProgress");
            this.diskProgress.Name = "diskProgress";
            // 
            // diskNumber
            // 
            this.diskNumber.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            dataGridViewCellStyle5.SelectionBackColor = System.Drawing.Color.White;
            dataGridViewCellStyle5.SelectionForeColor = System.Drawing.Color.Black;
            this.diskNumber.DefaultCellStyle = dataGridViewCellStyle5;
            this.diskNumber.Frozen = true;
            resources.ApplyResources(this.diskNumber, "diskNumber");
            this.diskNumber.Name = "diskNumber";
            this.diskNumber.ReadOnly = true;
            this.diskNumber.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.diskNumber.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // diskSize
            // 
            this.diskSize.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            dataGridViewCellStyle6.SelectionBackColor = System.Drawing.Color.White;
            dataGridViewCellStyle6.SelectionForeColor = System.Drawing.Color.Black;
            this.diskSize.DefaultCellStyle = dataGridViewCellStyle6;
            this.diskSize.Frozen = true;
            resources.ApplyResources(this.diskSize, "diskSize");
            this.diskSize.Name = "diskSize";
            this.diskSize.ReadOnly = true;
            this.diskSize.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.diskSize.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // actionStatus
            // 
            this.actionStatus.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            dataGridViewCellStyle7.SelectionBackColor = System.Drawing.Color.White;
            dataGridViewCellStyle7.SelectionForeColor = System.Drawing.Color.Black;
            this.actionStatus.DefaultCellStyle = dataGridViewCellStyle7;
            this.actionStatus.Frozen = true;
            resources.ApplyResources(this.actionStatus, "actionStatus");
            this.actionStatus.Name = "actionStatus";
            this.actionStatus.ReadOnly = true;
            this.actionStatus.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.actionStatus.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // DiskSelection
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.panel_summary);
            this.Controls.Add(this.diskProgress);
            this.Controls.Add(this.comboBox_diskPage);
            this.Name = "DiskSelection";
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_summary)).EndInit();
            this.panel_summary.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ComboBox comboBox_diskPage;
        private System.Windows.Forms.DataGridView dataGridView_summary;
        public EncryptionProcess.DiskProgress diskProgress;
        private System.Windows.Forms.Panel panel_summary;
        private System.Windows.Forms.DataGridViewTextBoxColumn diskNumber;
        private System.Windows.Forms.DataGridViewTextBoxColumn diskSize;
        private System.Windows.Forms.DataGridViewTextBoxColumn actionStatus;
    }
}
