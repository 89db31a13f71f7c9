/*
 * Borderless, always-on-top form that shows an error text in a panel along with the executing
 * assembly's version, and one button that closes it. Layout and texts come from the form's
 * resources, and DisplayError sets the message after construction.
 */
using System;
using System.Windows.Forms;
using LanraLioInstall;

namespace IxveNix
{
	/// <summary>
	/// Window that displays an error message.
	/// </summary>
	public class Message : Form
	{
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label labelVersionNumber;
        private System.Windows.Forms.Label lblDAForWin;
        private System.Windows.Forms.Label lblVersion;
        private System.Windows.Forms.Label lblCopyright;
        private System.Windows.Forms.Panel panelDisplay;
        private System.Windows.Forms.Label labelErrorMessage;
        private CydaNia.UI.CrossOS.button button1;

		public Message()
		{
			// This must run first, because it creates the labels that the version assignment below
			// writes to.
			InitializeComponent();

			//Get Version number from the assembly
			System.Reflection.Assembly asmEXE = System.Reflection.Assembly.GetExecutingAssembly();
			System.Reflection.AssemblyName asmName = asmEXE.GetName();
			Version vers = asmName.Version;

			//set version label
			labelVersionNumber.Text = vers.ToString();
		}

		//set the error message in the display panel
		public void DisplayError(string error)
		{
			labelErrorMessage.Text = error;
		}

		private void onCloseClick(object sender, EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// components is disposed only during explicit disposal, and it stays null here because
			// the designer code never assigns it.
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

        


		#region Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Message));
            this.labelVersionNumber = new System.Windows.Forms.Label();
            this.labelErrorMessage = new System.Windows.Forms.Label();
            this.lblDAForWin = new System.Windows.Forms.Label();
            this.lblVersion = new System.Windows.Forms.Label();
            this.lblCopyright = new System.Windows.Forms.Label();
            this.panelDisplay = new System.Windows.Forms.Panel();
            this.button1 = new CydaNia.UI.CrossOS.button();
            this.panelDisplay.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelVersionNumber
            // 
            resources.ApplyResources(this.labelVersionNumber, "labelVersionNumber");
            this.labelVersionNumber.BackColor = System.Drawing.Color.Transparent;
            this.labelVersionNumber.Name = "labelVersionNumber";
            // 
            // labelErrorMessage
            // 
            resources.ApplyResources(this.labelErrorMessage, "labelErrorMessage");
            this.labelErrorMessage.Name = "labelErrorMessage";
            // 
            // lblDAForWin
            // 
            resources.ApplyResources(this.lblDAForWin, "lblDAForWin");
            this.lblDAForWin.BackColor = System.Drawing.Color.Transparent;
            this.lblDAForWin.Name = "lblDAForWin";
            // 
            // lblVersion
            // 
            resources.ApplyResources(this.lblVersion, "lblVersion");
            this.lblVersion.BackColor = System.Drawing.Color.Transparent;
            this.lblVersion.Name = "lblVersion";
            // 
            // lblCopyright
            // 
            resources.ApplyResources(this.lblCopyright, "lblCopyright");
            this.lblCopyright.BackColor = System.Drawing.Color.Transparent;
            this.lblCopyright.Name = "lblCopyright";
            // 
            // panelDisplay
            // 
            this.panelDisplay.BackColor = System.Drawing.Color.Transparent;
            this.panelDisplay.Controls.Add(this.button1);
            this.panelDisplay.Controls.Add(this.labelErrorMessage);
            resources.ApplyResources(this.panelDisplay, "panelDisplay");
            this.panelDisplay.Name = "panelDisplay";
            // 
            // button1
            // 
            this.button1.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.button1, "button1");
            this.button1.FlatAppearance.BorderSize = 0;
            this.button1.ForeColor = System.Drawing.Color.White;
            this.button1.Name = "button1";
            this.button1.UseVisualStyleBackColor = false;
            this.button1.Click += new System.EventHandler(this.onCloseClick);
            // 
            // Message
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = LanraLioInstall.Properties.Resources.bg_fde_console;
            this.ControlBox = false;
            this.Controls.Add(this.panelDisplay);
            this.Controls.Add(this.lblCopyright);
            this.Controls.Add(this.labelVersionNumber);
            this.Controls.Add(this.lblDAForWin);
            this.Controls.Add(this.lblVersion);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "Message";
            this.TopMost = true;
            this.panelDisplay.ResumeLayout(false);
            this.panelDisplay.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion
	}
}
