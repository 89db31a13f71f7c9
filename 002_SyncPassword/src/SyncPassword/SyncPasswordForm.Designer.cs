namespace SyncPassword
{
    partial class SyncPasswordForm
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

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SyncPasswordForm));
            this.userIdTextBox = new System.Windows.Forms.TextBox();
            this.userLabel = new System.Windows.Forms.Label();
            this.descLabel2 = new System.Windows.Forms.Label();
            this.currentCachedPwLabel = new System.Windows.Forms.Label();
            this.currentCachedPwTextBox = new System.Windows.Forms.TextBox();
            this.confirmNewPwLabel = new System.Windows.Forms.Label();
            this.confirmNewPwTextBox = new System.Windows.Forms.TextBox();
            this.newPwLabel = new System.Windows.Forms.Label();
            this.newPwTextBox = new System.Windows.Forms.TextBox();
            this.continueButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.lblCopyright = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // userIdTextBox
            // 
            this.userIdTextBox.Location = new System.Drawing.Point(464, 144);
            this.userIdTextBox.Name = "userIdTextBox";
            this.userIdTextBox.Size = new System.Drawing.Size(248, 20);
            this.userIdTextBox.TabIndex = 0;
            // 
            // userLabel
            // 
            this.userLabel.AutoSize = true;
            this.userLabel.BackColor = System.Drawing.SystemColors.Window;
            this.userLabel.Location = new System.Drawing.Point(16, 136);
            this.userLabel.Name = "userLabel";
            this.userLabel.Size = new System.Drawing.Size(60, 13);
            this.userLabel.TabIndex = 1;
            this.userLabel.Text = "User Name";
            // 
            // descLabel2
            // 
            this.descLabel2.BackColor = System.Drawing.SystemColors.Window;
            this.descLabel2.Location = new System.Drawing.Point(8, 72);
            this.descLabel2.Name = "descLabel2";
            this.descLabel2.Size = new System.Drawing.Size(704, 32);
            this.descLabel2.TabIndex = 3;
            this.descLabel2.Text = "Enter your User ID and the new password to be cached.";
            // 
            // currentCachedPwLabel
            // 
            this.currentCachedPwLabel.AutoSize = true;
            this.currentCachedPwLabel.BackColor = System.Drawing.SystemColors.Window;
            this.currentCachedPwLabel.Location = new System.Drawing.Point(18, 232);
            this.currentCachedPwLabel.Name = "currentCachedPwLabel";
            this.currentCachedPwLabel.Size = new System.Drawing.Size(114, 13);
            this.currentCachedPwLabel.TabIndex = 5;
            this.currentCachedPwLabel.Text = "Current FDE Password";
            // 
            // currentCachedPwTextBox
            // 
            this.currentCachedPwTextBox.Location = new System.Drawing.Point(464, 240);
            this.currentCachedPwTextBox.Name = "currentCachedPwTextBox";
            this.currentCachedPwTextBox.Size = new System.Drawing.Size(248, 20);
            this.currentCachedPwTextBox.TabIndex = 4;
            this.currentCachedPwTextBox.UseSystemPasswordChar = true;
            // 
            // confirmNewPwLabel
            // 
            this.confirmNewPwLabel.AutoSize = true;
            this.confirmNewPwLabel.BackColor = System.Drawing.SystemColors.Window;
            this.confirmNewPwLabel.Location = new System.Drawing.Point(18, 200);
            this.confirmNewPwLabel.Name = "confirmNewPwLabel";
            this.confirmNewPwLabel.Size = new System.Drawing.Size(116, 13);
            this.confirmNewPwLabel.TabIndex = 9;
            this.confirmNewPwLabel.Text = "Confirm New Password";
            // 
            // confirmNewPwTextBox
            // 
            this.confirmNewPwTextBox.Location = new System.Drawing.Point(464, 208);
            this.confirmNewPwTextBox.Name = "confirmNewPwTextBox";
            this.confirmNewPwTextBox.Size = new System.Drawing.Size(248, 20);
            this.confirmNewPwTextBox.TabIndex = 8;
            this.confirmNewPwTextBox.UseSystemPasswordChar = true;
            // 
            // newPwLabel
            // 
            this.newPwLabel.AutoSize = true;
            this.newPwLabel.BackColor = System.Drawing.SystemColors.Window;
            this.newPwLabel.Location = new System.Drawing.Point(16, 168);
            this.newPwLabel.Name = "newPwLabel";
            this.newPwLabel.Size = new System.Drawing.Size(78, 13);
            this.newPwLabel.TabIndex = 7;
            this.newPwLabel.Text = "New Password";
            // 
            // newPwTextBox
            // 
            this.newPwTextBox.Location = new System.Drawing.Point(464, 176);
            this.newPwTextBox.Name = "newPwTextBox";
            this.newPwTextBox.Size = new System.Drawing.Size(248, 20);
            this.newPwTextBox.TabIndex = 6;
            this.newPwTextBox.UseSystemPasswordChar = true;
            // 
            // continueButton
            // 
            this.continueButton.Location = new System.Drawing.Point(552, 408);
            this.continueButton.Name = "continueButton";
            this.continueButton.Size = new System.Drawing.Size(75, 23);
            this.continueButton.TabIndex = 10;
            this.continueButton.Text = "Continue";
            this.continueButton.UseVisualStyleBackColor = true;
            this.continueButton.Click += new System.EventHandler(this.continueButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(632, 408);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 11;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // lblCopyright
            // 
            this.lblCopyright.AutoSize = true;
            this.lblCopyright.BackColor = System.Drawing.Color.Transparent;
            this.lblCopyright.Font = new System.Drawing.Font("Arial", 8.25F);
            this.lblCopyright.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblCopyright.Location = new System.Drawing.Point(398, 464);
            this.lblCopyright.Name = "lblCopyright";
            this.lblCopyright.Size = new System.Drawing.Size(53, 14);
            this.lblCopyright.TabIndex = 17;
            this.lblCopyright.Text = "Copyright";
            this.lblCopyright.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // SyncPasswordForm
            // 
            this.AcceptButton = this.continueButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(740, 490);
            this.Controls.Add(this.lblCopyright);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.continueButton);
            this.Controls.Add(this.confirmNewPwLabel);
            this.Controls.Add(this.confirmNewPwTextBox);
            this.Controls.Add(this.newPwLabel);
            this.Controls.Add(this.newPwTextBox);
            this.Controls.Add(this.currentCachedPwLabel);
            this.Controls.Add(this.currentCachedPwTextBox);
            this.Controls.Add(this.descLabel2);
            this.Controls.Add(this.userLabel);
            this.Controls.Add(this.userIdTextBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximumSize = new System.Drawing.Size(740, 490);
            this.MinimumSize = new System.Drawing.Size(740, 490);
            this.Name = "SyncPasswordForm";
            this.Text = "SyncPassword";
            this.Load += new System.EventHandler(this.OnlineSyncPasswordForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TextBox userIdTextBox;
        private System.Windows.Forms.Label userLabel;
        private System.Windows.Forms.Label descLabel2;
        private System.Windows.Forms.Label currentCachedPwLabel;
        private System.Windows.Forms.TextBox currentCachedPwTextBox;
        private System.Windows.Forms.Label confirmNewPwLabel;
        private System.Windows.Forms.TextBox confirmNewPwTextBox;
        private System.Windows.Forms.Label newPwLabel;
        private System.Windows.Forms.TextBox newPwTextBox;
        private System.Windows.Forms.Button continueButton;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Label lblCopyright;
    }
}
