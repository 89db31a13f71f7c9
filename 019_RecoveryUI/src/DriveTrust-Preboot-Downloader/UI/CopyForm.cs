/*
 * A borderless progress window that a caller can drive from any thread while files are copied: set
 * TotalFiles to size the bar, set CurrentFile to show each file's name, and call StepFile once per
 * finished file. Every setter and StepFile run their control updates on the UI thread through
 * Invoke when called from another thread, then force an immediate repaint.
 */
using System.Windows.Forms;

namespace RecoveryUI
{
    public partial class CopyForm : Form
    {
        string _currentFileName;
        int _totalFiles;

        public CopyForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Hides Form.Refresh with new rather than overriding it, so only a call made through a
        /// CopyForm reference also repaints label1.
        /// </summary>
        public new void Refresh()
        {
            base.Refresh();
            label1.Refresh();
        }

        /// <summary>
        /// Moves the bar one step; with TotalFiles = 3, three calls bring Value to 3 and fill the
        /// bar, and a fourth throws ArgumentOutOfRangeException because ProgressBar.Value cannot
        /// exceed Maximum.
        /// </summary>
        public void StepFile()
        {
            // this may require an invoke to the UI thread, so lets post the change
            if (this.InvokeRequired)
            {
                this.Invoke(
                       (MethodInvoker) delegate
                                           {
                                               this.progressBar1.Value += 1;
                                               // Refresh repaints at once instead of waiting for
                                               // the message loop, which may not get to run while
                                               // the UI thread is busy copying.
                                               this.progressBar1.Refresh();                                             
                                           });
            }
            else
            {
                this.progressBar1.Value += 1;
                this.progressBar1.Refresh();                               
            }
        }

        public string CurrentFile
        {
            get { return _currentFileName; }
            set
            {
                // this may require an invoke to the UI thread, so lets post the change
                _currentFileName = value;
                if (this.InvokeRequired)
                {
                    this.Invoke(
                           (MethodInvoker)delegate
                                        {
                                            this.labelFile.Text = _currentFileName;
                                            this.labelFile.Refresh();
                                        });
                }
                else
                {
                    this.labelFile.Text = _currentFileName;
                    this.labelFile.Refresh();
                }
            }
        }

        /// <summary>
        /// Must be set before stepping, since it becomes the progress bar's Maximum that StepFile
        /// counts up to.
        /// </summary>
        public int TotalFiles
        {
            get { return _totalFiles; }
            set
            {
               // this may require an invoke to the UI thread, so lets post the change
                _totalFiles = value;
                if (this.InvokeRequired)
                {
                    this.Invoke(
                           (MethodInvoker)delegate
                                        {
                                            this.progressBar1.Maximum = _totalFiles;
                                            this.progressBar1.Refresh();
                                        });
                }
                else
                {
                    this.progressBar1.Maximum = _totalFiles;
                    this.progressBar1.Refresh();
                }
            }
        }
    }
}
