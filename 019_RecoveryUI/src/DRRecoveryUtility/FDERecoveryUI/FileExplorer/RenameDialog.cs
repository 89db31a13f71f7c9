using System;
using System.IO;
using System.Windows.Forms;
using CydaNia.UI.CrossOS;
using RecoveryUI.Properties;

namespace RecoveryUI
{
    /// <summary>
    /// Asks for a new name of a file of a mounted partition and renames the file.
    /// </summary>
    public class RenameDialog : Form
    {
        private TextBox textBoxName;
        private Button buttonOK;
        private Button buttonCancel;

        private RenameDialog(string fileName)
        {
            InitializeComponent();
            textBoxName.Text = fileName;
            this.Icon = Resources.EVDABEX_icon;
        }

        private void InitializeComponent()
        {
            this.textBoxName = new System.Windows.Forms.TextBox();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // textBoxName
            // 
            this.textBoxName.Location = new System.Drawing.Point(12, 12);
            this.textBoxName.Name = "textBoxName";
            this.textBoxName.Size = new System.Drawing.Size(316, 20);
            // 
            // buttonOK
            // 
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Location = new System.Drawing.Point(172, 44);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Text = "OK";
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(253, 44);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Text = Resources.MainMenu_Button_Cancel;
            // 
            // RenameDialog
            // 
            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(340, 80);
            this.Controls.Add(this.textBoxName);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RenameDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = Resources.ManageUsers_removeUserClick_FDE;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Asks for a new name of the file at path and renames it; renamedPath is then its new path.
        /// </summary>
        public static void Show(string path, ref string renamedPath)
        {
            using (RenameDialog dialog = new RenameDialog(Path.GetFileName(path)))
            {
                while (dialog.ShowDialog() == DialogResult.OK)
                {
                    string name = dialog.textBoxName.Text.Trim();
                    if (name.Length == 0 || name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
                    {
                        MAMessageBox.Show(Resources.MountEncryptedPartitions_RenameClicked_Please_specify_a_valid_file_name);
                        continue;
                    }
                    string target = Path.Combine(Path.GetDirectoryName(path), name);
                    if (target != path)
                    {
                        try
                        {
                            File.Move(path, target);
                        }
                        catch (IOException ex)
                        {
                            MAMessageBox.Show(ex.Message);
                            continue;
                        }
                        catch (UnauthorizedAccessException ex)
                        {
                            MAMessageBox.Show(ex.Message);
                            continue;
                        }
                    }
                    renamedPath = target;
                    break;
                }
            }
        }
    }
}
