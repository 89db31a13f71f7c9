using System;
using System.Drawing;
using System.Windows.Forms;

using LanraLio.Properties;
using CydaNia;

namespace LanraLio
{
    /// <summary>
    /// The install window: banner, progress text and the Close button. Without UI (_ui false) the install actions'
    /// texts go to the console.
    /// </summary>
    public class InstallMenu : Form
    {
        public string scratchspace;
        public bool _ui = true;

        private bool _haveHardwareDisk;
        private Label labelBanner;
        private Label labelProgress;
        private ArmorButton buttonClose;

        public InstallMenu()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Set when the install put FDE on a self-encrypting drive
        /// </summary>
        public bool HaveHardwareDisk
        {
            set { _haveHardwareDisk = value; }
        }

        /// <summary>
        /// Only the Windows parts (MSI), no preboot
        /// </summary>
        public bool InstallOnlyWindows
        {
            get { return false; }
        }

        public void SetProgressText(string text)
        {
            ShowText(labelProgress, text);
        }

        public void SetInstallBannerText(string text)
        {
            ShowText(labelBanner, text);
        }

        public void SetCloseButtonVisable()
        {
            if (!_ui)
                return;
            if (InvokeRequired)
                Invoke(new MethodInvoker(SetCloseButtonVisable));
            else
                buttonClose.Visible = true;
        }

        private void ShowText(Label label, string text)
        {
            MATrace.WriteLine(MATrace.LogLevel.Info, text);
            if (!_ui)
            {
                Console.WriteLine(text);
                return;
            }
            if (InvokeRequired)
                Invoke(new MethodInvoker(delegate { label.Text = text; }));
            else
                label.Text = text;
        }

        private void buttonClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void InitializeComponent()
        {
            this.labelBanner = new Label();
            this.labelProgress = new Label();
            this.buttonClose = new ArmorButton();
            this.SuspendLayout();
            // 
            // labelBanner
            // 
            this.labelBanner.Font = new Font(FontFamily.GenericSansSerif, 14F, FontStyle.Bold);
            this.labelBanner.Location = new Point(24, 24);
            this.labelBanner.Size = new Size(470, 32);
            this.labelBanner.Text = Resources.InstallMenu_InitializeComponent_Welcome_to_LanraLio__Installation;
            // 
            // labelProgress
            // 
            this.labelProgress.Location = new Point(24, 80);
            this.labelProgress.Size = new Size(470, 80);
            this.labelProgress.Text = Resources.InstallMenu_InitializeComponent_Installing___;
            // 
            // buttonClose
            // 
            this.buttonClose.Location = new Point(394, 180);
            this.buttonClose.Size = new Size(100, 30);
            this.buttonClose.Text = Resources.InstallMenu_InitializeComponent_Close;
            this.buttonClose.Click += new EventHandler(this.buttonClose_Click);
            // 
            // InstallMenu
            // 
            this.ClientSize = new Size(520, 230);
            this.Controls.Add(this.labelBanner);
            this.Controls.Add(this.labelProgress);
            this.Controls.Add(this.buttonClose);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = Resources.InstallMenu_LanraLio;
            this.ResumeLayout(false);
        }
    }
}
