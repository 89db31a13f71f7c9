using System;
using System.Drawing;
using System.Windows.Forms;
using FDEForBitlocker.Properties;

namespace FDESetup
{
    /// <summary>
    /// Asks for the PolicyServer, the enterprise and the credentials the device is installed with.
    /// </summary>
    class InstallForm : Form
    {
        private readonly TextBox textBoxHost = new TextBox();
        private readonly TextBox textBoxEnterprise = new TextBox();
        private readonly TextBox textBoxUserName = new TextBox();
        private readonly TextBox textBoxPassword = new TextBox();
        private readonly Button armorButtonInstall = new Button();
        private readonly Button buttonCancel = new Button();

        public InstallForm()
        {
            Text = Properties.Resources.FDE_for_Bitlocker;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(360, 190);

            AddField("PolicyServer", textBoxHost, 15);
            AddField("Enterprise", textBoxEnterprise, 50);
            AddField("User name", textBoxUserName, 85);
            AddField("Password", textBoxPassword, 120);
            textBoxPassword.UseSystemPasswordChar = true;

            armorButtonInstall.Name = "armorButtonInstall";
            armorButtonInstall.Text = "Install";
            armorButtonInstall.SetBounds(170, 155, 85, 25);
            armorButtonInstall.Click += armorButtonInstall_Click;
            buttonCancel.Name = "buttonCancel";
            buttonCancel.Text = "Cancel";
            buttonCancel.SetBounds(265, 155, 85, 25);
            buttonCancel.DialogResult = DialogResult.Cancel;
            Controls.Add(armorButtonInstall);
            Controls.Add(buttonCancel);
            AcceptButton = armorButtonInstall;
            CancelButton = buttonCancel;
        }

        public string Host { get { return textBoxHost.Text; } }

        public string Enterprise { get { return textBoxEnterprise.Text; } }

        public string UserName { get { return textBoxUserName.Text; } }

        public string Password { get { return textBoxPassword.Text; } }

        private void AddField(string label, TextBox textBox, int top)
        {
            Label caption = new Label();
            caption.Text = label;
            caption.SetBounds(10, top + 3, 100, 20);
            textBox.Name = "textBox" + label.Replace(" ", "");
            textBox.SetBounds(115, top, 235, 20);
            Controls.Add(caption);
            Controls.Add(textBox);
        }

        private void armorButtonInstall_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(textBoxPassword.Text))
            {
                MessageBox.Show(ResourceNoLocalization.InstallForm_armorButtonInstall_Click_A_password_is_required_, Properties.Resources.FDE_for_Bitlocker);
                return;
            }
            DialogResult = DialogResult.OK;
        }
    }
}
