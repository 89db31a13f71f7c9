namespace EvtaTix
{
  partial class AboutEvtaTix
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

    #region Windows Form Designer generated code

    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.labelDevice = new System.Windows.Forms.Label();
      this.labelDeviceValue = new System.Windows.Forms.Label();
      this.labelUser = new System.Windows.Forms.Label();
      this.labelUserValue = new System.Windows.Forms.Label();
      this.labelLastSync = new System.Windows.Forms.Label();
      this.labelLastSyncValue = new System.Windows.Forms.Label();
      this.groupBoxEncryption = new System.Windows.Forms.GroupBox();
      this.flowLayoutPanelVolumes = new System.Windows.Forms.FlowLayoutPanel();
      this.labelNoVolumes = new System.Windows.Forms.Label();
      this.armorButtonSync = new FDEForBitlocker.ArmorButton();
      this.progressBarSync = new System.Windows.Forms.ProgressBar();
      this.labelSyncStatus = new System.Windows.Forms.Label();
      this.refreshTimer = new System.Windows.Forms.Timer(this.components);
      this.groupBoxEncryption.SuspendLayout();
      this.SuspendLayout();
      // 
      // labelDevice
      // 
      this.labelDevice.AutoSize = true;
      this.labelDevice.Location = new System.Drawing.Point(12, 15);
      this.labelDevice.Name = "labelDevice";
      this.labelDevice.Text = "Device ID:";
      // 
      // labelDeviceValue
      // 
      this.labelDeviceValue.AutoSize = true;
      this.labelDeviceValue.Location = new System.Drawing.Point(100, 15);
      this.labelDeviceValue.Name = "labelDeviceValue";
      // 
      // labelUser
      // 
      this.labelUser.AutoSize = true;
      this.labelUser.Location = new System.Drawing.Point(12, 40);
      this.labelUser.Name = "labelUser";
      this.labelUser.Text = "User:";
      // 
      // labelUserValue
      // 
      this.labelUserValue.AutoSize = true;
      this.labelUserValue.Location = new System.Drawing.Point(100, 40);
      this.labelUserValue.Name = "labelUserValue";
      // 
      // labelLastSync
      // 
      this.labelLastSync.AutoSize = true;
      this.labelLastSync.Location = new System.Drawing.Point(12, 65);
      this.labelLastSync.Name = "labelLastSync";
      this.labelLastSync.Text = "Last sync:";
      // 
      // labelLastSyncValue
      // 
      this.labelLastSyncValue.AutoSize = true;
      this.labelLastSyncValue.Location = new System.Drawing.Point(100, 65);
      this.labelLastSyncValue.Name = "labelLastSyncValue";
      // 
      // groupBoxEncryption
      // 
      this.groupBoxEncryption.Controls.Add(this.labelNoVolumes);
      this.groupBoxEncryption.Controls.Add(this.flowLayoutPanelVolumes);
      this.groupBoxEncryption.Location = new System.Drawing.Point(12, 95);
      this.groupBoxEncryption.Name = "groupBoxEncryption";
      this.groupBoxEncryption.Size = new System.Drawing.Size(436, 200);
      this.groupBoxEncryption.Text = "Encryption status";
      // 
      // flowLayoutPanelVolumes
      // 
      this.flowLayoutPanelVolumes.AutoScroll = true;
      this.flowLayoutPanelVolumes.Dock = System.Windows.Forms.DockStyle.Fill;
      this.flowLayoutPanelVolumes.Name = "flowLayoutPanelVolumes";
      // 
      // labelNoVolumes
      // 
      this.labelNoVolumes.AutoSize = true;
      this.labelNoVolumes.Location = new System.Drawing.Point(10, 25);
      this.labelNoVolumes.Name = "labelNoVolumes";
      this.labelNoVolumes.Text = "The service reports no BitLocker volumes.";
      // 
      // armorButtonSync
      // 
      this.armorButtonSync.Location = new System.Drawing.Point(12, 305);
      this.armorButtonSync.Name = "armorButtonSync";
      this.armorButtonSync.Size = new System.Drawing.Size(90, 28);
      this.armorButtonSync.Text = "Sync";
      this.armorButtonSync.Click += new System.EventHandler(this.armorButtonSync_Click);
      // 
      // progressBarSync
      // 
      this.progressBarSync.Location = new System.Drawing.Point(112, 310);
      this.progressBarSync.Maximum = ZenroDex.SyncProgress.ReceivingPolicies;
      this.progressBarSync.Name = "progressBarSync";
      this.progressBarSync.Size = new System.Drawing.Size(120, 18);
      // 
      // labelSyncStatus
      // 
      this.labelSyncStatus.AutoSize = true;
      this.labelSyncStatus.Location = new System.Drawing.Point(242, 312);
      this.labelSyncStatus.Name = "labelSyncStatus";
      // 
      // refreshTimer
      // 
      this.refreshTimer.Interval = 2000;
      this.refreshTimer.Tick += new System.EventHandler(this.refreshTimer_Tick);
      // 
      // AboutEvtaTix
      // 
      this.ClientSize = new System.Drawing.Size(460, 345);
      this.Controls.Add(this.labelDevice);
      this.Controls.Add(this.labelDeviceValue);
      this.Controls.Add(this.labelUser);
      this.Controls.Add(this.labelUserValue);
      this.Controls.Add(this.labelLastSync);
      this.Controls.Add(this.labelLastSyncValue);
      this.Controls.Add(this.groupBoxEncryption);
      this.Controls.Add(this.armorButtonSync);
      this.Controls.Add(this.progressBarSync);
      this.Controls.Add(this.labelSyncStatus);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
      this.MaximizeBox = false;
      this.Name = "AboutEvtaTix";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
      this.Text = "Encryption Management for Microsoft BitLocker";
      this.groupBoxEncryption.ResumeLayout(false);
      this.groupBoxEncryption.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion

    private System.Windows.Forms.Label labelDevice;
    private System.Windows.Forms.Label labelDeviceValue;
    private System.Windows.Forms.Label labelUser;
    private System.Windows.Forms.Label labelUserValue;
    private System.Windows.Forms.Label labelLastSync;
    private System.Windows.Forms.Label labelLastSyncValue;
    private System.Windows.Forms.GroupBox groupBoxEncryption;
    private System.Windows.Forms.FlowLayoutPanel flowLayoutPanelVolumes;
    private System.Windows.Forms.Label labelNoVolumes;
    private FDEForBitlocker.ArmorButton armorButtonSync;
    private System.Windows.Forms.ProgressBar progressBarSync;
    private System.Windows.Forms.Label labelSyncStatus;
    private System.Windows.Forms.Timer refreshTimer;
  }
}
