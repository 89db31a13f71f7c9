/*
 * Drives the borderless password-sync window. On load it hides the current and confirm password
 * fields and fills the user name from Program.server. Continue checks SyncPassword.Online and
 * non-empty input, runs SyncPassword.Sync, calls SyncPassword.WriteScratch and shows the result as
 * a localized message. When SyncPassword.AttemptsExceeded is set after a sync, the form is
 * disabled and a timer closes it after ten seconds. Mouse handlers let the user drag the window,
 * since it has no title bar.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using System.Reflection;
using CydaNia;
using CydaNia.LanraLio;


namespace SyncPassword
{
    public partial class SyncPasswordForm : Form
    {
        /// <summary>
        /// Drag state is set on mouse down and cleared on mouse up. The two points hold the screen
        /// cursor position and the form location captured at mouse down.
        /// </summary>
        private bool dragging = false;
        private Point dragCursorPoint;
        private Point dragFormPoint;
        private System.Windows.Forms.Timer Timer_LogonAttempsExceeded;

        public SyncPasswordForm()
        {
            InitializeComponent();

            Timer_LogonAttempsExceeded = new System.Windows.Forms.Timer();

            this.MouseDown += new MouseEventHandler(SyncPasswordForm_MouseDown);
            this.MouseMove += new MouseEventHandler(SyncPasswordForm_MouseMove);
            this.MouseUp += new MouseEventHandler(SyncPasswordForm_MouseUp);

			string strCr = ReflectionObj.GetAssemblyCopyright(Assembly.GetExecutingAssembly());
			string strTm = ReflectionObj.GetAssemblyTrademark(Assembly.GetExecutingAssembly());
			this.lblCopyright.Text = String.Format("{0} {1}", strCr, strTm);
        }

        void SyncPasswordForm_MouseUp(object sender, MouseEventArgs e)
        {
            this.dragging = false;
        }
        void SyncPasswordForm_MouseMove(object sender, MouseEventArgs e)
        {
            if (this.dragging)
            {
                // The new location is the start location plus the cursor's offset since mouse
                // down. For example, with the cursor starting at (100,100), the form at (50,50)
                // and the cursor now at (130,90), the offset is (30,-10) and the new location is
                // (80,40).
                Point dif = Point.Subtract(Cursor.Position, new Size(this.dragCursorPoint));
                this.Location = Point.Add(this.dragFormPoint, new Size(dif));
            }
        }
        void SyncPasswordForm_MouseDown(object sender, MouseEventArgs e)
        {
            this.dragging = true;
            this.dragCursorPoint = Cursor.Position;
            this.dragFormPoint = this.Location;
        }
        private void OnlineSyncPasswordForm_Load(object sender, EventArgs e)
        {
            // After load, only the user name and new password fields stay visible and usable.
            currentCachedPwTextBox.Enabled = false;
            confirmNewPwTextBox.Enabled = false;
            currentCachedPwTextBox.Visible = false;
            currentCachedPwLabel.Visible = false;
            confirmNewPwTextBox.Visible = false;
            confirmNewPwLabel.Visible = false;
            
            // Program.server must already be set here; RunProgram assigns it before
            // Application.Run.
            userIdTextBox.Text = Program.server.LastLoggedinUser();
        }


        private void cancelButton_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void continueButton_Click(object sender, EventArgs e)
        {
            if (SyncPassword.Online)
            {
                // The online check comes first, so an unavailable server is reported even when the
                // fields are empty.
                if (userIdTextBox.Text == String.Empty || newPwTextBox.Text == String.Empty)
                {
                    ShowMessage(SyncErrorCode.INVALID_ARGUMNET);
                    return;
                }
            }
            else
            {
                ShowMessage(SyncErrorCode.SERVER_IS_NOT_AVAILABLE);
                return;
            }
      
            SyncPassword syncPassword 
                = new SyncPassword(userIdTextBox.Text, newPwTextBox.Text,currentCachedPwTextBox.Text);

            SyncResult ret = syncPassword.Sync();
            

            if (SyncPassword.AttemptsExceeded)
            {
                // Disabling the form blocks further attempts. Refresh repaints it at once so the
                // disabled state shows before the result message box appears.
                this.Enabled = false;
                this.Refresh();
                int wait_seconds = 10; 
                MATrace.WriteLine(MATrace.LogLevel.LOG_DEBUG, 
                    String.Format("[SyncPassword] wait {0} seconds and then close the program.",wait_seconds)); 
                Timer_LogonAttempsExceeded.Tick += new EventHandler(TimerEvent_LogonAttempsExceeded);
                // The interval is in milliseconds, so 10 seconds gives 10000.
                Timer_LogonAttempsExceeded.Interval = wait_seconds*1000;
                Timer_LogonAttempsExceeded.Start();
            }
            
            SyncPassword.WriteScratch();

            ShowMessage(ret); 
        }

        private void TimerEvent_LogonAttempsExceeded(Object myObject, EventArgs myEventArgs)
        {
            // Stopping first keeps the tick from firing again while the form closes.
            Timer_LogonAttempsExceeded.Stop();
            this.Enabled = true; // Mono ignores Close() on a disabled form
            this.Close();
        }

        private void ShowMessage(SyncResult result)
        {
            string str = StringFromSyncErrorCode(result.ErrorCode, result.Reason);
            MATrace.WriteLine(MATrace.LogLevel.LOG_DEBUG, "[SyncPassword] " + str);
            MessageBox.Show(str);
        }
        private void ShowMessage(SyncErrorCode errorCode)
        {
            string str = StringFromSyncErrorCode(errorCode,String.Empty);
            MATrace.WriteLine(MATrace.LogLevel.LOG_DEBUG, "[SyncPassword] " + str);
            MessageBox.Show(str);
        }
        /// <summary>
        /// NOT_A_USER and AUTH_FAILED map to the same message. Only EXCEPTION uses detail, and
        /// unknown codes fall to the default text formatted with the code itself.
        /// </summary>
        private string StringFromSyncErrorCode(SyncErrorCode errorCode, string detail)
        {
            // A default-constructed SyncResult has a null Reason, so null is normalized to an
            // empty string before formatting.
            if(detail == null)
                detail = String.Empty;

            switch (errorCode)
            {
                case SyncErrorCode.SYNC_SUCCESS:
                    return Properties.Resources.Message_SyncSuccess;
                case SyncErrorCode.NOT_A_USER:
                    return Properties.Resources.Message_AuthFailed;
                case SyncErrorCode.SERVER_IS_NOT_AVAILABLE:
                    return Properties.Resources.Message_ServerIsNotAvailable;
                case SyncErrorCode.AUTH_ATTEMPS_EXCEEDED:
                    return Properties.Resources.Message_AuthAttemptsExceeded;

                case SyncErrorCode.INVALID_ARGUMNET:
                    return Properties.Resources.Message_InvalidArgument;

                case SyncErrorCode.AUTH_FAILED:
                    return Properties.Resources.Message_AuthFailed;

                case SyncErrorCode.EXCEPTION:
                    return String.Format(Properties.Resources.Message_Exception, detail);

                default:
                    return String.Format(Properties.Resources.Message_DefaultError, errorCode);
            }
        }

    }
}
