/*
 * Renders one disk's encryption or decryption progress as a WinForms user control: a two-slice pie
 * chart, a percent label, average and instant speed, estimated time remaining, cipher and FIPS
 * labels, drive letters, and an error panel that replaces the chart when the status has a nonzero
 * error code. UpdateDisk does a full refresh from a DiskEncryptionStatus. OnlyShowDiskCaption
 * fills only the caption, the drive letters and a 0% or 100% chart. Both end in UpdatePieChar,
 * which picks the chart or the error panel. Disk size, speed and the last fully processed status
 * are kept in fields between calls, and the enable event hands that status to its subscriber.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;

using CydaNia;
using CydaNia.LanraLio;
using CydaNia.LanraLio.Properties;
using System.Drawing.PieChart;



namespace EncryptionProcess
{
    public class DiskProgress : UserControl
    {
        /// <summary>
        /// Subscribers receive the status last stored by UpdateDisk; onEnableEncryption discards
        /// the status the handler returns.
        /// </summary>
        public delegate DiskEncryptionStatus EnableProtectionOnDisk(DiskEncryptionStatus de);
        public event EnableProtectionOnDisk enable;

        /// <summary>
        /// Placeholder slice values shown by DrawPieStatusChart until the first percentage update
        /// replaces them with the unencrypted and encrypted fractions.
        /// </summary>
        private decimal[] pieValues = new decimal[] { 55, 45 };
        /// <summary>
        /// Colors pair by index with the pie values: index 0 is the unencrypted slice and index 1
        /// the encrypted slice, the order UpdateChartPercentage writes.
        /// </summary>
        private Color[] pieColors = new Color[] { Color.FromArgb(255, 145, 200, 240), Color.FromArgb(255, 31, 120, 180) };
        /// <summary>
        /// Only the first (unencrypted) slice is offset, by a relative displacement of 0.1.
        /// </summary>
        private float[] pieChartSliceDisplacements = new float[] { 0.1f, 0 };
        private String[] pieText = new String[] {"",""};

        public DiskProgress()
        {
            InitializeComponent();
            // Runs after InitializeComponent because it configures pieChartControl1, which is
            // created there.
            DrawPieStatusChart(0);
        }

        /// <summary>
        /// Fills a caption-only view. The hardware case passes 100, which UpdateChartPercentage
        /// caps at 1, so the chart reads 100.00%; otherwise it reads 0.00%. Speed, time, FIPS and
        /// status labels are blanked, and _disk is left unchanged.
        /// </summary>
        public void OnlyShowDiskCaption(DiskEncryptionStatus diskUpdate)
        {
            label7.Text = GetDrivesString(diskUpdate);
            UpdateChartPercentage(diskUpdate.IsHardware ? 100 : 0);
            labelpercent.Text = String.Empty;
            labelEncrypting.Text = String.Empty;
            if (diskUpdate.IsHardware)
            {
                labelEncryption.Text = Resources.AboutLanraLioForm_UpdateDiskStatus_Hardware;
            } 
            else 
            {
                labelEncryption.Text = String.Empty;
            }
            labelAvgSpeed.Text = String.Empty;
            labelInstantSpeed.Text = String.Empty;
            labelTimeRemaining.Text = String.Empty;
            labelFipsMode.Text = String.Empty;
            label1.Text = diskUpdate.Caption;

            UpdatePieChar(diskUpdate);
        }

        /// <summary>
        /// Chooses between chart and error panel by ErrorCode. Zero shows the chart. Any other code
        /// hides the chart and shows the panel at (0, 30), with title and message text that
        /// AboutLanraLioForm builds from that code and the disk caption.
        /// </summary>
        private void UpdatePieChar(DiskEncryptionStatus diskUpdate)
        {
            pieChartControl1.Visible = true;

            if (diskUpdate.ErrorCode == 0)
            {
                panelErrorMessage.Visible = false;
                pieChartControl1.Visible = true;
                pieChartControl1.BringToFront();
            }
            else
            {
                panelErrorMessage.Location = new Point(0, 30);
                panelErrorMessage.BringToFront();
                panelErrorMessage.Visible = true;
                pieChartControl1.Visible = false;
                 
                labelErrorMessage.Text = AboutLanraLioForm.GetErrorString(diskUpdate.ErrorCode, diskUpdate.Caption);
                labelErrorMessageTitle.Text = AboutLanraLioForm.GetErrorTitle(diskUpdate.ErrorCode); 
            }
        }

        public void UpdateDisk(DiskEncryptionStatus diskUpdate)
        {
            try
            {
                // Sets the cipher name first so the hardware check below can overwrite
                // labelEncryption.
                EncryptionType(diskUpdate.EncryptionMode);

                if (diskUpdate.IsHardware)
                {
                    labelEncryption.Text = Resources.AboutLanraLioForm_UpdateDiskStatus_Hardware;
                }
                FipsStatus(diskUpdate.FIPSEnabled);
                label1.Text = diskUpdate.Caption;

                // Must come before UpdateEncryptedAmount and the remaining-time calculation, which
                // both use _maxSizeInBytes.
                MaxSize(diskUpdate.DiskSize);
                // Instant speed is the reciprocal of InstantTime in seconds, e.g. 0.5 s shows
                // 2.00; a zero or negative interval shows 0.00 rather than dividing by zero.
                if (diskUpdate.InstantTime.TotalSeconds > 0)
                {
                    EncryptionSpeedInstant(1.0 / diskUpdate.InstantTime.TotalSeconds);
                }
               else
                {
                    EncryptionSpeedInstant(0);
                }

                UpdateEncryptedAmount(diskUpdate.EncryptedSize);
                // Repeats the ratio UpdateEncryptedAmount already pushed; a zero DiskSize gives
                // NaN or infinity here, which UpdateChartPercentage turns into 0 or 1.
                UpdateChartPercentage((double)diskUpdate.EncryptedSize / diskUpdate.DiskSize);

                // Encrypting, partially encrypted and fully encrypted states use the encryption
                // formulas; every other state, including Unknown and NotEncrypted, takes the
                // decryption branch.
                if (diskUpdate.Encrypting == EncryptionStatus.Encrypting || diskUpdate.Encrypting == EncryptionStatus.EncryptedPartially || diskUpdate.Encrypting == EncryptionStatus.FullyEncrypted)
                {
                    // Average MB/s is the bytes gained since StartingEncryptState divided by the
                    // seconds between StartTime and ReportTime.
                    EncryptionSpeedAverage((diskUpdate.EncryptedSize - diskUpdate.StartingEncryptState) / (1024.0 * 1024.0) / diskUpdate.ReportTime.Subtract(diskUpdate.StartTime).TotalSeconds);
                    // Remaining seconds are the unencrypted MB divided by the average speed,
                    // truncated to whole seconds, then multiplied by 10,000,000 ticks per second:
                    // 5120 MB left at 50 MB/s gives 102.4, truncated to 102, shown as 00:01:42.
                    _sp = new TimeSpan(((long)((((double)_maxSizeInBytes - (double)_encryptedSizeInBytes) / (1024.0 * 1024.0)) / _avgSpeed)) * 10000000);
                    // A negative estimate, for example when the encrypted size exceeds the disk
                    // size, is shown as zero.
                    if (_sp.TotalSeconds < 0) _sp = new TimeSpan(0);
                }
                else
                {
                    // Mirrors the encryption branch: speed counts bytes removed since
                    // StartingEncryptState, and the remaining time is based on the bytes still
                    // encrypted.
                    EncryptionSpeedAverage((diskUpdate.StartingEncryptState - diskUpdate.EncryptedSize) / (1024.0 * 1024.0) / diskUpdate.ReportTime.Subtract(diskUpdate.StartTime).TotalSeconds);
                    _sp = new TimeSpan(((long)((_encryptedSizeInBytes / (1024.0 * 1024.0)) / _avgSpeed)) * 10000000);
                    if (_sp.TotalSeconds < 0) _sp = new TimeSpan(0);
                }
                labelEncrypting.Text = GetEncryptStatusString(diskUpdate);
                labelTimeRemaining.Text = _sp.ToString();
                label7.Text = GetDrivesString(diskUpdate);
                UpdatePieChar(diskUpdate);
                // Stored only after every update step succeeded, so onEnableEncryption passes the
                // last fully processed status; it stays null until the first such update.
                _disk = diskUpdate;
            }
            catch (Exception e)
            {
                // Any exception ends the update and is logged at DATrace level. Labels already
                // written keep their new text, and _disk keeps its earlier value.
                CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.DATrace, e.ToString());
            }
        }

        /// <summary>
        /// Maps the status to a resource string; every value not listed, including Encrypting and
        /// EncryptedPartially, gets the Encrypting text.
        /// </summary>
        static public string GetEncryptStatusString(DiskEncryptionStatus diskUpdate)
        {
            switch (diskUpdate.Encrypting)
            {
                case EncryptionStatus.Unknown:
                    return Resources.DiskProgress_UpdateDisk_UnableToAccess;
                case EncryptionStatus.NotEncrypted:
                    return Resources.DiskProgress_UpdateDisk_NotFDEDisk;
                case EncryptionStatus.Decrypting:
                    return Resources.DiskProgress_UpdateDisk_Decrypting;
                case EncryptionStatus.FullyDecrypted:
                    return Resources.DiskProgress_UpdateDisk_Finished_decryption_;
                case EncryptionStatus.FullyEncrypted:
                    return Resources.DiskProgress_UpdateDisk_Finished_encryption_;
                case EncryptionStatus.DisabledByPolicy:
                    return Resources.DiskProgress_UpdateDisk_Disabled_by_policy_;
                default:
                    return Resources.DiskProgress_UpdateDisk_Encrypting;
            }
        }

        /// <summary>
        /// Joins the PartitionDriveLetter of every drive, each followed by a space, so the result
        /// has a trailing space; a null or empty DriveInfomation yields an empty string.
        /// </summary>
        static public string GetDrivesString(DiskEncryptionStatus diskUpdate)
        {
            string drivesString = "";
            if (diskUpdate.DriveInfomation != null && diskUpdate.DriveInfomation.Length > 0)
            {
                foreach (Drive d in diskUpdate.DriveInfomation)
                {
                    drivesString += d.PartitionDriveLetter + " ";
                }
            }
            return drivesString;
        }

        /// <summary>
        /// Stores the speed in _avgSpeed, which UpdateDisk reads right after this call for the
        /// remaining-time estimate. The label shows it with two decimals and the MB/s suffix
        /// resource.
        /// </summary>
        private void EncryptionSpeedAverage(double encryptionSpeed)
        {
            _avgSpeed = encryptionSpeed;
            String speed = String.Format("{0:0.00}", encryptionSpeed);
            string encryptedString = speed + Resources.diskProgress_EncryptionSpeed_MB_s;
            labelAvgSpeed.Text = encryptedString;
        }

        private void EncryptionSpeedInstant(double encryptionSpeed)
        {
            String speed = String.Format("{0:0.00}", encryptionSpeed);
            string encryptedString = speed + Resources.diskProgress_EncryptionSpeed_MB_s;
            labelInstantSpeed.Text = encryptedString;
        }

        private void FipsStatus(bool fipsStatus)
        {
            if (fipsStatus)
            {
                labelFipsMode.Text = Resources.DiskProgress_FipsStatus_Enabled;
            }
            else
            {
                labelFipsMode.Text = Resources.DiskProgress_FipsStatus_Disabled;
            }
        }

        /// <summary>
        /// AesCbcStandardKey256 and any unlisted value both show AES-CBC-256; placing the default
        /// label mid-switch does not change which case matches.
        /// </summary>
        private void EncryptionType(EncryptionType encryption)
        {
            switch (encryption)
            {
                case CydaNia.EncryptionType.AesCbcStandardKey128:
                    labelEncryption.Text = "AES-CBC-128";
                    break;
                case CydaNia.EncryptionType.AesCbcStandardKey192:
                    labelEncryption.Text = "AES-CBC-192";
                    break;
                case CydaNia.EncryptionType.AesCbcStandardKey256:
                default:
                    labelEncryption.Text = "AES-CBC-256";
                    break;

                case CydaNia.EncryptionType.AesEcbStandardKey128:
                    labelEncryption.Text = "AES-ECB-128";
                    break;
                case CydaNia.EncryptionType.AesEcbStandardKey192:
                    labelEncryption.Text = "AES-ECB-192";
                    break;
                case CydaNia.EncryptionType.AesEcbStandardKey256:
                    labelEncryption.Text = "AES-ECB-256";
                    break;

                case CydaNia.EncryptionType.AesXtsStandardKey128:
                    labelEncryption.Text = "AES-XTS-128";
                    break;
                case CydaNia.EncryptionType.AesXtsStandardKey192:
                    labelEncryption.Text = "AES-XTS-192";
                    break;
                case CydaNia.EncryptionType.AesXtsStandardKey256:
                    labelEncryption.Text = "AES-XTS-256";
                    break;
            }
        }

        /// <summary>
        /// Disk size in bytes, set by MaxSize; divisor for the percentage and the base for the
        /// remaining-time estimate while encrypting.
        /// </summary>
        private ulong _maxSizeInBytes;
        private void MaxSize(UInt64 maxSizeInBytes)
        {
            _maxSizeInBytes = maxSizeInBytes;
        }
        /// <summary>
        /// Last average speed in MB/s, the divisor for the remaining-time estimate in both
        /// branches.
        /// </summary>
        private double _avgSpeed;
        private void UpdateEncryptedAmount(UInt64 encryptedInSectors)
        {
            _encryptedSizeInBytes = encryptedInSectors;
            double percentage = ((double)_encryptedSizeInBytes) / (double)_maxSizeInBytes;
            UpdateChartPercentage(percentage);
        }
        /// <summary>
        /// Amount last passed to UpdateEncryptedAmount; the numerator of the percentage and an
        /// input to the remaining-time estimate.
        /// </summary>
        private ulong _encryptedSizeInBytes;
        /// <summary>
        /// Normalizes a fraction: NaN becomes 0 and values above 1 become 1. For example, 0.4231
        /// shows 42.31% and sets Values to {0.5769, 0.4231}, with tooltips formatted from the same
        /// percentages.
        /// </summary>
        private void UpdateChartPercentage(double encryptedPercentage)
        {
            if (double.IsNaN(encryptedPercentage))
            {
                encryptedPercentage = 0;
            }
            if (encryptedPercentage > 1)
            {
                encryptedPercentage = 1;
            }
            string encryptedPercent = String.Format(Resources.DiskProgress_Tooltips_Encrypted, (100d * encryptedPercentage) );
            string notEncryptedPercent = String.Format(Resources.DiskProgress_Tooltips_Unencrypted, (100d * (1 - encryptedPercentage)));

            // When called from a non-UI thread, the same writes go through Invoke, which blocks
            // until the UI thread has run them; both branches must stay identical.
            if (this.InvokeRequired)
            {
                MethodInvoker updateInvoker = delegate
                {
                    labelpercent.Text = String.Format("{0:0.00}%", 100 * encryptedPercentage);
                    pieChartControl1.Values = new decimal[] { (decimal)(1 - encryptedPercentage), (decimal)encryptedPercentage };
                    pieChartControl1.ToolTips = new String[] { notEncryptedPercent, encryptedPercent };
                };
                this.Invoke(updateInvoker);
            }
            else
            {
                labelpercent.Text = String.Format("{0:0.00}%", 100 * encryptedPercentage);
                pieChartControl1.Values = new decimal[] { (decimal)(1 - encryptedPercentage), (decimal)encryptedPercentage };
                pieChartControl1.ToolTips = new String[] { notEncryptedPercent, encryptedPercent };
            }
        }

        /// <summary>
        /// Sets up the chart's appearance. The tooltips use integer arithmetic, so the
        /// constructor's 0 yields 0 and 100. Any exception is swallowed, leaving the chart with
        /// whatever was set before the failure.
        /// </summary>
        private void DrawPieStatusChart(int encryptedPercentage)
        {
            try
            {
                pieChartControl1.Values = pieValues;
                pieChartControl1.Colors = pieColors;
                pieChartControl1.SliceRelativeDisplacements = pieChartSliceDisplacements;
                pieChartControl1.Texts = pieText;

                string encryptedPercent = String.Format(Resources.DiskProgress_Tooltips_Encrypted, (100 * encryptedPercentage) );
                string notEncryptedPercent = String.Format(Resources.DiskProgress_Tooltips_Unencrypted, (100 * (1 - encryptedPercentage)));
                pieChartControl1.ToolTips = new String[] { notEncryptedPercent, encryptedPercent };
                pieChartControl1.ForeColor = Color.Black;
                pieChartControl1.ShadowStyle = ShadowStyle.GradualShadow;
                pieChartControl1.FitChart = false;
                pieChartControl1.SliceRelativeHeight = 0f;
                pieChartControl1.EdgeColorType = EdgeColorType.LighterThanSurface;
                pieChartControl1.EdgeLineWidth = 0f;
                pieChartControl1.InitialAngle = 90f;
                pieChartControl1.Font = new Font("Tahoma", 6.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
                pieChartControl1.Refresh();
            }
            catch { }
        }

        #region Components from Designer

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label labelPercentage;
        private System.Windows.Forms.Label labelpercent;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label labelAvgSpeed;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label labelInstantSpeed;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label labelEncrypting;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label labelTimeRemaining;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label labelEncryption;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label labelFipsMode;
        private System.Windows.Forms.Label labelDiskName;
        private System.Drawing.PieChart.PieChartControl pieChartControl1;
        private System.Windows.Forms.Label labelErrorMessageTitle;
        private System.Windows.Forms.Label labelErrorMessage;
        private System.Windows.Forms.Panel panelErrorMessage;
        
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes designer components only on explicit disposal, then lets the base class
            // release the control.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DiskProgress));
            this.labelpercent = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.labelAvgSpeed = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.labelInstantSpeed = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.labelEncrypting = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.labelTimeRemaining = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.labelEncryption = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.labelFipsMode = new System.Windows.Forms.Label();
            this.labelPercentage = new System.Windows.Forms.Label();
            this.labelDiskName = new System.Windows.Forms.Label();
            this.pieChartControl1 = new System.Drawing.PieChart.PieChartControl();
            this.labelErrorMessageTitle = new System.Windows.Forms.Label();
            this.labelErrorMessage = new System.Windows.Forms.Label();
            this.panelErrorMessage = new System.Windows.Forms.Panel();

            this.panelErrorMessage.SuspendLayout();
            this.SuspendLayout();

            resources.ApplyResources(this.labelpercent, "labelpercent");
            this.labelpercent.Name = "labelpercent";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // labelAvgSpeed
            // 
            resources.ApplyResources(this.labelAvgSpeed, "labelAvgSpeed");
            this.labelAvgSpeed.Name = "labelAvgSpeed";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // labelInstantSpeed
            // 
            resources.ApplyResources(this.labelInstantSpeed, "labelInstantSpeed");
            this.labelInstantSpeed.Name = "labelInstantSpeed";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // labelEncrypting
            // 
            resources.ApplyResources(this.labelEncrypting, "labelEncrypting");
            this.labelEncrypting.Name = "labelEncrypting";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // labelTimeRemaining
            // 
            resources.ApplyResources(this.labelTimeRemaining, "labelTimeRemaining");
            this.labelTimeRemaining.Name = "labelTimeRemaining";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // labelEncryption
            // 
            resources.ApplyResources(this.labelEncryption, "labelEncryption");
            this.labelEncryption.Name = "labelEncryption";
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // labelFipsMode
            // 
            resources.ApplyResources(this.labelFipsMode, "labelFipsMode");
            this.labelFipsMode.Name = "labelFipsMode";
            // 
            // labelPercentage
            // 
            resources.ApplyResources(this.labelPercentage, "labelPercentage");
            this.labelPercentage.Name = "labelPercentage";
            // 
            // labelDiskName
            // 
            resources.ApplyResources(this.labelDiskName, "labelDiskName");
            this.labelDiskName.Name = "labelDiskName";
            // 
            // pieChartControl1
            // 
            resources.ApplyResources(this.pieChartControl1, "pieChartControl1");
            this.pieChartControl1.Name = "pieChartControl1";
            this.pieChartControl1.ToolTips = null;
            // 
            // labelErrorMessageTitle
            // 
            resources.ApplyResources(this.labelErrorMessageTitle, "labelErrorMessageTitle");
            this.labelErrorMessageTitle.ForeColor = System.Drawing.Color.Red;
            this.labelErrorMessageTitle.Name = "labelErrorMessageTitle";
            // 
            // labelErrorMessage
            // 
            this.labelErrorMessage.ForeColor = System.Drawing.Color.Red;
            resources.ApplyResources(this.labelErrorMessage, "labelErrorMessage");
            this.labelErrorMessage.Name = "labelErrorMessage";
            // 
            // panelErrorMessage
            // 
            this.panelErrorMessage.Controls.Add(this.labelErrorMessageTitle);
            this.panelErrorMessage.Controls.Add(this.labelErrorMessage);
            resources.ApplyResources(this.panelErrorMessage, "panelErrorMessage");
            this.panelErrorMessage.Name = "panelErrorMessage";
            // 
            // DiskProgress
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;

            this.Controls.Add(panelErrorMessage);
            this.Controls.Add(this.labelFipsMode);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.labelEncryption);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.labelTimeRemaining);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.labelEncrypting);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.labelInstantSpeed);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.labelAvgSpeed);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.labelpercent);
            this.Controls.Add(this.labelPercentage);
            this.Controls.Add(this.labelDiskName);
            this.Controls.Add(this.pieChartControl1);
            this.Name = "DiskProgress";
            panelErrorMessage.ResumeLayout(false);
            panelErrorMessage.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
            
        }

        #endregion

        
        #endregion

        /// <summary>
        /// Raises enable with _disk when a subscriber exists; the status the handler returns is
        /// discarded.
        /// </summary>
        private void onEnableEncryption(object sender, EventArgs e)
        {
            if (enable != null)
            {
                enable(_disk);
            }
        }

        private bool _mouseclicked;
        private int _x;
        private int _y;
        /// <summary>
        /// Remaining time computed in UpdateDisk and shown in labelTimeRemaining.
        /// </summary>
        private TimeSpan _sp;
        private DiskEncryptionStatus _disk;

        private void labelEncryption_Click(object sender, EventArgs e)
        {

        }
    }
}
