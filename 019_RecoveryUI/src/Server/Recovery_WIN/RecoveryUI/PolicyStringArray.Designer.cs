namespace RecoveryUI
{
    partial class PolicyStringArray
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
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PolicyStringArray));
            this.textBoxString0 = new System.Windows.Forms.TextBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.labelPolicyName = new System.Windows.Forms.Label();
            this.linkLabel1 = new System.Windows.Forms.LinkLabel();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.textBoxString1 = new System.Windows.Forms.TextBox();
            this.textBoxString2 = new System.Windows.Forms.TextBox();
            this.textBoxString3 = new System.Windows.Forms.TextBox();
            this.textBoxString4 = new System.Windows.Forms.TextBox();
            this.textBoxString5 = new System.Windows.Forms.TextBox();
            this.groupBox1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // textBoxString0
            // 
            resources.ApplyResources(this.textBoxString0, "textBoxString0");
            this.textBoxString0.Name = "textBoxString0";
            this.toolTip1.SetToolTip(this.textBoxString0, resources.GetString("textBoxString0.ToolTip"));
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.textBoxString5);
            this.groupBox1.Controls.Add(this.textBoxString4);
            this.groupBox1.Controls.Add(this.textBoxString3);
            this.groupBox1.Controls.Add(this.textBoxString2);
            this.groupBox1.Controls.Add(this.textBoxString1);
            this.groupBox1.Controls.Add(this.panel1);
            this.groupBox1.Controls.Add(this.textBoxString0);
            this.groupBox1.Controls.Add(this.linkLabel1);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Controls.Add(this.labelPolicyName);
            this.panel1.Name = "panel1";
            // 
            // labelPolicyName
            // 
            resources.ApplyResources(this.labelPolicyName, "labelPolicyName");
            this.labelPolicyName.Name = "labelPolicyName";
            this.toolTip1.SetToolTip(this.labelPolicyName, resources.GetString("labelPolicyName.ToolTip"));
            // 
            // linkLabel1
            // 
            resources.ApplyResources(this.linkLabel1, "linkLabel1");
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.TabStop = true;
            this.linkLabel1.LinkClicked += DescriptionClicked;
            // 
            // textBoxString1
            // 
            resources.ApplyResources(this.textBoxString1, "textBoxString1");
            this.textBoxString1.Name = "textBoxString1";
            this.toolTip1.SetToolTip(this.textBoxString1, resources.GetString("textBoxString1.ToolTip"));
            // 
            // textBoxString2
            // 
            resources.ApplyResources(this.textBoxString2, "textBoxString2");
            this.textBoxString2.Name = "textBoxString2";
            this.toolTip1.SetToolTip(this.textBoxString2, resources.GetString("textBoxString2.ToolTip"));
            // 
            // textBoxString3
            // 
            resources.ApplyResources(this.textBoxString3, "textBoxString3");
            this.textBoxString3.Name = "textBoxString3";
            this.toolTip1.SetToolTip(this.textBoxString3, resources.GetString("textBoxString3.ToolTip"));
            // 
            // textBoxString4
            // 
            resources.ApplyResources(this.textBoxString4, "textBoxString4");
            this.textBoxString4.Name = "textBoxString4";
            this.toolTip1.SetToolTip(this.textBoxString4, resources.GetString("textBoxString4.ToolTip"));
            // 
            // textBoxString5
            // 
            resources.ApplyResources(this.textBoxString5, "textBoxString5");
            this.textBoxString5.Name = "textBoxString5";
            this.toolTip1.SetToolTip(this.textBoxString5, resources.GetString("textBoxString5.ToolTip"));
            // 
            // PolicyStringArray
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox1);
            this.Name = "PolicyStringArray";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TextBox textBoxString0;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.LinkLabel linkLabel1;
        private System.Windows.Forms.Label labelPolicyName;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.TextBox textBoxString5;
        private System.Windows.Forms.TextBox textBoxString4;
        private System.Windows.Forms.TextBox textBoxString3;
        private System.Windows.Forms.TextBox textBoxString2;
        private System.Windows.Forms.TextBox textBoxString1;
    }
}
