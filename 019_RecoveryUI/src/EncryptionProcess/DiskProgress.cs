/*
 * Displays one disk's encryption progress as a Windows Forms control: a two-slice pie chart with a
 * percentage, the cipher, the FIPS state, average and instant throughput, an estimated time
 * remaining, the drive letters and the disk caption. Callers, possibly on worker threads, pass a
 * DiskEncryptionStatus either to UpdateDisk for a full progress refresh or to OnlyShowDiskCaption
 * for a summary without speed and time figures. Both first re-enter themselves on the UI thread
 * through Invoke. UpdateDisk fills the size fields before it derives the chart fraction and the
 * speeds, and the remaining-time estimate reads the average speed it has just stored. Every chart
 * change goes through UpdateChartPercentage, which takes a fraction from 0 to 1 or the -1 unknown
 * marker.
 */
namespace EncryptionProcess
{
	using System;
	using System.Windows.Forms;
	using System.Drawing;
	using System.Drawing.PieChart;
	using CydaNia;
	using CydaNia.LanraLio;
	using LoginUI;
    using RecoveryUI.Properties;

	public class DiskProgress : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Marker passed to UpdateChartPercentage in place of a fraction. There it is compared as
		/// the double -1.0, and it draws a full first slice with no percentage text.
		/// </summary>
		private const int PERCENTAGE_UNKNOWN = -1;
		private const int PERCENTAGE_UNENCRYPTED = 0;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Initial chart settings, applied once by DrawPieStatusChart. Index 0 is the unencrypted
		/// slice and index 1 the encrypted one, the same order UpdateChartPercentage uses for
		/// values and tooltips. Only the first slice is pulled out from the center.
		/// </summary>
		private decimal[]	pieValues = { 55, 45 };
		private Color[]		pieColors = { Color.FromArgb(255, 145, 200, 240), Color.FromArgb(255, 31, 120, 180) };
		private float[]		pieChartSliceDisplacements = { 0.1f, 0.0f };
		private string[]	pieText = { "", "" };
		private System.Windows.Forms.Label labelDiskName;
		private System.Windows.Forms.Label labelPercentage;
		private System.Windows.Forms.Label labelpercent;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label labelAvgSpeed;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label labelEncrypting;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label7;
		private System.Drawing.PieChart.PieChartControl pieChartControl1;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Label labelEncryption;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.Panel panelCol1;
		private System.Windows.Forms.Label labelTimeRemaining;
		private System.Windows.Forms.Label labelInstantSpeed;
		private System.Windows.Forms.Label labelFipsMode;
		private System.Windows.Forms.TextBox DiskDriveText;
		/// <summary>
		/// Last average speed in units of 1048576 bytes per second, or 0.0 when the computed value
		/// was not finite. The remaining-time estimate divides by this value.
		/// </summary>
		private double _avgSpeed				= 0.0;
		/// <summary>
		/// Disk size and encrypted byte count from the latest UpdateDisk. MaxSize must set the
		/// first before UpdateEncryptedAmount divides by it.
		/// </summary>
		private ulong  _maxSizeInBytes			= 0;
		private ulong  _encryptedSizeInBytes	= 0;
		/// <summary>
		/// Remaining-time estimate, truncated to whole seconds, shown in labelTimeRemaining.
		/// </summary>
		private TimeSpan _sp;
		
