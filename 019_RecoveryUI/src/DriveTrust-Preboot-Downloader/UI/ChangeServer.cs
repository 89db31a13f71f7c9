/*
 * A dialog that lets the user type a new server address, checks that a server answers there, and
 * hands the result back through Modifed and PolicyServerAddress. Save disables the inputs, copies
 * the text into TempValue and starts TestNewAddress on the thread t, so the form keeps repainting
 * during the network check. TestNewAddress normalises the text, asks a server object whether it is
 * available, and on success stores the address that server reports and closes the form. On failure
 * it shows a message box and leaves the form open. Its finally block re-enables the controls so
 * the user can edit the address and try again.
 */
namespace RecoveryUI
{
    using System;
    using System.Drawing;
    using System.Threading;
    using System.Windows.Forms;
    using LoginUI;
    using CydaNia;
    using CydaNia.VELNENORServer;
    using CydaNia.UI.CrossOS;
    using CydaNia.Util;
    using Microsoft.Win32;

    public class ChangeServer : Form
    {
		  /// <summary>
		  /// Set to true only by TestNewAddress after the server check succeeds; Cancel, an invalid
		  /// address or an unreachable server leave it false, and the finally block closes the form
		  /// only when it is true.
		  /// </summary>
		  public bool Modifed { get; set; }
		  /// <summary>
		  /// Worker thread created by each Save click; Save and Cancel stay disabled while it runs,
		  /// so the UI starts no second check until the finally block re-enables them.
		  /// </summary>
		  public Thread t;

        private System.ComponentModel.IContainer components;
        Uri _policyserverAddress;
        private button buttonSave;
        private button buttonCancel;
        private Label labelStatus;
        private System.Windows.Forms.Label label1;
        private ProgressBar progressBar1;
        private TextBox textBox1;
        /// <summary>
        /// Snapshot of textBox1.Text taken on the UI thread at Save time, so the worker thread
        /// reads this string rather than the control.
        /// </summary>
        private string TempValue;

        public Uri PolicyServerAddress
        {
            get
            {
                return _policyserverAddress;
            }
            // Stores the field first and then mirrors the value into textBox1 on the UI thread; a
            // null value makes value.ToString() throw NullReferenceException after the field has
            // already changed.
            set
            {
                // this may require an invoke to the UI thread, so lets post the change
                _policyserverAddress = value;
                if (InvokeRequired)
                {
                    // Invoke blocks the calling thread until the UI thread has run the delegate,
                    // so the text box is updated before TestNewAddress reaches its finally block
                    // and closes the form.
                    Invoke((MethodInvoker)delegate {
                        textBox1.Text = value.ToString();
                    });
                }
                else
                {
                    textBox1.Text = value.ToString();
                }
            }
        }

        public ChangeServer()
        {
            InitializeComponent();
			Modifed = false;
			this.Icon = Properties.Resources.EVDABEX_icon;
			TopMost = false;
            // Disable contextmenu in all textboxes on this form
            LoginUI.FormControlSetting.DisableAllTextboxContextmenu(this);
        }
		
		/// <summary>
		/// Aborts a worker thread that is still referenced when the form is collected; exceptions
		/// are caught and written to the console because one escaping a finalizer would end the
		/// process.
		/// </summary>
		~ChangeServer()
        {
			try 
			{
				if(t != null) 
				{
					t.Abort();			
					t = null;
				}
			} 
			catch(Exception te) 
			{
				Console.WriteLine(te.ToString());
			}
        }

