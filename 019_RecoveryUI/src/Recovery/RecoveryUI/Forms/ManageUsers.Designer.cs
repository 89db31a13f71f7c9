namespace RecoveryUI
{
    partial class ManageUsers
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

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ManageUsers));
            this.listBoxUsers = new System.Windows.Forms.ListBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.labelPasswordExpires = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.radioButtonAdmin = new System.Windows.Forms.RadioButton();
            this.radioButtonAuth = new System.Windows.Forms.RadioButton();
            this.radioButtonUser = new System.Windows.Forms.RadioButton();
            this.dateTimePicker1 = new System.Windows.Forms.DateTimePicker();
            this.textBoxUserName = new System.Windows.Forms.TextBox();
            this.textBoxPassword = new System.Windows.Forms.TextBox();
            this.textBoxPasswordConfirm = new System.Windows.Forms.TextBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.labelUserList = new System.Windows.Forms.Label();
            this.labelUserInformation = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // listBoxUsers
            // 
            resources.ApplyResources(this.listBoxUsers, "listBoxUsers");
            this.listBoxUsers.FormattingEnabled = true;
            this.listBoxUsers.Name = "listBoxUsers";
            this.toolTip1.SetToolTip(this.listBoxUsers, resources.GetString("listBoxUsers.ToolTip"));
            this.listBoxUsers.Click += new System.EventHandler(this.UserClick);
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
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // labelPasswordExpires
            // 
            resources.ApplyResources(this.labelPasswordExpires, "labelPasswordExpires");
            this.labelPasswordExpires.Name = "labelPasswordExpires";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // radioButtonAdmin
            // 
            resources.ApplyResources(this.radioButtonAdmin, "radioButtonAdmin");
            this.radioButtonAdmin.Name = "radioButtonAdmin";
            this.radioButtonAdmin.TabStop = true;
            this.radioButtonAdmin.UseVisualStyleBackColor = true;
            // 
            // radioButtonAuth
            // 
            resources.ApplyResources(this.radioButtonAuth, "radioButtonAuth");
            this.radioButtonAuth.Name = "radioButtonAuth";
            this.radioButtonAuth.TabStop = true;
            this.radioButtonAuth.UseVisualStyleBackColor = true;
            // 
            // radioButtonUser
            // 
            resources.ApplyResources(this.radioButtonUser, "radioButtonUser");
            this.radioButtonUser.Name = "radioButtonUser";
            this.radioButtonUser.TabStop = true;
            this.radioButtonUser.UseVisualStyleBackColor = true;
            // 
            // dateTimePicker1
            // 
            resources.ApplyResources(this.dateTimePicker1, "dateTimePicker1");
            this.dateTimePicker1.Name = "dateTimePicker1";
            this.dateTimePicker1.DropDown += new System.EventHandler(this.dateTimePicker1_DropDown);
            // 
            // textBoxUserName
            // 
            resources.ApplyResources(this.textBoxUserName, "textBoxUserName");
            this.textBoxUserName.Name = "textBoxUserName";
            // 
            // textBoxPassword
            // 
            resources.ApplyResources(this.textBoxPassword, "textBoxPassword");
            this.textBoxPassword.Name = "textBoxPassword";
            this.textBoxPassword.UseSystemPasswordChar = true;
            // 
            // textBoxPasswordConfirm
            // 
            resources.ApplyResources(this.textBoxPasswordConfirm, "textBoxPasswordConfirm");
            this.textBoxPasswordConfirm.Name = "textBoxPasswordConfirm";
            this.textBoxPasswordConfirm.UseSystemPasswordChar = true;
            // 
            // labelUserList
            // 
            resources.ApplyResources(this.labelUserList, "labelUserList");
            this.labelUserList.Name = "labelUserList";
            // 
            // labelUserInformation
            // 
            resources.ApplyResources(this.labelUserInformation, "labelUserInformation");
            this.labelUserInformation.Name = "labelUserInformation";
            // 
            // ManageUsers
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.labelUserInformation);
            this.Controls.Add(this.labelUserList);
            this.Controls.Add(this.textBoxPasswordConfirm);
            this.Controls.Add(this.radioButtonUser);
            this.Controls.Add(this.textBoxPassword);
            this.Controls.Add(this.textBoxUserName);
            this.Controls.Add(this.dateTimePicker1);
            this.Controls.Add(this.radioButtonAuth);
            this.Controls.Add(this.radioButtonAdmin);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.labelPasswordExpires);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.listBoxUsers);
            this.Name = "ManageUsers";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ListBox listBoxUsers;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label labelPasswordExpires;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.RadioButton radioButtonAdmin;
        private System.Windows.Forms.RadioButton radioButtonAuth;
        private System.Windows.Forms.RadioButton radioButtonUser;
        private System.Windows.Forms.DateTimePicker dateTimePicker1;
        private System.Windows.Forms.TextBox textBoxUserName;
        private System.Windows.Forms.TextBox textBoxPassword;
        private System.Windows.Forms.TextBox textBoxPasswordConfirm;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Label labelUserList;
        private System.Windows.Forms.Label labelUserInformation;
    }
}
