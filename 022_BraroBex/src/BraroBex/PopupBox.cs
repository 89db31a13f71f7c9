using System.Drawing;
using System.Windows.Forms;

namespace FDESetup
{
    /// <summary>
    /// A message that stays on top while the setup works on (the upgrade has begun, has completed).
    /// </summary>
    class PopupBox : Form
    {
        public PopupBox(string title, string text)
        {
            Label labelText = new Label();
            labelText.Name = "labelText";
            labelText.Text = text;
            labelText.BackColor = Color.Transparent;
            labelText.SetBounds(15, 15, 420, 130);

            Text = title;
            BackgroundImage = FDESetup.Upgrade.Upgrade.upgrade_popform_bg;
            ClientSize = new Size(450, 160);
            Controls.Add(labelText);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            ControlBox = false;
            ShowInTaskbar = false;
            TopMost = true;
        }

        /// <summary>
        /// Lets the popup paint before the setup goes on.
        /// </summary>
        public void Wait()
        {
            Application.DoEvents();
        }
    }
}