		#region Windows Form Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChangeServer));
            this.label1 = new System.Windows.Forms.Label();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.labelStatus = new System.Windows.Forms.Label();
            this.buttonCancel = new button();
            this.buttonSave = new button();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // progressBar1
            // 
            resources.ApplyResources(this.progressBar1, "progressBar1");
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            //
            // textBox1
            // 
            resources.ApplyResources(this.textBox1, "textBox1");
            this.textBox1.Name = "textBox1";
            // 
            // labelStatus
            // 
            resources.ApplyResources(this.labelStatus, "labelStatus");
            this.labelStatus.Name = "labelStatus";
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.BackColor = System.Drawing.Color.Transparent;
            this.buttonCancel.BackgroundImage = Properties.Resources.button;
            this.buttonCancel.FlatAppearance.BorderSize = 0;
            this.buttonCancel.ForeColor = System.Drawing.Color.White;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = false;
            this.buttonCancel.Clicked += onCancelclick;
            this.buttonCancel.Click += new System.EventHandler(onCancelclick);
            // 
            // buttonSave
            // 
            resources.ApplyResources(this.buttonSave, "buttonSave");
            this.buttonSave.BackColor = System.Drawing.Color.Transparent;
            this.buttonSave.BackgroundImage = Properties.Resources.button;
            this.buttonSave.FlatAppearance.BorderSize = 0;
            this.buttonSave.ForeColor = System.Drawing.Color.White;
            this.buttonSave.Name = "buttonSave";
            this.buttonSave.UseVisualStyleBackColor = false;
            this.buttonSave.Clicked += onSaveClick;
            // 
            // ChangeServer
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.labelStatus);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonSave);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ChangeServer";
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        /// <summary>
        /// Closing here leaves Modifed false, so the caller keeps its old address; the button is
        /// disabled while a check is running.
        /// </summary>
        private void onCancelclick(object sender, EventArgs e)
        {
			Close();
        }

        /// <summary>
        /// The UI changes and the TempValue copy finish before the thread starts, because Invoke is
        /// synchronous and the else branch already runs on the UI thread.
        /// </summary>
        void onSaveClick(object sender, EventArgs e)
        {
            if (InvokeRequired)
            {
                Invoke((MethodInvoker)delegate
                                          {
                 textBox1.Enabled = false;
                 this.buttonCancel.Enabled = false;
                 this.buttonSave.Enabled = false;
                 labelStatus.Visible = true;
                 progressBar1.Visible = true;
				 TempValue =textBox1.Text; 
                });
            }
            else
            {				
				textBox1.Enabled = false;
				this.buttonCancel.Enabled = false;
				this.buttonSave.Enabled = false;
				labelStatus.Visible = true;
				progressBar1.Visible = true;
				TempValue =textBox1.Text; 
			}
			// Each click creates a new thread, and the old reference in t is replaced.
			t  = new Thread(new ThreadStart(this.TestNewAddress));
			t.Start();
        }
		/// <summary>
		/// Runs on the worker thread: parse, contact the server, then publish the result; every UI
		/// update goes through Invoke, and the outcome is read from Modifed once the form closes.
		/// </summary>
		private void TestNewAddress() 
		{	
			try 
			{
				// A null result from FixURL is turned into UriFormatException so it takes the same
				// catch path, and shows the same Invalid URI message, as a malformed address.
				Uri tmp= ServerAddressUtil.FixURL(TempValue);
				if (tmp == null)
                {
					throw new UriFormatException("Invalid Uri");
                }
                MATrace.WriteLine(MATrace.LogLevel.Finer, "[TestNewAddress] want to change to the server " + tmp.AbsoluteUri);

                if (InvokeRequired)
                {
                    Invoke((MethodInvoker)delegate
                                              {
                        labelStatus.Text = Properties.Resources.ChangeServer_TestNewAddress_Attempting_to_talk_to_server___;
                    });
                }
                else
                {
                    labelStatus.Text = Properties.Resources.ChangeServer_TestNewAddress_Attempting_to_talk_to_server___;

                }
                // new Guid throws FormatException if DeviceID is not a GUID string; that lands in
                // the general catch and is reported as unable to connect.
                VELNENORServer server = new VELNENORServer(tmp, new Guid(RecoveryUI.serverComm.DeviceID), RecoveryUI.serverComm.DeviceName, RecoveryUI.serverComm.GetServerData.ApplicationIndex);
                if (server.IsServerAvailable())
                {
                    // The reachable address comes from the server object and may differ from what
                    // the user typed; the difference is only logged, and the server's address is
                    // the one stored.
                    Uri validServerURI = server.ServerAddress;
                    MATrace.WriteLine(MATrace.LogLevel.Finer, string.Format("[TestNewAddress] reachable server address {0}.", validServerURI.AbsoluteUri));
                    if (!tmp.Equals(validServerURI))
                    {
                        MATrace.WriteLine(MATrace.LogLevel.Finer, string.Format("[TestNewAddress] input server address {0} is changed to {1}.", tmp.AbsoluteUri, validServerURI.AbsoluteUri));
                    }
                    this.Modifed = true;
                    this._policyserverAddress = validServerURI;
                    // Reassigning through the property pushes the stored address into textBox1;
                    // the return below still runs the finally block, which closes the form because
                    // Modifed is now true.
                    this.PolicyServerAddress = this._policyserverAddress; 
                    return;
                }
                else
                {
                    if (InvokeRequired)
                    {
                        Invoke((MethodInvoker)delegate
                                  {
                            labelStatus.Text = Properties.Resources.ChangeServer_TestNewAddress_Unable_to_connect_to_server_;
                        });
                    }
                    else
                    {
                        labelStatus.Text = Properties.Resources.ChangeServer_TestNewAddress_Unable_to_connect_to_server_;

                    }
                    // After this message the finally block re-enables the inputs, leaving the
                    // failure text in labelStatus.
                    MessageBox.Show(Properties.Resources.ChangeServer_TestNewAddress_Unable_to_connect_to_server_);
                }
            }
            catch (UriFormatException ue)
            {
                // Reached for a null FixURL result or any UriFormatException raised while building
                // the address.
                MATrace.WriteLine(MATrace.LogLevel.Finer, "[TestNewAddress] failed with UriFormatException: " + ue);
                System.Windows.Forms.MessageBox.Show(Properties.Resources.ChangeServer_TestNewAddress_Invalid_URI_);
                Invoke(
                      (MethodInvoker)(() =>
                                         {
                                             labelStatus.Text = Properties.Resources.ChangeServer_TestNewAddress_Invalid_URI_;
                                         }));
            }
            catch (Exception e)
            {
              
                // Any other failure, including errors from the server object, is logged and shown
                // as unable to connect.
                MATrace.WriteLine(MATrace.LogLevel.Finer, "[TestNewAddress] failed with exception: " + e);
                System.Windows.Forms.MessageBox.Show(Properties.Resources.ChangeServer_TestNewAddress_Unable_to_connect_to_server_);
                Invoke(
                    (MethodInvoker)(() =>
                                        {
                        labelStatus.Text = Properties.Resources.ChangeServer_TestNewAddress_Unable_to_connect_to_server_;

                                        }));
            }
            finally
            {
				// labelStatus stays visible so the last status text remains on screen while the
				// marquee is hidden.
				try
				{
					if (InvokeRequired)
					{
						this.Invoke((MethodInvoker)delegate
						{
							textBox1.Enabled = true;
							this.buttonCancel.Enabled = true;
							this.buttonSave.Enabled = true;
							labelStatus.Visible = true;
							progressBar1.Visible = false;
						});
					}
					else
					{
						textBox1.Enabled = true;
						this.buttonCancel.Enabled = true;
						this.buttonSave.Enabled = true;
						labelStatus.Visible = true;
						progressBar1.Visible = false;
					}
					// Close is marshalled to the UI thread like the other control changes, and
					// happens only after a successful check.
					if (Modifed)
						this.Invoke((MethodInvoker)(() => this.Close()));
                    
                }
					
				catch(Exception e)
				{
					 // A failure while restoring controls or closing is only logged, so the worker
					 // thread ends without an unhandled exception.
					 MATrace.WriteLine(MATrace.LogLevel.Finer, "[TestNewAddress] failed to finalize with exception: " + e);
				}
            }
        }
    }
}