		private DiskEncryptionStatus _disk = null;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Child components are disposed only on an explicit Dispose call, not from a
			// finalizer.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DiskProgress));
            this.labelDiskName = new System.Windows.Forms.Label();
            this.labelPercentage = new System.Windows.Forms.Label();
            this.labelpercent = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.labelAvgSpeed = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.labelEncrypting = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.pieChartControl1 = new System.Drawing.PieChart.PieChartControl();
            this.label8 = new System.Windows.Forms.Label();
            this.labelEncryption = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.panelCol1 = new System.Windows.Forms.Panel();
            this.DiskDriveText = new System.Windows.Forms.TextBox();
            this.labelFipsMode = new System.Windows.Forms.Label();
            this.labelTimeRemaining = new System.Windows.Forms.Label();
            this.labelInstantSpeed = new System.Windows.Forms.Label();
            this.panelCol1.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelDiskName
            // 
            resources.ApplyResources(this.labelDiskName, "labelDiskName");
            this.labelDiskName.Name = "labelDiskName";
            // 
            // labelPercentage
            // 
            resources.ApplyResources(this.labelPercentage, "labelPercentage");
            this.labelPercentage.Name = "labelPercentage";
            // 
            // labelpercent
            // 
            resources.ApplyResources(this.labelpercent, "labelpercent");
            this.labelpercent.Name = "labelpercent";
            this.labelpercent.SizeChanged += new System.EventHandler(this.OnControlSizeChanged);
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
            this.labelAvgSpeed.SizeChanged += new System.EventHandler(this.OnControlSizeChanged);
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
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
            this.labelEncrypting.SizeChanged += new System.EventHandler(this.OnControlSizeChanged);
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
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
            this.label7.SizeChanged += new System.EventHandler(this.OnControlSizeChanged);
            // 
            // pieChartControl1
            // 
            resources.ApplyResources(this.pieChartControl1, "pieChartControl1");
            this.pieChartControl1.Name = "pieChartControl1";
            this.pieChartControl1.ToolTips = null;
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
            this.labelEncryption.SizeChanged += new System.EventHandler(this.OnControlSizeChanged);
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // panelCol1
            // 
            this.panelCol1.Controls.Add(this.DiskDriveText);
            this.panelCol1.Controls.Add(this.label7);
            this.panelCol1.Controls.Add(this.labelFipsMode);
            this.panelCol1.Controls.Add(this.labelpercent);
            this.panelCol1.Controls.Add(this.labelEncrypting);
            this.panelCol1.Controls.Add(this.labelTimeRemaining);
            this.panelCol1.Controls.Add(this.labelEncryption);
            this.panelCol1.Controls.Add(this.labelInstantSpeed);
            this.panelCol1.Controls.Add(this.labelAvgSpeed);
            resources.ApplyResources(this.panelCol1, "panelCol1");
            this.panelCol1.Name = "panelCol1";
            // 
            // DiskDriveText
            // 
            this.DiskDriveText.BackColor = System.Drawing.SystemColors.Window;
            this.DiskDriveText.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.DiskDriveText.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.DiskDriveText, "DiskDriveText");
            this.DiskDriveText.Name = "DiskDriveText";
            this.DiskDriveText.ReadOnly = true;
            // 
            // labelFipsMode
            // 
            resources.ApplyResources(this.labelFipsMode, "labelFipsMode");
            this.labelFipsMode.Name = "labelFipsMode";
            this.labelFipsMode.SizeChanged += new System.EventHandler(this.OnControlSizeChanged);
            // 
            // labelTimeRemaining
            // 
            resources.ApplyResources(this.labelTimeRemaining, "labelTimeRemaining");
            this.labelTimeRemaining.Name = "labelTimeRemaining";
            this.labelTimeRemaining.SizeChanged += new System.EventHandler(this.OnControlSizeChanged);
            // 
            // labelInstantSpeed
            // 
            resources.ApplyResources(this.labelInstantSpeed, "labelInstantSpeed");
            this.labelInstantSpeed.Name = "labelInstantSpeed";
            this.labelInstantSpeed.SizeChanged += new System.EventHandler(this.OnControlSizeChanged);
            // 
            // DiskProgress
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label9);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.pieChartControl1);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.labelPercentage);
            this.Controls.Add(this.labelDiskName);
            this.Controls.Add(this.panelCol1);
            this.Name = "DiskProgress";
            this.Layout += new System.Windows.Forms.LayoutEventHandler(this.OnLayout);
            this.panelCol1.ResumeLayout(false);
            this.panelCol1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion
		public DiskProgress()
		{
			// Must run first, because DrawPieStatusChart dereferences pieChartControl1, which is
			// created here.
			InitializeComponent();

			// Passes 0, so the initial tooltips read 0 and 100 percent while the slices still use
			// the 55/45 preset values until the first update.
			DrawPieStatusChart(0);

			FormControlSetting.DisableAllTextboxContextmenu(this);
		}

		/// <summary>
		/// Shows a disk without live progress: its drive letters, its caption and a chart fraction
		/// chosen by its state. All speed, time, FIPS and percentage text is blanked.
		/// </summary>
		public void OnlyShowDiskCaption(DiskEncryptionStatus diskUpdate)
		{ 
			// Invoke blocks the calling thread until the re-entered call finishes on the UI
			// thread. The original call then returns without touching any controls.
			if (InvokeRequired)
			{
				MethodInvoker update = delegate() { OnlyShowDiskCaption(diskUpdate); };
				Invoke(update);
				return;
			}
			label7.Text = GetDrivesString(diskUpdate);

			// Case order matters. An orphaned disk shows 0 even if it is hardware-encrypted. A
			// hardware disk passes 100, which UpdateChartPercentage clamps to 1 and so shows as
			// full. An unknown cipher gets the -1 marker.
			if (diskUpdate.Encrypting == EncryptionStatus.Orphan)
			{
				UpdateChartPercentage(PERCENTAGE_UNENCRYPTED);
			}
			else if (diskUpdate.IsHardware) // hardware encrypted disk
			{
				UpdateChartPercentage(100);
			}
			else if (diskUpdate.EncryptionMode == CydaNia.EncryptionType.Unknown)
			{
				UpdateChartPercentage(PERCENTAGE_UNKNOWN);
			}
			else
			{
				UpdateChartPercentage(PERCENTAGE_UNENCRYPTED);
			}

			// Cleared after the chart update, which had set this label, so here only the slices
			// show the state.
			labelpercent.Text = String.Empty;
			labelEncrypting.Text = String.Empty;
			if (diskUpdate.IsHardware)
			{
				labelEncryption.Text = Resources.DiskProgress_UpdateDisk_Hardware_Label;
			}
			else
			{
				labelEncryption.Text = String.Empty;
			}
			labelAvgSpeed.Text = String.Empty;
			labelInstantSpeed.Text = String.Empty;
			labelTimeRemaining.Text = String.Empty;
			labelFipsMode.Text = String.Empty;
			DiskDriveText.Text = diskUpdate.Caption;
 
		}

		/// <summary>
		/// Full refresh from a status report. The steps run in dependency order: MaxSize before
		/// UpdateEncryptedAmount, and EncryptionSpeedAverage before the time estimate that divides
		/// by _avgSpeed. Any exception is written to the console and swallowed, leaving the
		/// controls updated only up to the failing step.
		/// </summary>
		public void UpdateDisk(DiskEncryptionStatus diskUpdate)
		{
			try
			{
				if (InvokeRequired)
				{
					MethodInvoker update = delegate() { UpdateDisk(diskUpdate); };
					Invoke(update);
					return;
				}

				// update disk caption
				DiskDriveText.Text = diskUpdate.Caption;

				// get the encryption type
				EncryptionType(diskUpdate.EncryptionMode);

				// get fips mode status
				FipsStatus(diskUpdate.FIPSEnabled);

				// max size we have to encrypt
				MaxSize(diskUpdate.DiskSize);

				// InstantTime is turned into a rate by taking its reciprocal, so 0.25 s gives
				// 4.00. A zero or negative time shows 0 instead of being divided by.
				if (diskUpdate.InstantTime.TotalSeconds > 0.0)
				{
					EncryptionSpeedInstant(1/diskUpdate.InstantTime.TotalSeconds);
				}
				else
				{
					EncryptionSpeedInstant(0);
				}

				// update the amount encrypted
				UpdateEncryptedAmount(diskUpdate.EncryptedSize);

				// Recomputes the fraction that UpdateEncryptedAmount already drew, so that a
				// finished encryption can be forced to exactly 1. For example, 999,000,000 of
				// 1,000,000,000 bytes gives 0.999, or 99.90%, but it is drawn as 100.00% once the
				// status is Encrypted.
				double encryptedAmount = (double)diskUpdate.EncryptedSize / (double)diskUpdate.DiskSize;
				if (diskUpdate.Encrypting == EncryptionStatus.Encrypted)
				{   // avoid the inaccurate percentage displayed, as sometimes the encryptedsize reach few bytes lower than disksize
					encryptedAmount = 1;
				}
				UpdateChartPercentage(encryptedAmount);

				// Forward direction: the average speed is the bytes gained since
				// StartingEncryptState, over ReportTime minus StartTime, in units of 1048576
				// bytes. For example, 524,288,000 bytes in 100 s gives 5.00. With 1,048,576,000
				// bytes left, remaining is 1000 / 5 = 200 s, truncated to whole seconds,
				// multiplied by 10,000,000 ticks and shown as 00:03:20.
				if (diskUpdate.Encrypting == EncryptionStatus.NotEncrypted ||
					diskUpdate.Encrypting == EncryptionStatus.Encrypting ||
					diskUpdate.Encrypting == EncryptionStatus.Encrypted)
				{
					EncryptionSpeedAverage(
						((diskUpdate.EncryptedSize - diskUpdate.StartingEncryptState)/1048576.0) 
						/ (diskUpdate.ReportTime.Subtract(diskUpdate.StartTime).TotalSeconds));

					// time estimate, encrypting remain
					_sp = new TimeSpan((long)((((double)_maxSizeInBytes - (double)_encryptedSizeInBytes)/1048576.0) / (_avgSpeed))  * 10000000);

					// A negative estimate, as when the encrypted count exceeds the disk size, is
					// shown as zero.
					if (_sp.TotalSeconds < 0)
						_sp = new TimeSpan(0);
				}
				else
				{
					// Reverse direction, taken for decrypting and every other state: the speed
					// counts bytes removed since StartingEncryptState, and the time left is the
					// whole encrypted amount divided by that speed.
					EncryptionSpeedAverage(
						((diskUpdate.StartingEncryptState - diskUpdate.EncryptedSize)/1048576.0) 
						/ (diskUpdate.ReportTime.Subtract(diskUpdate.StartTime).TotalSeconds));

					// time estimate, decrypting remain
					_sp = new TimeSpan((long)((double)_encryptedSizeInBytes/1048576.0/ (_avgSpeed)) * 10000000);

					if (_sp.TotalSeconds < 0)
						_sp = new TimeSpan(0);
				}

				pieChartControl1.Visible = true;
				
				labelEncrypting.Text = GetEncryptStatusString(diskUpdate);

				// After the re-entry at the top, this call is already on the UI thread, so these
				// checks take the direct assignment.
				if (InvokeRequired)
				{
					MethodInvoker mi = delegate() { labelTimeRemaining.Text = _sp.ToString();};
					Invoke(mi);
				}
				else
				{
					labelTimeRemaining.Text = _sp.ToString();
				}

				String DrivesStr = GetDrivesString(diskUpdate);

				if (InvokeRequired)
				{
					MethodInvoker mi = delegate() { label7.Text = DrivesStr; };
					Invoke(mi);
				}
				else
				{
					label7.Text = DrivesStr;
				}

				// Keeps the last applied status. It is set only after all the control updates
				// succeed, since an exception skips this line.
				_disk = diskUpdate;
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.ToString());
			}
		}
		/// <summary>
		/// Concatenates each partition's drive letter followed by a space, so drives C and D give
		/// "C D ". A null or empty drive list gives an empty string.
		/// </summary>
		public static string GetDrivesString(DiskEncryptionStatus diskUpdate)
		{
			String drivesStr = "";

			if (diskUpdate.DriveInfomation != null && diskUpdate.DriveInfomation.Length > 0)
			{
				foreach (Drive d in diskUpdate.DriveInfomation)
				{
					drivesStr = drivesStr + d.PartitionDriveLetter + " ";
				}
			}
			return drivesStr;
		}
		/// <summary>
		/// Maps the status to a localized line. Encrypting, NotEncrypted and any value without its
		/// own case share the encrypting text.
		/// </summary>
		public static string GetEncryptStatusString(DiskEncryptionStatus diskUpdate)
		{
			String tmpstr;
			switch (diskUpdate.Encrypting)
			{
				case EncryptionStatus.None:
					tmpstr = Resources.DiskSelection_DiskOwner_Others;
					break;
				case EncryptionStatus.Orphan:
					tmpstr = Resources.DiskSelection_DiskOwner_Orphan;
					break;
				case EncryptionStatus.Decrypting:
					tmpstr = Resources.DiskProgress_UpdateDisk_Decrypting;
					break;
				case EncryptionStatus.Decrypted:
					tmpstr = Resources.DiskProgress_UpdateDisk_Finished_decryption_;
					break;
				case EncryptionStatus.Encrypted:
					tmpstr = Resources.DiskProgress_UpdateDisk_Finished_encryption_;
					break;
				case EncryptionStatus.TakeNoAction:
					tmpstr = Resources.DiskProgress_UpdateDisk_Disabled_by_policy_;
					break;
				case EncryptionStatus.Encrypting:
				case EncryptionStatus.NotEncrypted:
				default:
					tmpstr = Resources.DiskProgress_UpdateDisk_Encrypting;
					break;						
			}
			return tmpstr;
		}

		/// <summary>
		/// Stores the value in _avgSpeed for the time estimate that follows in UpdateDisk. It shows
		/// the value with two decimals followed by the speed unit text, so 5 is shown as 5.00.
		/// </summary>
		private void EncryptionSpeedAverage(double encryptionSpeed)
		{
			// represent NaN avg speed as 0.0 instead of "NaN" text
			if (Double.IsNaN(encryptionSpeed) || 
				Double.IsInfinity(encryptionSpeed)) 
			{
				_avgSpeed = 0.0;
			}
			else 
			{
				_avgSpeed = encryptionSpeed;
			}

			string speed = String.Format("{0:0.00}", _avgSpeed);


			if (InvokeRequired)
			{
				MethodInvoker mi = delegate() { labelAvgSpeed.Text = speed + Resources.DiskProgress_EncryptionSpeedAverage_MB_s;};
				Invoke(mi);
			}
			else
			{
				labelAvgSpeed.Text = speed + Resources.DiskProgress_EncryptionSpeedAverage_MB_s;
			}

		}

		/// <summary>
		/// Shows the instant rate with two decimals. Values above 200 return early and leave the
		/// label's previous text; for example, an InstantTime of 0.004 s gives 250, which is not
		/// shown.
		/// </summary>
		private void EncryptionSpeedInstant(double EncryptionSpeed)
		{
			double speedInMB; 

			speedInMB = EncryptionSpeed;
			
			if (Double.IsInfinity(speedInMB) || Double.IsNaN(speedInMB))
			{
				speedInMB = 0.0;
			}

            // implausibly high reported speeds are skipped
			if (speedInMB > 200)	
				return;

			string speed = String.Format("{0:0.00}", speedInMB);

			if (InvokeRequired)
			{
				MethodInvoker mi = delegate() { labelInstantSpeed.Text = speed + Resources.DiskProgress_EncryptionSpeedAverage_MB_s;};
				Invoke(mi);
			}
			else
			{
				labelInstantSpeed.Text = speed + Resources.DiskProgress_EncryptionSpeedAverage_MB_s;
			}
		}

		/// <summary>
		/// Sets the FIPS label to the enabled or disabled text, marshalling to the UI thread the
		/// same way as the other label setters.
		/// </summary>
		private void FipsStatus(bool fipsStatus)
		{
			if (fipsStatus)
			{
				if (InvokeRequired)
				{
					MethodInvoker mi = delegate() { labelFipsMode.Text = Resources.DiskProgress_FipsStatus_Enabled;};
					Invoke(mi);
				}
				else
				{
					labelFipsMode.Text = Resources.DiskProgress_FipsStatus_Enabled;
				}
			}
			else
			{
				if (InvokeRequired)
				{
					MethodInvoker mi = delegate() { labelFipsMode.Text = Resources.DiskProgress_FipsStatus_Disabled;};
					Invoke(mi);
				}
				else
				{
					labelFipsMode.Text = Resources.DiskProgress_FipsStatus_Disabled;
				}
			}
		}

		/// <summary>
		/// Maps the cipher to its label text. AES_CBC_256 and any value without its own case share
		/// the CBC-256 text.
		/// </summary>
		private void EncryptionType(EncryptionType encryption)
		{
			switch(encryption)
			{
				case CydaNia.EncryptionType.AES_CBC_128:
					if (InvokeRequired)
					{
						MethodInvoker mi = delegate() { labelEncryption.Text = Resources.DiskProgress_EncryptionType_AES_CBC_128;};
						Invoke(mi);
					}
					else
					{ labelEncryption.Text = Resources.DiskProgress_EncryptionType_AES_CBC_128; }
					break;
				case CydaNia.EncryptionType.AES_CBC_192:
					if (InvokeRequired)
					{
						MethodInvoker mi = delegate() { labelEncryption.Text = Resources.DiskProgress_EncryptionType_AES_CBC_192;};
						Invoke(mi);
					}
					else
					{ labelEncryption.Text = Resources.DiskProgress_EncryptionType_AES_CBC_192; }
                    break;
				case CydaNia.EncryptionType.AES_ECB_128:
					if (InvokeRequired)
					{
						MethodInvoker mi = delegate() { labelEncryption.Text = Resources.DiskProgress_EncryptionType_AES_ECB_128;};
						Invoke(mi);
					}
					else
					{ labelEncryption.Text = Resources.DiskProgress_EncryptionType_AES_ECB_128; }
					break;
				case CydaNia.EncryptionType.AES_ECB_192:
					if (InvokeRequired)
					{
						MethodInvoker mi = delegate() { labelEncryption.Text = Resources.DiskProgress_EncryptionType_AES_ECB_192;};
						Invoke(mi);
					}
					else
					{ labelEncryption.Text = Resources.DiskProgress_EncryptionType_AES_ECB_192; }
					break;
				case CydaNia.EncryptionType.AES_ECB_256:
					if (InvokeRequired)
					{
						MethodInvoker mi = delegate() { labelEncryption.Text = Resources.DiskProgress_EncryptionType_AES_ECB_256;};
						Invoke(mi);
					}
					else
					{ labelEncryption.Text = Resources.DiskProgress_EncryptionType_AES_ECB_256; }
					break;
				case CydaNia.EncryptionType.AES_XTS_128:
					if (InvokeRequired)
					{
						MethodInvoker mi = delegate() { labelEncryption.Text = Resources.DiskProgress_EncryptionType_AES_XTS_128;};
						Invoke(mi);
					}
					else
					{ labelEncryption.Text = Resources.DiskProgress_EncryptionType_AES_XTS_128; }
					break;
				case CydaNia.EncryptionType.AES_XTS_192:
					if (InvokeRequired)
					{
						MethodInvoker mi = delegate() { labelEncryption.Text = Resources.DiskProgress_EncryptionType_AES_XTS_192;};
						Invoke(mi);
					}
					else
					{ labelEncryption.Text = Resources.DiskProgress_EncryptionType_AES_XTS_192; }
					break;
				case CydaNia.EncryptionType.AES_XTS_256:
					if (InvokeRequired)
					{
						MethodInvoker mi = delegate() { labelEncryption.Text = Resources.DiskProgress_EncryptionType_AES_XTS_256;};
						Invoke(mi);
					}
					else
					{ labelEncryption.Text = Resources.DiskProgress_EncryptionType_AES_XTS_256; }
					break;
                case CydaNia.EncryptionType.AES_CBC_256:
                default:
                    if (InvokeRequired)
                    {
                        MethodInvoker mi = delegate() { labelEncryption.Text = Resources.DiskProgress_EncryptionType_AES_CBC_256; };
                        Invoke(mi);
                    }
                    else
                    { labelEncryption.Text = Resources.DiskProgress_EncryptionType_AES_CBC_256; }
            		break;

			}
		}
		/// <summary>
		/// Must be called before UpdateEncryptedAmount, whose fraction and the later time estimate
		/// both read this field.
		/// </summary>
		private void MaxSize(ulong maxSizeInBytes)
		{
			_maxSizeInBytes = maxSizeInBytes;
		}

		/// <summary>
		/// Draws the chart from the encrypted count divided by the disk size. A zero disk size with
		/// zero encrypted gives NaN, which UpdateChartPercentage turns into 0. A nonzero amount
		/// over a zero size gives infinity, which is clamped to 1.
		/// </summary>
		private void UpdateEncryptedAmount(ulong encryptedInBytes)
		{
			_encryptedSizeInBytes = encryptedInBytes;
			double encryptedPercentage = (double)_encryptedSizeInBytes / (double)_maxSizeInBytes;
			 UpdateChartPercentage(encryptedPercentage);
		}

		/// <summary>
		/// Single entry point for chart and percentage changes. NaN becomes 0. The -1 marker gives
		/// slices {1, 0}, an empty percentage and the same owner tooltip on both slices. Any other
		/// value above 1 is clamped to 1.
		/// </summary>
		private void UpdateChartPercentage(double encryptedPercentage)
		{
			if (double.IsNaN(encryptedPercentage))
			{
				encryptedPercentage = 0;
			}
            String percentageStr = String.Empty;
            String encryptedToolTip = String.Empty;
            String UnencryptedToolTip = String.Empty;
            decimal[] pieCharValues = null;

			// if unknown, the chart values will be 1 and 0
			if (encryptedPercentage == PERCENTAGE_UNKNOWN)
			{
				percentageStr = String.Empty;
				encryptedToolTip = Resources.DiskSelection_DiskOwner_Others;
				UnencryptedToolTip = Resources.DiskSelection_DiskOwner_Others;
				pieCharValues = new decimal[]{1, 0};
			}
			else
			{
                if (encryptedPercentage > 1)
                {
                    encryptedPercentage = 1;
                }
				// For example, 0.4567 gives "45.67%", slices of about {0.5433, 0.4567}, and
				// tooltips formatted with 45.67 and 54.33.
				percentageStr = String.Format("{0:0.00}%", 100.0 * encryptedPercentage);
				encryptedToolTip = String.Format(Resources.DiskProgress_pieToolTips_Encrypted, 100.0 * encryptedPercentage);
				UnencryptedToolTip = String.Format(Resources.DiskProgress_pieToolTips_Unencrypted, 100.0 * (1.0 - encryptedPercentage));
				pieCharValues = new decimal [] {(decimal)(1.0 - encryptedPercentage), (decimal)encryptedPercentage};
			}

			// Invoke blocks the calling thread until the label and slice values are set on the UI
			// thread.
			if (InvokeRequired)
			{
				MethodInvoker mi = delegate()
				{
					labelpercent.Text = percentageStr;
					pieChartControl1.Values = pieCharValues;
				};
				Invoke(mi);
				pieChartControl1.ToolTips = new string[] { UnencryptedToolTip,  encryptedToolTip};
			}
			else
			{
				labelpercent.Text = percentageStr;
				pieChartControl1.Values = pieCharValues;
                pieChartControl1.ToolTips = new string[] { UnencryptedToolTip, encryptedToolTip};
			}

		}

		/// <summary>
		/// Applies the fixed chart appearance once: a square size taken from the current width, the
		/// preset slices, colors, displacement, start angle and font, then a repaint. The tooltips
		/// use integer arithmetic, so an argument of 0 gives 0 and 100 percent. Any exception is
		/// swallowed, leaving the chart as the designer set it.
		/// </summary>
		private void DrawPieStatusChart(int encryptedPercentage)
		{

			try
			{
				// Sets the height equal to the current width, making the chart control square.
				pieChartControl1.Size = new Size(pieChartControl1.Size.Width, pieChartControl1.Size.Width);
				pieChartControl1.Values = pieValues;
				pieChartControl1.Colors = pieColors;
				pieChartControl1.SliceRelativeDisplacements = pieChartSliceDisplacements;
				pieChartControl1.Texts = pieText;
				string encryptedToolTip = String.Format(Resources.DiskProgress_pieToolTips_Encrypted, 100 * encryptedPercentage);
				string UnencryptedToolTip = String.Format(Resources.DiskProgress_pieToolTips_Unencrypted, 100 * (1 - encryptedPercentage));
				pieChartControl1.ToolTips = new string[] { UnencryptedToolTip, encryptedToolTip };
				pieChartControl1.ForeColor = Color.Black;
				pieChartControl1.ShadowStyle = ShadowStyle.GradualShadow;
				pieChartControl1.FitChart = false;
				pieChartControl1.SliceRelativeHeight = 0;
				pieChartControl1.EdgeColorType = EdgeColorType.LighterThanSurface;
				pieChartControl1.EdgeLineWidth = 0;
				pieChartControl1.InitialAngle = 90;
				pieChartControl1.Font = new Font("Tahoma", 6.75F, FontStyle.Regular, GraphicsUnit.Point, ((Byte)(0)));
				pieChartControl1.Refresh();
			}
			catch
			{ }
		}

        /// <summary>
        /// Right-aligns each value control to the width of panelCol1 by setting its X to the panel
        /// width minus the control's own width, keeping its Y. DiskDriveText is right-aligned only
        /// when it is narrower than the panel; otherwise its X becomes the panel's own Location.X.
        /// </summary>
        private void OnNeedReLayout()
        {
            int width = panelCol1.Size.Width;
            label7.Location = new Point(width - label7.Size.Width, label7.Location.Y);
            labelpercent.Location = new Point(width - labelpercent.Size.Width, labelpercent.Location.Y);
            labelEncrypting.Location = new Point(width - labelEncrypting.Size.Width, labelEncrypting.Location.Y);
            labelEncryption.Location = new Point(width - labelEncryption.Size.Width, labelEncryption.Location.Y);
            DiskDriveText.Location = new Point(DiskDriveText.Size.Width < panelCol1.Size.Width ? width - DiskDriveText.Size.Width : panelCol1.Location.X, DiskDriveText.Location.Y);
            labelAvgSpeed.Location = new Point(width - labelAvgSpeed.Size.Width, labelAvgSpeed.Location.Y);
            labelInstantSpeed.Location = new Point(width - labelInstantSpeed.Size.Width, labelInstantSpeed.Location.Y);
            labelTimeRemaining.Location = new Point(width - labelTimeRemaining.Size.Width, labelTimeRemaining.Location.Y);
            labelFipsMode.Location = new Point(width - labelFipsMode.Size.Width, labelFipsMode.Location.Y);
        }

        private void OnLayout(object sender, LayoutEventArgs e)
        {
        }

        private void OnControlSizeChanged(object sender, EventArgs e)
        {
        }
	}
}
