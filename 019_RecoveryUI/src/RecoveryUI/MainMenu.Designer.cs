namespace RecoveryUI
{
    partial class MainMenu
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            CydaNia.UI.CrossOS.IFocusUI.OnFocusUI = null;
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainMenu));
            this.panelMenu = new System.Windows.Forms.Panel();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.decryptDiskToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mountPartitionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.manageUsersToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.managePolicesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.viewLogsToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.networkSetupToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.netSetupToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.netTroubleShootingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.backToLoginToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.panelLogin = new System.Windows.Forms.Panel();
            this.fixedLoginControl1 = new LoginUI.FixedLoginControl();
            this.panelWelcomeScreen = new System.Windows.Forms.Panel();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.networkControl1 = new global::RecoveryUI.networkControl();
            this.netTrouShootControl = new global::RecoveryUI.NetTroubleshooting();
            this.manageUsers = new global::RecoveryUI.ManageUsers();
            this.viewLogs2 = new global::RecoveryUI.ViewLogs();
            this.policyEditor1 = new global::RecoveryUI.PolicyEditor();
            this.mountEncryptedPartitions = new global::RecoveryUI.MountEncryptedPartitions();
            this.labelTitle = new System.Windows.Forms.Label();
            this.panelPlaceholder = new System.Windows.Forms.Panel();
            this.buttonSet1Opt0 = new CydaNia.UI.CrossOS.button();
            this.buttonSet1Opt1 = new CydaNia.UI.CrossOS.button();
            this.buttonSet1Opt2 = new CydaNia.UI.CrossOS.button();
            this.buttonSet1Opt3 = new CydaNia.UI.CrossOS.button();
            this.panelButtonCollection1 = new System.Windows.Forms.Panel();
            this.label_button0Description = new System.Windows.Forms.Label();
            this.panelButtonCollection2 = new System.Windows.Forms.Panel();
            this.buttonSet2Opt0 = new CydaNia.UI.CrossOS.button();
            this.buttonSet2Opt1 = new CydaNia.UI.CrossOS.button();
            this.textCatchFocus = new System.Windows.Forms.TextBox();
            this.diskSelection = new DiskSelection();
            this.panelMenu.SuspendLayout();
            this.menuStrip1.SuspendLayout();
            this.panelLogin.SuspendLayout();
            this.panelWelcomeScreen.SuspendLayout();
            this.panelButtonCollection1.SuspendLayout();
            this.panelButtonCollection2.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelMenu
            // 
            this.panelMenu.BackColor = System.Drawing.Color.White;
            this.panelMenu.Controls.Add(this.menuStrip1);
            resources.ApplyResources(this.panelMenu, "panelMenu");
            this.panelMenu.Name = "panelMenu";
            // 
            // menuStrip1
            // 
            this.menuStrip1.BackColor = System.Drawing.Color.Transparent;
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.decryptDiskToolStripMenuItem,
            this.mountPartitionsToolStripMenuItem,
            this.manageUsersToolStripMenuItem1,
            this.managePolicesToolStripMenuItem,
            this.viewLogsToolStripMenuItem1,
            this.networkSetupToolStripMenuItem,
            new System.Windows.Forms.ToolStripSeparator(),
            this.exitToolStripMenuItem});
            this.menuStrip1.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.VerticalStackWithOverflow;
            resources.ApplyResources(this.menuStrip1, "menuStrip1");
            this.menuStrip1.Name = "menuStrip1";
            // 
            // decryptDiskToolStripMenuItem
            // 
            resources.ApplyResources(this.decryptDiskToolStripMenuItem, "decryptDiskToolStripMenuItem");
            this.decryptDiskToolStripMenuItem.Name = "decryptDiskToolStripMenuItem";
            this.decryptDiskToolStripMenuItem.TextDirection = System.Windows.Forms.ToolStripTextDirection.Horizontal;
            this.decryptDiskToolStripMenuItem.Click += new System.EventHandler(this.onMenuDecryptDiskClick);
            // 
            // mountPartitionsToolStripMenuItem
            // 
            resources.ApplyResources(this.mountPartitionsToolStripMenuItem, "mountPartitionsToolStripMenuItem");
            this.mountPartitionsToolStripMenuItem.Name = "mountPartitionsToolStripMenuItem";
            this.mountPartitionsToolStripMenuItem.Click += new System.EventHandler(this.onMenuMountPartitionClick);
            // 
            // manageUsersToolStripMenuItem1
            // 
            resources.ApplyResources(this.manageUsersToolStripMenuItem1, "manageUsersToolStripMenuItem1");
            this.manageUsersToolStripMenuItem1.Name = "manageUsersToolStripMenuItem1";
            this.manageUsersToolStripMenuItem1.Click += new System.EventHandler(this.onMenuManageUsersClick);
            // 
            // managePolicesToolStripMenuItem
            // 
            resources.ApplyResources(this.managePolicesToolStripMenuItem, "managePolicesToolStripMenuItem");
            this.managePolicesToolStripMenuItem.Name = "managePolicesToolStripMenuItem";
            this.managePolicesToolStripMenuItem.Click += new System.EventHandler(this.onMenuManagePolicyClick);
            // 
            // viewLogsToolStripMenuItem1
            // 
            resources.ApplyResources(this.viewLogsToolStripMenuItem1, "viewLogsToolStripMenuItem1");
            this.viewLogsToolStripMenuItem1.Name = "viewLogsToolStripMenuItem1";
            this.viewLogsToolStripMenuItem1.Click += new System.EventHandler(this.onMenuViewLogsClick);
            // 
            // networkSetupToolStripMenuItem
            // 
            this.networkSetupToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.netSetupToolStripMenuItem,
            this.netTroubleShootingToolStripMenuItem});
            resources.ApplyResources(this.networkSetupToolStripMenuItem, "networkSetupToolStripMenuItem");
            this.networkSetupToolStripMenuItem.Name = "networkSetupToolStripMenuItem";
            // 
            // netSetupToolStripMenuItem
            // 
            this.netSetupToolStripMenuItem.Name = "netSetupToolStripMenuItem";
            resources.ApplyResources(this.netSetupToolStripMenuItem, "netSetupToolStripMenuItem");
            this.netSetupToolStripMenuItem.Click += new System.EventHandler(this.NetSetupToolStripMenuItem_Click);
            // 
            // netTroubleShootingToolStripMenuItem
            // 
            this.netTroubleShootingToolStripMenuItem.Name = "netTroubleShootingToolStripMenuItem";
            resources.ApplyResources(this.netTroubleShootingToolStripMenuItem, "netTroubleShootingToolStripMenuItem");
            this.netTroubleShootingToolStripMenuItem.Click += new System.EventHandler(this.netTroubleShootingToolStripMenuItem_Click);
            // 
            // exitToolStripMenuItem
            // 
            resources.ApplyResources(this.exitToolStripMenuItem, "exitToolStripMenuItem");
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.onMenuExitClick);
            // 
            // panelLogin
            // 
            resources.ApplyResources(this.panelLogin, "panelLogin");
            this.panelLogin.BackColor = System.Drawing.Color.White;
            this.panelLogin.Controls.Add(this.fixedLoginControl1);
            this.panelLogin.Name = "panelLogin";
            // 
            // fixedLoginControl1
            // 
            resources.ApplyResources(this.fixedLoginControl1, "fixedLoginControl1");
            this.fixedLoginControl1.BackColor = System.Drawing.Color.Transparent;
            this.fixedLoginControl1.Name = "fixedLoginControl1";
            // 
            // panelWelcomeScreen
            // 
            resources.ApplyResources(this.panelWelcomeScreen, "panelWelcomeScreen");
            this.panelWelcomeScreen.BackColor = System.Drawing.Color.Transparent;
            this.panelWelcomeScreen.Controls.Add(this.label2);
            this.panelWelcomeScreen.Controls.Add(this.label1);
            this.panelWelcomeScreen.Name = "panelWelcomeScreen";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // networkControl1
            // 
            resources.ApplyResources(this.networkControl1, "networkControl1");
            this.networkControl1.AllConfigs = null;
            this.networkControl1.BackColor = System.Drawing.Color.Transparent;
            this.networkControl1.Enterprise = null;
            this.networkControl1.Name = "networkControl1";
            this.networkControl1.PageInfoUpdated = null;
            this.networkControl1.PolicyServerAddress = null;
            // 
            // netTrouShootControl
            // 
            resources.ApplyResources(this.netTrouShootControl, "netTrouShootControl");
            this.netTrouShootControl.BackColor = System.Drawing.Color.Transparent;
            this.netTrouShootControl.Name = "netTroubleshooting";
            // 
            // manageUsers
            // 
            resources.ApplyResources(this.manageUsers, "manageUsers");
            this.manageUsers.Name = "manageUsers";
            this.manageUsers.PageInfoUpdated = null;
            this.manageUsers.UserList = null;
            // 
            // viewLogs2
            // 
            resources.ApplyResources(this.viewLogs2, "viewLogs2");
            this.viewLogs2.Logs = null;
            this.viewLogs2.Name = "viewLogs2";
            this.viewLogs2.PageInfoUpdated = null;
            // 
            // policyEditor1
            // 
            resources.ApplyResources(this.policyEditor1, "policyEditor1");
            this.policyEditor1.BackColor = System.Drawing.Color.White;
            this.policyEditor1.Name = "policyEditor1";
            this.policyEditor1.PageInfoUpdated = null;
            this.policyEditor1.PolicyCollection = null;
            // 
            // mountEncryptedPartitions
            // 
            resources.ApplyResources(this.mountEncryptedPartitions, "mountEncryptedPartitions");
            this.mountEncryptedPartitions.BackColor = System.Drawing.Color.Transparent;
            this.mountEncryptedPartitions.Name = "mountEncryptedPartitions";
            this.mountEncryptedPartitions.PageInfoUpdated = null;
            // 
            // labelTitle
            // 
            resources.ApplyResources(this.labelTitle, "labelTitle");
            this.labelTitle.Name = "labelTitle";
            this.labelTitle.SizeChanged += new System.EventHandler(this.onTitleSizeChanged);
            // 
            // panelPlaceholder
            // 
            resources.ApplyResources(this.panelPlaceholder, "panelPlaceholder");
            this.panelPlaceholder.Name = "panelPlaceholder";
            // 
            // buttonSet1Opt0
            // 
            resources.ApplyResources(this.buttonSet1Opt0, "buttonSet1Opt0");
            this.buttonSet1Opt0.BackColor = System.Drawing.Color.Transparent;
            this.buttonSet1Opt0.ForeColor = System.Drawing.Color.White;
            this.buttonSet1Opt0.Name = "buttonSet1Opt0";
            this.buttonSet1Opt0.Clicked += new CydaNia.UI.CrossOS.button.MouseClicked(this.OnButton0Clicked);
            this.buttonSet1Opt0.Click += new System.EventHandler(this.OnButton0Click);
            // 
            // buttonSet1Opt1
            // 
            resources.ApplyResources(this.buttonSet1Opt1, "buttonSet1Opt1");
            this.buttonSet1Opt1.BackColor = System.Drawing.Color.Transparent;
            this.buttonSet1Opt1.ForeColor = System.Drawing.Color.White;
            this.buttonSet1Opt1.Name = "buttonSet1Opt1";
            this.buttonSet1Opt1.Clicked += new CydaNia.UI.CrossOS.button.MouseClicked(this.OnButton1Clicked);
            this.buttonSet1Opt1.Click += new System.EventHandler(this.OnButton1Click);
            // 
            // buttonSet1Opt2
            // 
            resources.ApplyResources(this.buttonSet1Opt2, "buttonSet1Opt2");
            this.buttonSet1Opt2.BackColor = System.Drawing.Color.Transparent;
            this.buttonSet1Opt2.ForeColor = System.Drawing.Color.White;
            this.buttonSet1Opt2.Name = "buttonSet1Opt2";
            this.buttonSet1Opt2.Clicked += new CydaNia.UI.CrossOS.button.MouseClicked(this.OnButton2Clicked);
            this.buttonSet1Opt2.Click += new System.EventHandler(this.OnButton2Click);
            // 
            // buttonSet1Opt3
            // 
            resources.ApplyResources(this.buttonSet1Opt3, "buttonSet1Opt3");
            this.buttonSet1Opt3.BackColor = System.Drawing.Color.Transparent;
            this.buttonSet1Opt3.ForeColor = System.Drawing.Color.White;
            this.buttonSet1Opt3.Name = "buttonSet1Opt3";
            this.buttonSet1Opt3.Clicked += new CydaNia.UI.CrossOS.button.MouseClicked(this.OnButton3Clicked);
            this.buttonSet1Opt3.Click += new System.EventHandler(this.OnButton3Click);
            // 
            // panelButtonCollection1
            // 
            resources.ApplyResources(this.panelButtonCollection1, "panelButtonCollection1");
            this.panelButtonCollection1.BackColor = System.Drawing.Color.Transparent;
            this.panelButtonCollection1.Controls.Add(this.buttonSet1Opt0);
            this.panelButtonCollection1.Controls.Add(this.buttonSet1Opt1);
            this.panelButtonCollection1.Controls.Add(this.buttonSet1Opt2);
            this.panelButtonCollection1.Controls.Add(this.buttonSet1Opt3);
            this.panelButtonCollection1.Name = "panelButtonCollection1";
            // 
            // label_button0Description
            // 
            resources.ApplyResources(this.label_button0Description, "label_button0Description");
            this.label_button0Description.Name = "label_button0Description";
            // 
            // panelButtonCollection2
            // 
            resources.ApplyResources(this.panelButtonCollection2, "panelButtonCollection2");
            this.panelButtonCollection2.Controls.Add(this.buttonSet2Opt0);
            this.panelButtonCollection2.Controls.Add(this.buttonSet2Opt1);
            this.panelButtonCollection2.Name = "panelButtonCollection2";
            // 
            // buttonSet2Opt0
            // 
            resources.ApplyResources(this.buttonSet2Opt0, "buttonSet2Opt0");
            this.buttonSet2Opt0.BackColor = System.Drawing.Color.Transparent;
            this.buttonSet2Opt0.ForeColor = System.Drawing.Color.White;
            this.buttonSet2Opt0.Name = "buttonSet2Opt0";
            this.buttonSet2Opt0.Clicked += new CydaNia.UI.CrossOS.button.MouseClicked(this.OnButton0Clicked);
            this.buttonSet2Opt0.Click += new System.EventHandler(this.OnButton0Click);
            // 
            // buttonSet2Opt1
            // 
            resources.ApplyResources(this.buttonSet2Opt1, "buttonSet2Opt1");
            this.buttonSet2Opt1.BackColor = System.Drawing.Color.Transparent;
            this.buttonSet2Opt1.ForeColor = System.Drawing.Color.White;
            this.buttonSet2Opt1.Name = "buttonSet2Opt1";
            this.buttonSet2Opt1.Clicked += new CydaNia.UI.CrossOS.button.MouseClicked(this.OnButton1Clicked);
            this.buttonSet2Opt1.Click += new System.EventHandler(this.OnButton1Click);
            // 
            // textCatchFocus
            // 
            resources.ApplyResources(this.textCatchFocus, "textCatchFocus");
            this.textCatchFocus.Name = "textCatchFocus";
            this.textCatchFocus.TabStop = false;
            // 
            // diskSelection
            // 
            this.diskSelection.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.diskSelection, "diskSelection");
            this.diskSelection.Name = "diskSelection";
            // 
            // MainMenu
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.BackgroundImage = global::RecoveryUI.Properties.Resources.bg_fde_console;
            this.Controls.Add(this.textCatchFocus);
            this.Controls.Add(this.panelButtonCollection2);
            this.Controls.Add(this.panelButtonCollection1);
            this.Controls.Add(this.panelPlaceholder);
            this.Controls.Add(this.labelTitle);
            this.Controls.Add(this.panelMenu);
            this.Controls.Add(this.panelLogin);
            this.Controls.Add(this.panelWelcomeScreen);
            this.Controls.Add(this.mountEncryptedPartitions);
            this.Controls.Add(this.networkControl1);
            this.Controls.Add(this.netTrouShootControl);
            this.Controls.Add(this.manageUsers);
            this.Controls.Add(this.viewLogs2);
            this.Controls.Add(this.policyEditor1);
            this.Controls.Add(this.diskSelection);
            this.Controls.Add(this.label_button0Description);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.MainMenuStrip = this.menuStrip1;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MainMenu";
            this.panelMenu.ResumeLayout(false);
            this.panelMenu.PerformLayout();
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.panelLogin.ResumeLayout(false);
            this.panelWelcomeScreen.ResumeLayout(false);
            this.panelWelcomeScreen.PerformLayout();
            this.panelButtonCollection1.ResumeLayout(false);
            this.panelButtonCollection2.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Panel panelMenu;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem decryptDiskToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem mountPartitionsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem manageUsersToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem managePolicesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem viewLogsToolStripMenuItem1;
        private System.Windows.Forms.Panel panelWelcomeScreen;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ToolStripMenuItem networkSetupToolStripMenuItem;
        private ViewLogs viewLogs2;
        private ManageUsers manageUsers;
        private networkControl networkControl1;
        private NetTroubleshooting netTrouShootControl;
        private PolicyEditor policyEditor1;
        private System.Windows.Forms.Panel panelLogin;
        private LoginUI.FixedLoginControl fixedLoginControl1;
        private MountEncryptedPartitions mountEncryptedPartitions;
        private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
        private System.Windows.Forms.Label labelTitle;
        private System.Windows.Forms.Panel panelPlaceholder;
        private CydaNia.UI.CrossOS.button buttonSet1Opt0;
        private CydaNia.UI.CrossOS.button buttonSet1Opt1;
        private CydaNia.UI.CrossOS.button buttonSet1Opt2;
        private CydaNia.UI.CrossOS.button buttonSet1Opt3;
        private System.Windows.Forms.Panel panelButtonCollection1;
        private System.Windows.Forms.Panel panelButtonCollection2;
        private CydaNia.UI.CrossOS.button buttonSet2Opt0;
        private CydaNia.UI.CrossOS.button buttonSet2Opt1;
        private System.Windows.Forms.TextBox textCatchFocus;
        private System.Windows.Forms.ToolStripMenuItem backToLoginToolStripMenuItem;
        private DiskSelection diskSelection;
        private System.Windows.Forms.ToolStripMenuItem netSetupToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem netTroubleShootingToolStripMenuItem;
        private System.Windows.Forms.Label label_button0Description;


    }
}
