using System;
using System.IO;
using System.Windows.Forms;
using RecoveryUI.Properties;

namespace RecoveryUI
{
    /// <summary>
    /// Shows a text file of a mounted partition and saves the changes made to it.
    /// </summary>
    public class ViewEditFile : Form
    {
        private const long MaxFileSize = 1024 * 1024;

        private string _path;
        private TextBox textBoxContent;
        private Label labelStatus;
        private Button buttonSave;
        private Button buttonClose;

        private ViewEditFile(string path)
        {
            _path = path;
            InitializeComponent();
            this.Icon = Resources.EVDABEX_icon;
            this.Text = Path.GetFileName(path);
        }

        private void InitializeComponent()
        {
            this.textBoxContent = new System.Windows.Forms.TextBox();
            this.labelStatus = new System.Windows.Forms.Label();
            this.buttonSave = new System.Windows.Forms.Button();
            this.buttonClose = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // textBoxContent
            // 
            this.textBoxContent.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxContent.Location = new System.Drawing.Point(12, 12);
            this.textBoxContent.Multiline = true;
            this.textBoxContent.Name = "textBoxContent";
            this.textBoxContent.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.textBoxContent.Size = new System.Drawing.Size(560, 380);
            this.textBoxContent.WordWrap = false;
            // 
            // labelStatus
            // 
            this.labelStatus.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labelStatus.Location = new System.Drawing.Point(12, 404);
            this.labelStatus.Name = "labelStatus";
            this.labelStatus.Size = new System.Drawing.Size(390, 23);
            // 
            // buttonSave
            // 
            this.buttonSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonSave.Location = new System.Drawing.Point(416, 404);
            this.buttonSave.Name = "buttonSave";
            this.buttonSave.Text = Resources.MainMenu_Button_Save;
            this.buttonSave.Click += new System.EventHandler(this.OnSaveClick);
            // 
            // buttonClose
            // 
            this.buttonClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonClose.Location = new System.Drawing.Point(497, 404);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Text = Resources.MainMenu_Button_Close;
            // 
            // ViewEditFile
            // 
            this.CancelButton = this.buttonClose;
            this.ClientSize = new System.Drawing.Size(584, 436);
            this.Controls.Add(this.textBoxContent);
            this.Controls.Add(this.labelStatus);
            this.Controls.Add(this.buttonSave);
            this.Controls.Add(this.buttonClose);
            this.Name = "ViewEditFile";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void LoadFile(string path)
        {
            if (new FileInfo(path).Length > MaxFileSize)
            {
                labelStatus.Text = Resources.ViewEdit_Status_FileExceedMax;
                textBoxContent.ReadOnly = true;
                buttonSave.Enabled = false;
                return;
            }
            textBoxContent.Text = File.ReadAllText(path);
        }

        private void OnSaveClick(object sender, EventArgs e)
        {
            File.WriteAllText(_path, textBoxContent.Text);
            Close();
        }

        /// <summary>
        /// Shows the file at path for viewing and editing.
        /// </summary>
        public static void Show(string path)
        {
            using (ViewEditFile dialog = new ViewEditFile(path))
            {
                dialog.LoadFile(path);
                dialog.ShowDialog();
            }
        }
    }
}
