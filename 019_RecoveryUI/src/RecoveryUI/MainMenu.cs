/*
 * Runs the recovery console's main window. The constructor either shows the login panel or goes
 * straight to the disk-selection page, depending on the static RequireLogin flag. A successful
 * fixedLogin ends in that same disk-selection page. Menu handlers call SwitchToOption, which shows
 * one option page at a time in the placeholder area and fills the shared bottom button bar from
 * the page's ActiveInfo. The OnButtonN handlers then forward each click to the delegates in that
 * ActiveInfo. A background thread copies disk and encryption status from the static RecoveryUI
 * members into the disk-selection page once a second. BindDecryptDiskHandlerWithUI must run before
 * ShowDecryptDisk, because ShowDecryptDisk calls into the handler it creates.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Security.Cryptography;
using System.Threading;
using System.Windows.Forms;
using CydaNia;
using CydaNia.Authentication;
using CydaNia.Credentials;
using CydaNia.LanraLio;
using CydaNia.Policy;
using CydaNia.UI;
using CydaNia.UI.CrossOS;
using LoginUI;
namespace RecoveryUI
{
    /// <summary>
    /// Cross-OS offline PBA main menu
    /// It gather all function entries into the main menu. 
    /// </summary>
    public partial class MainMenu : Form
    {
        /// <summary>
        /// Read only inside the constructor, so it has to be set before a MainMenu is created. True
        /// shows the login panel and defers the main menu until fixedLogin succeeds; false opens
        /// the disk-selection page at once.
        /// </summary>
        public static bool RequireLogin = true;

        /// <summary>
        /// This thread is to update encryption status continually.
        /// </summary>
        private Thread encryptionStatusThread;

        #region Member variables for buttons management

        /// <summary>
        /// Tracks the page whose PageInfoUpdated event this form is subscribed to, so
        /// SwitchToOption can unsubscribe it before showing another page.
        /// </summary>
        private OptionPageBase currentOptionPage;
        /// <summary>
        /// Row 0 holds the four buttons of panelButtonCollection1 and row 1 the two of
        /// panelButtonCollection2. The ActiveInfo ButtonSet value picks the row, and index i in a
        /// row matches ButtonInfoSet[i].
        /// </summary>
        private button[][] buttonSets;
        #endregion

        private bool _disableDecryptButton = true;
        /// <summary>
        /// Holds the button texts and click delegates of the visible page. It is null while
        /// SwitchToOption runs and is reset there and in OnOptionPageInfoUpdated.
        /// </summary>
        private OptionPageBase.ActiveInfo currentButtonActiveInfo = null;
        private bool _magicUserAutoLoginAndRunDecyptingDisk = false;
        #region new member variables for master-spoke

        /// <summary>
        /// Encryption status shown by the disk-selection page. A null assignment is ignored, so the
        /// last non-null array stays in place and the page is not refreshed.
        /// </summary>
        public DiskEncryptionStatus[] encryptionStatus
        {
            get { return _encryptionStatus; }
            set
            {
                if (value != null)
                {
                    _encryptionStatus = value;
                    diskSelection.UpdateDisksStatus(_encryptionStatus);
                }
            }
        }

        private DiskEncryptionStatus[] _encryptionStatus;
        /// <summary>
        /// Created once by BindDecryptDiskHandlerWithUI and used by ShowDecryptDisk and
        /// onBackToLoginClick. It stays null if construction threw.
        /// </summary>
        private DecryptDiskControl _decryptHandler = null;

        #endregion
        /// <summary>
        /// Loop body of encryptionStatusThread. It never returns and ends only because the thread
        /// is a background thread that dies with the process.
        /// </summary>
        private void UpdateWindowsEncryptionStatus()
        {
            while (true)
            {
                try
                {
                    // Passing through the property setter means a null status from RecoveryUI is
                    // skipped rather than pushed to diskSelection.
                    encryptionStatus = RecoveryUI.EncryptionStatus;
                    diskSelection.UpdateDetectedDisksList(RecoveryUI.DetectedDiskList);
                    diskSelection.UpdateKnownDisksList(RecoveryUI.KnownDiskList);
                }
                catch (Exception e)
                {
                    // Any failure in one pass is logged and printed, and the loop keeps polling,
                    // so one bad read does not stop later updates.
                    MATrace.WriteLine(MATrace.LogLevel.LogInfo, e.ToString());
                    Console.WriteLine(e.ToString());
                }
                // sleep 1 second for next update
                Thread.Sleep(1000);
            }
        }

        /// <summary>
        /// Sign in the user with the fixed password and show the main menu on success
        /// </summary>
        private void fixedLogin()
        {
            // The wait cursor is put back in the finally block, so it is restored on every early
            // return and on exceptions.
            Cursor = Cursors.WaitCursor;
            try
            {
                // The password text is copied into the secure string first, so the textbox can be
                // cleared before authentication.
                TMSecureString tMSecureString = new TMSecureString(fixedLoginControl1.TextboxFixedPassword.Text);
                //clear password textbox
                fixedLoginControl1.TextboxFixedPassword.Text = null;
                FixedPassword fixedPasswordLogin = new FixedPassword(RecoveryUI.serverComm);
                AuthenticationStatus status = fixedPasswordLogin.AuthenticateUser(fixedLoginControl1.textBoxFixedUsername.Text, tMSecureString);

                // Forces a collection right after authentication, while the plain password string
                // from the textbox is no longer referenced by the form.
                System.GC.Collect();

                if (!(status.Success()))
                {
                    // Wrong-credential reasons (canonical password, invalid passcode, not
                    // permitted) get the invalid username/password message. Every other failure,
                    // including an unknown reason, gets the generic unable-to-sign-in message.
                    switch (status.Reason)
                    {
                        case AuthenticationStatus.AuthenticationStatusInfo.CannonicalPassword:
                        case AuthenticationStatus.AuthenticationStatusInfo.InvalidPasscode:
                        case AuthenticationStatus.AuthenticationStatusInfo.NotPermittedToLogon:
                            fixedLoginControl1.DisplayMessage(Properties.Resources.MainMenu_fixedLogin_Invalid_username_password_, true);
                            break;
                        case AuthenticationStatus.AuthenticationStatusInfo.MissingUsername:
                        case AuthenticationStatus.AuthenticationStatusInfo.AuthenticationException:
                        default:
                            fixedLoginControl1.DisplayMessage(Properties.Resources.MainMenu_fixedLogin_Unable_to_sign_in_user_, true);
                            break;
                    }
                    return;
                }

                // A status that reports success still counts as a failed login when its reason is
                // MissingUsername.
                if (status.Reason == AuthenticationStatus.AuthenticationStatusInfo.MissingUsername)
                {
                    fixedLoginControl1.DisplayMessage(Properties.Resources.MainMenu_fixedLogin_Invalid_username_password_, true);
                    return;
                }

                // Only corporate users are checked against the PBALoginLoginAllow policy. A
                // missing policy (null) lets them in, and only an explicit false blocks them. If
                // the policy exists but is not a PolicyValueBool, the cast throws and the outer
                // catch shows the internal-error message.
                if (status.User.GetUserType() == UserType.Corporate)
                {
                    PolicyValueBool allowFixed = (PolicyValueBool)RecoveryUI.serverComm.GetPolicy(PolicyIndex.PBALoginLoginAllow);
                    if (allowFixed != null)
                    {
                        if (!allowFixed.Value)
                        {
                            fixedLoginControl1.DisplayMessage(Properties.Resources.MainMenu_fixedLogin_Users_are_not_allowed_access_by_policy_, true);
                            return;
                        }
                    }
                }

                // The accepted status is published on the shared RecoveryUI class before any page
                // is shown, so later pages can read the signed-in user.
                RecoveryUI.authStatus = status;

                // Same screen change as the constructor's no-login branch: disk selection and the
                // menu come to the front, and the login panel goes back and is hidden.
                viewLogs2.Visible = false;

                diskSelection.BringToFront();
                diskSelection.Visible = true;

                //Show the main menu
                panelMenu.Visible = true;
                panelMenu.BringToFront();

                //Hide the login panel
                panelLogin.SendToBack();
                panelLogin.Visible = false;


                // Binding must come first, because ShowDecryptDisk calls
                // SetActionButtonAccordingToCurrentState on the handler it creates.
                BindDecryptDiskHandlerWithUI();
                ShowDecryptDisk(null);
            }
            catch (Exception e)
            {
                // Any unexpected exception keeps the user on the login panel with the
                // internal-error message instead of leaving the form half switched.
                System.Console.WriteLine(e.ToString());
                fixedLoginControl1.DisplayMessage(Properties.Resources.MainMenu_fixedLogin_Internal_error_, true);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public MainMenu()
        {
            // Controls must exist before buttonSets is built from them.
            InitializeComponent();

            // Row 0 is the four-button bar and row 1 the two-button bar. UpdateButtonLayout
            // indexes these rows by the page's ButtonSet value.
            buttonSets = new button[][] {
                new button[] { buttonSet1Opt0, buttonSet1Opt1, buttonSet1Opt2, buttonSet1Opt3},
                new button[] { buttonSet2Opt0, buttonSet2Opt1}
            };
            // Register the callback Method to the delegate pointer.
            // After that, it can invoke some methods which are implemented 
            // in other forms, like the SetControlFocusToTextBox().
            // The os-specific method MUST be registered in the constructor, OR
            // the following focus routines will not take effect.
            IFocusUI.OnFocusUI = this.SetFocus;

            //
            // Move the focus to a hidden textbox so that we can capture hot keys
            //
            textCatchFocus.Location = new Point((this.Size.Width + 10), (this.Size.Height + 10));

            //disable all menu item
            decryptDiskToolStripMenuItem.Enabled = false;
            // These two items and decryptDisk stay disabled here. They are passed on to
            // DecryptDiskOnWindows through menuStrip1, so this form does not enable them again.
            mountPartitionsToolStripMenuItem.Enabled = false;
            netTroubleShootingToolStripMenuItem.Enabled = false;

            // Starts the status poller before login, so the disk page already has data when it is
            // first shown. IsBackground lets the process exit without stopping this thread.
            encryptionStatusThread = new Thread(new ThreadStart(this.UpdateWindowsEncryptionStatus));
            this.encryptionStatusThread.IsBackground = true;
            this.encryptionStatusThread.Start();


            // Title text starts empty and is filled by ShowDecryptDisk or SwitchToOption from the
            // selected menu item's text.
            Icon = Properties.Resources.EVDABEX_icon;

            this.labelTitle.Text = "";

            // The second button bar starts with both buttons hidden. UpdateButtonLayout makes them
            // visible only for pages whose ButtonInfoSet gives them text.
            buttonSet2Opt0.Visible = false;
            buttonSet2Opt1.Visible = false;

            // Disable the DecryptDisk button until we get the wii security policy response
            _disableDecryptButton = true;

            //By default, Place login Panel on the center of the screen
            panelLogin.Location = new Point(39, 83);

            // Each page's Cancel or Save event returns to the disk-selection page through the
            // handlers below.
            policyEditor1.Cancel += new PolicyEditor.CancelPolicyEdit(onPolicyEditCloseClicked);
            policyEditor1.Save += new PolicyEditor.SavePolicyEdit(onPolicyEditSaveClicked);

            manageUsers.Cancel += new ManageUsers.CancelDelegate(onEditUsersCloseClicked);
            manageUsers.Save += new ManageUsers.SaveDelegate(onEditUsersSaveClicked);


            mountEncryptedPartitions.Cancel += new MountEncryptedPartitions.CancelMount(onMountParitionsCloseClicked);

            viewLogs2.Cancel += new ViewLogs.CancelLogView(this.onCancelLogViewClicked);

            networkControl1.Cancel += new networkControl.CancelNetworkEdit(onNetworkEditCloseClicked);
            networkControl1.Save += new networkControl.SaveNetworkEdit(onNetworkEditSaveClicked);

            // When a server connection exists, local policy and user editing are turned off.
            if (RecoveryUI.serverComm.Connected)
            {
                managePolicesToolStripMenuItem.Enabled = false;
                manageUsersToolStripMenuItem1.Enabled = false;
            }

            // Shown whether or not login is required. In the no-login branch the login panel is
            // hidden anyway.
            fixedLoginControl1.DisplayMessage(Properties.Resources.MainMenu_MainMenu_Please_sign_in_, false);

            if (RequireLogin)
            {
                // When the display-last-username policy is true, the username is prefilled and
                // focus moves to the password box. A missing policy leaves the username empty.
                PolicyValueBool displayUsernamePolicy = (PolicyValueBool)RecoveryUI.serverComm.GetPolicy(PolicyIndex.PBALoginDisplayLastUsername);
                if (displayUsernamePolicy != null && displayUsernamePolicy.Value)
                {
                    fixedLoginControl1.textBoxFixedUsername.Text = RecoveryUI.serverComm.LastLoggedinUser();
                    fixedLoginControl1.TextboxFixedPassword.Focus();
                }

                //Assign login process when user has completed its input.
                fixedLoginControl1.Done += new MyUserControl.Login(fixedLogin);

                //Center login panel
                panelLogin.Location = new Point((((this.Size.Width) - (panelLogin.Size.Width)) / 2), (((this.Size.Height) - (panelLogin.Size.Height)) / 2));
                // Centered on the form: with an 800×600 form and a 400×300 panel, the panel lands
                // at (200, 150). This replaces the fixed (39, 83) set above.
                panelLogin.BringToFront();
                panelLogin.Visible = true;
                this.diskSelection.Visible = false;
                // Returning here skips DisableAllTextboxContextmenu below, so that call runs only
                // on the no-login path.
                return;
            }
            else
            {
                viewLogs2.Visible = false;
                // Change the ContextMenu strip and bring disk selection page in the coverage.
                diskSelection.BringToFront();
                diskSelection.Visible = true;

                panelMenu.Visible = true;
                panelMenu.BringToFront();

                //Hide login and welcome screen
                panelLogin.SendToBack();
                panelLogin.Visible = false;
                viewLogs2.Visible = false;
                BindDecryptDiskHandlerWithUI();
                ShowDecryptDisk(null);
            }

            // Disable text box context menu when the tool return to command line  
            FormControlSetting.DisableAllTextboxContextmenu(this);
        }

        /// <summary>
        /// Makes sure the known-disk list is never null. When it is empty, it seeds the list with
        /// the first detected disk whose role is System and whose scratch space is Full. At most
        /// one disk is added. If no detected disk matches, the list stays empty. Exceptions are
        /// logged and swallowed, so the caller may get back an empty new list.
        /// </summary>
        private void ManipulateKnownDiskTableWhenItIsEmpty(List<DiskProperty> detectDiskTable, ref List<DiskProperty> knownDiskTable)
        {
            using (var log = new MALog())
            {
                try
                {
                    if (knownDiskTable == null)
                    {
                        knownDiskTable = new List<DiskProperty>();
                    }
                    if (knownDiskTable.Count == 0)
                    {
                        log.Info("knowDiskTable is empty! Current system disk is added to the knownDiskTable.");
                        if (detectDiskTable == null || detectDiskTable.Count == 0)
                        {
                            log.Error("Because of detectDiskTable is empty, unable to add current system disk to knowDiskTable.");
                            return;
                        }
                        foreach (DiskProperty disk in detectDiskTable)
                        {
                            if (disk.Role == DiskRole.System &&
                                disk.ScratchSpace == DiskScratchSpace.Full)
                            {
                                log.Info(String.Format("System disk {0} is added into knowDiskTable.", disk.DiskName));
                                knownDiskTable.Add(disk);
                                break;
                            }
                        }
                        for (int j = 0; j < knownDiskTable.Count; j++)	// debug
                        {
                            MATrace.WriteLine(MATrace.LogLevel.LogInfo, "manipulated _knownDiskTable[" + j + "]: " + knownDiskTable[j].ToString());	// debug
                        }

                    }
                    else
                    {
                        log.Info("KnownDiskTable is not empty. No need to manipulate it.");
                    }
                }
                catch (Exception e)
                {
                    log.Error("Failed to ManipulateKnownDiskTableWhenItIsEmpty with exception: " + e.Message);
                }
            }
        }

        /// <summary>
        /// Builds the disk tables from the current disk status. It loads the simple known-disk
        /// table from scratch space, fills in details from the detected disks, keeps only known
        /// disks that are still present, then seeds the list with the system disk if it ended up
        /// empty. The result goes to diskSelection and to the shared RecoveryUI lists that the
        /// status poller reads.
        /// </summary>
        private void PrepareDisksTable()
        {
            MATrace.WriteLine(MATrace.LogLevel.LogInfo, "MainMenu.PrepareDisksTable() in");	// debug
            DiskTable diskTableObj = new DiskTable(RecoveryUI.serverComm.GetServerData);
            List<DiskProperty> currentDetectedDiskTable = LanraLio.Util.BuildupDiskTable(RecoveryUI.DiskStatus);
            diskSelection.UpdateDetectedDisksList(currentDetectedDiskTable);

            MATrace.WriteLine(MATrace.LogLevel.LogInfo, "detail detectDiskTable.Count=" + currentDetectedDiskTable.Count);	// debug
            for (int i = 0; i < currentDetectedDiskTable.Count; i++)	// debug
            {
                MATrace.WriteLine(MATrace.LogLevel.LogInfo, "detail detectDiskTable[" + i + "]: " + currentDetectedDiskTable[i].ToString());	// debug
            }

            // ScratchSpace could only store SIMPLE DiskTable. 
            List<DiskProperty> knownDiskTablefromScrachSpace = diskTableObj.LoadDiskTableFromScrtachSpace();
            MATrace.WriteLine(MATrace.LogLevel.LogInfo, "simple knownDiskTable.Count=" + knownDiskTablefromScrachSpace.Count);							// debug
            for (int i = 0; i < knownDiskTablefromScrachSpace.Count; i++)	// debug
            {
                MATrace.WriteLine(MATrace.LogLevel.LogInfo, "simple knownDiskTable[" + i + "]: " + knownDiskTablefromScrachSpace[i].ToString());	// debug
            }

            List<DiskProperty> knownDiskTable = DiskPropertyUtil.FillDetailInDiskTable(knownDiskTablefromScrachSpace, currentDetectedDiskTable);
            MATrace.WriteLine(MATrace.LogLevel.LogInfo, "detail knownDiskTable.Count=" + knownDiskTable.Count);							// debug
            for (int i = 0; i < knownDiskTable.Count; i++)	// debug
            {
                MATrace.WriteLine(MATrace.LogLevel.LogInfo, "detail knownDiskTable[" + i + "]: " + knownDiskTable[i].ToString());	// debug
            }

            // After the intersection, a known disk that is no longer attached drops out, so an
            // empty result here is what triggers the seeding step.
            knownDiskTable = DiskPropertyUtil.IntersectDiskTable(knownDiskTable, currentDetectedDiskTable);
            MATrace.WriteLine(MATrace.LogLevel.LogInfo, "connected knownDiskTable count=" + knownDiskTable.Count);		// debug
            for (int i = 0; i < knownDiskTable.Count; i++)	// debug
            {
                MATrace.WriteLine(MATrace.LogLevel.LogInfo, "connected knownDiskTable[" + i + "]: " + knownDiskTable[i].ToString());	// debug
            }
            ManipulateKnownDiskTableWhenItIsEmpty(currentDetectedDiskTable, ref knownDiskTable);
            diskSelection.UpdateKnownDisksList(knownDiskTable);

            // Storing both lists on RecoveryUI lets UpdateWindowsEncryptionStatus and
            // onBackToLoginClick read them later.
            RecoveryUI.KnownDiskList = knownDiskTable;
            RecoveryUI.DetectedDiskList = currentDetectedDiskTable;

            MATrace.WriteLine(MATrace.LogLevel.LogInfo, "MainMenu.PrepareDisksTable() out");	// debug
        }

        /// <summary>
        /// Every Cancel or Close handler below returns to the disk-selection page by calling
        /// onMenuDecryptDiskClick with null. A null sender means SwitchToOption leaves the title it
        /// already got from ShowDecryptDisk.
        /// </summary>
        private void onCancelLogViewClicked()
        {
            onMenuDecryptDiskClick(null, null);
        }

        private void armorButton1_Click(object sender, EventArgs e)
        {
            Process unsetPartitionProcess = new Process();
            ProcessStartInfo CommandLine = new ProcessStartInfo();
            CommandLine.FileName = "/bin/UnsetPartitions.sh";
            unsetPartitionProcess.StartInfo = CommandLine;
            unsetPartitionProcess.Start();
            unsetPartitionProcess.WaitForExit();
            this.Close();
        }

        private void onNetworkEditSaveClicked()
        {
            try
            {
                NetworkControl.NetworkConfig[] allSettings = (NetworkControl.NetworkConfig[])RecoveryUI.serverComm.GetServerData.OtherItems["network"];
                allSettings = networkControl1.AllConfigs;
                RecoveryUI.serverComm.GetServerData.OtherItems["network"] = allSettings;
            }
            catch (Exception)
            {
                NetworkControl.NetworkConfig[] allSettings = new NetworkControl.NetworkConfig[1];
                allSettings = networkControl1.AllConfigs;
                RecoveryUI.serverComm.GetServerData.OtherItems["network"] = allSettings;
            }

            // After either branch stores the control's configs under the "network" key, the view
            // returns to disk selection.
            onMenuDecryptDiskClick(null, null);
        }

        private void onNetworkEditCloseClicked()
        {
            onMenuDecryptDiskClick(null, null);
        }

        private void onMountParitionsCloseClicked()
        {
            onMenuDecryptDiskClick(null, null);
        }

        private void onEditUsersCloseClicked()
        {
            onMenuDecryptDiskClick(null, null);
        }

        private void onEditUsersSaveClicked(User[] newUserList)
        {
        }

        private void onPolicyEditCloseClicked()
        {
            onMenuDecryptDiskClick(null, null);
        }

        /// <summary>
        /// Replaces the whole policy collection in the server data and clears the policy sync date
        /// string, so the edited set replaces what was synced.
        /// </summary>
        private void onPolicyEditSaveClicked(Dictionary<int, PolicyValue> policyCollection)
        {
            RecoveryUI.serverComm.GetServerData.PolicyCollection = policyCollection;
            RecoveryUI.serverComm.GetServerData.PolicySyncDateString = "";
            onMenuDecryptDiskClick(null, null);
        }

        private void onMenuViewLogsClick(object sender, EventArgs e)
        {
            // Logs come from the server data entry named "EventLog" and are set before switching,
            // so the page shows them when it becomes visible.
            viewLogs2.Logs = RecoveryUI.serverComm.GetServerData.Access("EventLog");
            SwitchToOption(viewLogs2, sender as ToolStripMenuItem);
        }

        private void onMenuManageUsersClick(object sender, EventArgs e)
        {
            // The page is shown before users are loaded. If the server returns null or no users,
            // UserList is left as it was.
            SwitchToOption(manageUsers, sender as ToolStripMenuItem);

            IList<User> users = RecoveryUI.serverComm.GetAllUsers();
            if (users == null || users.Count < 1)
            {
                return;
            }

            User[] userList = new User[users.Count];
            for (int i = 0; i < users.Count; i++)
            {
                userList[i] = users[i];
            }
            manageUsers.UserList = userList;
        }

        private void onMenuManagePolicyClick(object sender, EventArgs e)
        {
            policyEditor1.UpdatePolices(RecoveryUI.serverComm.GetServerData.PolicyCollection);
            SwitchToOption(policyEditor1, sender as ToolStripMenuItem);
        }

        private void onMenuDecryptDiskClick(object sender, EventArgs e)
        {
            ShowDecryptDisk(sender);
        }

        /// <summary>
        /// Needs _decryptHandler to be set. Both callers in the constructor and fixedLogin bind it
        /// first, and the menu item starts disabled.
        /// </summary>
        private void ShowDecryptDisk(object sender)
        {
            MATrace.WriteLine(MATrace.LogLevel.LogInfo, "[ShowDecryptDisk] in");
            labelTitle.Text = decryptDiskToolStripMenuItem.Text;
            SwitchToOption(diskSelection, sender as ToolStripMenuItem);
            _decryptHandler.SetActionButtonAccordingToCurrentState();
        }

        private void onMenuMountPartitionClick(object sender, EventArgs e)
        {
            SwitchToOption(mountEncryptedPartitions, sender as ToolStripMenuItem);

            // Both SetDir arguments are the same /mnt/ directory.
            mountEncryptedPartitions.SetDir("/mnt/", "/mnt/");

            labelTitle.Text = mountPartitionsToolStripMenuItem.Text;
        }

        private void onMenuExitClick(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Runs /bin/Reboot.sh and blocks the UI thread until the script exits.
        /// </summary>
        private void Reboot()
        {
            Process CheckStatusProcess = new Process();
            ProcessStartInfo CommandLine = new ProcessStartInfo();
            CommandLine.FileName = "/bin/Reboot.sh";
            CheckStatusProcess.StartInfo = CommandLine;
            CheckStatusProcess.Start();
            CheckStatusProcess.WaitForExit();
        }

        /// <summary>
        /// True as soon as any disk in RecoveryUI.DiskStatus has a full or short software
        /// encryption type. Returns false for an empty list.
        /// </summary>
        private bool ExistSoftwareEncryptionDisk()
        {
            foreach (CydaNia.LanraLio.DiskInfo disk in RecoveryUI.DiskStatus)
            {
                if (disk.Type == CydaNia.LanraLio.DiskType.FullSoftware ||
                        disk.Type == CydaNia.LanraLio.DiskType.ShortSoftware)
                    return true;
            }
            return false;
        }

        private void tabControlSelecting(object sender, TabControlCancelEventArgs e)
        {
            buttonSets[0][0].Enabled = false;
        }

        /// <summary>
        /// Keeps the title horizontally centered whenever its text changes size. For example, an
        /// 800-wide form and a 300-wide label give X = 250, and Y is kept.
        /// </summary>
        private void onTitleSizeChanged(object sender, EventArgs e)
        {
            //Title, a quite full relative size
            //                  Screen width                 Texual title width                Origin coordiante for X
            labelTitle.Location = new System.Drawing.Point((Size.Width - labelTitle.Size.Width) / 2, labelTitle.Location.Y);
        }

        /// <summary>
        /// The two button bars share these handlers, so buttonSet2Opt0 and buttonSet1Opt0 both go
        /// to ButtonInfoSet[0]. Each assumes a page is active and its ButtonInfoSet has that index.
        /// A null delegate means the click does nothing.
        /// </summary>
        private void OnButton0Clicked(object sender, EventArgs e)
        {
            // Run defined handler
            if (currentButtonActiveInfo.ButtonInfoSet[0].ClickedEventHandler != null)
            {
                currentButtonActiveInfo.ButtonInfoSet[0].ClickedEventHandler(sender, e);
            }
        }

        private void OnButton1Clicked(object sender, EventArgs e)
        {
            // Run defined handler
            if (currentButtonActiveInfo.ButtonInfoSet[1].ClickedEventHandler != null)
            {
                currentButtonActiveInfo.ButtonInfoSet[1].ClickedEventHandler(sender, e);
            }
        }

        private void OnButton2Clicked(object sender, EventArgs e)
        {
            // Run defined handler
            if (currentButtonActiveInfo.ButtonInfoSet[2].ClickedEventHandler != null)
            {
                currentButtonActiveInfo.ButtonInfoSet[2].ClickedEventHandler(sender, e);
            }
        }

        private void OnButton3Clicked(object sender, EventArgs e)
        {
            // Run defined handler
            if (currentButtonActiveInfo.ButtonInfoSet[3].ClickedEventHandler != null)
            {
                currentButtonActiveInfo.ButtonInfoSet[3].ClickedEventHandler(sender, e);
            }
        }

        /// <summary>
        /// Click handlers mirror the Clicked ones above but invoke ClickEventHandler, the page's
        /// separate delegate for the standard Click event.
        /// </summary>
        private void OnButton0Click(object sender, EventArgs e)
        {
            // Run defined handler
            if (currentButtonActiveInfo.ButtonInfoSet[0].ClickEventHandler != null)
            {
                currentButtonActiveInfo.ButtonInfoSet[0].ClickEventHandler(sender, e);
            }
        }

        private void OnButton1Click(object sender, EventArgs e)
        {
            // Run defined handler
            if (currentButtonActiveInfo.ButtonInfoSet[1].ClickEventHandler != null)
            {
                currentButtonActiveInfo.ButtonInfoSet[1].ClickEventHandler(sender, e);
            }
        }

        private void OnButton2Click(object sender, EventArgs e)
        {
            // Run defined handler
            if (currentButtonActiveInfo.ButtonInfoSet[2].ClickEventHandler != null)
            {
                currentButtonActiveInfo.ButtonInfoSet[2].ClickEventHandler(sender, e);
            }
        }

        private void OnButton3Click(object sender, EventArgs e)
        {
            // Run defined handler
            if (currentButtonActiveInfo.ButtonInfoSet[3].ClickEventHandler != null)
            {
                currentButtonActiveInfo.ButtonInfoSet[3].ClickEventHandler(sender, e);
            }
        }

        /// <summary>
        /// The only way pages change. It unsubscribes the old page, hides every page, then fits the
        /// new one to panelPlaceholder's bounds, shows it and rebuilds the button bar from its
        /// ActiveInfo. Passing null leaves no page visible and currentButtonActiveInfo null.
        /// </summary>
        private void SwitchToOption(OptionPageBase nextOption, ToolStripMenuItem menu)
        {
            if (currentOptionPage != null)
            {
                // Removing with a newly created delegate works because delegates compare equal
                // when target and method match.
                currentOptionPage.PageInfoUpdated -= new OnOptionPageInfoUpdated(OnOptionPageInfoUpdated);
                currentOptionPage = null;
            }

            HideAllOptionPages();

            currentButtonActiveInfo = null;
            if (nextOption != null)
            {
                currentOptionPage = nextOption;
                // panelPlaceholder only marks the content area, and every page is moved and sized
                // onto it.
                currentOptionPage.Location = panelPlaceholder.Location;
                currentOptionPage.Size = panelPlaceholder.Size;

                currentOptionPage.BringToFront();
                currentOptionPage.Visible = true;

                // The disk-selection page is not subscribed to, so its button layout is set only
                // here at switch time. Other pages can change the bar later through
                // OnOptionPageInfoUpdated.
                if (nextOption != diskSelection)
                {
                    currentOptionPage.PageInfoUpdated += new OnOptionPageInfoUpdated(OnOptionPageInfoUpdated);
                }

                currentButtonActiveInfo = currentOptionPage.GetActiveInfo();
                UpdateButtonLayout(currentButtonActiveInfo);

                if (menu != null)
                {
                    labelTitle.Text = menu.Text;
                }
            }
        }

        private void HideAllOptionPages()
        {
            diskSelection.Visible = false;
            mountEncryptedPartitions.Visible = false;
            manageUsers.Visible = false;
            policyEditor1.Visible = false;
            viewLogs2.Visible = false;
            networkControl1.Visible = false;
            netTrouShootControl.Visible = false;
        }

        /// <summary>
        /// First every button in both rows gets the no-hotkey text and is disabled. Then the
        /// ButtonSet value picks which bar panel is shown. For a non-None set, buttons are filled
        /// for min(ButtonInfoSet.Length, row length) entries. For example, ButtonSet Two with three
        /// infos fills only the two buttons of row 1. Buttons past the end of ButtonInfoSet keep
        /// their previous visibility but stay disabled.
        /// </summary>
        private void UpdateButtonLayout(OptionPageBase.ActiveInfo newLayoutInfo)
        {
            // Update all buttons
            foreach (var set in buttonSets)
            {
                foreach (var button in set)
                {
                    button.Text = Properties.Resources.MainMenu_Button_No_Hotkey;
                    button.Enabled = false;
                }
            }

            int activatingSetIndex = 0;

            switch (newLayoutInfo.ButtonSet)
            {
                // Image, ONLY_BACK, Cancel and decrypt_cancle all use the four-button bar, the
                // same as One.
                case OptionPageBase.ActiveInfo.MainMenuButtonSet.Image: case OptionPageBase.ActiveInfo.MainMenuButtonSet.ONLY_BACK: case OptionPageBase.ActiveInfo.MainMenuButtonSet.Cancel: case OptionPageBase.ActiveInfo.MainMenuButtonSet.decrypt_cancle:
                case OptionPageBase.ActiveInfo.MainMenuButtonSet.One:
                    panelButtonCollection1.BringToFront();
                    panelButtonCollection1.Visible = true;
                    panelButtonCollection2.Visible = false;
                    activatingSetIndex = 0;
                    break;
                case OptionPageBase.ActiveInfo.MainMenuButtonSet.Two:
                    panelButtonCollection2.BringToFront();
                    panelButtonCollection2.Visible = true;
                    panelButtonCollection1.Visible = false;
                    activatingSetIndex = 1;
                    break;
                case OptionPageBase.ActiveInfo.MainMenuButtonSet.None:
                default:
                    panelButtonCollection1.Visible = false;
                    panelButtonCollection2.Visible = false;
                    break;
            }

            // None (and unknown values, which also hide both panels) skip the fill loop, so every
            // button stays disabled.
            if (newLayoutInfo.ButtonSet != OptionPageBase.ActiveInfo.MainMenuButtonSet.None)
            {
                for (int i = 0;
                        i < newLayoutInfo.ButtonInfoSet.Length && i < buttonSets[activatingSetIndex].Length;
                        ++i)
                {
                    // An empty or null text hides and disables the button, so a page can leave
                    // gaps in the bar.
                    if (string.IsNullOrEmpty(newLayoutInfo.ButtonInfoSet[i].ButtonText))
                    {
                        buttonSets[activatingSetIndex][i].Visible = false;
                        buttonSets[activatingSetIndex][i].Enabled = false;
                        label_button0Description.Visible = false;
                    }
                    else
                    {
                        buttonSets[activatingSetIndex][i].Visible = true;
                        buttonSets[activatingSetIndex][i].Enabled = true;
                        buttonSets[activatingSetIndex][i].Text = newLayoutInfo.ButtonInfoSet[i].ButtonText;
                        label_button0Description.Visible = false;
                    }
                }
            }
        }

        /// <summary>
        /// Called when the current page raises PageInfoUpdated. It reads the page's latest
        /// ActiveInfo and rebuilds the bar. The page argument is not used; currentOptionPage is
        /// read instead.
        /// </summary>
        private void OnOptionPageInfoUpdated(OptionPageBase page)
        {
            currentButtonActiveInfo = currentOptionPage.GetActiveInfo();
            UpdateButtonLayout(currentButtonActiveInfo);
        }

        /// <summary>
        /// Give the focus to the panel
        /// </summary>
        private void SetFocus()
        {
            this.textCatchFocus.Focus();
        }

        private string GetDevicePath(string diskName)
        {
            // Turns a disk name into a device path, for example "sda" becomes "/dev/sda".
            return "/dev/" + diskName;
        }

        /// <summary>
        /// If the decrypt handler reports a preboot uninstall, it reboots first through the
        /// blocking script. It then clears the auth flag on /dev/FDE and deletes the DEK of every
        /// known disk. Exit code 1 is set before closing, so the process result differs from a
        /// normal Exit.
        /// </summary>
        private void onBackToLoginClick(object sender, EventArgs e)
        {
            if (_decryptHandler.bIsUninstallPreboot)
            {
                Reboot();
            }

            ScratchSpaceLib.ClearAuthFlagDev("/dev/FDE");
            foreach (DiskProperty disk in RecoveryUI.KnownDiskList)
            {
                string diskPath = GetDevicePath(disk.DiskName);
                MATrace.WriteLine(MATrace.LogLevel.LogInfo, String.Format("[onBackToLoginClick] Clear disk [{0}] DEK.", diskPath));
                ScratchSpaceLib.DelDEK(diskPath);
            }
            Environment.ExitCode = 1;
            this.Close();
        }

        /// <summary>
        /// Can only hide the Wi-Fi tab. Passing true does nothing and does not show the tab again.
        /// </summary>
        public void DisplayWiFi(bool IsDisplay)
        {
            if (!IsDisplay)
            {
                networkControl1.HideWiFiTab();
            }
        }

        /// <summary>
        /// Creates the decrypt handler only once and gives it the disk page, the menu strip and the
        /// first button of the four-button bar. If construction throws, the error is logged and
        /// null is returned, and the next call tries again.
        /// </summary>
        private DecryptDiskControl BindDecryptDiskHandlerWithUI()
        {
            if (_decryptHandler == null)
            {
                try
                {
                    _decryptHandler = new DecryptDiskOnWindows(diskSelection, menuStrip1, buttonSets[0][0]);
                }
                catch (Exception e)
                {
                    MATrace.WriteLine(MATrace.LogLevel.LogInfo, "[BindDecryptDiskHandlerWithUI] fail to new instance of DecryptDiskControl with exception: " + e.ToString());
                }
            }
            return _decryptHandler;
        }

        private void NetSetupToolStripMenuItem_Click(object sender, EventArgs e)
        {
            networkControl1.PolicyServerAddress = new System.Uri(RecoveryUI.serverComm.ServerAddress);
            networkControl1.Enterprise = RecoveryUI.serverComm.GetServerData.Enterprise;
            try
            {
                // A missing "network" entry or one of the wrong type lands in the catch, which
                // loads a generated default configuration instead.
                NetworkControl.NetworkConfig[] settings = (NetworkControl.NetworkConfig[])RecoveryUI.serverComm.GetServerData.OtherItems["network"];
                networkControl1.AllConfigs = settings;
            }
            catch (Exception)
            {
                networkControl1.AllConfigs = new NetworkControl.LinuxNetworking().GenerateDefaultConfig();
            }

            // The menu item is passed explicitly rather than using sender, so the title is always
            // the setup item's text.
            SwitchToOption(networkControl1, netSetupToolStripMenuItem);
        }

        private void netTroubleShootingToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SwitchToOption(netTrouShootControl, netTroubleShootingToolStripMenuItem);
        }

        public void StartDecryptingDiskForQAAutoTesting()
        {
            MATrace.WriteLine(MATrace.LogLevel.LogInfo, "[RecoveryUI MainMenu] Start decrypting disk...");
            _magicUserAutoLoginAndRunDecyptingDisk = true;
        }

        /// <summary>
        /// Forwards the Num Lock and Caps Lock state to the network page.
        /// </summary>
        public void OnKeyboardStateChanged(int num, int caps)
        {
            networkControl1.OnKeyboardStateChanged(num, caps);
        }
    }
}
