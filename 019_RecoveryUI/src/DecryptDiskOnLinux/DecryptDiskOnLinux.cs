/*
 * Drives one action button over a disk-selection view in a recovery console and carries out what
 * that button starts: decrypting, provisioning and unprovisioning disks.
 * SetActionButtonAccordingToCurrentState picks the button's text, visibility and enabled state
 * from the selected disk's ownership, encryption kind, role and remaining encrypted amount.
 * OnActionButtonClicked then works out the action by comparing that text with resource strings.
 * Decryption and provisioning run on worker threads; they write progress into the shared
 * DisksEncryptionStatus array and restore the UI through actionButton.Invoke. Unprovisioning runs
 * on the UI thread: it restores boot records or removes scratch space through ScratchSpaceLib and
 * shell scripts, then drops the disk from KnownDiskList. Flags such as _isDecrypting,
 * _stopDecryption and IsSystemDiskRestoredBoot carry state between these paths.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Management;
using System.Text;
using System.Threading;
using FADataType = CydaNia.LanraLio.DDriveARenamed;
using CydaNia;
using CydaNia.UI.CrossOS;
using CydaNia.Disk;
using CydaNia.LanraLio;
using CydaNia.Cryptography;
using CydaNia.Install;
using CydaNia.VELNENORServer.Internal;
using CydaNia.Disk.IO;
using CydaNia.Policy;



namespace RecoveryUI
{
    /// <summary>
    /// Relies on members it does not declare, such as diskSelection, actionButton, leftMenuStrip,
    /// bIsUninstallPreboot and IsMagicUserAutoLoginAndRunDecyptingDisk, which come through
    /// DecryptDiskControl. The object keeps state across clicks: the decrypt and provision threads,
    /// the flags they share with the UI thread, and the map from disk names to device names.
    /// </summary>
    internal class DecryptDiskOnLinux : DecryptDiskControl
    {
        /// <summary>
        /// Sentinel that GetDecrypFlags compares with diskSelection.SelectedDiskIndex(). When the
        /// two match, every disk that CanThisDiskBeDecrypted accepts is flagged, instead of only
        /// the selected one.
        /// </summary>
        private const int SELECT_ALL_DISKS = -1;

        /// <summary>
        /// GetMAed adds the number of names already mapped to this start value. The first distinct
        /// disk therefore gets index 3, the second 4, and so on.
        /// </summary>
        private const int m_nMAedIndexStart = 3; // start from 3 to avoid to conflict with a dynamic scratch space DDrive ON THE Server.
        /// <summary>
        /// Joined with the index from GetMAed to form the device name, for example "ed" + 3 gives
        /// "ed3". DecryptDisk prefixes that name with m_strMAedPathPrefix.
        /// </summary>
        private const String m_strMAedPrefix = "ed";
        /// <summary>
        /// Every device path in this class is built by prepending this prefix. GetDevicePath("sda")
        /// gives "/dev/sda", and DecryptDisk builds "/dev/ed3" the same way.
        /// </summary>
        private const String m_strMAedPathPrefix = "/dev/";
        /// <summary>
        /// OnDecryptClicked and OnStopDecryptingClicked check IsAlive on this thread. A second
        /// decryption cannot start while one is running, and a stop request only counts while a
        /// thread exists.
        /// </summary>
        private System.Threading.Thread decryptionThread; // Thread used for updating status.
        /// <summary>
        /// Set to true on the UI thread by OnStopDecryptingClicked and set back to false by
        /// OnDecryptClicked. The worker reads it before each disk in decryptFunction and before
        /// each DecryptDiskWithMAed call in DecryptDisk, so a stop takes effect only after the
        /// current chunk returns.
        /// </summary>
        private bool _stopDecryption; //Will use to stop thread.
        /// <summary>
        /// Set once per disk when DecryptDisk starts its loop. UpdateEncryptionStatus copies it
        /// into status.StartTime only when its action argument is nonzero.
        /// </summary>
        private DateTime _StartTime; // Start Time.

        /// <summary>
        /// True from OnDecryptClicked until the finally block of decryptFunction. While it is true
        /// the button reads Stop, and UpdateEncryptionStatus overrides each status with
        /// EncryptionStatus.InstallAllDecrypt.
        /// </summary>
        private bool _isDecrypting;
        /// <summary>
        /// Cleared when a run starts and set when it ends. Once set, UpdateEncryptionStatus writes
        /// SystemErrorForceDecrypt instead, and the auto-login exit in decryptFunction also checks
        /// it.
        /// </summary>
        private bool _isDecryptionfinished;

        /*Encryption*/
        private int _EncryptionType = 0;
        /// <summary>
        /// DecryptDisk passes these by ref into ScratchSpaceLib.DecryptDiskWithMAed, which can
        /// change them on each call. UpdateEncryptionStatus reads the latest values as the status's
        /// mode, action and encrypted size. DecryptDisk reloads them for each disk, but they are
        /// shared by every disk in one run.
        /// </summary>
        private int _EncryptionAction = 0;
        private ulong _EncryptSize = 0;

        // for Provision disk
        private Thread provisionThread = null;
        /// <summary>
        /// Set only after the system disk is unprovisioned successfully. From then on
        /// SetActionButtonAccordingToCurrentState hides the button and returns early. No method in
        /// this class sets it back to false.
        /// </summary>
        private bool IsSystemDiskRestoredBoot = false;
        /// <summary>
        /// True while ProvisionFunction runs on its thread. It is cleared at the end of that
        /// method's finally block, after the UI has been restored.
        /// </summary>
        public bool IsRunningProvision { get; set; }
        /// <summary>
        /// Holds the disks that the next ProvisionFunction run sends to the server.
        /// OnProvisionClicked replaces it with a new list that contains only the selected disk.
        /// </summary>
        public List<DiskProperty> ProvisionDiskList { get; set; }
        /// <summary>
        /// Replaced by ProvisionFunction at the start of each run. If the server call fails, it
        /// becomes the same list object as ProvisionDiskList; otherwise it gets copies made by
        /// NewFailedDiskObj. Any entries left at the end keep the button on the provision action.
        /// </summary>
        public List<DiskProperty> FailedProvisionDiskList { get; set; }

        // Update
        private bool TurnOffDiskProvision = true;

        /// <summary>
        /// Maps a disk name to its device index so that the same disk reuses the same device name
        /// on later decryptions. Entries are only added, never removed.
        /// </summary>
        Dictionary<String, int> m_dictDiskMAedList = null;

        /// <summary>
        /// Explains why the button is disabled. SetActionButtonAccordingToCurrentState hides it at
        /// the start of every pass and shows it only in the two branches that disable the button.
        /// </summary>
        private Label buttonDescriptionLabel;

        /// <summary>
        /// Wires the selection view's VisibleChanged event so that the button is re-evaluated each
        /// time the view is shown. It also creates the disk-to-device map before any decryption can
        /// call GetMAed.
        /// </summary>
        public DecryptDiskOnLinux(DiskSelection diskSelectionForm, MenuStrip leftMenu, CydaNia.UI.CrossOS.button decryptBtn, Label btnDescription) : base(diskSelectionForm, leftMenu, decryptBtn)
        {
            MATrace.WriteLine(MATrace.LogLevel.Info, "[DecryptDiskOnLinux:Constructor]");
            diskSelection.VisibleChanged += DiskSelect_VisibleChanged;

            // need the init, or if only one disk is presented, user cannot input anything on textbox.
            actionButton.Enabled = true;

            m_dictDiskMAedList = new Dictionary<String, int>();
            buttonDescriptionLabel = btnDescription;
        }

        /// <summary>
        /// Forwards the visibility change with a null page. The override below does not read its
        /// page argument, so null has no effect.
        /// </summary>
        private void DiskSelect_VisibleChanged(object sender, EventArgs e)
        {
            DiskPage_SelectedIndexChanged(null);
        }

        /*Start:Catch and handle controls events.*/
        protected override void DiskPage_SelectedIndexChanged(OptionPageBase page)
        {
            MATrace.WriteLine(MATrace.LogLevel.Info, "[DecryptDiskOnLinux:DiskPage_SelectedIndexChanged] visible = " + diskSelection.Visible);

            if (diskSelection.Visible) // must because this function can be called when main menu form is closing. PLUS show a dialog is helpful at this moment.
            {
                // Runs only while the selection view is visible. When the view hides, the button
                // keeps whatever state it had.
                SetActionButtonAccordingToCurrentState();
            }
        }

        /// <summary>
        /// Returns true only when a disk page is selected, that disk's ID appears in KnownDiskList,
        /// and its Encryption is Software. The selected index is used directly on DetectedDiskList,
        /// so the two lists must share the same indexing.
        /// </summary>
        protected bool IsMySoftwareEncryptedDiskSelected()
        {
            if (diskSelection.IsDiskPageSelected())
            {
                int selectedDiskIndex = diskSelection.SelectedDiskIndex();
                DiskProperty aDisk = diskSelection.DetectedDiskList[selectedDiskIndex];

                if (DiskPropertyUtil.IsMineByDiskID(aDisk.DiskID, diskSelection.KnownDiskList) == true)
                {
                    if (aDisk.Encryption == DiskEncryption.Software)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Uses the same checks as IsMySoftwareEncryptedDiskSelected, but requires
        /// DiskEncryption.Hardware. SetActionButtonAccordingToCurrentState tries the software case
        /// first, so a disk can reach only one of the two branches.
        /// </summary>
        protected bool IsMyHardwareEncryptedDiskSelected()
        {
            if (diskSelection.IsDiskPageSelected())
            {
                int selectedDiskIndex = diskSelection.SelectedDiskIndex();
                DiskProperty aDisk = diskSelection.DetectedDiskList[selectedDiskIndex];

                if (DiskPropertyUtil.IsMineByDiskID(aDisk.DiskID, diskSelection.KnownDiskList) == true)
                {
                    if (aDisk.Encryption == DiskEncryption.Hardware)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Reads the status at the given index and rejects hardware disks and the two statuses
        /// SystemErrorForceDecrypt and InstallAnyDecrypted. RemoveDiskFromDiskTable writes
        /// InstallAnyDecrypted, so a disk that was just unprovisioned is never queued for
        /// decryption. The caller must pass an index within DisksEncryptionStatus.
        /// </summary>
        private bool CanThisDiskBeDecrypted(int diskIndex)
        {
            if (diskSelection.DisksEncryptionStatus[diskIndex].IsHardware
            || diskSelection.DisksEncryptionStatus[diskIndex].Encrypting == EncryptionStatus.SystemErrorForceDecrypt
            || diskSelection.DisksEncryptionStatus[diskIndex].Encrypting == EncryptionStatus.InstallAnyDecrypted)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Rebuilds the button's state from scratch as a decision tree. On the summary page it
        /// shows Stop while decrypting, hides the button when every owned disk is decrypted, and
        /// otherwise offers Decrypt All. On a disk page the result depends on ownership, then
        /// encryption kind, then whether the disk is fully decrypted, then its role. The text
        /// chosen here decides which action OnActionButtonClicked runs later.
        /// </summary>
        internal override void SetActionButtonAccordingToCurrentState()
        {
            MATrace.WriteLine(MATrace.LogLevel.Info, "[SetActionButtonAccordingToCurrentState] >>>");

            if (actionButton == null)
            {
                return;
            }

            // Hidden first so that a reason shown for an earlier disk does not stay on screen
            // after the selection changes.
            buttonDescriptionLabel.Visible = false;

            // Once the system disk's boot has been restored, no further action is offered,
            // whatever page is selected.
            if (this.IsSystemDiskRestoredBoot == true)
            {
                actionButton.Visible = false;
                return;
            }
            else
            {
                actionButton.Visible = true;
                // Visibility and enabled state are reset before the branches run, so a disable
                // from an earlier pass does not carry over. Each branch below only turns them off
                // again when it needs to.
                actionButton.Enabled = true;

                if (diskSelection.IsSummaryPageSelected())
                {
                    if (_isDecrypting == true)
                    {
                        actionButton.Text = Properties.Resources.MainMenu_Button_Stop;
                    }
                    else
                    {
                        // Example: two owned disks, one with a remaining encrypted amount of 0 and
                        // one with a nonzero amount, leave the button visible as Decrypt All. Once
                        // both amounts reach 0 the button is hidden.
                        if (AreAllMyDisksDecrypted())
                        {
                            actionButton.Visible = false;
                        }
                        else
                        {
                            actionButton.Text = Properties.Resources.MainMenu_Button_DecryptAll;
                        }
                    }
                }
                else
                {
                    if (IsMyFDEDiskSelected() == false)
                    {
                        if (IsPlaintDiskSelected())
                        {
                            // While this flag is true, an unencrypted disk shows no button. Only
                            // when it is false is the provision action offered.
                            if (TurnOffDiskProvision)
                            {
                                actionButton.Text = string.Empty;
                                actionButton.Visible = false;
                            }
                            else
                            {
                                actionButton.Text = Properties.Resources.MainMenu_Button_ProvisionDisk;
                            }
                        }
                        else
                        {
                            actionButton.Visible = false;
                        }
                    }
                    else
                    {
                        int selectedDiskIndex = diskSelection.SelectedDiskIndex();

                        if (IsMySoftwareEncryptedDiskSelected() == true)
                        {
                            if (_isDecrypting == true)
                            {
                                actionButton.Text = Properties.Resources.MainMenu_Button_Stop;
                            }
                            else
                            {
                                // A remaining encrypted amount of 0 means the disk no longer needs
                                // decryption, so the action switches from decrypting to restoring
                                // boot or unprovisioning, depending on the disk's role.
                                if (IsDiskFullyDecrypted(diskSelection.DetectedDiskList[selectedDiskIndex].DiskName) == true)
                                {
                                    DiskProperty aDisk = diskSelection.DetectedDiskList[selectedDiskIndex];
                                    if (aDisk.Role == DiskRole.System)
                                    {
                                        actionButton.Text = Properties.Resources.MainMenu_Button_RestoreBoot;

                                        // Restoring boot on the system disk is allowed only after
                                        // every owned disk is decrypted and no owned data disk
                                        // still has software scratch space or an authenticated
                                        // hardware state. For example, one remaining encrypted
                                        // data disk keeps the button disabled and shows the
                                        // description label.
                                        actionButton.Enabled = (AreAllMyDisksDecrypted() && AreAllMyDataDisksDetached());

                                        if (!actionButton.Enabled)
                                        {
                                            buttonDescriptionLabel.Text = Properties.Resources.MainMenu_Button_RestoreBoot_Description;
                                            buttonDescriptionLabel.Visible = true;

                                            // Brought to the front and refreshed so that the label
                                            // draws over the button area at once, without waiting
                                            // for the next repaint.
                                            buttonDescriptionLabel.BringToFront();
                                            buttonDescriptionLabel.Refresh();
                                        }
                                    }
                                    else
                                    {
                                        actionButton.Text = Properties.Resources.MainMenu_Button_Unprovision;
                                    }
                                }
                                else
                                {
                                    actionButton.Text = Properties.Resources.MainMenu_Button_DecryptThisDisk;

                                    // The selected index is also used on DisksEncryptionStatus,
                                    // which can be shorter than DetectedDiskList. If there is no
                                    // status entry for the disk, the button is disabled rather
                                    // than reading past the end of the array.
                                    if (diskSelection.DisksEncryptionStatus.Length > selectedDiskIndex)
                                    {
                                        if (CanThisDiskBeDecrypted(selectedDiskIndex) == false)
                                        {
                                            MATrace.WriteLine(MATrace.LogLevel.Info, "[DecryptDiskOnLinux:DiskPage_SelectedIndexChanged] disable decryption button for disk " + selectedDiskIndex);
                                            actionButton.Enabled = false;
                                        }
                                    }
                                    else
                                    {
                                        MATrace.WriteLine(MATrace.LogLevel.Info, "[DecryptDiskOnLinux:DiskPage_SelectedIndexChanged] disable decryption button for disk " + selectedDiskIndex);
                                        actionButton.Enabled = false;
                                    }
                                }
                            }
                        }
                        else if (IsMyHardwareEncryptedDiskSelected() == true)
                        {
                            DiskProperty aDisk = diskSelection.DetectedDiskList[selectedDiskIndex];
                            if (aDisk.Role == DiskRole.System)
                            {

                                actionButton.Text = Properties.Resources.MainMenu_Button_RestoreSED;
                                // For a hardware system disk, the button stays enabled only when
                                // this native check does not report an authenticated data disk. If
                                // it does, the description label explains why the action is
                                // blocked.
                                Int32 bIsDataInstalled = Native.DataDiskIsInstalled(aDisk.SerialNumber);
                                MATrace.WriteLine(MATrace.LogLevel.Info, "Native.DataDiskIsInstalled = " + bIsDataInstalled);

                                // if data disk installed, then set button unactionable.
                                if (bIsDataInstalled == (int)AuthenticationStatus.Authenticated)
                                {
                                    actionButton.Enabled = false;
                                    MATrace.WriteLine(MATrace.LogLevel.Info, "Disable Uninstall Preboot.");
                                    buttonDescriptionLabel.Text = Properties.Resources.MainMenu_Button_UninstallPreboot_Description;
                                    buttonDescriptionLabel.Visible = true;

                                    buttonDescriptionLabel.BringToFront();
                                    buttonDescriptionLabel.Refresh();

                                }
                                else
                                {
                                    actionButton.Enabled = true;
                                }
                            }
                            else
                            {
                                // A hardware disk that is not the system disk offers only
                                // Unprovision, which OnUnProvisionClicked sends to
                                // UnprovisionHardwareDisk.
                                actionButton.Text = Properties.Resources.MainMenu_Button_Unprovision;
                            }
                        }
                    }
                }
            }

            MATrace.WriteLine(MATrace.LogLevel.Info, "[SetActionButtonAccordingToCurrentState] <<<");
        }

        /// <summary>
        /// Each button action is recognised by comparing the button's current text with resource
        /// strings, so the text is the only link between state and action. Any of the three decrypt
        /// captions starts decryption.
        /// </summary>
        private bool IsDecryptButtonClicked()
        {
            if (actionButton.Text == Properties.Resources.MainMenu_Button_DecryptAll || actionButton.Text == Properties.Resources.MainMenu_Button_Decrypt || actionButton.Text == Properties.Resources.MainMenu_Button_DecryptThisDisk)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Matches only the Stop caption, which is set while _isDecrypting is true and by
        /// OnDecryptClicked when a run starts.
        /// </summary>
        private bool IsStopDecryptingButtonClicked()
        {
            if (actionButton.Text == Properties.Resources.MainMenu_Button_Stop)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Matches the provision caption. It is set when an unencrypted disk is selected with
        /// provisioning turned on, and after a provision run that has failures.
        /// </summary>
        private bool IsProvisionButtonClicked()
        {
            if (actionButton.Text == Properties.Resources.MainMenu_Button_ProvisionDisk)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Unprovision, Restore Boot and Restore SED all lead to OnUnProvisionClicked. That method
        /// then chooses the hardware or software path from the disk's Encryption value, not from
        /// the caption.
        /// </summary>
        private bool IsUnProvisionButtonClicked()
        {
            if (actionButton.Text == Properties.Resources.MainMenu_Button_Unprovision
            || actionButton.Text == Properties.Resources.MainMenu_Button_RestoreBoot
            || actionButton.Text == Properties.Resources.MainMenu_Button_RestoreSED)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The checks run in a fixed order and only the first match runs. A caption that matches
        /// none of them, such as the empty text of a hidden button, does nothing.
        /// </summary>
        public override void OnActionButtonClicked(System.Object sender, EventArgs e)
        {
            if (IsDecryptButtonClicked())
            {
                this.OnDecryptClicked();
            }
            else if (IsStopDecryptingButtonClicked())
            {
                this.OnStopDecryptingClicked();
            }
            else if(IsProvisionButtonClicked())
            {
                this.OnProvisionClicked();
            }
            else if (IsUnProvisionButtonClicked())
            {
                this.OnUnProvisionClicked();
            }
        }

        /*End:Catch and handle controls events.*/
        #region  //for UnProvison
        private String GetDevicePath(String diskName)
        {
            // Prepends "/dev/" to the disk name as given, so "sda" becomes "/dev/sda". The name is
            // not checked here.
            return m_strMAedPathPrefix + diskName;
        }

        /// <summary>
        /// Asks for confirmation with a role-specific message, then logs in to the drive and
        /// uninstalls from it by serial number. Only after the library reports success does it
        /// remove the disk from the tables and update the UI. For a disk whose role is neither
        /// System nor Data, no library call is made and ret keeps its initial 0, which is then
        /// tested like a library result.
        /// </summary>
        private void UnprovisionHardwareDisk(DiskProperty disk)
        {
            MATrace.WriteLine(MATrace.LogLevel.Info, "[DecryptDiskOnLinux:UnprovisionHardwareDisk] in");
            try
            {
                DialogResult result = System.Windows.Forms.DialogResult.No;
                if (disk.Role == DiskRole.System)
                {
                    result = MAMessageBox.Show(Properties.Resources.MainMenu_onMenuManageRestoreBoot_Are_you_sure_you_wish_to_replace_the_MBR_, Properties.Resources.MainMenu_FDE_, MessageBoxButtons.YesNo);
                }
                else
                {
                    result = MAMessageBox.Show(Properties.Resources.MainMenu_onMenuManageRestoreBoot_detach_data_disk, Properties.Resources.MainMenu_FDE_, MessageBoxButtons.YesNo);
                }

                if (result == System.Windows.Forms.DialogResult.Yes)
                {
                    int ret = 0;
                    if (disk.Role == DiskRole.System)
                    {
                        // The login call runs before the uninstall call for the same serial
                        // number. Only the uninstall result decides success.
                        int loginRet = ScratchSpaceLib.LanraLioLoginToDisk(disk.SerialNumber);
                        ret = ScratchSpaceLib.DTLUnInstallToDisk(disk.SerialNumber);

                        MATrace.WriteLine(MATrace.LogLevel.Info, String.Format("[DecryptDiskOnLinux:UnprovisionHardwareDisk] unlock SED for SYSTEM disk {0}, ret = {1}", disk.DiskName, ret));
                    }
                    else if (disk.Role == DiskRole.Data)
                    {
                        int loginRet = ScratchSpaceLib.LanraLioLoginToDisk(disk.SerialNumber);
                        ret = ScratchSpaceLib.DTLUnInstallToDisk(disk.SerialNumber);
                        MATrace.WriteLine(MATrace.LogLevel.Info, String.Format("[DecryptDiskOnLinux:UnprovisionHardwareDisk] unlock SED for DATA disk {0}, ret = {1}", disk.DiskName, ret));
                    }

                    // RemoveDiskFromDiskTable runs only after the uninstall succeeded. A failed
                    // uninstall therefore leaves KnownDiskList and DetectedDiskList unchanged and
                    // shows only the failure dialog.
                    if (ret == (int)FADataType.fail)
                    {
                        MATrace.WriteLine(MATrace.LogLevel.Info, String.Format("[DecryptDiskOnLinux:UnprovisionHardwareDisk] Fail to unprovision the SED disk {0}, failed to unlock SED.", disk.DiskName));
                        MAMessageBox.Show(Properties.Resources.Unprovision_Hardware_Disk_Failed, Properties.Resources.MainMenu_FDE_, MessageBoxButtons.OK);
                    }
                    else if (RemoveDiskFromDiskTable(disk) == false)
                    {
                        MATrace.WriteLine(MATrace.LogLevel.Info, String.Format("[DecryptDiskOnLinux:UnprovisionHardwareDisk] Fail to unprovision the SED disk {0}, update disk table failed.", disk.DiskName));
                        MAMessageBox.Show(Properties.Resources.Unprovision_Hardware_Disk_Failed, Properties.Resources.MainMenu_FDE_);
                    }
                    else
                    {
                        MATrace.WriteLine(MATrace.LogLevel.Info, String.Format("[DecryptDiskOnLinux:UnprovisionHardwareDisk] unprovision the SED disk {0} successfuly", disk.DiskName));

                        if (disk.Role == DiskRole.System)
                        {
                            // For the system disk, success hides the button for good through
                            // IsSystemDiskRestoredBoot and sets the inherited bIsUninstallPreboot
                            // flag. A data disk instead re-evaluates the button so that it
                            // reflects the disk's removed state.
                            this.IsSystemDiskRestoredBoot = true;
                            bIsUninstallPreboot = true;

                            MATrace.WriteLine(MATrace.LogLevel.Info, "set bIsUninstallPreboot to true;");
                            actionButton.Visible = false;
                            MAMessageBox.Show(Properties.Resources.Unprovision_Hardware_Disk_Successfully, Properties.Resources.MainMenu_FDE_, MessageBoxButtons.OK);
                        }
                        else
                        {
                            SetActionButtonAccordingToCurrentState();
                            MAMessageBox.Show(Properties.Resources.MainMenu_onMenuManageRestoreBoot_Successfully_detach_device, Properties.Resources.MainMenu_FDE_, MessageBoxButtons.OK);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // An exception here, including one thrown by a dialog or a library call, is
                // written only to the console. No dialog or trace reports it.
                Console.WriteLine(e.ToString());
            }

            MATrace.WriteLine(MATrace.LogLevel.Info, "[DecryptDiskOnLinux:UnprovisionHardwareDisk] out");
        }

        /// <summary>
        /// Refuses to start unless the disk's remaining encrypted amount is 0. A system disk is
        /// unprovisioned only when its ScratchSpace is Full; it restores EFI or the MBR. A data
        /// disk is handled according to the kind of scratch space the library reports. Each path
        /// only sets toBeRemoved and isRestoredBoot; the shared tail then does the table removal
        /// and shows the result, and it does so only if the user answered Yes.
        /// </summary>
        private void UnprovisionSoftwareDisk(DiskProperty disk)
        {
            MATrace.WriteLine(MATrace.LogLevel.Info, "[DecryptDiskOnLinux:UnprovisionSoftwareDisk] in");
            try
            {
                if (IsDiskFullyDecrypted(disk.DiskName) == false)
                {
                     MAMessageBox.Show(Properties.Resources.MainMenu_onMenuManageRestoreBoot_You_are_not_able_to_replace_the_MBR_until_you_decrypt_the_disk_, Properties.Resources.MainMenu_FDE_);
                  return;
                }
                bool toBeRemoved = false;
                bool isRestoredBoot = false;
                DialogResult result = System.Windows.Forms.DialogResult.No;

                // A system disk whose ScratchSpace is not Full gets no dialog, so result stays No.
                // The method then ends with only the trace at the bottom.
                if (disk.Role == DiskRole.System && disk.ScratchSpace == DiskScratchSpace.Full)
                {
                    result = MAMessageBox.Show(Properties.Resources.MainMenu_onMenuManageRestoreBoot_Are_you_sure_you_wish_to_replace_the_MBR_, Properties.Resources.MainMenu_FDE_, MessageBoxButtons.YesNo);

                    if (result == System.Windows.Forms.DialogResult.Yes)
                    {
                        int ret = 0;
                        string efi = "/sys/firmware/efi";
                        // The presence of the firmware EFI directory decides between the GPT
                        // restore script and RestoreOriginalMBR.
                        if (System.IO.Directory.Exists(efi))
                        {
                            // The script receives the selected index plus one. For example,
                            // selected index 0 passes "1". The selected disk is used here, not the
                            // disk argument.
                            int diskNumber = this.diskSelection.SelectedDiskIndex() + 1;
                            String efiRet = LanraLio.Util.ExecuteShellScriptInLinux("/bin/RestoreEFI.sh",
                                diskNumber.ToString());
                            MATrace.WriteLine(MATrace.LogLevel.Info, "disk:" + diskNumber + ", it's GPT disk. retStr:" + efiRet);
                            
                            // Only output other than the exact string "0" goes on to
                            // UnprovisionGPTdisk. If the output is exactly "0", ret keeps its
                            // initial 0 and is judged at the fail check below.
                            if (!efiRet.Equals("0"))
                            {
                                MATrace.WriteLine(MATrace.LogLevel.Info, "Restore EFI sucessfully");
                                // The GPT unprovision targets the fixed path "/dev/FDE", not the
                                // disk's own device name.
                                ret = ScratchSpaceLib.UnprovisionGPTdisk(m_strMAedPathPrefix + "FDE");
                                if (ret == (int)FADataType.success)
                                {
                                    efiRet = "1[UnprovisionGPTdisk] success";
                                }
                                else
                                {
                                    efiRet = "1[UnprovisionGPTdisk] fail, error=" + ret;
                                    // Any non-success code is turned into FADataType.fail so that
                                    // the single fail check below also catches other error values.
                                    // The original code has already been logged in efiRet.
                                    ret = (int)FADataType.fail;
                                }
                                MATrace.WriteLine(MATrace.LogLevel.Info, efiRet);
                            }
                        }
                        else
                        {
                            // Without the EFI directory, the original MBR is restored on the same
                            // fixed "/dev/FDE" path.
                            ret = ScratchSpaceLib.RestoreOriginalMBR(m_strMAedPathPrefix + "FDE");
                            MATrace.WriteLine(MATrace.LogLevel.Info, String.Format("[DecryptDiskOnLinux:UnprovisionSoftwareDisk] restore boot for SYSTEM disk {0}, ret = {1}", disk.DiskName, ret));
                        }

                        if (ret == (int)FADataType.fail)
                        {
                            MAMessageBox.Show(Properties.Resources.MainMenu_onMenuManageRestoreBoot_An_error_accord_while_replacing_the_MBR_, Properties.Resources.MainMenu_FDE_);
                        }
                        else
                        {
                            // Both flags are set: the disk leaves the tables, and the tail treats
                            // this as a boot restore, which hides the button for good.
                            toBeRemoved = true;
                            isRestoredBoot = true;
                        }
                    }
                }
                else if (disk.Role == DiskRole.Data)
                {
                    result = MAMessageBox.Show(Properties.Resources.MainMenu_onMenuManageRestoreBoot_detach_data_disk, Properties.Resources.MainMenu_FDE_, MessageBoxButtons.YesNo);

                    if (result == System.Windows.Forms.DialogResult.Yes)
                    {
                        // The data path asks the library what kind of scratch space the disk's
                        // device holds. No scratch space needs only table removal, full scratch
                        // space restores the MBR, and short scratch space is removed in a
                        // GPT-specific or generic way.
                        String devicePath = GetDevicePath(disk.DiskName);

                        int scratchSpace = ScratchSpaceLib.CheckSoftwareEncryption(devicePath);
                        if (scratchSpace == (int)FADataType.DDriveAError.fail_disk_no_scratchspace)
                        {
                            MATrace.WriteLine(MATrace.LogLevel.Info, String.Format("[DecryptDiskOnLinux:UnprovisionSoftwareDisk] there is NO scratch space in DATA disk {0}", disk.DiskName));
                            // Nothing needs to be written to a disk without scratch space, so it
                            // is only marked for removal from the tables.
                            toBeRemoved = true;
                        }
                        else if (scratchSpace == (int)FADataType.DDriveAError.success_disk_fullscratchspace)
                        {
                            MATrace.WriteLine(MATrace.LogLevel.Info, String.Format("[DecryptDiskOnLinux:UnprovisionSoftwareDisk] DATA disk {0} have FULL scratch space", disk.DiskName));
                            int ret = ScratchSpaceLib.RestoreOriginalMBR(devicePath);
                            MATrace.WriteLine(MATrace.LogLevel.Info, String.Format("[DecryptDiskOnLinux:UnprovisionSoftwareDisk] restore boot for data disk {0}, ret = {1}", disk.DiskName, ret));

                            if (ret == (int)FADataType.fail)
                            {
                                MATrace.WriteLine(MATrace.LogLevel.Info, String.Format("[DecryptDiskOnLinux:OnProvisionClicked] Fail to restore boot for data disk {0}", disk.DiskName));

                            }
                            else
                            {
                                MATrace.WriteLine(MATrace.LogLevel.Info, String.Format("[DecryptDiskOnLinux:OnProvisionClicked] Restore boot successfully for data disk {0}", disk.DiskName));
                                toBeRemoved = true;
                                // A data disk never counts as a boot restore, so the tail
                                // re-evaluates the button instead of hiding it.
                                isRestoredBoot = false;
                            }
                        }
                        else if (scratchSpace == (int)FADataType.DDriveAError.success_disk_shortscratchspace)
                        {
                            // for GPT disk
                            int ret = 0;
                            // Only a return value of exactly 1 selects the GPT unprovision. Any
                            // other value, including an error, uses the short scratch space wipe.
                            if (ScratchSpaceLib.CheckIsGPT(devicePath) == 1)
                            {
                                MATrace.WriteLine(MATrace.LogLevel.Info, String.Format("{0} is GPT disk, unprovision this disk", devicePath));
                                ret = ScratchSpaceLib.UnprovisionGPTdisk(devicePath);
                            }
                            else
                            {
                                ret = ScratchSpaceLib.WipeShortScratchSpace(devicePath);
                            }

                            MATrace.WriteLine(MATrace.LogLevel.Info, String.Format("[DecryptDiskOnLinux:UnprovisionSoftwareDisk] unprovision DATA disk {0}, ret = {1}", disk.DiskName, ret));

                            if (ret == (int)FADataType.fail)
                            {
                                MATrace.WriteLine(MATrace.LogLevel.Info, String.Format("[DecryptDiskOnLinux:OnProvisionClicked] Fail to wipe short scratch space for disk {0}", disk.DiskName));
                            }
                            else
                            {
                                MATrace.WriteLine(MATrace.LogLevel.Info, String.Format("[DecryptDiskOnLinux:OnProvisionClicked] Wipe short scratch space of disk {0} successfully", disk.DiskName));
                                toBeRemoved = true;
                            }
                        }
                    }
                    else
                    {
                        // Reached when the user declines the data-disk dialog. The tail then sees
                        // result as No and only writes its trace.
                        MATrace.WriteLine(MATrace.LogLevel.Info, String.Format("[DecryptDiskOnLinux:OnProvisionClicked] cannot unprovision disk {0} because its role={1} and scratchSpace={2}", disk.DiskName, disk.Role, disk.ScratchSpace));
                    }
                }

                // Results are reported only after a Yes answer. When the user said Yes but no path
                // set toBeRemoved, one generic failure dialog is shown. This covers a failed
                // restore or wipe and a scratch-space kind that matched none of the three cases.
                if (result == System.Windows.Forms.DialogResult.Yes)
                {
                    if (toBeRemoved)
                    {
                        if (RemoveDiskFromDiskTable(disk) == false)
                        {
                            MATrace.WriteLine(MATrace.LogLevel.Info, String.Format("[DecryptDiskOnLinux:UnprovisionSoftwareDisk] Fail to update disk tables"));
                            // The changes to the disk have already succeeded at this point; only
                            // the table update failed, and this dialog reports that combination.
                            MAMessageBox.Show(Properties.Resources.Unprovision_Software_Disk_Successfully_Update_Table_Failed, Properties.Resources.MainMenu_FDE_);
                        }
                        else
                        {
                            MATrace.WriteLine(MATrace.LogLevel.Info, String.Format("[DecryptDiskOnLinux:UnprovisionSoftwareDisk] update disk tables successfully"));

                            if (isRestoredBoot)
                            {
                                MATrace.WriteLine(MATrace.LogLevel.Info, String.Format("[DecryptDiskOnLinux:UnprovisionSoftwareDisk] restore boot partition for the normal system disk {0} successfuly.", disk.DiskName));

                                // Same ending as the hardware system path: the button is hidden
                                // for good and the inherited bIsUninstallPreboot flag is set.
                                this.IsSystemDiskRestoredBoot = true;
                                bIsUninstallPreboot = true;
                                actionButton.Visible = false;
                                MAMessageBox.Show(Properties.Resources.MainMenu_onMenuManageRestoreBoot_Successfully_replaced_the_MBR_, Properties.Resources.MainMenu_FDE_);
                            }
                            else
                            {
                                SetActionButtonAccordingToCurrentState();
                                MAMessageBox.Show(Properties.Resources.MainMenu_onMenuManageRestoreBoot_Successfully_detach_device, Properties.Resources.MainMenu_FDE_);
                            }
                        }
                    }
                    else
                    {
                        MAMessageBox.Show(Properties.Resources.Unprovision_Software_Disk_Failed, Properties.Resources.MainMenu_FDE_);
                    }
                }
                else
                {
                    MATrace.WriteLine(MATrace.LogLevel.Info, String.Format("[DecryptDiskOnLinux:UnprovisionSoftwareDisk] result == DialogResult.No"));
                }
            }
            catch (Exception e)
            {
                // Any exception, including one from a dialog or a library call, is only traced.
                // The method then falls through to its exit trace.
                MATrace.WriteLine(MATrace.LogLevel.Info, String.Format("[DecryptDiskOnLinux:UnprovisionSoftwareDisk] Fail with exception: " + e.ToString()));
            }

            MATrace.WriteLine(MATrace.LogLevel.Info, "[DecryptDiskOnLinux:UnprovisionSoftwareDisk] out");
        }

        /// <summary>
        /// Removes the disk from KnownDiskList by matching its DiskID. Only if that removal
        /// succeeds does it clear the caller's Encryption and ScratchSpace, write the changed
        /// object back into DetectedDiskList by ID, and mark the disk's status as
        /// InstallAnyDecrypted. It returns false for a null disk or an ID that is not known, and in
        /// those cases nothing is changed.
        /// </summary>
        private bool RemoveDiskFromDiskTable(DiskProperty disk)
        {
            if (disk == null)
                return false;

            MATrace.WriteLine(MATrace.LogLevel.Info, "[DecryptDiskOnLinux:RemoveDiskFromDiskTable] in");
            bool bResult = false;

            DiskProperty matchKnownDisk = DiskPropertyUtil.GetDiskPropertyByDiskID(disk.DiskID, diskSelection.KnownDiskList);
            if (matchKnownDisk != null)
            {
                bResult = diskSelection.KnownDiskList.Remove(matchKnownDisk);
                MATrace.WriteLine(MATrace.LogLevel.Info, String.Format("[DecryptDiskOnLinux:RemoveDiskFromDiskTable] remove diks {0} from KnownDiskTable: ret = {1}", matchKnownDisk.DiskID, bResult));
            }

            if (bResult == true)
            {
                // This changes the DiskProperty object the caller passed in, which is usually the
                // entry taken from DetectedDiskList.
                disk.Encryption = DiskEncryption.None;
                disk.ScratchSpace = DiskScratchSpace.None;

                diskSelection.UpdateDetectedDisksList(DiskPropertyUtil.SetDiskPropertyByDiskID(disk.DiskID, diskSelection.DetectedDiskList, disk));

                DiskEncryptionStatus diskStatus = DiskPropertyUtil.GetDiskStatusByDiskName(disk.DiskName, diskSelection.DisksEncryptionStatus);
                // Marking the status InstallAnyDecrypted makes CanThisDiskBeDecrypted reject this
                // disk from now on. A disk without a status entry is skipped without error.
                if (diskStatus != null)
                    diskStatus.Encrypting = EncryptionStatus.InstallAnyDecrypted;
            }

            MATrace.WriteLine(MATrace.LogLevel.Info, "[DecryptDiskOnLinux:RemoveDiskFromDiskTable] out");

            return bResult;
        }

        /// <summary>
        /// Chooses the path from the Encryption value of the disk at the selected index. Exceptions
        /// from either path that reach this method, including a bad index, are written only to the
        /// console.
        /// </summary>
        private void OnUnProvisionClicked()
        {
            try
            {
                int selectedDiskIndex = diskSelection.SelectedDiskIndex();
                DiskProperty aDisk = diskSelection.DetectedDiskList[selectedDiskIndex];

                if (aDisk.Encryption == DiskEncryption.Hardware)
                {
                    UnprovisionHardwareDisk(aDisk);
                }
                else if (aDisk.Encryption == DiskEncryption.Software)
                {
                    UnprovisionSoftwareDisk(aDisk);
                }
                else
                {
                    // This message is a literal string, not a resource, so it is not localised
                    // like the other dialogs.
                    MAMessageBox.Show("Cannot unprovision the disk which encryption is DiskEncryption.NoEncrypt", Properties.Resources.MainMenu_FDE_);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
            }
        }
        #endregion

        // when "Proviosn Disk" clciked
        private void OnProvisionClicked()
        {
            MATrace.WriteLine(MATrace.LogLevel.Info, "[DecryptDiskOnLinux:OnProvisionClicked] in");

            // Refuses to start a second provisioning thread while one is still alive. The click is
            // then ignored and the UI is left as it is.
            if (this.provisionThread != null && this.provisionThread.IsAlive == true)
            {
                MATrace.WriteLine(MATrace.LogLevel.Info, "[DecryptDiskOnLinux:OnDecryptClicked] there is a thread doing provision, so cannot new a thread to provision");
                return;
            }

            // The button, left menu and disk-page selection stay disabled until
            // ProvisionFunction's finally block enables them again through Invoke, so the
            // selection cannot change while the worker reads it.
            actionButton.Enabled = false;
            leftMenuStrip.Enabled = false;
            diskSelection.EnableDiskPageSelection = false;

            int selectedDiskIndex = diskSelection.SelectedDiskIndex();
            DiskProperty disk = diskSelection.DetectedDiskList[selectedDiskIndex];

            // A fresh single-entry list is built for each click. ProvisionFunction reads it
            // through the property, and its positions must match the disk list the server returns.
            this.ProvisionDiskList = new List<DiskProperty>();
            this.ProvisionDiskList.Add(disk);

            MATrace.WriteLine(MATrace.LogLevel.Info, "[DecryptDiskOnLinux:ProvisionFunction] selected disk name = " + disk.DiskName);

            // The worker is started after the list has been assigned, so it never sees the
            // previous click's list.
            provisionThread = new Thread(ProvisionFunction);
            provisionThread.Start();


            MATrace.WriteLine(MATrace.LogLevel.Info, "[DecryptDiskOnLinux:OnProvisionClicked] out");
        }

        /// <summary>
        /// Only raises _stopDecryption. The worker finishes its current chunk, leaves its loops,
        /// and restores the button and menus in decryptFunction's finally block.
        /// </summary>
        private void OnStopDecryptingClicked()
        {
            MATrace.WriteLine(MATrace.LogLevel.Info, "[DecryptDiskOnLinux:OnStopDecryptingClicked] in");

            if (decryptionThread != null && decryptionThread.IsAlive)
            {
                MATrace.WriteLine(MATrace.LogLevel.Info, "[DecryptDiskOnLinux:OnStopDecryptingClicked] want to stop decrypt thread...");
                _stopDecryption = true;
                return;
            }
            else
            {
                MATrace.WriteLine(MATrace.LogLevel.Info, "[DecryptDiskOnLinux:OnStopDecryptingClicked] there is no thread doing decryptionn, so no need to stop it");
            }

            MATrace.WriteLine(MATrace.LogLevel.Info, "[DecryptDiskOnLinux:OnStopDecryptingClicked] out");
        }

        /// <summary>
        /// Sets the Stop caption, the busy flags and the disabled controls on the UI thread before
        /// the worker starts. Because of this order, the worker's first UpdateEncryptionStatus call
        /// already sees _isDecrypting as true.
        /// </summary>
        private void OnDecryptClicked()
        {
            MATrace.WriteLine(MATrace.LogLevel.Info, "[DecryptDiskOnLinux:OnDecryptClicked] in");

            if (decryptionThread != null && decryptionThread.IsAlive)
            {
                MATrace.WriteLine(MATrace.LogLevel.Info, "[DecryptDiskOnLinux:OnDecryptClicked] there is a thread doing decryption. cannot new a thread to decryp");
                return;
            }
            else
            {
                MATrace.WriteLine(MATrace.LogLevel.Info, "[DecryptDiskOnLinux:OnDecryptClicked] want to start decrypt thread...");
                // Cleared before the new thread starts; otherwise a stop requested during an
                // earlier run would end this run before its first disk.
                _stopDecryption = false;

                actionButton.Text = Properties.Resources.MainMenu_Button_Stop;
                leftMenuStrip.Enabled = false;
                _isDecrypting = true;
                _isDecryptionfinished = false;
                diskSelection.EnableDiskPageSelection = false;


                decryptionThread = new Thread(new ThreadStart(decryptFunction));
                decryptionThread.Start();
            }


            MATrace.WriteLine(MATrace.LogLevel.Info, "[DecryptDiskOnLinux:OnDecryptClicked] out");
        }

        #region cherry pick from trunk
        /// <summary>
        /// Builds one flag per entry in DisksEncryptionStatus, so positions match disk indexes. It
        /// returns null when there is no selection or no status entry, and decryptFunction then
        /// does nothing.
        /// </summary>
        private bool[] GetDecrypFlags()
        {
            if (diskSelection == null || diskSelection.DisksEncryptionStatus == null
            || diskSelection.DisksEncryptionStatus.Length <= 0)
            {
                return null;
            }

            int len = diskSelection.DisksEncryptionStatus.Length;
            bool[] result = new bool[len];

            int selectedDiskIndex = diskSelection.SelectedDiskIndex();
            if (selectedDiskIndex == SELECT_ALL_DISKS)
            {
                MATrace.WriteLine(MATrace.LogLevel.Info, "all disk are selected to decrypted.");
                for (int i = 0; i < len; i++)
                {
                    // Example: three statuses where index 1 is a hardware disk give {true, false,
                    // true} when all disks are selected.
                    if (CanThisDiskBeDecrypted(i))
                    {
                        result[i] = true;
                    }

                    MATrace.WriteLine(MATrace.LogLevel.Info, string.Format("   disk {0} = disk{1}", i, result[i]));
                }
            }
            else
            {
                MATrace.WriteLine(MATrace.LogLevel.Info,
                    string.Format("specific disk({0}) are selected to decrypted.", selectedDiskIndex));
                // For a single selection only that index can become true. The array keeps its full
                // length so that decryptFunction's loop indexes stay aligned with the disks.
                if (CanThisDiskBeDecrypted(selectedDiskIndex) == true)
                {
                    result[selectedDiskIndex] = true;
                }

                MATrace.WriteLine(MATrace.LogLevel.Info, string.Format("   disk {0} = {1}", selectedDiskIndex, result[selectedDiskIndex]));
            }

            return result;
        }
        #endregion

        /// <summary>
        /// Scans DetectedDiskList and stops at the first owned disk whose remaining encrypted
        /// amount is not 0. Disks that are not owned are ignored. An empty list, or a list with no
        /// owned disks, gives true.
        /// </summary>
        private bool AreAllMyDisksDecrypted()
        {
            bool bHasUndecryptedDisk = false;

            foreach (DiskProperty aDisk in diskSelection.DetectedDiskList)
            {
                if (DiskPropertyUtil.IsMineByDiskID(aDisk.DiskID, diskSelection.KnownDiskList) && IsDiskFullyDecrypted(aDisk.DiskName) == false)
                {
                    bHasUndecryptedDisk = true;
                    break;
                }
            }

            return !bHasUndecryptedDisk;
        }

        /// <summary>
        /// Queries the library for every detected disk, owned or not, before checking ownership. It
        /// returns false at the first owned data disk that still has scratch space or reports an
        /// authenticated hardware state.
        /// </summary>
        private bool AreAllMyDataDisksDetached()
        {
            bool bHasMyDataDisk = false;

            foreach (DiskProperty aDisk in diskSelection.DetectedDiskList)
            {
                String strDevicePath = GetDevicePath(aDisk.DiskName);
                bool bIsSoftware = (ScratchSpaceLib.CheckSoftwareEncryption(strDevicePath) != (int)FADataType.DDriveAError.fail_disk_no_scratchspace);
                bool bIsHardware = (ScratchSpaceLib.IsHardwareEnabled(aDisk.SerialNumber) == (int)AuthenticationStatus.Authenticated);

                if (DiskPropertyUtil.IsMineByDiskID(aDisk.DiskID, diskSelection.KnownDiskList) && aDisk.Role == DiskRole.Data)
                {
                    if (bIsSoftware || bIsHardware)
                    {
                        bHasMyDataDisk = true;
                        break;
                    }
                }
            }

            return !bHasMyDataDisk;
        }

        /// <summary>
        /// A null or empty name gives false, so a disk without a name never counts as decrypted.
        /// Otherwise the disk counts as decrypted only when the library reports a remaining
        /// encrypted amount of exactly 0 for its /dev path.
        /// </summary>
        private bool IsDiskFullyDecrypted(String diskName)
        {
            if (string.IsNullOrEmpty(diskName))
            {
                return false;
            }

            String devicePath = GetDevicePath(diskName);

            ulong EncryptionAmount = ScratchSpaceLib.DiskEncryptionAmount(devicePath);

            if (EncryptionAmount == 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Runs on the decryption thread. It decrypts the flagged disks one at a time in index
        /// order and checks the stop flag before each one. Whatever happens, the finally block
        /// clears the busy flags, restores the UI through Invoke, and may close the form in
        /// auto-login mode.
        /// </summary>
        private void decryptFunction()
        {
            MATrace.WriteLine(MATrace.LogLevel.Info, "[DecryptDiskOnLinux:decryptFunction] in");

            try
            {
                bool[] decrypFlags = GetDecrypFlags();
                if (decrypFlags != null)
                {

                    for (int i = 0; i < decrypFlags.Length; ++i)
                    {
                        // The stop check comes before each disk, so a stop during disk 0 prevents
                        // disks 1 and later from starting at all.
                        if (_stopDecryption)
                        {
                            break;
                        }

                        if (decrypFlags[i])
                        {
                            DecryptDisk(i);
                        }


                    }
                }
            }
            catch (Exception e)
            {
                MATrace.WriteLine(MATrace.LogLevel.Info,
                    "[DecryptDiskOnLinux:decryptFunction] excption: " + e.ToString());
            }
            finally
            {
                MATrace.WriteLine(MATrace.LogLevel.Info,
                    "[DecryptDiskOnLinux:decryptFunction] finally...");
                // The flags are cleared before the Invoke below, so the button update it triggers
                // sees _isDecrypting as false and shows a decrypt or follow-up action instead of
                // Stop.
                _isDecryptionfinished = true;
                _isDecrypting = false;

                MATrace.WriteLine(MATrace.LogLevel.Info,
                    "[DecryptDiskOnLinux:decryptFunction] change UI by invoke");
                if (actionButton != null)
                {
                    // Windows Forms controls must be changed on the thread that created them.
                    // Invoke runs the lambda there and blocks this worker until it finishes.
                    actionButton.Invoke((MethodInvoker)(() =>
                    {
                        leftMenuStrip.Enabled = true;
                        diskSelection.EnableDiskPageSelection = true;
                        SetActionButtonAccordingToCurrentState();
                    }));
                }


                MATrace.WriteLine(MATrace.LogLevel.Info,
                    "[DecryptDiskOnLinux:decryptFunction] Decryption finished");


                /*Run This If Automatic login and Recovery is enabled.*/
                if (IsMagicUserAutoLoginAndRunDecyptingDisk == true && _isDecryptionfinished)
                {
                   // Only in auto-login mode: the process exit code is set and the form that owns
                   // the button is closed through Invoke.
                   MATrace.WriteLine(MATrace.LogLevel.Info, "[DecryptDiskOnLinux:decryptFunction] Close Recovery Console Form.");
                   System.Environment.ExitCode = 2;
                   this.actionButton.Invoke((MethodInvoker)(() => this.actionButton.FindForm().Close()));
                }
            }

            MATrace.WriteLine(MATrace.LogLevel.Info, "[DecryptDiskOnLinux:decryptFunction] <<<");
        }

        // to decrypt a disk (on Linux).
        /* 
         * return true indicates that:
         * @1 the disk no needed to decrypt;
         * @2 the disk have been decrypted fully;
         * otherwise, disk isn't decrypted whole thing.
         */
        private bool DecryptDisk(int selectedDisk)
        {
            MATrace.WriteLine(MATrace.LogLevel.Info, String.Format("[DecryptDiskOnLinux:DecryptDisk] in"));

            // An index outside the status array returns before the try block, so no status update,
            // teardown or loop-device detach takes place.
            if (selectedDisk >= diskSelection.DisksEncryptionStatus.Length || selectedDisk < 0 )
            {
                return false;
            }

            bool bRetIsDiskDecrypted = false;
            long nHadDecryptedTimes = 0; // to record how many times had decrypted
            DiskEncryptionStatus _DiskStatus = null;
            // Starting at 1 makes the while loop run at least once. A 0 returned by
            // DecryptDiskWithMAed ends the loop and is what the finally block takes as full
            // decryption. If no usable status is found, the value stays 1 and the method returns
            // false.
            ulong startedBFSC = 1; // for inner loop to use 

            String scratchSpacePath = "";
            int reportAction = 0; // 0 nothing, 1 for makind this object visible
            TimeSpan Instant = new TimeSpan(0);
            ulong diskSize = 0;
            ulong amountToBeDecrypte = 0;
            string strMAedFullPath = string.Empty;

            try
            {
                MATrace.WriteLine(MATrace.LogLevel.Info,
                    "[DecryptDiskOnLinux:DecryptDisk] selectedDiskIndex = " + selectedDisk);

                // A null status or one with DiskSize 0 is skipped. The loop never runs, but the
                // finally block still sends an update with zero sizes.
                if (diskSelection.DisksEncryptionStatus[selectedDisk] != null
                    && diskSelection.DisksEncryptionStatus[selectedDisk].DiskSize > 0)
                {
                    _DiskStatus = diskSelection.DisksEncryptionStatus[selectedDisk];
                }


                if (_DiskStatus != null)
                {
                    // GetMAed returns the same device name for the same disk name every time, so
                    // resumed runs reuse it.
                    String strMAed = GetMAed(_DiskStatus.DiskName);
                    strMAedFullPath = m_strMAedPathPrefix + strMAed;
                    MATrace.WriteLine(MATrace.LogLevel.Info, "[DecryptDiskOnLinux:DecryptDisk] strMAedFullPath=" + strMAedFullPath);

                    // Returns the disk's /dev path after running the mount script. It returns an
                    // empty string if the status has no name or the name fails IsSafeDiskName.
                    scratchSpacePath = MountDisk(_DiskStatus, strMAed);

                    // in the new FAPI, much decryption info will be reset after each time FAScratchSpaceBeingDecryptWithMAed() is called.
                    // so, we need resave the enc status if it's resuming decrypt.
                    int scratchAction = ScratchSpaceLib.ScratchEncryptionAction(scratchSpacePath);
                    if (scratchAction == (int)FADataType.EncryptionStatus.LanraLioEncrypted)
                    {
                        // Rewritten before the reads below, so _EncryptionAction picks up the
                        // Encrypting value instead of Encrypted.
                        ScratchSpaceLib.SetScratchEncryptionAction(scratchSpacePath, (int)FADataType.EncryptionStatus.LanraLioEncrypting);
                    }

                    _StartTime = DateTime.UtcNow;
                    // A nonzero action makes UpdateEncryptionStatus stamp StartTime, ReportTime
                    // and InstantTime on the periodic updates inside the loop.
                    reportAction = 1;

                    _EncryptSize = ScratchSpaceLib.DiskEncryptionAmount(scratchSpacePath);
                    _EncryptionType = ScratchSpaceLib.ScratchEncryptionType(scratchSpacePath);
                    _EncryptionAction = ScratchSpaceLib.ScratchEncryptionAction(scratchSpacePath);

                    MATrace.WriteLine(MATrace.LogLevel.Info,
                        "[DecryptDiskOnLinux:DecryptDisk] " + "_EncryptSize=" + _EncryptSize
                        + ", _EncryptionType=" + _EncryptionType
                        + ", _EncryptionAction=" + _EncryptionAction
                        + ", _BFSC=" + startedBFSC
                        + ", _stopDecryption=" + _stopDecryption);

                    // The library size minus 4096 is passed on as _diskSize.
                    // UpdateEncryptionStatus later multiplies it by 512.
                    diskSize = ScratchSpaceLib.DiskSize(scratchSpacePath) - 4096;
                    // Read once before the loop and passed to UpdateEncryptionStatus as
                    // _startingBFSC, so StartingEncryptState reflects the amount at the start of
                    // this disk's run, not the current amount.
                    amountToBeDecrypte = ScratchSpaceLib.DiskEncryptionAmount(scratchSpacePath);

                    while (_stopDecryption == false && startedBFSC > 0)
                    {
                        DateTime procBeginTime = DateTime.UtcNow;

                        // Each call handles one chunk and returns the next start value, and the
                        // by-ref fields are updated along the way. Instant records only the
                        // duration of the latest call.
                        startedBFSC = ScratchSpaceLib.DecryptDiskWithMAed(strMAedFullPath, scratchSpacePath,
                            ref _EncryptionType, ref _EncryptionAction, ref _EncryptSize);

                        DateTime procEndTime = DateTime.UtcNow;
                        Instant = procEndTime - procBeginTime;

                        nHadDecryptedTimes++;
                        // The status is pushed only on every 20th call, for example after calls 20
                        // and 40. Progress shown between those points can lag by up to 19 chunks.
                        if (nHadDecryptedTimes % 20 == 0)
                        {
                            MATrace.WriteLine(MATrace.LogLevel.Info, "_BFSC=" + startedBFSC);
                         UpdateEncryptionStatus( scratchSpacePath, diskSelection,
                           selectedDisk, Instant,
                           reportAction, ref diskSelection.DisksEncryptionStatus[selectedDisk],
                           amountToBeDecrypte, diskSize);
                        }

                    }// end while
                }

            } // end try
            catch (Exception e)
            {
                MATrace.WriteLine(MATrace.LogLevel.Info,
                    String.Format("DecryptDisk({0}) excption: {1}", selectedDisk, e.ToString()));
            }
            finally
            {
                MATrace.WriteLine(MATrace.LogLevel.Info,
                    "DecryptDisk() finally...");

                // Cleared so that the final update keeps the last StartTime, ReportTime and
                // InstantTime instead of stamping new ones.
                reportAction = 0;

                if (startedBFSC == 0)
                {
                    MATrace.WriteLine(MATrace.LogLevel.Info, string.Format("Decryption a disk({0}) finished",
                        selectedDisk));
                    bRetIsDiskDecrypted = true;
                }

                // Runs after a normal finish, a stop or an exception, so the status array always
                // gets this disk's last known sizes and mode.
                UpdateEncryptionStatus(scratchSpacePath, diskSelection,
                    selectedDisk, Instant,
                    reportAction, ref diskSelection.DisksEncryptionStatus[selectedDisk],
                    amountToBeDecrypte, diskSize);

                // Called on every exit from the try block, whether or not a device was mounted.
                ScratchSpaceLib.DecryptDiskTearDown();

                // Detaches the loop device with "losetup -d" on the device path. This happens only
                // when a status was found and the path was built, that is, only when GetMAed ran.
                if (_DiskStatus != null && String.Empty != strMAedFullPath)
                {
                    MATrace.WriteLine(MATrace.LogLevel.Info, "unmount MAed3");

                    String strParameter = "-d " + strMAedFullPath;

                    MATrace.WriteLine(MATrace.LogLevel.Info, "ExecuteShellScriptInLinux: /bin/losetup "+strParameter);

                    LanraLio.Util.ExecuteShellScriptInLinux("/bin/losetup",
                        strParameter);

                    _DiskStatus = null;
                }

                MATrace.WriteLine(MATrace.LogLevel.Info,
                    String.Format("DecryptDisk({0}) <<<", selectedDisk));
            }
            return bRetIsDiskDecrypted;
        }

        #region Update a disk encyrption status
        /// <summary>
        /// Overwrites the given status from the shared decryption fields and pushes it back with
        /// UpdateSpecificDiskStatus. Sizes are multiplied by 512; for example a _diskSize of 1000
        /// becomes 512000. The action read from the library is then replaced by InstallAllDecrypt
        /// during a run, or by SystemErrorForceDecrypt once a run has finished. Exceptions are only
        /// traced.
        /// </summary>
        private void UpdateEncryptionStatus(string disk, DiskSelection diskSelect, int diskIndex, TimeSpan Instant, int action, ref DiskEncryptionStatus status, ulong _startingBFSC, ulong _diskSize)
        {
            try
            {
                status.DiskSize = _diskSize * 512;
                status.EncryptedSize = _EncryptSize * 512;

                status.EncryptionMode = (EncryptionType)(_EncryptionType);
                status.Encrypting = (EncryptionStatus)(_EncryptionAction);

                if (_isDecrypting)
                {
                    status.Encrypting = EncryptionStatus.InstallAllDecrypt;
                }
                // This check runs after the decrypting check, so if both flags were true the
                // finished value would win.
                if (_isDecryptionfinished)
                {
                    status.Encrypting = EncryptionStatus.SystemErrorForceDecrypt;
                }

                // The amount recorded before the loop, multiplied by 512, for example 200 becomes
                // 102400.
                status.StartingEncryptState = _startingBFSC * 512;

                // Timestamps are written only for periodic updates; the final update in
                // DecryptDisk passes action 0 and keeps the earlier values.
                if (action != 0)
                {
                    status.StartTime = _StartTime;
                    status.ReportTime = DateTime.UtcNow;
                }

                if (action != 0)
                {
                    status.InstantTime = Instant;
                }

                diskSelect.UpdateSpecificDiskStatus(diskIndex, status);
            }
            catch (Exception e)
            {
                MATrace.WriteLine(MATrace.LogLevel.Info,
                    "UpdateStatus" + e.ToString());
            }
        }
        #endregion

        /// <summary>
        /// Looks up the disk name and, if it is new, gives it an index equal to the number of names
        /// already mapped plus the start value. Example: "sda" first gets 0 + 3, so "ed3"; "sdb"
        /// then gets "ed4"; "sda" again returns "ed3".
        /// </summary>
        private String GetMAed(String strDiskName)
        {
            int nMAedIndex = 0;

            if (m_dictDiskMAedList.TryGetValue(strDiskName, out nMAedIndex) == false)
            {
                nMAedIndex = (m_dictDiskMAedList.Count) + m_nMAedIndexStart;
                m_dictDiskMAedList.Add(strDiskName, nMAedIndex);
            }

            String strMAed = m_strMAedPrefix + nMAedIndex;

            MATrace.WriteLine(MATrace.LogLevel.Info,"[DecryptDiskOnLinux:GetMAed] The disk(" + strDiskName + ") uses the " + strMAed);

            return strMAed;

        }

        /// <summary>
        /// Accepts only letters or digits as defined by char.IsLetterOrDigit, plus '_', '-', '/'
        /// and '.'. A name with a space or any other character is rejected. This matters because
        /// MountDisk joins the name into a space-separated script argument.
        /// </summary>
        private static bool IsSafeDiskName(String diskName)
        {
            foreach (char c in diskName)
            {
                if (!(char.IsLetterOrDigit(c) || c == '_' || c == '-' || c == '/' || c == '.'))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Runs the mount script with the device name and the disk name, then returns the disk's
        /// /dev path. A null status, a missing name or a rejected name returns an empty string
        /// without running the script. The script's output is not checked.
        /// </summary>
        private String MountDisk(DiskEncryptionStatus diskStatus, String strMAed)
        {
            String devicePath = string.Empty;

            if (diskStatus == null || String.IsNullOrEmpty(diskStatus.DiskName))
            {
                return devicePath;
            }

            MATrace.WriteLine(MATrace.LogLevel.Info, "[DecryptDiskOnLinux:MountDisk] diskStatus: , Caption: " + diskStatus.Caption
                + ", DiskName: " + diskStatus.DiskName
                + ", DiskSize: " + diskStatus.DiskSize
                + ", DriveInfomation: " + diskStatus.DriveInfomation[0].PartitionDriveLetter
                + ", EncryptedSize: " + diskStatus.EncryptedSize
                + ", Encrypting: " + diskStatus.Encrypting
                + ", EncryptionMode: " + diskStatus.EncryptionMode
                + ", FIPSEnabled: " + diskStatus.FIPSEnabled
                + ", InstantTime: " + diskStatus.InstantTime
                + ", IsHardware: " + diskStatus.IsHardware
                + ", ReportTime: " + diskStatus.ReportTime
                + ", StartTime: " + diskStatus.StartTime
                + ", StartingEncryptState: " + diskStatus.StartingEncryptState);

            // Checked before the parameter string is built, so a rejected name never reaches the
            // script.
            if (!IsSafeDiskName(diskStatus.DiskName))
            {
                MATrace.WriteLine(MATrace.LogLevel.Info, "[DecryptDiskOnLinux:MountDisk] refuse to mount the disk with an unexpected name " + diskStatus.DiskName);
                return devicePath;
            }

            MATrace.WriteLine(MATrace.LogLevel.Info, "[DecryptDiskOnLinux:MountDisk] start to mount the disk " + diskStatus.DiskName);

            // The arguments are joined with single spaces in fixed positions, for example "0 ed3
            // dummy sda -1".
            string parameter = "0" + " " + strMAed + " "
             + "dummy" + " "
             + diskStatus.DiskName + " " + "-1";

            MATrace.WriteLine(MATrace.LogLevel.Info, "[DecryptDiskOnLinux:MountDisk] ExecuteShellScriptInLinux: strParameter = " + parameter);
            LanraLio.Util.ExecuteShellScriptInLinux("/bin/MountEncryptedDisk.sh",
                parameter);

            // The returned path is derived from the disk name alone, whatever the script did.
            devicePath = GetDevicePath(diskStatus.DiskName);

            MATrace.WriteLine(MATrace.LogLevel.Info, "[DecryptDiskOnLinux:MountDisk] after mounting disk, the devicePath = " + devicePath);

            return devicePath;

        }


        #region provison function


        /// <summary>
        /// Copies DiskID and SerialNumber from each disk, in order, into the identities sent to the
        /// server. ProvisionFunction later pairs GetDiskList[i] with disksWantToProvision[i], so
        /// the order must be kept. If an exception occurs, the entries built so far are returned.
        /// </summary>
        private List<DiskIdentity> ConvertToListtoServer(List<DiskProperty> disksWantToProvision)
        {
            List<DiskIdentity> DiskIDentityList = new List<DiskIdentity>();            

            try
            {
                foreach (DiskProperty d in disksWantToProvision)
                {
                    DiskIdentity aDisk = new DiskIdentity();
                    aDisk.DiskID = d.DiskID;
                    aDisk.DiskSN = d.SerialNumber;
                    DiskIDentityList.Add(aDisk);
                }
            }
            catch (Exception e)
            {
                MATrace.WriteLine(MATrace.LogLevel.Info, e.ToString());               
            }

            return DiskIDentityList;
        }

        /// <summary>
        /// Maps a requested cipher to one chosen by the FIPS flag and the key-size policy. Example:
        /// AES_CBC_256 with FIPS 0 becomes AES_LRW_128 when the policy is the 128 value, otherwise
        /// AES_XTS_256. With FIPS 1 it becomes AES_FIPS_256 whatever the policy says. Types not
        /// listed are returned unchanged.
        /// </summary>
        public CydaNia.EncryptionType SetEncKeySizeByPolicy(CydaNia.EncryptionType encType, int EnabledFips)
        {
            bool bKeySize = false;
            try
            {
                PolicyValueString keySizePolicy = (PolicyValueString)RecoveryUI.serverComm.GetPolicy(PolicyIndex.TM_FDE_ENCRYPTION_KEYSIZE);

                if (keySizePolicy != null)
                {
                    // The policy string is compared case-insensitively with the 128 key-size
                    // value. A missing policy, another value or an exception leaves bKeySize
                    // false, which selects the larger variants.
                    bKeySize = (((PolicyValueString)keySizePolicy).Value.ToLowerInvariant() == "EncryptionKeySize_128".ToLowerInvariant()) ? true : false;

                }                
            }
            catch (Exception e)
            {
                MATrace.WriteLine(MATrace.LogLevel.Info, string.Format("[DrAService][SetEncKeySizeByPolicy] Get Encryption Key size failed with exception => {0} ", e.Message.ToString()));                
            }

            // Only a flag of exactly 1 uses the FIPS mapping. Any other value, including an error
            // code, goes through the non-FIPS switch.
            if (1 == EnabledFips)
            {
                switch (encType)
                {
                    case EncryptionType.AES_CBC_256:
                    case EncryptionType.AES_ECB_256:
                    case EncryptionType.AES_FIPS_256:
                        encType = EncryptionType.AES_FIPS_256;
                        break;
                    case EncryptionType.AES_FIPS_128:
                    case EncryptionType.AES_FIPS_256_ECB_FeedbackByTpm:
                    case EncryptionType.AES_FIPS_XTS_256:
                        encType = (bKeySize==true) ? EncryptionType.AES_FIPS_128 : EncryptionType.AES_FIPS_XTS_256;                        
                        break;
                    default:
                        break;
                }
            }
            else
            {
                switch (encType)
                {
                    case EncryptionType.AES_CBC_256:
                    case EncryptionType.AES_ECB_256:
                    case EncryptionType.AES_FIPS_256:
                    case EncryptionType.AES_LRW_128:
                    case EncryptionType.AES_LRW_256:
                    case EncryptionType.AES_XTS_256:                       
                        encType = (bKeySize == true) ? EncryptionType.AES_LRW_128 : EncryptionType.AES_XTS_256;                       
                        break;
                    case EncryptionType.AES_FIPS_128:
                    case EncryptionType.AES_FIPS_256_ECB_FeedbackByTpm:
                    case EncryptionType.AES_FIPS_XTS_256:
                        encType = (bKeySize == true) ? EncryptionType.AES_FIPS_128 : EncryptionType.AES_FIPS_XTS_256;                                          
                        break;
                    default:
                        break;
                }
            }
            MATrace.WriteLine(MATrace.LogLevel.Info, string.Format("[DrAService][SetEncKeySizeByPolicy] , EncryptionType is {0}: ", ((CydaNia.EncryptionType)(encType)).ToString()));
            return encType;
        }

        /// <summary>
        /// Writes short scratch space to the software disk at its /dev path. With bypass on, the
        /// plain key is passed Base64-encoded together with its character count and flag 1, so a
        /// 32-byte key gives 44 characters. A null key with bypass on fails without calling the
        /// library. Only a return code equal to FADataType.success counts as success.
        /// </summary>
        private bool ProvisionSoftwareDisk(int enableFips, bool enableBypass, int EncryptionAction,int EncType, string deviceID, byte[] DEK, DiskProperty aDisk,string groupGuid)
        {
            using (MALog malog = new MALog())
            {
                malog.Debug(String.Format("Write short scratch space to the software disk: DiskName={0}, DiskId={1}, SN={2}"
                    , aDisk.DiskName, aDisk.DiskID, aDisk.SerialNumber));

                bool bRetResult = false;
                int WriteScratchSpaceRetCode;
                string devicePath = (m_strMAedPathPrefix + aDisk.DiskName);

                if (enableBypass)
                {
                    if (DEK != null)
                    {
                        string b64 = Convert.ToBase64String(DEK);
                        WriteScratchSpaceRetCode = ScratchSpaceLib.ProvisionDiskWithoutDriver(devicePath, groupGuid, deviceID, aDisk.DiskID, b64, b64.Length, EncryptionAction, EncType, 1,enableFips);
                    }
                    else
                    {
                        malog.Error("Disk plain key is null.");
                        WriteScratchSpaceRetCode = (int)FADataType.fail;
                    }

                }
                else
                {
                    WriteScratchSpaceRetCode = ScratchSpaceLib.ProvisionDiskWithoutDriver(devicePath, groupGuid, deviceID, aDisk.DiskID, null, 0, EncryptionAction, EncType, 0,enableFips);
                }

                // Codes other than fail and success match neither branch, so bRetResult stays
                // false and nothing is logged.
                if (WriteScratchSpaceRetCode == (int)FADataType.fail)
                {
                    malog.Debug("Failed to ProvisionDiskWithoutDriver()");
                    bRetResult = false;
                }
                else if (WriteScratchSpaceRetCode == (int)FADataType.success)
                {
                    malog.Debug("ProvisionSoftwareDisk() successfully");
                    bRetResult = true;
                }

                return bRetResult;
            }
        }

        /// <summary>
        /// Installs to the drive by serial number. On success it stores the disk's DiskID as UTF-8
        /// bytes in a drive file named "DiskID"; for example "ABC" gives 3 bytes. The result of
        /// that write is not checked, so success depends on the install call alone.
        /// </summary>
        private bool ProvisionHardwareDisk(DiskProperty aDisk)
        {
            using (MALog malog = new MALog())
            {
                malog.Debug("Want to provision the hardward disk: DiskID=" + aDisk.DiskID + ", SN=" + aDisk.SerialNumber);

                bool bRetResult = false;
                // DTLInstallToDisk
                int provisionHardwareDiskRetCode = ScratchSpaceLib.DTLInstallToDisk("", aDisk.SerialNumber,false);
                if (provisionHardwareDiskRetCode == (int)FADataType.fail)
                {
                    malog.Error("Failed to DTLInstallToDisk().");
                    bRetResult = false;
                }
                else if (provisionHardwareDiskRetCode == (int)FADataType.success)
                {
                    // Write diskID to SED
                    byte[] bytes = Encoding.UTF8.GetBytes(aDisk.DiskID);
                    ScratchSpaceLib.WriteDriveFileToDisk("DiskID", bytes, bytes.Length, aDisk.SerialNumber);

                    bRetResult = true;

                    malog.Debug("ProvisionHardwareDisk() successfully");
                }

                MATrace.WriteLine(MATrace.LogLevel.Info, "[DecryptDiskOnLinux:ProvisionHardwareDisk()] out");
                return bRetResult;
            }
        }

        /// <summary>
        /// Copies the identifying fields into a new object, so that entries in the failure list do
        /// not share an object with ProvisionDiskList, then sets the error code. A null source
        /// returns an empty object without the error code.
        /// </summary>
        private DiskProperty NewFailedDiskObj(DiskProperty sourceDisk,int errorCode)
        {
            DiskProperty disk = new DiskProperty();

            if (sourceDisk == null)
            {
                return disk;
            }

            disk.DiskName = sourceDisk.DiskName;
            disk.DiskIndex = sourceDisk.DiskIndex;
            disk.DiskID = sourceDisk.DiskID;
            disk.SerialNumber = sourceDisk.SerialNumber;
            disk.Role = sourceDisk.Role;
            disk.Type = sourceDisk.Type;
            disk.Encryption = sourceDisk.Encryption;
            disk.ScratchSpace = sourceDisk.ScratchSpace;

            disk.ErrorCode = errorCode;
            return disk;
        }

        /// <summary>
        /// Runs on the provisioning thread. It first registers the listed disks with the server
        /// using the hashed key. On failure it records per-disk error codes and shows a dialog. On
        /// success it replaces serverComm, reads the FIPS, bypass, action and cipher settings, and
        /// provisions each returned disk in list order. The finally block restores the UI through
        /// Invoke and then clears IsRunningProvision.
        /// </summary>
        private void ProvisionFunction()
        {
            using (MALog malog = new MALog())
            {
                /* 1st:  talk to server to get enabled info*/
                // for sending id to Server
                try
                {
                    IsRunningProvision = true;
                    FailedProvisionDiskList = new List<DiskProperty>();

                    List<DiskProperty> disksWantToProvision = ProvisionDiskList;

                    List<DiskIdentity> DiskIDentityList = ConvertToListtoServer(disksWantToProvision);                  

                    AesKey hashedDEK = HashedDEK();

                    malog.Debug("Start to provision disks to server");

                    ServerInstall serverInstaller = new ServerInstall();
                    InstallStatus resultStatus = serverInstaller.InstallDisks(RecoveryUI.serverComm.ServerHostname, RecoveryUI.serverComm.GetServerData, hashedDEK, DiskIDentityList);

                    if (resultStatus.Success == false)
                    {
                        malog.Error(string.Format("Failed to provision disks to server with reason: {0}, ResponseCode={1}", resultStatus.Reason(), resultStatus.GetResponseCode));
                        // Assigns the same list object, so the ErrorCode writes below change the
                        // disks in ProvisionDiskList.
                        this.FailedProvisionDiskList = this.ProvisionDiskList;

                        if (resultStatus.GetDiskList != null && resultStatus.GetDiskList.Count > 0)
                        {
                            // Error codes are assigned by position. GetDiskList needs at least as
                            // many entries as the failed list, or the indexing throws and the
                            // catch below only logs it.
                            int errorCodeIndex = 0;
                            foreach (DiskProperty failedDisk in this.FailedProvisionDiskList)
                            {
                                failedDisk.ErrorCode = resultStatus.GetDiskList[errorCodeIndex].Response;
                                errorCodeIndex++;
                            }
                        }
                        else
                        {
                            foreach (DiskProperty failedDisk in this.FailedProvisionDiskList)
                            {
                                failedDisk.ErrorCode = resultStatus.GetResponseCode;
                            }
                        }

                        // Only the unsupported-server-version code gets its own message. Every
                        // other code is appended to a generic provision failure message.
                        if (resultStatus.GetResponseCode == (int)CydaNia.ServerCommunications.InternalReturnCodeNo.NotSupportPolicyserverVersion)
                        {
                              MAMessageBox.Show(Properties.Resources.Not_Support_Policyserver_Version, Properties.Resources.MainMenu_FDE_, System.Windows.Forms.MessageBoxButtons.OK);
                        }
                        else
                        {
                              MAMessageBox.Show(Properties.Resources.General_Provision_Failed_With_RetCode + resultStatus.GetResponseCode, Properties.Resources.MainMenu_FDE_, System.Windows.Forms.MessageBoxButtons.OK);
                        }
                    }
                    else
                    {
                        malog.Debug(String.Format("Provision disks to server successfully."));
    
                        // Reinit _serverComm and flashersave.
                        RecoveryUI.serverComm = new CydaNia.ServerCommunications(CydaNia.ApplicationIndex.LanraLioRecovery, resultStatus.GetServerData, false);


                   /*2nd: then operate disk*/
                    var serviceInterface = new LanraLio.LanraLioScratchSpace();
                    // serverComm has just been replaced with the server data returned here. All
                    // later policy reads and the DeviceID and DeviceGroupGUID values come from
                    // that new object.
                    serviceInterface.ServerData = resultStatus.GetServerData;

                    // variables for  performing the installation
                    int enabledFips = GetSystemDiskEnableFipsFlag();
                    // The FIPS flag follows the system disk in KnownDiskList and is passed both to
                    // SetEncKeySizeByPolicy and to each software provision.
                    malog.Debug("enableFips: " + enabledFips);


                    bool enableBypass = false; // will cause MBR replacement with startup loader application
                    // A missing policy or one set to false leaves bypass off. The software
                    // provision then passes no key.
                    var bypassPolicy = (PolicyValueBool)RecoveryUI.serverComm.GetPolicy(PolicyIndex.LANRALIO_PREBOOTBYPASS_CLIENT_COMPUTER);


                    if (bypassPolicy != null && bypassPolicy.Value == true)
                    {
                        enableBypass = true; // Bypass Policy is SET!
                    }


                    int encryptionAction = (int)CydaNia.LanraLio.PolicyUtil.GetEncryptionStatusFromPolicy(RecoveryUI.serverComm);


                    malog.Debug("enableBypass: " + enableBypass);
                    malog.Debug("encryptionAction: " + encryptionAction);

                    // The default cipher is AES_CBC_256, but the policy mapping always replaces it
                    // with a listed variant. With FIPS 0 that is AES_LRW_128 or AES_XTS_256.
                    EncryptionType encryptionType = EncryptionType.AES_CBC_256; // default cipher
                    encryptionType = SetEncKeySizeByPolicy(encryptionType, enabledFips);
                    malog.Debug("encryptionType: " + encryptionType);  

                    // Index i points to both the server's list and disksWantToProvision, so both
                    // lists must have the same order and length.
                    for (int i = 0; i < resultStatus.GetDiskList.Count; i++)
                    {
                        malog.Debug("resultStatus.GetDiskList[" + i + "]: " + CydaNia.Disk.Disk.DiskIdentityToString(resultStatus.GetDiskList[i]));

                        // Any Response value other than FADataType.fail is logged and recorded as
                        // a failure with that code. The key-handling branch runs only when
                        // Response equals FADataType.fail and a non-empty key was returned.
                        if (resultStatus.GetDiskList[i].Response != (int)FADataType.fail) //Log the failure and show message.
                        {
                            malog.Error("resultStatus.GetDiskList[" + i + "]: " + "fail to provision to server");
                            this.FailedProvisionDiskList.Add(NewFailedDiskObj(disksWantToProvision[i],resultStatus.GetDiskList[i].Response));
                            MAMessageBox.Show(String.Format(Properties.Resources.General_Provision_Failed_With_RetCode + resultStatus.GetResponseCode), Properties.Resources.MainMenu_FDE_, System.Windows.Forms.MessageBoxButtons.OK);
                        }
                        else if (resultStatus.GetDiskList[i].DiskEncryptionKey != null && resultStatus.GetDiskList[i].DiskEncryptionKey.Length > 0)
                        {
                            // aDisk is the same object as the entry in ProvisionDiskList. The
                            // DiskID, error code, scratch space and role written below change that
                            // entry directly.
                            DiskProperty aDisk = disksWantToProvision[i];

                            DiskEncryptionStatus aDiskStatus = DiskPropertyUtil.GetDiskStatusByDiskName(aDisk.DiskName, diskSelection.DisksEncryptionStatus);

                            aDisk.DiskID = resultStatus.GetDiskList[i].DiskID; // update the DiskID in another case don't have DiskID
                            aDisk.ErrorCode = resultStatus.GetDiskList[i].Response;

                            aDisk.ScratchSpace = DiskScratchSpace.Short;
                            // Every provisioned disk is marked as a Data disk with short scratch
                            // space, whatever role it had before.
                            aDisk.Role = DiskRole.Data;

                            bool isResultSuccess = false;

                            if (aDisk.Type == DiskModel.Software)
                            {

                                // The key returned by the server is decrypted with the same hashed
                                // key that was sent in InstallDisks.
                                byte[] plainKey = (resultStatus.GetDiskList[i].DiskEncryptionKey == null) ? null : CydaNia.Cryptography.Cryptography.AesDecryptPadded(resultStatus.GetDiskList[i].DiskEncryptionKey, hashedDEK);
                                isResultSuccess = ProvisionSoftwareDisk(enabledFips, enableBypass, encryptionAction, (int)encryptionType, RecoveryUI.serverComm.DeviceID, plainKey, aDisk, RecoveryUI.serverComm.DeviceGroupGUID);
                                aDisk.Encryption = DiskEncryption.Software;
                                aDisk.ScratchSpace = DiskScratchSpace.Short;
                            }
                            else if (aDisk.Type == DiskModel.Hardware)
                            {
                                isResultSuccess = ProvisionHardwareDisk(aDisk);
                                aDisk.Encryption = DiskEncryption.Hardware;
                                aDisk.ScratchSpace = DiskScratchSpace.Short;
                            }


                            // On success, KnownDiskList gets the disk added or updated by DiskID,
                            // DetectedDiskList is updated by name, and the disk's status takes the
                            // policy's encryption action. This lets later button updates treat the
                            // disk as owned.
                            if (isResultSuccess)
                            {
                                // update current disk table with matching disk name.
                                if (DiskPropertyUtil.IsMineByDiskID(aDisk.DiskID, diskSelection.KnownDiskList) == false)
                                {
                                    malog.Debug("Add Disk " + aDisk.DiskName + " to diskSelection.KnownDiskList");
                                    diskSelection.KnownDiskList.Add(aDisk);
                                }
                                else
                                {
                                    malog.Debug("Modify diskSelection.KnownDiskList for " + aDisk.DiskID);
                                    diskSelection.UpdateKnownDisksList(DiskPropertyUtil.SetDiskPropertyByDiskID(aDisk.DiskID,
                                        diskSelection.KnownDiskList, aDisk));
                                }

                                diskSelection.UpdateDetectedDisksList(DiskPropertyUtil.SetDiskPropertyByDiskName(aDisk.DiskName, diskSelection.DetectedDiskList, aDisk));
                                aDiskStatus.Encrypting = (EncryptionStatus)encryptionAction;
                            }
                            else
                            {
                                malog.Error("Failed to enable FDE for disk: " + aDisk.DiskName);
                                // A local provisioning failure is recorded with its own error
                                // code, separate from server-side failures.
                                this.FailedProvisionDiskList.Add(NewFailedDiskObj(disksWantToProvision[i], (int)FADataType.DDriveAError.enablefde_disk_fail));
                                MAMessageBox.Show(String.Format(Properties.Resources.Provision_Failed_Cannot_Enable_FDE), Properties.Resources.MainMenu_FDE_, System.Windows.Forms.MessageBoxButtons.OK);
                            }
                        }
                        else
                        {
                            // A returned entry without a key is recorded as a failure, and a
                            // dialog names the disk.
                            malog.Error("resultStatus.GetDiskList[" + i + "]: " + "Can't get key from server for Disk " + disksWantToProvision[i].DiskName);
                            this.FailedProvisionDiskList.Add(NewFailedDiskObj(disksWantToProvision[i], (int)CydaNia.ServerCommunications.InternalReturnCodeNo.DeviceNoLongerExist));
                            MAMessageBox.Show(String.Format(Properties.Resources.Provision_Failed_Cannot_Get_DEK, disksWantToProvision[i].DiskName), Properties.Resources.MainMenu_FDE_, System.Windows.Forms.MessageBoxButtons.OK);
                        }
                    }
                    }// eof server sucessful result
                    malog.Debug("_knownDiskTable count=" + diskSelection.KnownDiskList.Count
                        + " due to provision disk");
                    for (int i = 0; i < diskSelection.KnownDiskList.Count; i++)
                    {
                        malog.Debug("KnownDiskTable["+i+"]: " + diskSelection.KnownDiskList[i].ToString());
                    }

                    malog.Debug("_detectDiskTable count=" + diskSelection.DetectedDiskList.Count
                        + " due to provision disk");
                    for (int i = 0; i < diskSelection.DetectedDiskList.Count; i++)
                    {
                        malog.Debug("DetectDiskTable[" + i + "]: " + diskSelection.DetectedDiskList[i].ToString());
                    }

                }
                catch (Exception e)
                {
                    malog.Error(String.Format("Failed to provision disks excption: {0}", e.ToString()));
                }
                finally
                {
                    // Runs on the UI thread. If any failure was recorded, the button keeps the
                    // provision caption so the user can retry; otherwise the button state is
                    // rebuilt. The menus and disk selection that OnProvisionClicked disabled are
                    // enabled again.
                    actionButton.Invoke((MethodInvoker)(() =>
                    {
                        if (this.FailedProvisionDiskList != null && this.FailedProvisionDiskList.Count > 0)
                        {
                            // reinit provision
                            this.actionButton.Text = Properties.Resources.MainMenu_Button_ProvisionDisk; //'Provision Disk'
                        }
                        else
                        {
                            SetActionButtonAccordingToCurrentState();
                        }

                        leftMenuStrip.Enabled = true;
                        diskSelection.EnableDiskPageSelection = true;
                    }));

                    // Cleared only after Invoke returns, that is, after the UI has been restored.
                    IsRunningProvision = false;
                }
            } // end of using(MALog
        }

        /// <summary>
        /// Combines the authenticated key from RecoveryUI.authStatus with the current serverComm
        /// DeviceID. The result is used both to register disks and to decrypt the keys the server
        /// returns.
        /// </summary>
        private AesKey HashedDEK()
        {
            AesKey DEK = RecoveryUI.authStatus.DEK;
            AesKey result = CydaNia.Disk.DeviceUtils.GetHashedDeviceDEK(DEK.Key, RecoveryUI.serverComm.DeviceID);
            return result;
        }

        #endregion

        /// <summary>
        /// Takes the FIPS flag from the system disk in KnownDiskList. A software system disk asks
        /// the library about its /dev path, and a hardware one asks the hardware query, where a
        /// negative result falls back to NotEnableFIPS. With no system disk the result is 0.
        /// </summary>
        private int GetSystemDiskEnableFipsFlag()
        {
            int nEnabledFips = 0;
            DiskProperty diskSystem = DiskPropertyUtil.GetSystemDiskProperty(diskSelection.KnownDiskList);
            if (diskSystem != null && diskSystem.Encryption == DiskEncryption.Software)
            {
                nEnabledFips = ScratchSpaceLib.IsFIPSForced(GetDevicePath(diskSystem.DiskName));

                MATrace.WriteLine(MATrace.LogLevel.Info, String.Format("[DecryptDiskOnLinux:GetSystemDiskEnableFipsFlag] follow software-encryption system disk {0}'s enableFips = {1}",
                    diskSystem.DiskName, nEnabledFips));

            }
            else if (diskSystem != null && diskSystem.Encryption == DiskEncryption.Hardware)
            {
                nEnabledFips = ScratchSpaceLib.IsFIPSForcedHardware();
                if (nEnabledFips < 0)
                {
                    nEnabledFips = (int)DiskUtils.EnabledFips.NotEnableFIPS;
                    MATrace.WriteLine(MATrace.LogLevel.Info, String.Format("[DecryptDiskOnLinux:GetSystemDiskEnableFipsFlag] cannot get SED system disk's enableFips. Use default enableFips={0}", nEnabledFips));
                }
                else
                {
                    MATrace.WriteLine(MATrace.LogLevel.Info, String.Format("[DecryptDiskOnLinux:ProvisionFunction] follow SED system disk {0}'s enableFips = {1}", diskSystem.DiskName, nEnabledFips));
                }
            }
            else
            {
                MATrace.WriteLine(MATrace.LogLevel.Info, String.Format("[DecryptDiskOnLinux:ProvisionFunction] cannot get system disk's enableFips. Use default enableFips={0}", nEnabledFips));
            }

            return nEnabledFips;
        }

    }
}
