/*
 * Models install outcomes and a startup splash window. InstallStatus carries a success flag and a
 * message. InstallFailed is the only type that sets the message, and InstallSucessful adds whether
 * the software was enabled. The already-installed types all report success and differ only by
 * their class. Splash is a borderless, topmost form with no control box or taskbar entry, and
 * StepProgress or SetProgressBar move its progress bar.
 */
using System;
using System.Windows.Forms;
using System.Resources;
using System.Security.AccessControl;
using System.Security.Principal;

using PreInstallCheck;
using Microsoft.Win32;
using System.ServiceProcess;
using System.Diagnostics.Tracing;
using System.ComponentModel;

using System.Management;
using System.Net.Sockets;


namespace LanraLioInstall
{
    public abstract class InstallStatus
    {
        protected Boolean Sucessful;
        protected String _reason;
        public Boolean IsSucessful { get { return Sucessful; } }
        /// <summary>
        /// This is null for every type except InstallFailed, because only InstallFailed's
        /// constructor assigns _reason.
        /// </summary>
        public String Message { get { return _reason; } }
    }

    public class InstallFailed : InstallStatus
    {
        public InstallFailed(String reason)
        {
            this.Sucessful = false;
            this._reason = reason;
        }
    }

    public class InstallSucessful : InstallStatus
    {
        public bool SoftwareEnabled { get; set; }

        public InstallSucessful(bool software)
        {
            this.Sucessful = true;
            this.SoftwareEnabled = software;
        }
    }

    /// <summary>
    /// Finding the product already present counts as success. Callers that need to know what was
    /// found must test the object's type, not IsSucessful.
    /// </summary>
    public class InstallAlreadyInstalled : InstallStatus
    {
        public InstallAlreadyInstalled()
        {
            this.Sucessful = true;
        }
    }

    public class InstallFDEAlreadyInstalled : InstallAlreadyInstalled
    {
        public InstallFDEAlreadyInstalled()
        {
            this.Sucessful = true;
        }
    }

    public class InstallLanraLioAlreadyInstalled : InstallAlreadyInstalled
    {
        public InstallLanraLioAlreadyInstalled()
        {
            this.Sucessful = true;
        }
    }

    public class Install3rdPartyInstalled : InstallAlreadyInstalled
    {
        public Install3rdPartyInstalled()
        {
            this.Sucessful = true;
        }
    }

    public class Splash : System.Windows.Forms.Form
    {
        private System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label label1;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public Splash()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        /// <summary>
        /// Advances the bar by its Step amount. Any exception is swallowed, so a progress update
        /// can never abort the calling install work.
        /// </summary>
        public void StepProgress()
        {
            try
            {
                progressBar1.PerformStep();
            }
            catch
            {
                // work around for random "progress out of range of (0-?)" exceptions
            }
        }

        /// <summary>
        /// A value outside the bar's Minimum to Maximum range makes the setter throw. That
        /// exception is swallowed here, and the bar keeps its previous value.
        /// </summary>
        public void SetProgressBar(int value)
        {
            try
            {
                progressBar1.Value = value;
            }
            catch
            {
                // work around for random "progress out of range of (0-?)" exceptions
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sizes, positions and texts of the form and its three controls come from the form's
        /// resources through ApplyResources, so layout changes belong in those resources rather
        /// than in this method.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Splash));
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.label1 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // progressBar1
            // 
            this.progressBar1.ForeColor = System.Drawing.Color.Red;
            resources.ApplyResources(this.progressBar1, "progressBar1");
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackgroundImage = global::LanraLioInstall.Properties.Resources.EVDABEX;
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // Splash
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ControlBox = false;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.progressBar1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "Splash";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.TopMost = true;
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
