using CydaNia.UI.CrossOS;
namespace RecoveryUI {
    partial class NetTroubleshooting {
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

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NetTroubleshooting));
            this.btnDhclient = new CydaNia.UI.CrossOS.button();
            this.btnTraceroute = new CydaNia.UI.CrossOS.button();
            this.tbNetTroLog = new System.Windows.Forms.TextBox();
            this.tabNetTroubleshooting = new System.Windows.Forms.TabControl();
            this.tabDhclient = new System.Windows.Forms.TabPage();
            this.tbNetDhcLog = new System.Windows.Forms.TextBox();
            this.tabTraceroute = new System.Windows.Forms.TabPage();
            this.LoadingTrarou = new System.Windows.Forms.PictureBox();
            this.LodingDhc = new System.Windows.Forms.PictureBox();
            this.tabNetTroubleshooting.SuspendLayout();
            this.tabDhclient.SuspendLayout();
            this.tabTraceroute.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LoadingTrarou)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.LodingDhc)).BeginInit();
            this.SuspendLayout();
            // 
            // btnDhclient
            // 
            this.btnDhclient.BackColor = System.Drawing.Color.Transparent;
            this.btnDhclient.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnDhclient.BackgroundImage")));
            this.btnDhclient.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnDhclient.FlatAppearance.BorderSize = 0;
            this.btnDhclient.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnDhclient.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnDhclient.ForeColor = System.Drawing.Color.White;
            this.btnDhclient.Location = new System.Drawing.Point(3, 3);
            this.btnDhclient.Name = "btnDhclient";
            this.btnDhclient.Size = new System.Drawing.Size(82, 24);
            this.btnDhclient.TabIndex = 0;
            this.btnDhclient.Text = "Dhclient";
            this.btnDhclient.UseVisualStyleBackColor = false;
            this.btnDhclient.Click += new System.EventHandler(this.btnDhclient_Click);
            // 
            // btnTraceroute
            // 
            this.btnTraceroute.BackColor = System.Drawing.Color.Transparent;
            this.btnTraceroute.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnTraceroute.BackgroundImage")));
            this.btnTraceroute.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnTraceroute.FlatAppearance.BorderSize = 0;
            this.btnTraceroute.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnTraceroute.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnTraceroute.ForeColor = System.Drawing.Color.White;
            this.btnTraceroute.Location = new System.Drawing.Point(91, 3);
            this.btnTraceroute.Name = "btnTraceroute";
            this.btnTraceroute.Size = new System.Drawing.Size(82, 24);
            this.btnTraceroute.TabIndex = 1;
            this.btnTraceroute.Text = "Traceroute";
            this.btnTraceroute.UseVisualStyleBackColor = false;
            this.btnTraceroute.Click += new System.EventHandler(this.btnTraceroute_Click);
            // 
            // tbNetTroLog
            // 
            this.tbNetTroLog.BackColor = System.Drawing.Color.White;
            this.tbNetTroLog.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tbNetTroLog.CausesValidation = false;
            this.tbNetTroLog.Cursor = System.Windows.Forms.Cursors.No;
            this.tbNetTroLog.ImeMode = System.Windows.Forms.ImeMode.Off;
            this.tbNetTroLog.Location = new System.Drawing.Point(3, 3);
            this.tbNetTroLog.Multiline = true;
            this.tbNetTroLog.Name = "tbNetTroLog";
            this.tbNetTroLog.ReadOnly = true;
            this.tbNetTroLog.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.tbNetTroLog.Size = new System.Drawing.Size(510, 215);
            this.tbNetTroLog.TabIndex = 4;
            this.tbNetTroLog.WordWrap = false;
            resources.ApplyResources(this.tbNetTroLog, "tbNetTroLog");
            // 
            // tabNetTroubleshooting
            // 
            this.tabNetTroubleshooting.Controls.Add(this.tabDhclient);
            this.tabNetTroubleshooting.Controls.Add(this.tabTraceroute);
            this.tabNetTroubleshooting.Location = new System.Drawing.Point(3, 3);
            this.tabNetTroubleshooting.Name = "tabNetTroubleshooting";
            this.tabNetTroubleshooting.SelectedIndex = 0;
            this.tabNetTroubleshooting.Size = new System.Drawing.Size(525, 240);
            this.tabNetTroubleshooting.TabIndex = 5;
            this.tabNetTroubleshooting.SelectedIndexChanged += new System.EventHandler(this.tabNetTroubleshooting_SelectedIndexChanged);
            // 
            // tabDhclient
            // 
            this.tabDhclient.BackColor = System.Drawing.Color.White;
            this.tabDhclient.Controls.Add(this.tbNetDhcLog);
            this.tabDhclient.Location = new System.Drawing.Point(4, 22);
            this.tabDhclient.Name = "tabDhclient";
            this.tabDhclient.Padding = new System.Windows.Forms.Padding(3);
            this.tabDhclient.Size = new System.Drawing.Size(517, 214);
            this.tabDhclient.TabIndex = 0;
            resources.ApplyResources(this.tabDhclient, "tabDhclient");
            // 
            // tbNetDhcLog
            // 
            this.tbNetDhcLog.BackColor = System.Drawing.Color.White;
            this.tbNetDhcLog.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tbNetDhcLog.CausesValidation = false;
            this.tbNetDhcLog.Cursor = System.Windows.Forms.Cursors.No;
            this.tbNetDhcLog.ImeMode = System.Windows.Forms.ImeMode.Off;
            this.tbNetDhcLog.Location = new System.Drawing.Point(3, 3);
            this.tbNetDhcLog.Multiline = true;
            this.tbNetDhcLog.Name = "tbNetDhcLog";
            this.tbNetDhcLog.ReadOnly = true;
            this.tbNetDhcLog.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.tbNetDhcLog.Size = new System.Drawing.Size(510, 215);
            this.tbNetDhcLog.TabIndex = 5;
            this.tbNetDhcLog.WordWrap = false;
            resources.ApplyResources(this.tbNetDhcLog, "tbNetDhcLog");
            // 
            // tabTraceroute
            // 
            this.tabTraceroute.BackColor = System.Drawing.Color.White;
            this.tabTraceroute.Controls.Add(this.tbNetTroLog);
            this.tabTraceroute.Location = new System.Drawing.Point(4, 22);
            this.tabTraceroute.Name = "tabTraceroute";
            this.tabTraceroute.Padding = new System.Windows.Forms.Padding(3);
            this.tabTraceroute.Size = new System.Drawing.Size(517, 214);
            this.tabTraceroute.TabIndex = 1;
            resources.ApplyResources(this.tabTraceroute, "tabTraceroute");
            // 
            // LoadingTrarou
            // 
            this.LoadingTrarou.Image = ((System.Drawing.Image)(resources.GetObject("LoadingTrarou.Image")));
            this.LoadingTrarou.Location = new System.Drawing.Point(220, 249);
            this.LoadingTrarou.Name = "LoadingTrarou";
            this.LoadingTrarou.Size = new System.Drawing.Size(16, 11);
            this.LoadingTrarou.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.LoadingTrarou.TabIndex = 6;
            this.LoadingTrarou.TabStop = false;
            this.LoadingTrarou.Visible = false;
            // 
            // LodingDhc
            // 
            this.LodingDhc.Image = ((System.Drawing.Image)(resources.GetObject("LodingDhc.Image")));
            this.LodingDhc.Location = new System.Drawing.Point(220, 249);
            this.LodingDhc.Name = "LodingDhc";
            this.LodingDhc.Size = new System.Drawing.Size(16, 11);
            this.LodingDhc.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.LodingDhc.TabIndex = 7;
            this.LodingDhc.TabStop = false;
            this.LodingDhc.Visible = false;
            // 
            // NetTroubleshooting
            // 
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.LodingDhc);
            this.Controls.Add(this.LoadingTrarou);
            this.Controls.Add(this.tabNetTroubleshooting);
            this.Controls.Add(this.btnTraceroute);
            this.Controls.Add(this.btnDhclient);
            this.Name = "NetTroubleshooting";
            this.Size = new System.Drawing.Size(525, 263);
            this.tabNetTroubleshooting.ResumeLayout(false);
            this.tabDhclient.ResumeLayout(false);
            this.tabDhclient.PerformLayout();
            this.tabTraceroute.ResumeLayout(false);
            this.tabTraceroute.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LoadingTrarou)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.LodingDhc)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private button button1;
        private button btnDhclient;
        private button btnTraceroute;
        private System.Windows.Forms.TextBox tbNetTroLog;
        private System.Windows.Forms.TabControl tabNetTroubleshooting;
        private System.Windows.Forms.TabPage tabDhclient;
        private System.Windows.Forms.TabPage tabTraceroute;
        private System.Windows.Forms.TextBox tbNetDhcLog;
        private System.Windows.Forms.PictureBox LoadingTrarou;
        private System.Windows.Forms.PictureBox LodingDhc;
        private System.ComponentModel.BackgroundWorker bw;
        private System.Threading.Thread thread;
        private System.Diagnostics.Process process;
        private bool dhClientOnDoing;
        private bool tracerouteOnDoing;


    }
}
