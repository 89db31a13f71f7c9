/*
 * Dialog that collects a user name, password, server address and enterprise name, then moves the
 * device's disk records to another enterprise on a background thread. onSaveClicked checks the
 * fields in order, stores them in private fields, locks the inputs and starts DoChangeEnterprise.
 * That worker reads the disks from the current RecoveryUI.serverComm data, keeps only those also
 * in RecoveryUI.DetectedDiskList, and sends them through ServerCommunications.ChangeEnterprise. On
 * success it replaces RecoveryUI.serverComm with one built from the returned server data and sets
 * Modifed. Its finally block re-enables the inputs through Invoke and closes the form when Modifed
 * is set.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Reflection;
using System.Threading;
using System.Security;
using System.Security.Cryptography;
using System.Net.Sockets;
using CydaNia;
using CydaNia.UI.CrossOS;
using CydaNia.Authentication;
using CydaNia.VELNENORServer.Internal;

namespace RecoveryUI
{    
    public partial class ChangeEnterprise : Form
    {
         /// <summary>
         /// Worker thread running DoChangeEnterprise; each Save click that passes validation
         /// assigns a new thread here.
         /// </summary>
         public Thread t;
        private string _username;
        /// <summary>
        /// Holds the password once it passes its check; the text box is emptied right after the
        /// value is wrapped.
        /// </summary>
        private TMSecureString _password;
        private string _server;
        private string _enterprise;
        /// <summary>
        /// Set to true only after a successful change; the finally block of DoChangeEnterprise
        /// closes the form when it is true, and it stays public so it can be read after the form
        /// closes.
        /// </summary>
        public bool Modifed
        {
            set;
            get;
        }

        /// <summary>
        /// Builds the controls, sets the window icon and turns off the context menus of the text
        /// boxes on this form.
        /// </summary>
        public ChangeEnterprise()
        {
            InitializeComponent();
            Icon = Properties.Resources.EVDABEX_icon;
            LoginUI.FormControlSetting.DisableAllTextboxContextmenu(this);
        }
        /// <summary>
        /// Checks the four fields in a fixed order and stops at the first blank one with a message
        /// box; values are trimmed, so input of only spaces counts as blank. Each value is stored
        /// as soon as its check passes, so earlier fields may already be stored when a later one
        /// fails.
        /// </summary>
        private void onSaveClicked(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(textBoxUserName.Text.Trim()))
            {
                System.Windows.Forms.MessageBox.Show(Properties.Resources.ChangeEnterprise_onSaveClicked_Please_enter_a_user_name_);
                return;
            }
            _username = textBoxUserName.Text.Trim();

            if (string.IsNullOrEmpty(textBoxPassword.Text.Trim()))
            {
                System.Windows.Forms.MessageBox.Show(Properties.Resources.ChangeEnterprise_onSaveClicked_Please_enter_a_password_);
                return;
            }
            // The password box is emptied here, before the server and enterprise checks, so if
            // either of those fails the user has to type the password again.
            _password = new TMSecureString(textBoxPassword.Text.Trim());
            textBoxPassword.Text = null; // Clear textbox

            if (string.IsNullOrEmpty(textBoxServerAddress.Text.Trim()))
            {
                System.Windows.Forms.MessageBox.Show(Properties.Resources.ChangeEnterprise_onSaveClicked_Please_enter_a_server_address_);
                return;
            }
            _server = textBoxServerAddress.Text.Trim();

            if (string.IsNullOrEmpty(textBoxEnterprise.Text.Trim()))
            {
                System.Windows.Forms.MessageBox.Show(Properties.Resources.ChangeEnterprise_onSaveClicked_Please_enter_an_enterprise_name_);
                return;
            }
            
            
            // Both branches do the same thing: store the enterprise name, disable every input, and
            // show the marquee progress bar and status label until the worker finishes.
            if (InvokeRequired)
            {
                this.Invoke(new MethodInvoker(delegate
                {
                    _enterprise = textBoxEnterprise.Text.Trim();
                    /* Disable inputs & start processing */
                    buttonCancel.Enabled = false;
                    buttonSave.Enabled = false;
                    textBoxUserName.Enabled = false;
                    textBoxPassword.Enabled = false;
                    textBoxEnterprise.Enabled = false;
                    textBoxServerAddress.Enabled = false;
                    progressBar1.Visible = true;
                    labelStatus.Visible = true;
                }));
            }
            else
            {
                _enterprise = textBoxEnterprise.Text.Trim();
                /* Disable inputs & start processing */
                buttonCancel.Enabled = false;
                buttonSave.Enabled = false;
                textBoxUserName.Enabled = false;
                textBoxPassword.Enabled = false;
                textBoxEnterprise.Enabled = false;
                textBoxServerAddress.Enabled = false;
                progressBar1.Visible = true;
                labelStatus.Visible = true;
            }
            
            // The change runs off the UI thread and nothing here waits for it; the disabled Save
            // button keeps a second click from starting another worker while it runs.
            t = new Thread(new ThreadStart(DoChangeEnterprise));
            t.Start();
        }

        private void onCancelClick(object sender, EventArgs e)
        {
            Close();
           
        }
        /// <summary>
        /// Normalises the typed address through ServerAddressUtil.FixURL; DoChangeEnterprise turns
        /// a null result into a UriFormatException.
        /// </summary>
        private Uri FixUpServerAddress(string ServerAddress)
        {
            Uri uri = CydaNia.Util.ServerAddressUtil.FixURL(ServerAddress);
            return uri;
        }
        /// <summary>
        /// Runs on the worker thread started by onSaveClicked and reads the fields it filled. Each
        /// outcome is reported through a message box and, on failure, through DisplayMessage; the
        /// finally block then tries to restore the inputs.
        /// </summary>
        private void DoChangeEnterprise()
        {
            try
            {
                Uri serverAddress = FixUpServerAddress(_server);
                if (serverAddress == null)
                {
                    // Routes a null address into the UriFormatException handler, which asks the
                    // user to re-type the address.
                    throw new UriFormatException("Invalid Uri");
                }

                CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.recoveryMedia, "[DoChangeEnterprise] want to change to the server " + serverAddress.AbsoluteUri);

                //get all disks from the server data
                var disk = new CydaNia.Disk.Disk();
                // Starts from every disk recorded in the current server data; the list is filtered
                // below before it is sent.
                List<DiskIdentity> listOfDisks = disk.GetAllDisksInfoFromServerData(RecoveryUI.serverComm.GetServerData);
                var diskTable = new CydaNia.LanraLio.DiskTable(RecoveryUI.serverComm.GetServerData);
                CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.recoveryMedia, "[DoChangeEnterprise]listOfDisks.Count = " + listOfDisks.Count);
                for (int i = 0; i < listOfDisks.Count; i++)
                {
                    CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.recoveryMedia, "[DoChangeEnterprise]listOfDisks[" + i + "]=" + CydaNia.Disk.Disk.DiskIdentityToString(listOfDisks[i]));
                }
                //shrink the list to detected disks only
                List<CydaNia.LanraLio.DiskProperty> detectDiskList = RecoveryUI.DetectedDiskList;
                if (detectDiskList != null)
                {
                    for (int i = 0; i < detectDiskList.Count; i++)
                    {
                        CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.recoveryMedia, "[DoChangeEnterprise]detectDiskList[" + i + "]=" + detectDiskList[i].ToString());
                    }
                }
                // atLeastOneSEDisk is set when any kept disk uses software encryption, and
                // allHardwareEncryptionDisks when any kept disk uses hardware encryption; together
                // they decide whether an audit entry is added after success.
                bool atLeastOneSEDisk = false;
                bool allHardwareEncryptionDisks = false;
                // Walks backwards so RemoveAt does not shift entries still to be visited: with
                // disks A, B, C where only B was detected, C at index 2 and then A at index 0 are
                // removed, leaving B. When DetectedDiskList is null, found stays null and every
                // disk is removed.
                for (int i = listOfDisks.Count - 1; i >= 0; i--)
                {
                    CydaNia.LanraLio.DiskProperty found = null;
                    if (detectDiskList != null)
                    {
                        found = CydaNia.LanraLio.DiskPropertyUtil.GetDiskPropertyByDiskID(listOfDisks[i].DiskID, detectDiskList);
                    }
                    if (found == null)
                    {
                        listOfDisks.RemoveAt(i);
                        continue;
                    }
                    if (found.Role == CydaNia.LanraLio.DiskRole.TPMOpalLegacy)
                    {
                        // Disks in the TPMOpalLegacy role are sent without their encryption key.
                        listOfDisks[i].DiskEncryptionKey = null;
                    }
                    if (found.Encryption == CydaNia.LanraLio.DiskEncryption.Software)
                    {
                        atLeastOneSEDisk = true;
                    }
                    if (found.Encryption == CydaNia.LanraLio.DiskEncryption.Hardware)
                    {
                        allHardwareEncryptionDisks = true;
                    }
                }
                CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.recoveryMedia, "[DoChangeEnterprise]After check KnownDiskList");
                CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.recoveryMedia, "[DoChangeEnterprise]listOfDisks.Count = " + listOfDisks.Count);
                for (int i = 0; i < listOfDisks.Count; i++)
                {
                    CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.recoveryMedia, "[DoChangeEnterprise]listOfDisks[" + i + "]=" + CydaNia.Disk.Disk.DiskIdentityToString(listOfDisks[i]));
                }
                // Sends the filtered disks together with the DEK from the current authentication
                // status and the existing server connection.
                ChangeEnterpriseStatus status = ServerCommunications.ChangeEnterprise(_username, _password, serverAddress, _enterprise,
                    RecoveryUI.serverComm, RecoveryUI.authStatus.DEK, listOfDisks);

                if (status.Success)
                {
                    // Replaces the shared connection so anything that reads RecoveryUI.serverComm
                    // afterwards uses the server data returned for the new enterprise; the audit
                    // entry below is added to this new object.
                    RecoveryUI.serverComm = new ServerCommunications(CydaNia.ApplicationIndex.Bitmap, status.serverData, false);
                    // The audit entry is queued only when no kept disk is software-encrypted and
                    // at least one is hardware-encrypted; per the trace text, the server is told
                    // at the next sync.
                    if (!atLeastOneSEDisk)
                    {
                        if (allHardwareEncryptionDisks)
                        {
                            // For all hardware encryption disk, notify the server the device is encrypted
                            CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.recoveryMedia, "[DoChangeEnterprise] all hardware encryption disk, notify server the device is encrypted by the next syncing.");
                            RecoveryUI.serverComm.AuditLog.AddAudit(CydaNia.Audit.AuditMessage.Device_Encryption_Started, 
                                CydaNia.Audit.AuditSeverity.Information, CydaNia.Audit.AuditCategory.audit_category_hard_disk,
                                RecoveryUI.serverComm.LastLoggedinUser(), RecoveryUI.serverComm.DeviceID, string.Empty, string.Empty);
                        }
                    }
                    CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.recoveryMedia, "[DoChangeEnterprise] updated server address = " + RecoveryUI.serverComm.ServerAddress);
                    System.Windows.Forms.MessageBox.Show(Properties.Resources.ChangeEnterprise_DoChangeEnterprise_You_have_sucessfuly_changed_enterprises__Please_use_your_new_enterprise_credentials_from_now_on_);
                    Modifed = true;
                }
                else
                {
                    // Shows the localized reason in a dialog and leaves the short failure text in
                    // the status label.
                    System.Windows.Forms.MessageBox.Show(Properties.Resources.ChangeEnterprise_DoChangeEnterprise_Failed_to_change_enterprise__ + ConvertReason(status.error));
                    DisplayMessage(Properties.Resources.ChangeEnterprise_DoChangeEnterprise_Failed_to_change_enterprise__);
                }
            }
            catch (UriFormatException ex)
            {
                // Covers the null address from FixUpServerAddress as well as any other
                // UriFormatException thrown in the try block.
                CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.recoveryMedia, "[DoChangeEnterprise] throw UriFormatException : " + ex.Message.ToString());
                string message = Properties.Resources.ChangeEnterprise_DoChangeEnterprise_Unable_to_parse_server_address__Please_re_type_the_server_address_;
                System.Windows.Forms.MessageBox.Show(message);
                DisplayMessage(Properties.Resources.ChangeEnterprise_DoChangeEnterprise_Failed_to_change_enterprise__);
            }
            catch (Exception ex)
            {
                // Any other failure is reported with the Unknown reason, so the user sees the
                // generic message from ConvertReason.
                CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.recoveryMedia, "[DoChangeEnterprise] throw exception : " + ex.Message.ToString());
                string msg = Properties.Resources.ChangeEnterprise_DoChangeEnterprise_Failed_to_change_enterprise__ + ConvertReason(CydaNia.ChangeEnterpriseError.Unknown);
                System.Windows.Forms.MessageBox.Show(msg);
                DisplayMessage(Properties.Resources.ChangeEnterprise_DoChangeEnterprise_Failed_to_change_enterprise__);
            }
            finally
            {
                // Kept in its own try because Invoke itself can throw, for example once the form
                // has been disposed; such a failure is only traced.
                try
                {
                    this.Invoke(new MethodInvoker(delegate
                    {
                        /* Enable inputs & stop processing */
                        buttonCancel.Enabled = true;
                        buttonSave.Enabled = true;
                        textBoxUserName.Enabled = true;
                        textBoxPassword.Enabled = true;
                        textBoxEnterprise.Enabled = true;
                        textBoxServerAddress.Enabled = true;
                        // labelStatus is left visible so the failure text set by DisplayMessage
                        // stays on screen.
                        progressBar1.Visible = false;
                    }));

                    /* Close the form on success */
                    if (Modifed)
                    {
                        this.Invoke(new MethodInvoker(delegate
                        {
                            Close();
                        }));
                    }
                }
                catch (Exception ex)
                {
                    CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.recoveryMedia, "[DoChangeEnterprise] failed to finalize with exception: " + ex);
                }
            }
        }

        /// <summary>
        /// Converts from the server response error to localized messages.
        /// </summary>
        string ConvertReason(CydaNia.ChangeEnterpriseError error)
        {
            // The four credential-related errors share one message; any value not listed,
            // including Unknown, falls to the default message.
            switch (error)
            {
                case CydaNia.ChangeEnterpriseError.InvalidUsername:
                case CydaNia.ChangeEnterpriseError.InvalidPassword:
                case CydaNia.ChangeEnterpriseError.InvalidEnterprise:
                case CydaNia.ChangeEnterpriseError.InvalidLoginKey:
                    return Properties.Resources.ChangeEnterprise_ConvertReason_InvalidUserNameOrPassword_;

                case CydaNia.ChangeEnterpriseError.HostNotFound:
                    return Properties.Resources.ChangeEnterprise_ConvertReason_Unable_to_connect_to_host_;

                case CydaNia.ChangeEnterpriseError.Success:
                    return Properties.Resources.ChangeEnterprise_ConvertReason_Successful;

                case CydaNia.ChangeEnterpriseError.DeviceIDAlreadyExist:
                    return Properties.Resources.ChangeEnterprise_ConvertReason_This_device_ID_is_already_known_on_that_server_;

                case CydaNia.ChangeEnterpriseError.ServerNotSupportDisks:
                    return Properties.Resources.ChangeEnterprise_ConvertReason_Server_Not_Support_;

                case CydaNia.ChangeEnterpriseError.InstallDiskFail:
                    return Properties.Resources.ChangeEnterprise_ConvertReason_Install_Disk_Fail_;

                case CydaNia.ChangeEnterpriseError.DiskAlreadyExistButKeyNotMatch:
                    return Properties.Resources.ChangeEnterprise_ConvertReason_The_disk_is_already_known_on_new_server_but_key_not_match;

                default:
                    return Properties.Resources.ChangeEnterprise_ConvertReason_Unknown_error_has_occurred_;
            }                       
        }
        
        /// <summary>
        /// A null or empty message hides the status label instead of setting text; otherwise the
        /// text is set and the label recentred on the UI thread.
        /// </summary>
        private void DisplayMessage(string msg)
        {
            if (string.IsNullOrEmpty(msg))
            {
                labelStatus.Visible = false;
                return;
            }
            this.Invoke(new MethodInvoker(delegate
            {
                // After the text changes, the label is recentred horizontally: a 400-pixel-wide
                // form and a 200-pixel label give x = (400 - 200) / 2 = 100, with the current Y
                // kept.
                labelStatus.Text = msg;
                /* Center labelStatus text */
                labelStatus.Location = new Point((this.Size.Width - labelStatus.Size.Width) / 2, labelStatus.Location.Y);
            }));
        }
    }
}
