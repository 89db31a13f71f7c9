using System;
using System.Drawing;
using System.Windows.Forms;

namespace LoginUI
{
    /// <summary>
    /// Sign-in with user name and fixed password. Done is raised when the user presses Enter or the sign-in button
    /// with a user name entered.
    /// </summary>
    public class FixedLoginControl : MyUserControl
    {
        public event MyUserControl.Login Done;

        public TextBox textBoxFixedUsername;
        public TextBox TextboxFixedPassword;
        private Label labelUsername;
        private Label labelPassword;
        private Label labelMessage;
        private CydaNia.UI.CrossOS.button buttonLogin;

        public FixedLoginControl()
        {
            InitializeComponent();
            buttonLogin.Text = RecoveryUI.Properties.Resources.MainMenu_fixedLogin_Button_Login;
        }

        private void InitializeComponent()
        {
            this.labelUsername = new System.Windows.Forms.Label();
            this.textBoxFixedUsername = new System.Windows.Forms.TextBox();
            this.labelPassword = new System.Windows.Forms.Label();
            this.TextboxFixedPassword = new System.Windows.Forms.TextBox();
            this.labelMessage = new System.Windows.Forms.Label();
            this.buttonLogin = new CydaNia.UI.CrossOS.button();
            this.SuspendLayout();
            // 
            // labelUsername
            // 
            this.labelUsername.AutoSize = true;
            this.labelUsername.Location = new System.Drawing.Point(20, 52);
            this.labelUsername.Name = "labelUsername";
            this.labelUsername.Text = "User name:";
            // 
            // textBoxFixedUsername
            // 
            this.textBoxFixedUsername.Location = new System.Drawing.Point(110, 49);
            this.textBoxFixedUsername.Name = "textBoxFixedUsername";
            this.textBoxFixedUsername.Size = new System.Drawing.Size(200, 20);
            this.textBoxFixedUsername.TabIndex = 0;
            this.textBoxFixedUsername.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnTextBoxKeyDown);
            // 
            // labelPassword
            // 
            this.labelPassword.AutoSize = true;
            this.labelPassword.Location = new System.Drawing.Point(20, 84);
            this.labelPassword.Name = "labelPassword";
            this.labelPassword.Text = "Password:";
            // 
            // TextboxFixedPassword
            // 
            this.TextboxFixedPassword.Location = new System.Drawing.Point(110, 81);
            this.TextboxFixedPassword.Name = "TextboxFixedPassword";
            this.TextboxFixedPassword.Size = new System.Drawing.Size(200, 20);
            this.TextboxFixedPassword.TabIndex = 1;
            this.TextboxFixedPassword.UseSystemPasswordChar = true;
            this.TextboxFixedPassword.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnTextBoxKeyDown);
            // 
            // labelMessage
            // 
            this.labelMessage.Location = new System.Drawing.Point(20, 12);
            this.labelMessage.Name = "labelMessage";
            this.labelMessage.Size = new System.Drawing.Size(290, 28);
            // 
            // buttonLogin
            // 
            this.buttonLogin.BackColor = System.Drawing.Color.Transparent;
            this.buttonLogin.ForeColor = System.Drawing.Color.White;
            this.buttonLogin.Location = new System.Drawing.Point(228, 115);
            this.buttonLogin.Name = "buttonLogin";
            this.buttonLogin.TabIndex = 2;
            this.buttonLogin.Clicked += new CydaNia.UI.CrossOS.button.MouseClicked(this.OnLoginClicked);
            // 
            // FixedLoginControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.labelMessage);
            this.Controls.Add(this.labelUsername);
            this.Controls.Add(this.textBoxFixedUsername);
            this.Controls.Add(this.labelPassword);
            this.Controls.Add(this.TextboxFixedPassword);
            this.Controls.Add(this.buttonLogin);
            this.Name = "FixedLoginControl";
            this.Size = new System.Drawing.Size(330, 150);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Shows a message above the fields, in red for an error.
        /// </summary>
        public void DisplayMessage(string msg, bool isError)
        {
            if (InvokeRequired)
            {
                Invoke((MethodInvoker)delegate { DisplayMessage(msg, isError); });
                return;
            }
            labelMessage.ForeColor = isError ? Color.Red : SystemColors.ControlText;
            labelMessage.Text = msg;
        }

        private void HandleEnter()
        {
            if (String.IsNullOrEmpty(textBoxFixedUsername.Text))
            {
                DisplayMessage(RecoveryUI.Properties.Resources.FixedLoginControl_HandleEnter_You_need_to_enter_a_username, true);
                textBoxFixedUsername.Focus();
                return;
            }
            if (Done != null)
            {
                Done();
            }
        }

        private void OnTextBoxKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                e.SuppressKeyPress = true;
                HandleEnter();
            }
        }

        private void OnLoginClicked(object sender, EventArgs e)
        {
            HandleEnter();
        }
    }
}
