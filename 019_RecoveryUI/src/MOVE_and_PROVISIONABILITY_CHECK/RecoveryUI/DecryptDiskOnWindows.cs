/*
 * Windows disk page controller for the recovery console. It keeps the decrypt action hidden and
 * instead offers to provision a selected disk for which IsPlaintDiskSelected holds, then runs the
 * whole provisioning job within the click handler. A click passes the one selected disk to
 * ProvisionDisks. That method runs local checks, stops server sync, registers the disks with the
 * server and writes each returned key to its disk through native calls. The outcome comes back as
 * a list of failed disks, and ErrorIdToString turns their ErrorCode values into message boxes.
 * State is shared through RecoveryUI.SharedData: IsProvisioningDisks brackets the job,
 * KnownDiskList and DetectedDiskList receive updated tables, and isProvisionDisk holds the
 * selected index while a job runs and -1 otherwise.
 */
namespace RecoveryUI
{
    using LanraLio;
    using Microsoft.Win32;
    using XLib.IO;
    using CydaNia;
    using CydaNia.Cryptography;
    using CydaNia.Disk;
    using CydaNia.LanraLio;
    using CydaNia.Install;
    using CydaNia.Policy;
    using CydaNia.VELNENORServer.Internal;
    using CydaNia.UI.CrossOS;
    using global::RecoveryUI.Properties;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Management;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Threading;
    using System.Windows.Forms;
    using ZenroDex;
    using aes_key = CydaNia.Cryptography.AesKey;

    /// <summary>
    /// actionButton, diskSelection, leftMenuStrip and isProvisionDisk come from DecryptDiskControl.
    /// This class only switches the button between a hidden Decrypt state and a visible provision
    /// state, and sets isProvisionDisk to mark a running job.
    /// </summary>
    class DecryptDiskOnWindows : DecryptDiskControl, IDisposable
    {
        private const string DRDTLDLL = "DRDTL.dll";
        /// <summary>
        /// Returns nonzero for a disk index that the native library excludes.
        /// IsProvisionDiskList_DriveTrustNotSupportedInFDE6 refuses every disk for which this is
        /// nonzero.
        /// </summary>
        [DllImport("DRDTL.dll", CharSet = CharSet.Ansi)]
        public static extern int IsFDE6ExcludedDriveTrustDisk(int diskIndex);
        [DllImport("DRDTL.dll", CharSet = CharSet.Ansi)]
        public static extern int NumberOfFDE6ExcludedDriveTrustDisk();

        #region IDisposable Members

        /// <summary>
        /// Holds nothing to release, so the body is empty and a using block around this control
        /// does nothing beyond the call.
        /// </summary>
        public void Dispose()
        {
        }

        #endregion

        #region move and provision ability check
        /// <summary>
        /// The integer results of the native move/provision checks are cast to this type.
        /// CanProvisionDisk treats NeedToCheckInFurther (0) as meaning no existing layout was
        /// found. Any other value, named here or not, sends the disk on to the signature check.
        /// </summary>
        public enum eMoveOrProvisionCheckResult
        {
            NeedToCheckInFurther = 0,
            IsFDE_This_Version = 1,
            IsFDE_Old_Version = 2,
        }
        #endregion

        /// <summary>
        /// The action button starts hidden and disabled. It becomes visible only when
        /// DiskPage_SelectedIndexChanged finds a selection that can be provisioned.
        /// </summary>
        public DecryptDiskOnWindows(DiskSelection diskSelectionForm, MenuStrip leftMenu, button decryptBtn)
            : base(diskSelectionForm, leftMenu, decryptBtn)
        {
            actionButton.Visible = false;
            actionButton.Enabled = false;
        }

        /// <summary>
        /// Restores the page after ProvisionDisks returns. It acts only when
        /// SharedData.IsProvisioningDisks is false, and each return path of ProvisionDisks sets it
        /// false. If the flag were still true, the UI would stay locked and isProvisionDisk would
        /// keep its value, so later clicks would be ignored.
        /// </summary>
        private void CheckProveiosnDiskStatus(List<DiskProperty> failProvisionDiskList)
        {
            MATrace.WriteLine(MATrace.LogLevel.No_Cache, ">>>CheckProveiosnDiskStatus");

            if (!RecoveryUI.SharedData.IsProvisioningDisks)
            {
                MATrace.WriteLine(MATrace.LogLevel.No_Cache, "stop provision");
                // A non-empty failure list keeps the button enabled with the provision text, so
                // the user can retry after reading one message box per failed disk. A null or
                // empty list is handled as success.
                if (failProvisionDiskList != null && failProvisionDiskList.Count > 0)
                {
                    MATrace.WriteLine(MATrace.LogLevel.No_Cache, "fail to provision");
                    actionButton.Enabled = true;
                    actionButton.Text = Resources.MainMenu_Button_ProvisionDisk;
                    foreach (DiskProperty tempDisk in failProvisionDiskList)
                    {
                        MATrace.WriteLine(MATrace.LogLevel.No_Cache, string.Format("[DecryptDiskOnWindows:CheckProveiosnDiskStatus] failed to provision disk.Id = {0}, responseCode = {1}", tempDisk.DiskID, tempDisk.ErrorCode));
                        // ErrorIdToString maps the code to a resource message and appends the raw
                        // number. Each box is modal, so the loop waits for every box to be closed
                        // before the page is re-enabled.
                        MessageBox.Show(ErrorIdToString(tempDisk.ErrorCode), Resources.MainMenu_FDE_);
                    }
                }
                else
                {
                    MATrace.WriteLine(MATrace.LogLevel.No_Cache, "provision sucessfully");
                    DefaultButton();
                    // Reconnects using SharedData.ScratchSpace. After a successful install,
                    // ProvisionDisks replaces that value with the data the server returned.
                    RecoveryUI.serverComm = new ServerCommunications(ApplicationIndex.SYLATOR, RecoveryUI.SharedData.ScratchSpace, false);
                }
                diskSelection.EnableDiskPageSelection = true;
                leftMenuStrip.Enabled = true;
                // -1 is the idle value that OnActionButtonClicked checks. Resetting it here is
                // what allows the next click to start a new job.
                isProvisionDisk = -1;
            }
            else
                MATrace.WriteLine(MATrace.LogLevel.No_Cache, "Not stop provision");
        }

        /// <summary>
        /// Enumerates the WMI Win32_DiskDrive instances and picks the one whose DeviceID equals
        /// \\.\PhysicalDrive plus the index, ignoring case. It returns true only when that disk's
        /// Partitions property reads "0". A disk that isn't found, or whose Partitions is null or
        /// nonzero, gives false. Example: index "1" matches DeviceID \\.\PHYSICALDRIVE1; Partitions
        /// 0 gives true and 2 gives false.
        /// </summary>
        private bool IsOneSelectedDiskUnallocated(string aDiskIndex)
        {
            string devicename = @"\\.\PhysicalDrive" + aDiskIndex;

            using (ManagementClass disks = new ManagementClass("Win32_Diskdrive"))
            {
                ManagementObjectCollection moc = disks.GetInstances();
                int aIndex = 0;
                foreach (ManagementObject mo in moc)
                {
                    if (mo["DeviceID"] != null && devicename.Equals((string)mo["DeviceID"], StringComparison.OrdinalIgnoreCase))
                    {
                        MATrace.WriteLine(MATrace.LogLevel.No_Cache, string.Format("DeviceID({0}): Partitions({1}), Signature({2})", mo.Properties["DeviceID"].Value, mo.Properties["Partitions"].Value, mo.Properties["Signature"].Value));
                        // Partitions is compared as text, so only a value whose ToString is
                        // exactly "0" counts as unallocated.
                        if (mo.Properties["Partitions"].Value != null && "0" == mo.Properties["Partitions"].Value.ToString())
                        {
                            return true;
                        }
                    }
                    aIndex++;
                }
            }
            return false;
        }

        /// <summary>
        /// Checks partitions on every disk instead of stopping at the first hit, so each disk
        /// without partitions gets ERROR_DISK_IS_UNALLOCATED in its ErrorCode. A disk whose WMI
        /// lookup throws is logged and treated as allocated. Returns true if at least one disk was
        /// marked.
        /// </summary>
        private bool IsProvisionDiskListUnallocated(List<DiskProperty> ProvisionDiskList)
        {
            using (MALog logger = new MALog())
            {
                bool isUnalloacted = false;
                for (int i = 0; i < ProvisionDiskList.Count; i++)
                {
                    try
                    {
                    if (this.IsOneSelectedDiskUnallocated(ProvisionDiskList[i].DiskIndex))
                    {
                        logger.Error(string.Format("Disk[{0}], SerialNumber({1}) and Model({2}) is without any partition.", ProvisionDiskList[i].DiskIndex, (String.IsNullOrEmpty(ProvisionDiskList[i].SerialNumber))?(String.Empty):(ProvisionDiskList[i].SerialNumber), (String.IsNullOrEmpty(ProvisionDiskList[i].Model))?(String.Empty):(ProvisionDiskList[i].Model)));
                        // The code is written into the caller's own entry. ProvisionDisks then
                        // returns that list as its failure list, and CheckProveiosnDiskStatus
                        // reads the code from it.
                        ProvisionDiskList[i].ErrorCode = (int)MainMenu.RecoveryConsoleExitCode.ERROR_DISK_IS_UNALLOCATED;
                        isUnalloacted = true;
                    }
                    }
                    catch (Exception ex)
                    {
                        logger.Debug("Handling IsOneSelectedDiskUnallocated (" + i + "), index (" + ProvisionDiskList[i].DiskIndex + ") encountered exception:" + ex.ToString());
                    }
                }
                logger.Debug("IsProvisionDiskListUnallocated retern code: " + isUnalloacted);
                return isUnalloacted;
            }
        }
        /// <summary>
        /// The resting state: hidden, disabled and labelled Decrypt. Every selection change starts
        /// here, and a successful provisioning returns here too.
        /// </summary>
        private void DefaultButton()
        {
            actionButton.Visible = false;
            actionButton.Enabled = false;
            actionButton.Text = Resources.MainMenu_Button_Decrypt;
        }


        /// <summary>
        /// Asks the native library about each disk by its numeric index, and any nonzero answer
        /// marks that disk with ERROR_DRIVE_TRUST_NOT_SUPPORTED_IN_FDE6. Like the partition check,
        /// it visits every disk and returns true if any disk was marked. If Convert.ToInt32 cannot
        /// parse the DiskIndex, or the native call fails, the exception is caught and logged and
        /// that disk is left unmarked.
        /// </summary>
        private bool IsProvisionDiskList_DriveTrustNotSupportedInFDE6(List<DiskProperty> ProvisionDiskList)
        {
            using (MALog logger = new MALog())
            {
                bool Result = false;
                for (int i = 0; i < ProvisionDiskList.Count; i++)
                {
                    try
                    {
                        int iDiskIndex = Convert.ToInt32(ProvisionDiskList[i].DiskIndex);
                        if (0 != IsFDE6ExcludedDriveTrustDisk(iDiskIndex))
                        {
                            logger.Error(string.Format("Disk[{0}], SerialNumber({1}) and Model({2}) is Drivetrust SED disk, which is not supported in this version.", ProvisionDiskList[i].DiskIndex, (String.IsNullOrEmpty(ProvisionDiskList[i].SerialNumber)) ? (String.Empty) : (ProvisionDiskList[i].SerialNumber), (String.IsNullOrEmpty(ProvisionDiskList[i].Model)) ? (String.Empty) : (ProvisionDiskList[i].Model)));
                            ProvisionDiskList[i].ErrorCode = (int)MainMenu.RecoveryConsoleExitCode.ERROR_DRIVE_TRUST_NOT_SUPPORTED_IN_FDE6;
                            Result = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        logger.Debug("Handling IsFDE6ExcludedDriveTrustDisk (" + i + "), index (" + ProvisionDiskList[i].DiskIndex + ") encountered exception:" + ex.ToString());
                    }
                }
                logger.Debug("IsProvisionDiskList_DriveTrustNotSupportedInFDE6 retern code: " + Result);
                return Result;
            }
        }

        /// <summary>
        /// The page argument is never read; SetActionButtonAccordingToCurrentState passes null.
        /// Each call first falls back to DefaultButton. It then shows an enabled provision button
        /// only when the selection is not one of this product's FDE disks and IsPlaintDiskSelected
        /// holds. An FDE disk selection keeps the hidden Decrypt state.
        /// </summary>
        protected override void DiskPage_SelectedIndexChanged(OptionPageBase page)
        {
            MATrace.WriteLine(MATrace.LogLevel.No_Cache, "[DecryptDiskOnWindows:DiskPage_SelectedIndexChanged] disable decryption button");

            DefaultButton();

            if (!IsMyFDEDiskSelected())
            {
                if (IsPlaintDiskSelected())
                {
                    actionButton.Visible = true;
                    actionButton.Enabled = true;
                    actionButton.Text = Resources.MainMenu_Button_ProvisionDisk;
                }
                else
                {
                    actionButton.Visible = false;
                }
            }
        }

        public override void OnActionButtonClicked(object sender, EventArgs e)
        {
            MATrace.WriteLine(MATrace.LogLevel.No_Cache, "[DecryptDiskOnWindows:OnDecryptClicked]");
            // A job starts only while isProvisionDisk is -1. It is set to the selected index
            // before any work, so a second click during the job does nothing.
            if (isProvisionDisk == -1)
            {
                MATrace.WriteLine(MATrace.LogLevel.No_Cache, "[DecryptDiskOnWindows:OnDecryptClicked] Provision");
                actionButton.Enabled = false;
                isProvisionDisk = diskSelection.SelectedDiskIndex();
                diskSelection.EnableDiskPageSelection = false;
                leftMenuStrip.Enabled = false;
                // Only the selected disk is provisioned, taken from DetectedDiskList at the index
                // SelectedDiskIndex returns. ProvisionDisks accepts a list, but this page always
                // passes one entry.
                List<DiskProperty> disks = new List<DiskProperty>();
                disks.Add(diskSelection.DetectedDiskList[diskSelection.SelectedDiskIndex()]);
                List<DiskProperty> failProvisionDiskList = null;
                // ProvisionDisks runs synchronously inside this handler, including the wait in
                // StopSyncingWithServer and the server round trip. The status check right after
                // therefore sees the finished result.
                this.ProvisionDisks(disks, out failProvisionDiskList);

                CheckProveiosnDiskStatus(failProvisionDiskList);
            }
        }

        /// <summary>
        /// Makes two checks for each disk i and stops at the first match. First it compares against
        /// each later entry of the same list, then against every entry in SharedData.KnownDiskList.
        /// A match needs equal SerialNumber and Model and a serial other than the empty string.
        /// Only disk i gets the duplicate error code. Example: [A(S1,M1), B(S1,M1)] marks A and
        /// returns true; a single disk whose serial and model already appear in KnownDiskList is
        /// refused as well.
        /// </summary>
        private bool IsProvisionDiskListWithDuplicatedSNModel(List<DiskProperty> ProvisionDiskList)
        {
            using (MALog logger = new MALog())
            {

                for (int i = 0; i < ProvisionDiskList.Count; i++)
                {

                    for (int j = i + 1; j < ProvisionDiskList.Count; j++)
                    {
                        if (((ProvisionDiskList[i].SerialNumber == ProvisionDiskList[j].SerialNumber) && (ProvisionDiskList[i].Model == ProvisionDiskList[j].Model) && (ProvisionDiskList[i].SerialNumber != ""))
                            )
                        {
                            logger.Error(string.Format("Disk[{0}] and Disk[{1}] are with the same SerialNumber({2}) and Model({3}) ", ProvisionDiskList[i].DiskIndex, ProvisionDiskList[j].DiskIndex, (String.IsNullOrEmpty(ProvisionDiskList[i].SerialNumber)) ? (String.Empty) : (ProvisionDiskList[i].SerialNumber), (String.IsNullOrEmpty(ProvisionDiskList[i].Model)) ? (String.Empty) : (ProvisionDiskList[i].Model)));
                            ProvisionDiskList[i].ErrorCode = (int)MainMenu.RecoveryConsoleExitCode.ERROR_DISK_ALREADY_PROVISION_WITH_DUPLICATED_SN_MODEL;
                            return true;
                        }
                    }
                    // A null known list skips only the second comparison. ProvisionDisks has
                    // already returned for a null or empty known list before this check runs.
                    if (RecoveryUI.SharedData.KnownDiskList != null)
                    {
                        for (int j = 0; j < RecoveryUI.SharedData.KnownDiskList.Count; j++)
                        {
                            if (((ProvisionDiskList[i].SerialNumber == RecoveryUI.SharedData.KnownDiskList[j].SerialNumber) && (ProvisionDiskList[i].Model == RecoveryUI.SharedData.KnownDiskList[j].Model) && (ProvisionDiskList[i].SerialNumber != ""))
                                )
                            {
                                logger.Error(string.Format("Disk[{0}] and Disk[{1}] are with the same SerialNumber({2}) and Model({3}) ", ProvisionDiskList[i].DiskIndex, RecoveryUI.SharedData.KnownDiskList[j].DiskIndex, ProvisionDiskList[i].SerialNumber, ProvisionDiskList[i].Model));
                                ProvisionDiskList[i].ErrorCode = (int)MainMenu.RecoveryConsoleExitCode.ERROR_DISK_ALREADY_PROVISION_WITH_DUPLICATED_SN_MODEL;
                                return true;
                            }
                        }
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Checks whether a normal (software) data disk is to be provisioned while the system disk is a SED.
        /// </summary>
        /// <returns>true if such a disk is found, otherwise false</returns>
        private bool IsProvisionNormalDiskWithSysHardwareDisk(List<DiskProperty> ProvisionDiskList)
        {
            using (MALog logger = new MALog())
            {
                // isHardware stays 0 when the registry key is missing, and Convert.ToInt32 turns a
                // missing value into 0; both cases return false. Only the value 1 lets the loop
                // refuse a disk. Any other nonzero value passes the early test but matches no
                // disk.
                int isHardware = 0;
                RegistryKey regkey = Registry.LocalMachine.OpenSubKey(ProductInfo.VELNENOR_REG_SUB_KEY_SERVICE);
                if (regkey != null)
                {
                    object oIsHardware = regkey.GetValue("isHardware");
                    isHardware = Convert.ToInt32(oIsHardware);
                    logger.Info(string.Format("isHardware={0}", isHardware));
                    if (0 == isHardware)
                    {
                        return false;
                    }
                }

                for (int i = 0; i < ProvisionDiskList.Count; i++)
                {
                    // The first disk with Role Data and Type Software gets
                    // ERROR_CANNOT_PROVISION_SOFTWARE_DISK_WITH_HARDWARE_SYS_DISK and ends the
                    // check, so later disks in the list are not marked.
                    if (ProvisionDiskList[i].Role == DiskRole.Data
                        && ProvisionDiskList[i].Type == DiskModel.Software
                        && 1 == isHardware)
                    {
                        logger.Info(string.Format("{0} is normal disk. Cannot support because system disk is SED.", ProvisionDiskList[i].Caption));
                        ProvisionDiskList[i].ErrorCode = (int)MainMenu.RecoveryConsoleExitCode.ERROR_CANNOT_PROVISION_SOFTWARE_DISK_WITH_HARDWARE_SYS_DISK;
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Chooses the native checks from the scratch-space kind. Full runs only the system-disk
        /// check. Short runs the data-disk check, then the GPT data-disk check if the first
        /// returned 0. Any other value runs the system, data and GPT checks in turn, each only
        /// while the previous one returned 0. The disk can be provisioned if the final result is 0,
        /// or else if CanFindAllSignatureForNTFS_FAT succeeds for its index. Example: Short, data
        /// check 2, signature check false gives false.
        /// </summary>
        private bool CanProvisionDisk(DiskScratchSpace dssScratchSpace, string strDiskName, string strDiskID)
        {
            bool canDo = false;
            eMoveOrProvisionCheckResult eCheckResult = eMoveOrProvisionCheckResult.NeedToCheckInFurther;
            string ret;
            using (MALog logger = new MALog())
            {
                #region Provision
                logger.Debug(string.Format("It is Provision Disk case."));
                logger.Debug(string.Format("dssScratchSpace = {0}, strDiskName = {1}, eCheckResult = {2}", dssScratchSpace, strDiskName, eCheckResult));
                switch (dssScratchSpace)
                {
                    case DiskScratchSpace.Full:
                        eCheckResult = (eMoveOrProvisionCheckResult)NativeWindowsLib.CheckMoveProvissionSystemDisk(strDiskName);
                        logger.Debug(string.Format("CheckMoveProvissionSystemDisk() return [{0}]", eCheckResult));
                        break;

                    case DiskScratchSpace.Short:
                        eCheckResult = (eMoveOrProvisionCheckResult)NativeWindowsLib.CheckMoveProvissionDataDisk(strDiskName);
                        logger.Debug(string.Format("CheckMoveProvissionDataDisk() return [{0}]", eCheckResult));
                        if (eMoveOrProvisionCheckResult.NeedToCheckInFurther == eCheckResult)
                        {
                            eCheckResult = (eMoveOrProvisionCheckResult)NativeWindowsLib.CheckMoveProvissionDataDiskForGPT(strDiskName);
                            logger.Debug(string.Format("CheckMoveProvissionDataDiskForGPT() return [{0}]", eCheckResult));
                        }
                        break;
                    default:
                        eCheckResult = (eMoveOrProvisionCheckResult)NativeWindowsLib.CheckMoveProvissionSystemDisk(strDiskName);
                        logger.Debug(string.Format("CheckMoveProvissionSystemDisk() return [{0}]", eCheckResult));
                        if (eMoveOrProvisionCheckResult.NeedToCheckInFurther == eCheckResult)
                        {
                            eCheckResult = (eMoveOrProvisionCheckResult)NativeWindowsLib.CheckMoveProvissionDataDisk(strDiskName);
                            logger.Debug(string.Format("CheckMoveProvissionDataDisk() return [{0}]", eCheckResult));
                            if (eMoveOrProvisionCheckResult.NeedToCheckInFurther == eCheckResult)
                            {
                                eCheckResult = (eMoveOrProvisionCheckResult)NativeWindowsLib.CheckMoveProvissionDataDiskForGPT(strDiskName);
                                logger.Debug(string.Format("CheckMoveProvissionDataDiskForGPT() return [{0}]", eCheckResult));
                            }
                        }
                        break;
                }

                if (eMoveOrProvisionCheckResult.NeedToCheckInFurther == eCheckResult)
                {
                    canDo = true;
                }
                else
                {
                    // strDiskID is the DiskIndex string passed in by GetUnsupportFDEDiskList.
                    // Int32.Parse throws for a non-numeric value, and this method has no handler
                    // for it.
                    if (NativeWindowsLib.CanFindAllSignatureForNTFS_FAT(Int32.Parse(strDiskID)) == true)
                    {
                        canDo = true;
                    }
                }

                ret = "Can Provision Disk result is [{0}]";
                logger.Debug(string.Format(ret, canDo));
                return canDo;
                #endregion
            }
        }

        /// <summary>
        /// 返回不满足条件的硬盘列表，如果list的长度为0则表示全部的磁盘都可以正常的provision
        /// </summary>
        /// <param name="ProvisionDiskList">disks to provision</param>
        /// <returns></returns>
        private List<DiskProperty> GetUnsupportFDEDiskList(List<DiskProperty> ProvisionDiskList)
        {
            using (MALog logger = new MALog())
            {
            // Each returned entry is a new object carrying only DiskName, DiskID, SerialNumber,
            // Model and ERROR_DISK_SUPPORT. DiskIndex and the other fields keep their defaults,
            // and the input list is not changed. Every disk is checked, so the result names each
            // disk that fails CanProvisionDisk, and an empty list means all disks passed.
            List<DiskProperty> UnsupportDiskList = new List<DiskProperty>();
            for (int i = 0; i < ProvisionDiskList.Count; i++)
            {
                    logger .Debug( string.Format("provisionDiskList[{0}]: {1}", i, ProvisionDiskList[i].ToString()));
                    if (!CanProvisionDisk(ProvisionDiskList[i].ScratchSpace, ProvisionDiskList[i].DiskName, ProvisionDiskList[i].DiskIndex))
                {
                    DiskProperty newDiskProptery = new DiskProperty();
                    newDiskProptery.DiskName = ProvisionDiskList[i].DiskName;
                    newDiskProptery.DiskID = ProvisionDiskList[i].DiskID;
                    newDiskProptery.SerialNumber = ProvisionDiskList[i].SerialNumber;
                    newDiskProptery.Model = ProvisionDiskList[i].Model;
                    newDiskProptery.ErrorCode = (int)MainMenu.RecoveryConsoleExitCode.ERROR_DISK_SUPPORT;
                    UnsupportDiskList.Add(newDiskProptery);
                    logger.Debug(string.Format("Doesn't support this Disk[{0}]. Can't provision... Error code:[{1}]", ProvisionDiskList[i].DiskName, newDiskProptery.ErrorCode));
                }
            }
            return UnsupportDiskList;
        }
        }

        private List<DiskIdentity> ConvertToServerDiskList(List<DiskProperty> ProvisionDiskList)
        {
            // Keeps the input order, which ProvisionDisks relies on when it pairs the server's
            // reply list with ProvisionDiskList by position. If an entry throws, the exception is
            // logged and the entries converted so far are returned.
            List<DiskIdentity> toServerDiskList = new List<DiskIdentity>();
            try
            {
                for (int i = 0; i < ProvisionDiskList.Count; i++)
                {
                    DiskIdentity tmpDiskIdentity = new DiskIdentity();
                    tmpDiskIdentity.DiskID = ProvisionDiskList[i].DiskID;
                    tmpDiskIdentity.DiskSN = ProvisionDiskList[i].SerialNumber;
                    tmpDiskIdentity.DiskModel = ProvisionDiskList[i].Model;
                    toServerDiskList.Add(tmpDiskIdentity);
                }
            }
            catch (Exception ex)
            {
                MATrace.WriteLine(MATrace.LogLevel.No_Cache, "Fail to convert the provision disk list to the server disk list. ex: " + ex.ToString());
            }
            return toServerDiskList;

        }

        /// <summary>
        /// Returns a DiskProperty with default fields when either argument is null. Otherwise it
        /// copies the source disk and takes the error code from the server's Response field.
        /// </summary>
        private DiskProperty NewFailedDiskObj(DiskProperty sourceDisk, CydaNia.VELNENORServer.Internal.DiskIdentity serverReturendDisk)
        {
            DiskProperty failedDisk = new DiskProperty();
            if ((sourceDisk == null) || (serverReturendDisk == null))
                return failedDisk;
            else
                return NewFailedDiskObj(sourceDisk, serverReturendDisk.Response);
        }

        /// <summary>
        /// Copies the identifying and state fields of the source disk into a new object carrying
        /// the given code, so entries built here are separate from the caller's. Caption is not
        /// among the copied fields. A null source gives an object with default fields.
        /// </summary>
        private DiskProperty NewFailedDiskObj(DiskProperty sourceDisk, int errorCode)
        {
            DiskProperty failedDisk = new DiskProperty();
            if (sourceDisk == null)
                return failedDisk;

            failedDisk.DiskName = sourceDisk.DiskName;
            failedDisk.DiskIndex = sourceDisk.DiskIndex;
            failedDisk.DiskID = sourceDisk.DiskID;
            failedDisk.SerialNumber = sourceDisk.SerialNumber;
            failedDisk.Model = sourceDisk.Model;
            failedDisk.Role = sourceDisk.Role;
            failedDisk.Type = sourceDisk.Type;
            failedDisk.Encryption = sourceDisk.Encryption;
            failedDisk.ScratchSpace = sourceDisk.ScratchSpace;
            failedDisk.ErrorCode = errorCode;
            return failedDisk;
        }

        /// <summary>
        /// Stores the reason in SharedData, then writes its integer value under HKLM. The subkey is
        /// the product root combined with the allow-to-sync name, and the value inside it has that
        /// same name. Flush is called before Close to commit the write. If the key cannot be opened
        /// or created, or an exception is thrown, the failure is only logged, so the shared reason
        /// is still set even when the registry write did not happen.
        /// </summary>
        private void DisallowToSyncWithServer(DisableSyncReason reason)
        {
            RecoveryUI.SharedData.ReasonToDisableSync = reason;
            String regSubKey = System.IO.Path.Combine(ProductInfo.VELNENOR_REG_SUB_KEY_ROOT, ProductInfo.VELNENOR_REG_ALLOW_TO_SYNC_WITH_SERVER);

            try
            {
                RegistryKey regkey = NativeRegistry.NativeOpenSubKey(Registry.LocalMachine, regSubKey, NativeRegistry.RegWow64Options.None, NativeRegistry.RegOption.Create);
                if (regkey != null)
                {
                    MATrace.WriteLine("[DisallowToSyncWithServer] Disallow syncing with server until user reboots. Set REG key : " + regSubKey);
                    regkey.SetValue(ProductInfo.VELNENOR_REG_ALLOW_TO_SYNC_WITH_SERVER, (int)(reason));
                    regkey.Flush();
                    regkey.Close();
                }
                else
                {
                    MATrace.WriteLine(MATrace.LogLevel.No_Cache, string.Format("Unable to open sub key : {0}", ProductInfo.VELNENOR_REG_SUB_KEY_ROOT));
                }
            }
            catch (Exception ex)
            {
                MATrace.WriteLine(MATrace.LogLevel.No_Cache, string.Format("Unable to create sub key : {0} because of exception: {1}", regSubKey, ex));
            }
        }

        /// <summary>
        /// 获取系统盘得forceFIPs标志位
        /// </summary>
        /// <returns></returns>
        private int GetFipsFlagFromSystemDisk()
        {
            // Uses the first System-role disk in SharedData.DetectedDiskList. For a
            // software-encrypted disk it calls GetForceFipsFlag with the disk's index. For a
            // hardware-encrypted disk it reads the first four bytes of the 32-byte ForceFIPS file
            // as an Int32 in machine byte order. Any other encryption state, or no system disk at
            // all, leaves 0.
            int forceFips = 0;
            for (int i = 0; i < RecoveryUI.SharedData.DetectedDiskList.Count; i++)
            {
                if (RecoveryUI.SharedData.DetectedDiskList[i].Role == DiskRole.System)
                {
                    DiskProperty systemDisk = RecoveryUI.SharedData.DetectedDiskList[i];

                    if (systemDisk.Encryption == DiskEncryption.Software)
                    {
                        forceFips = NativeWindowsLib.GetForceFipsFlag(Convert.ToInt32(systemDisk.DiskIndex));
                    }
                    else if (systemDisk.Encryption == DiskEncryption.Hardware)
                    {
                        byte[] fipsBuf = new byte[32];
                        NativeWindowsLib.ReadDTFileByID("ForceFIPS", fipsBuf, fipsBuf.Length, Convert.ToInt32(systemDisk.DiskIndex));
                        forceFips = BitConverter.ToInt32(fipsBuf, 0);
                    }

                    break;
                }
            }

            // Negative results are clamped to 0, so callers see 0 or a positive value.
            // SetEncKeySizeByPolicy treats only exactly 1 as FIPS on.
            if (forceFips < 0)
                forceFips = 0;

            return forceFips;
        }

        /// <summary>
        /// Maps the requested cipher type onto the two sizes the policy allows, 128 or 256, keeping
        /// its priority group. bHas128 is true only when the TM_FDE_ENCRYPTION_KEYSIZE policy
        /// string equals encryptionkeysize_128, ignoring case. A missing policy, or an exception
        /// while reading it, leads to 256.
        /// </summary>
        public EncryptionType SetEncKeySizeByPolicy(ServerCommunications serverComm, EncryptionType encType, int EnabledFips)
        {
            bool bHas128 = false;
            PolicyValueString encKeySizePolicy;
            try
            {
                encKeySizePolicy = (PolicyValueString)serverComm.GetPolicy(PolicyIndex.TM_FDE_ENCRYPTION_KEYSIZE);
                if (encKeySizePolicy != null)
                {
                    bHas128 = (encKeySizePolicy.Value.ToLowerInvariant() == "encryptionkeysize_128" ? true : false);
                }
            }
            catch (Exception ex_kz)
            {
                MATrace.WriteLine(MATrace.LogLevel.No_Cache, string.Format("[RecoveryConsole][SetEncKeySizeByPolicy] Get Encryption Key size failed with exception => {0} ", ex_kz.Message.ToString()));
            }
            // With FIPS on (exactly 1), IV-mode types always become 256-bit IV-mode, and open
            // types follow the policy size. Conservation types and any other type pass through
            // unchanged. Example: a 128-bit IV-mode request with policy 128 and FIPS 1 returns
            // AesKeySize256WithIVModePriority.
            if (1 == EnabledFips)
            {
                switch (encType)
                {
                    case EncryptionType.AesKeySize128WithIVModePriority:
                    case EncryptionType.AesKeySize192WithIVModePriority:
                    case EncryptionType.AesKeySize256WithIVModePriority:
                        encType = EncryptionType.AesKeySize256WithIVModePriority;
                        break;
                    case EncryptionType.AesKeySize128WithOpenPriority:
                    case EncryptionType.AesKeySize192WithOpenPriority:
                    case EncryptionType.AesKeySize256WithOpenPriority:
                        encType = bHas128 ? EncryptionType.AesKeySize128WithOpenPriority : EncryptionType.AesKeySize256WithOpenPriority;
                        break;
                    default:
                        break;
                }
            }
            else
            {
                // With FIPS off, IV-mode requests move into the conservation group. ProvisionDisks
                // always starts from 128-bit IV-mode, so it gets
                // AesKeySize128WithConservationPriority under a 128 policy and
                // AesKeySize256WithConservationPriority otherwise. Types outside these groups are
                // returned unchanged.
                switch (encType)
                {
                    case EncryptionType.AesKeySize128WithIVModePriority:
                    case EncryptionType.AesKeySize192WithIVModePriority:
                    case EncryptionType.AesKeySize256WithIVModePriority:
                    case EncryptionType.AesKeySize128WithConservationPriority:
                    case EncryptionType.AesKeySize192WithConservationPriority:
                    case EncryptionType.AesKeySize256WithConservationPriority:
                        encType = bHas128 ? EncryptionType.AesKeySize128WithConservationPriority : EncryptionType.AesKeySize256WithConservationPriority;
                        break;
                    case EncryptionType.AesKeySize128WithOpenPriority:
                    case EncryptionType.AesKeySize192WithOpenPriority:
                    case EncryptionType.AesKeySize256WithOpenPriority:
                        encType = bHas128 ? EncryptionType.AesKeySize128WithOpenPriority : EncryptionType.AesKeySize256WithOpenPriority;
                        break;
                    default:
                        break;
                }
            }
            MATrace.WriteLine(MATrace.LogLevel.No_Cache, string.Format("[RecoveryConsole][SetEncKeySizeByPolicy] , EncryptionType is {0}: ", encType.ToString()));
            return encType;
        }


        /// <summary>
        /// Write the short scratch space for software disk without driver running
        /// </summary>
        /// <param name="enableFips">AP policy </param>
        /// <param name="enableBypass">AP policy. default false.</param>
        /// <param name="EncryptionAction">AP policy. encrypt first or decrpt first</param>
        /// <param name="EncType">AP policy.</param>
        /// <param name="deviceID">device UUID</param>
        /// <param name="plainDEK">plain disk key. if it is null or empty, the provision fails</param>
        /// <param name="aDisk">The detailed disk information</param>
        /// <param name="groupGUID">device group policy. default value Guid.Empty</param>
        /// <returns></returns>
        private bool ProvisionSoftwareDisk(int enableFips, bool enableBypass, int EncryptionAction, int EncType, string deviceID, byte[] plainDEK, DiskProperty aDisk, String groupGUID)
        {
            using (MALog logger = new MALog())
            {
            logger.Debug( string.Format("Write short scratch space to the software disk: DiskID={0}, \r\n                                           SN={1}, enableFips={2}, enableBypass={3}, EncryptionAction={4}, EncType={5}", aDisk.DiskID, aDisk.SerialNumber, enableFips,  enableBypass, EncryptionAction,  EncType));
            // A null or empty key fails before any native call, so nothing reaches the disk.
            if (plainDEK == null || plainDEK.Length == 0)
            {
                logger.Error("Failed to ProvisionDiskWithoutDriver because disk plain key is null.");
                return false;
            }
            bool ret = false;
            // The key goes to the native call as Base64 text, together with its length in
            // characters. For example, a 32-byte key becomes 44 characters.
            String plainString = Convert.ToBase64String(plainDEK);
            int iRet = NativeWindowsLib.ProvisionDiskWithoutDriver(aDisk.DiskName,
                 groupGUID,
                 deviceID,
                 aDisk.DiskID,
                 plainString,
                 plainString.Length,
                 EncryptionAction,
                 EncType,
                 enableBypass,
                 enableFips);
            // Only a native return of exactly 1 counts as success. 0 and every other value leave
            // ret false.
            if (iRet == 0)
            {
                logger.Error("Failed to ProvisionDiskWithoutDriver");
                ret = false;
            }
            if (iRet == 1)
            {
                logger.Debug("ProvisionSoftwareDisk() successfully");
                ret = true;
            }
            return ret;
        }
        }

        private bool ProvisionHardwareDisk(DiskProperty aDisk)
        {
            using (MALog logger = new MALog())
            {
            // If DiskIndex is not numeric, disk_id and iRet stay 0, so the native install is
            // skipped and the method returns false. Success depends only on DTLInstallByID
            // returning 1.
            int disk_id = 0;
            logger.Debug("Want to provision the hardward disk: DiskID=" + aDisk.DiskID + ", SN=" + aDisk.SerialNumber);
            bool ret = false;
            int iRet = 0;
            if (Int32.TryParse(aDisk.DiskIndex, out disk_id))
            {
                iRet = NativeWindowsLib.DTLInstallByID(disk_id, false);
            }
            if (iRet == 0)
            {
                logger.Error("Failed to DTLInstallByID()");
                ret = false;
            }
            if (iRet == 1)
            {
                // After the install, the DiskID that ProvisionDisks copied from the server reply
                // is stored in UTF-8 in the disk's DiskID file. ret is set from the install result
                // alone.
                byte[] buf = Encoding.UTF8.GetBytes(aDisk.DiskID);
                NativeWindowsLib.WriteDTFileByID("DiskID", buf, buf.Length, disk_id);

                ret = true;
                logger.Debug("ProvisionHardwareDisk() successfully");
            }
            return ret;
        }
        }


        /// <summary>
        /// Keeps the system disk's Have_SED flag in step with whether any known hardware-encrypted
        /// disk is present. It reads RecoveryUI.DetectedDiskList and RecoveryUI.KnownDiskList, not
        /// the SharedData lists. ProvisionDisks calls it after replacing RecoveryUI.KnownDiskList,
        /// so newly added disks are seen. If the system disk is not software-encrypted, the method
        /// returns before reading or writing the flag.
        /// </summary>
        private void CheckSEDExist()
        {
            MATrace.WriteLine(MATrace.LogLevel.No_Cache, "CheckSEDExist() in");
            try
            {
                int iHaveSEDFlag = 0;
                DiskProperty systemDisk = null;
                for (int i = 0; i < RecoveryUI.DetectedDiskList.Count; i++)
                {
                    if (RecoveryUI.DetectedDiskList[i].Role == DiskRole.System)
                    {
                        if (RecoveryUI.DetectedDiskList[i].Encryption != DiskEncryption.Software)
                        {
                            MATrace.WriteLine(MATrace.LogLevel.No_Cache, "Non-software encryption system disk is found. No need to check SED exist.");
                            return;
                        }

                        // We've found the system disk we'd think.
                        systemDisk = RecoveryUI.DetectedDiskList[i];

                        // If Have_SED flag not exists, default as 0.
                        iHaveSEDFlag = NativeWindowsLib.GetHaveSEDFlag(Convert.ToInt32(systemDisk.DiskIndex));
                        break;
                    }
                }


                // A disk counts only if it is hardware-encrypted, has a non-empty DiskID and that
                // DiskID is found in the known list. The first such disk ends the search.
                bool bSEDExist = false;
                for (int i = 0; i < RecoveryUI.DetectedDiskList.Count; i++)
                {
                    //We have drivetrust self encrypted disks and is in _knownDiskTable and Disk is valid
                    if (RecoveryUI.DetectedDiskList[i].Encryption == DiskEncryption.Hardware && !string.IsNullOrEmpty(RecoveryUI.DetectedDiskList[i].DiskID)
                        && DiskPropertyUtil.IsMineByDiskID(RecoveryUI.DetectedDiskList[i].DiskID, RecoveryUI.KnownDiskList))
                    {
                        MATrace.WriteLine(MATrace.LogLevel.No_Cache, "_detectDiskTable[" + i + "]: " + RecoveryUI.DetectedDiskList[i].ToString() + " is my SED");
                        bSEDExist = true;
                        break;
                    }
                }

                MATrace.WriteLine(MATrace.LogLevel.No_Cache, "bSEDExist=" + bSEDExist + ", iHaveSEDFlag=" + iHaveSEDFlag);

                // Without a system disk there is nowhere to store the flag, so nothing changes.
                // Setting the flag to 1 also disables standby and saves the power settings;
                // clearing it to 0 leaves standby as it is. When the flag already matches, nothing
                // is written.
                if (systemDisk != null)
                {
                    if (bSEDExist == true && iHaveSEDFlag == 0)
                    {
                        MATrace.WriteLine(MATrace.LogLevel.No_Cache, "Want to set Have_SED to 1");
                        NativeWindowsLib.SetHaveSED(Convert.ToInt32(systemDisk.DiskIndex), 1);

                        // If we have SED disk, we need to disable S3 to avoid SED disk being locked.
                        MATrace.WriteLine(MATrace.LogLevel.No_Cache, "Want to DisableStandby (S3) to avoid SED disk being locked after ");
                        LanraLio.PowerSettings.DisableStandby();
                        MATrace.WriteLine(MATrace.LogLevel.No_Cache, "Want to SavePowerSetting when EVDABEX DisableStandby(), such that uninstall EVDABEX can restore.");
                        LanraLio.PowerSettings.SavePowerSetting();
                    }
                    else if (bSEDExist == false && iHaveSEDFlag == 1)
                    {
                        MATrace.WriteLine(MATrace.LogLevel.No_Cache, "Want to set Have_SED to 0");
                        NativeWindowsLib.SetHaveSED(Convert.ToInt32(systemDisk.DiskIndex), 0);
                        MATrace.WriteLine(MATrace.LogLevel.No_Cache, "Not automatically EnableStandby (S3) by spec");
                    }
                }
            }
            catch (Exception ex)
            {
                MATrace.WriteLine(MATrace.LogLevel.No_Cache, "CheckSEDExist() exception: " + ex.ToString());
            }
            MATrace.WriteLine(MATrace.LogLevel.No_Cache, "CheckSEDExist() out");
        }

        /// <summary>
        /// Asks the server sync thread to stop, then polls SharedData.SyncPolicies every 750 ms
        /// until it reads false. There is no timeout, so the call returns only once that flag
        /// clears, and the calling thread is blocked meanwhile.
        /// </summary>
        private void StopSyncingWithServer()
        {
            using (MALog logger = new MALog())
            {
            RecoveryUI.serverComm.StopSyncingWithServerThread();

            logger.Info("Before provisioning disks, we need to wait for syncing with server to finish.");
            while (RecoveryUI.SharedData.SyncPolicies == true)
            {
                Thread.Sleep(750);
            }
            logger.Info("DraService does not sync with server now.");
            }
        }

        /// <summary>
        /// failProvisionDiskList comes back in one of four forms: null from the three empty-table
        /// exits; the input list itself from the first four checks; copies from the support check;
        /// or, after the server stage, a new list holding only the disks that failed.
        /// SharedData.IsProvisioningDisks is cleared on each of these return paths, and
        /// CheckProveiosnDiskStatus depends on that.
        /// </summary>
        private void ProvisionDisks(List<DiskProperty> ProvisionDiskList, out List<DiskProperty> failProvisionDiskList)
        {
            using (MALog logger = new MALog())
            {
            failProvisionDiskList = null;
            List<NotifyPopup> notifyList = null;

            List<DiskProperty> list_NewProDisks = new List<DiskProperty>();
            // These exits leave failProvisionDiskList null. CheckProveiosnDiskStatus treats that
            // as success and resets the button to its hidden Decrypt state.
            if (ProvisionDiskList == null || ProvisionDiskList.Count == 0)
            {
                logger.Debug("ProvisionDiskList is empty. Finish the provision.");
                RecoveryUI.SharedData.IsProvisioningDisks = false;

                return;
            }

            if (RecoveryUI.SharedData.KnownDiskList == null || RecoveryUI.SharedData.KnownDiskList.Count == 0)
            {
                logger.Debug("KnownDiskList is empty. Finish the provision.");
                RecoveryUI.SharedData.IsProvisioningDisks = false;

                return;
            }


            // Changes are made to this copy and published to SharedData and RecoveryUI only after
            // a successful install, so every exit before that point leaves the shared known list
            // untouched.
            List<DiskProperty> knownDiskTable = new List<DiskProperty>(RecoveryUI.SharedData.KnownDiskList);
            logger.Debug("Current  _knownDiskTable count=" + knownDiskTable.Count);
            for (int i = 0; i < knownDiskTable.Count; i++)
            {
                logger.Debug("_knownDiskTable[" + i + "]: " + RecoveryUI.SharedData.KnownDiskList[i].ToString());
            }


            if (RecoveryUI.SharedData.DetectedDiskList == null || RecoveryUI.SharedData.DetectedDiskList.Count == 0)
            {
                logger.Debug("DetectedDiskList is empty. Finish the provision.");
                RecoveryUI.SharedData.IsProvisioningDisks = false;
                return;
            }

            logger.Debug("Current  _detectDiskTable count=" + RecoveryUI.SharedData.DetectedDiskList.Count + " due to provision disk");
            for (int i = 0; i < RecoveryUI.SharedData.DetectedDiskList.Count; i++)
            {
                logger.Debug("_detectDiskTable[" + i + "]: " + RecoveryUI.SharedData.DetectedDiskList[i].ToString());
            }

            logger.Debug("Input provisionDiskList.Count = " + ProvisionDiskList.Count);
            for (int i = 0; i < ProvisionDiskList.Count; i++)
            {
                logger .Debug( string.Format("provisionDiskList[{0}]: {1}", i, ProvisionDiskList[i].ToString()));
            }

            // Cannot provision normal disk if system hardware disk exists,
            // because disk will be locked after reboot.
            if (IsProvisionNormalDiskWithSysHardwareDisk(ProvisionDiskList))
            {
                // The whole input list is returned as failed, but only the disks the check marked
                // carry a new ErrorCode; the others keep whatever code they had. The next three
                // checks behave the same way.
                failProvisionDiskList = ProvisionDiskList;
                RecoveryUI.SharedData.IsProvisioningDisks = false;
                return;
            }

            //The disk can't provision if it doesn't have any partition
            if (IsProvisionDiskListUnallocated(ProvisionDiskList))
            {
                // The first failing check returns, so the order of the checks decides which error
                // the user sees. For example, a disk that is both unpartitioned and a duplicate
                // reports ERROR_DISK_IS_UNALLOCATED.
                logger.Error(string.Format("Failed to provision disks to server with reason: {0}", "There are disks without any partition on it. Cannot provision."));
                failProvisionDiskList = ProvisionDiskList;
                RecoveryUI.SharedData.IsProvisioningDisks = false;
                return;
            }

            //The disk can't provision if there are same SN and Model
            if (this.IsProvisionDiskListWithDuplicatedSNModel(ProvisionDiskList))
            {
                logger.Error(string.Format("Failed to provision disks to server with reason: {0}", "There are disks with duplicated SerialNumber and Model, these disks cannot be distinguished. Cannot provision."));
                failProvisionDiskList = ProvisionDiskList;
                RecoveryUI.SharedData.IsProvisioningDisks = false;
                return;
            }

            if (this.IsProvisionDiskList_DriveTrustNotSupportedInFDE6(ProvisionDiskList))
            {
                logger.Error(string.Format("Failed to provision disks to server with reason: {0}", "There are Drivetrust SED disks which are not supported since FDE6.0. Cannot provision."));
                failProvisionDiskList = ProvisionDiskList;
                RecoveryUI.SharedData.IsProvisioningDisks = false;
                return;
            }

            //The disk can't provision if it is configure (check disk move ability)
            List<DiskProperty> unsupportedDiskList = GetUnsupportFDEDiskList(ProvisionDiskList);
            if (unsupportedDiskList.Count > 0)
            {
                logger.Error(string.Format("Failed to provision disks count: {0}", unsupportedDiskList.Count));
                logger.Error(string.Format("Failed to provision disks to server with reason: {0}", "The are disks are already FDE disk. Cannot provision to avoid to overwrite existing data."));
                // Unlike the checks above, this returns the copies made by
                // GetUnsupportFDEDiskList, whose DiskIndex is left unset.
                failProvisionDiskList = unsupportedDiskList;
                RecoveryUI.SharedData.IsProvisioningDisks = false;
                return;
            }


            // The flag goes up only after every local check has passed. StopSyncingWithServer then
            // blocks until the sync thread is idle, so the install does not overlap a policy sync.
            RecoveryUI.SharedData.IsProvisioningDisks = true;

            this.StopSyncingWithServer();

            List<DiskIdentity> toServerDiskList = ConvertToServerDiskList(ProvisionDiskList);

            for (int i = 0; i < toServerDiskList.Count; i++)
            {
                logger.Debug(string.Format("toServerDiskList[{0}]: DiskID={1}, DiskSN={2}, DiskModel={3}",
                    i,
                    toServerDiskList[i].DiskID,
                    toServerDiskList[i].DiskSN,
                    toServerDiskList[i].DiskModel));
            }

            // The recovery key is derived from the DEK in RecoveryUI.authStatus and the current
            // device ID. The same value is passed to the server install and later to
            // AesDecryptPadded for each disk key the server returns.
            aes_key recoverySymmetricKey = DeviceUtils.GetHashedDeviceDEK(((EncryptionKey)RecoveryUI.authStatus.DEK).Key, RecoveryUI.serverComm.DeviceID);

            logger.Debug("Start to provision disks to server");

            ServerInstall serverInstallObj = new ServerInstall();
            // The returned InstallStatus carries overall success, a response code, per-disk
            // replies and the server data that is used after success.
            CydaNia.Install.InstallStatus resultStatus = serverInstallObj.InstallDisks(RecoveryUI.serverComm.ServerAddress,
                RecoveryUI.serverComm.GetServerData,
                recoverySymmetricKey,
                toServerDiskList);

            // From here on, the failure list is a new list that holds only failures. An empty list
            // after a successful install therefore means every disk was provisioned.
            failProvisionDiskList = new List<DiskProperty>();
            if (!resultStatus.Success)
            {
                logger.Error(string.Format("Failed to provision disks to server with reason: {0}", resultStatus.Reason()));
                // When there are no per-disk replies, every input disk gets the overall response
                // code and the input list is returned as failed.
                if (resultStatus.GetDiskList == null || resultStatus.GetDiskList.Count == 0)
                {
                    failProvisionDiskList = ProvisionDiskList;
                    foreach (DiskProperty failedDisk in failProvisionDiskList)
                    {
                        failedDisk.ErrorCode = resultStatus.GetResponseCode;
                    }
                    RecoveryUI.SharedData.IsProvisioningDisks = false;
                    return;
                }
                
                // Per-disk replies are paired with ProvisionDiskList by position. The reply must
                // therefore follow the order of toServerDiskList and must not be longer than the
                // input list.
                for (int i = 0; i < resultStatus.GetDiskList.Count; i++)
                {
                    logger.Debug("Result from server: resultStatus.GetDiskList[" + i + "]: " + Disk.DiskIdentityToString(resultStatus.GetDiskList[i]));
                    failProvisionDiskList.Add(NewFailedDiskObj(ProvisionDiskList[i], resultStatus.GetDiskList[i]));
                }
            }
            else // Sucess
            {
                logger.Debug("Provision disks on server side successfully");

                //This is all success case.
                RecoveryUI.serverComm = new ServerCommunications(ApplicationIndex.SYLATOR, resultStatus.GetServerData, false);

                LanraLioScratchSpace draScratchSpace = new LanraLioScratchSpace();

                #region Because the server sync policy has been disabled, We need to deploy them to DraService.
                logger.Debug("Sync new data to DraService");
                // SharedData.ScratchSpace now holds the server's reply data, and
                // CheckProveiosnDiskStatus builds its next ServerCommunications from it.
                RecoveryUI.SharedData.ScratchSpace = RecoveryUI.serverComm.GetServerData;

                bool bypass = false;
                // Bypass is on only when the LANRALIO_PREBOOTBYPASS_CLIENT_COMPUTER policy exists
                // and is true. A missing policy leaves it off.
                PolicyValueBool bypassBitPolicy = (PolicyValueBool)RecoveryUI.serverComm.GetPolicy(PolicyIndex.LANRALIO_PREBOOTBYPASS_CLIENT_COMPUTER);
                if (bypassBitPolicy != null && bypassBitPolicy.Value == true)
                {
                    bypass = true;
                }
                int encryptionAction = (int)PolicyUtil.GetEncryptionStatusFromPolicy(RecoveryUI.serverComm);
                logger.Debug("enableBypass: " + bypass);
                logger.Debug("encryptionAction: " + encryptionAction);

                // Get force FIPS flag from system disk
                int FipsFlag = GetFipsFlagFromSystemDisk();
                logger.Debug("enableFips: " + FipsFlag);

                // All disks in this run use one cipher type. It starts from 128-bit IV-mode and is
                // then adjusted by the key-size policy and the FIPS flag in SetEncKeySizeByPolicy.
                EncryptionType encType = EncryptionType.AesKeySize128WithIVModePriority;

                encType = SetEncKeySizeByPolicy(RecoveryUI.serverComm, encType, FipsFlag);

                logger.Debug("encryptionType: " + encType);
                #endregion

                logger.Debug("Result from server: resultStatus.GetDiskList.Count = " + resultStatus.GetDiskList.Count);
                for (int i = 0; i < resultStatus.GetDiskList.Count; i++)
                {
                    logger.Debug("Result from server: resultStatus.GetDiskList[" + i + "]: " + Disk.DiskIdentityToString(resultStatus.GetDiskList[i]));
                    // Each reply takes one of three paths. A nonzero Response fails the disk. A
                    // zero Response with a key provisions it locally. A zero Response without a
                    // key fails it, and that zero becomes its ErrorCode.
                    if (resultStatus.GetDiskList[i].Response != 0)
                    {
                        logger.Error(string.Format("Failed to provision this diskId {0} to server", resultStatus.GetDiskList[i].DiskID));
                        failProvisionDiskList.Add(NewFailedDiskObj(ProvisionDiskList[i], resultStatus.GetDiskList[i]));
                    }
                    else if (resultStatus.GetDiskList[i].DiskEncryptionKey != null && resultStatus.GetDiskList[i].DiskEncryptionKey.Length > 0)
                    {
                        DiskProperty aDisk = ProvisionDiskList[i];
                        if (aDisk == null)
                        {
                            logger.Error("Failed to proviosn this disk in client side because can't get disk property");

                            failProvisionDiskList.Add(NewFailedDiskObj(ProvisionDiskList[i], resultStatus.GetDiskList[i]));
                            continue;
                        }

                        // aDisk is the caller's own entry. The DiskID, ErrorCode, Caption,
                        // Encryption and ScratchSpace set below are therefore visible in
                        // ProvisionDiskList after return, whether or not the local step succeeds.
                        aDisk.DiskID = resultStatus.GetDiskList[i].DiskID;
                        aDisk.ErrorCode = resultStatus.GetDiskList[i].Response;
                        DiskEncryptionStatus diskStatus = DiskPropertyUtil.GetDiskStatusByDiskName(aDisk.DiskName, diskSelection.DisksEncryptionStatus);

                        if (diskStatus != null)
                            aDisk.Caption = diskStatus.Caption;

                        logger.Debug(string.Format("Disk {0} is allowed to the machine, start to set its' key to driver", aDisk.DiskName));
                        bool isSFSuccessfulProvisioned = false;
                        bool isSFSuccessful = true;
                        if (aDisk.Type == DiskModel.Software)
                        {
                            // The server key is AES-decrypted with recoverySymmetricKey before
                            // use. The native FIPS self-test must return exactly 1, or the disk is
                            // skipped; isSFSuccessful then records the failure for the error code
                            // and the popup.
                            byte[] diskKey = resultStatus.GetDiskList[i].DiskEncryptionKey == null ? null : CydaNia.Cryptography.Cryptography.AesDecryptPadded(resultStatus.GetDiskList[i].DiskEncryptionKey, recoverySymmetricKey); ;
                            isSFSuccessful = NativeWindowsLib.IsFIPSGood() == 1;
                            if (isSFSuccessful)
                            {
                                isSFSuccessfulProvisioned = this.ProvisionSoftwareDisk(FipsFlag,
                                                                                        bypass,
                                                                                        encryptionAction,
                                                                                        (int)encType,
                                                                                        RecoveryUI.serverComm.DeviceID,
                                                                                        diskKey,
                                                                                        aDisk,
                                                                                        RecoveryUI.serverComm.DeviceGroupGUID);
                            }
                            else
                            {
                                logger.Error("Unable to pass FIPS test");
                            }
                            aDisk.Encryption = DiskEncryption.Software;
                            aDisk.ScratchSpace = DiskScratchSpace.Short;
                        }
                        else if (aDisk.Type == DiskModel.Hardware)
                        {
                            isSFSuccessfulProvisioned = this.ProvisionHardwareDisk(aDisk);

                            aDisk.Encryption = DiskEncryption.Hardware;
                            aDisk.ScratchSpace = DiskScratchSpace.Short;
                        }

                        if (isSFSuccessfulProvisioned)
                        {
                            // Each successful disk writes the sync-disable reason to the registry
                            // before the tables are updated. The codes 2002 and 2001 set next
                            // replace the server Response in ErrorCode, and the popup receives
                            // them.
                            DisallowToSyncWithServer(DisableSyncReason.Allow_to_enable_data_disk);
                            if (DiskEncryption.Software == aDisk.Encryption)
                            {
                                aDisk.ErrorCode = 2002;
                            }
                            else if (DiskEncryption.Hardware == aDisk.Encryption)
                            {
                                aDisk.ErrorCode = 2001;
                            }

                            // knownDiskTable gets its own DiskProperty, filled by SetValue and
                            // keyed by DiskID. It is added when the ID is new and replaced through
                            // SetDiskPropertyByDiskID when that ID is already listed.
                            // DetectedDiskList is updated by DiskIndex with aDisk itself.
                            DiskProperty tempDisk = new DiskProperty();
                            tempDisk.SetValue(aDisk);
                            if (!DiskPropertyUtil.IsMineByDiskID(tempDisk.DiskID, knownDiskTable))
                            {
                                logger.Debug("Add Disk " + tempDisk.DiskName + " to _knownDiskTable");
                                knownDiskTable.Add(tempDisk);
                            }
                            else
                            {
                                logger.Debug("Modify _knownDiskTable for " + tempDisk.DiskID);
                                knownDiskTable = DiskPropertyUtil.SetDiskPropertyByDiskID(tempDisk.DiskID, knownDiskTable, tempDisk);
                            }

                            RecoveryUI.SharedData.DetectedDiskList = DiskPropertyUtil.SetDiskPropertyByDiskIndex(aDisk.DiskIndex, RecoveryUI.SharedData.DetectedDiskList, aDisk);
                            list_NewProDisks.Add(aDisk);
                        }
                        else
                        {
                            logger.Error("Failed to enable FDE for disk: " + aDisk.DiskName);

                            // isSFSuccessful is false only when the FIPS self-test failed, which
                            // selects ERROR_FDE_UNABLE_PASS_FIPS. Hardware disks, and disks whose
                            // Type is neither Software nor Hardware, get
                            // ERROR_UNABLE_TO_ENABLE_FDE.
                            aDisk.ErrorCode = (int)(isSFSuccessful ? MainMenu.RecoveryConsoleExitCode.ERROR_UNABLE_TO_ENABLE_FDE : MainMenu.RecoveryConsoleExitCode.ERROR_FDE_UNABLE_PASS_FIPS);
                            failProvisionDiskList.Add(NewFailedDiskObj(ProvisionDiskList[i], aDisk.ErrorCode));
                        }

                        if (notifyList == null)
                        {
                            notifyList = new List<NotifyPopup>();
                        }

                        // A popup is queued for every disk that reached the local step, whether it
                        // succeeded or failed. It carries the code, 1 if the FIPS test failed or 0
                        // otherwise, and the caption. Disks that failed on the server side get no
                        // popup.
                        notifyList.Add(new NotifyPopup(
                            aDisk.ErrorCode,
                            isSFSuccessful ? 0 : 1,
                            new List<string>(new string[] { aDisk.Caption }
                            ))
                        );
                    }
                    else
                    {
                        logger.Error("resultStatus.GetDiskList[" + i + "]: Can't get key from server for Disk " + ProvisionDiskList[i].DiskName);
                        failProvisionDiskList.Add(NewFailedDiskObj(ProvisionDiskList[i], resultStatus.GetDiskList[i]));
                    }
                }

                logger.Debug("No need to restart encryption threads due to user needs to reboot first.");

                // The updated tables are published together: the new disks, and knownDiskTable to
                // both SharedData and RecoveryUI. This happens before CheckSEDExist reads
                // RecoveryUI.KnownDiskList.
                RecoveryUI.SharedData.NewProvisionedDiskList = list_NewProDisks;
                RecoveryUI.SharedData.KnownDiskList = knownDiskTable;   //Update the new data which will merge to DraService later
                RecoveryUI.KnownDiskList = knownDiskTable;  //Update the RecoveryUI.KnownDiskList

                this.CheckSEDExist();

                logger.Debug("RecoveryUI.SharedData.knownDiskTable count=" + RecoveryUI.SharedData.KnownDiskList.Count + " due to provision disk");
                for (int i = 0; i < RecoveryUI.SharedData.KnownDiskList.Count; i++)
                {
                    logger.Debug("RecoveryUI.SharedData.KnownDiskList[" + i + "]: " + RecoveryUI.SharedData.KnownDiskList[i].ToString());
                }

                logger.Debug("RecoveryUI.SharedData.detectDiskTable count=" + RecoveryUI.SharedData.DetectedDiskList.Count + " due to provision disk");
                for (int i = 0; i < RecoveryUI.SharedData.DetectedDiskList.Count; i++)
                {
                    logger.Debug("RecoveryUI.SharedData.DetectedDiskList[" + i + "]: " + RecoveryUI.SharedData.DetectedDiskList[i].ToString());
                }

                // notifyList stays null unless some disk reached the local step.
                // SharedData.notifyList is replaced only when there is something to show, so
                // otherwise any earlier list is kept.
                if (notifyList != null && notifyList.Count > 0)
                {
                    RecoveryUI.SharedData.notifyList = notifyList;
                }
            }

            // Reached after both a partial server failure and a success. Clearing the flag here is
            // what lets CheckProveiosnDiskStatus restore the page.
            RecoveryUI.SharedData.IsProvisioningDisks = false;
            }
        }

        /// <summary>
        /// 将错误码转换成错误字符串
        /// </summary>
        /// <param name="nErrorCode">错误码</param>
        /// <returns>相应的字符串描述</returns>
        private String ErrorIdToString(int nErrorCode)
        {
            // Picks a resource message for each known exit code and falls back to a generic
            // message otherwise. Every result ends with the raw code formatted through
            // Provision_Failed_ErrorCodeString, so codes without a case, including 0, still show
            // their number.
            String szdisplayMessage = "";

            switch (nErrorCode)
            {
                case (int)MainMenu.RecoveryConsoleExitCode.ERROR_DISK_IS_UNALLOCATED: // 1010
                    {
                        szdisplayMessage = Resources.Provision_Failed_DiskIsNotAllocated;//未分区
                    }
                    break;

                case (int)MainMenu.RecoveryConsoleExitCode.ERROR_DISK_ALREADY_PROVISION_WITH_DUPLICATED_SN_MODEL: // 1009
                    {
                        szdisplayMessage = Resources.Provision_Failed_DuplicateDiskId;//ID重复
                    }
                    break;

                case (int)MainMenu.RecoveryConsoleExitCode.ERROR_DISK_SUPPORT: // 1006
                    {
                        szdisplayMessage = Resources.Provision_Failed_CannotProvisionFDEDisk;//不允许加密
                    }
                    break;

                case (int)MainMenu.RecoveryConsoleExitCode.ERROR_DRIVE_TRUST_NOT_SUPPORTED_IN_FDE6: // 1011
                    {
                        szdisplayMessage = Resources.Provision_Failed_DriveTrustDiskIsNotSupportedInFDE6;
                    }
                    break;

                case (int)MainMenu.RecoveryConsoleExitCode.ERROR_SERVER_NOT_SUPPORT: // 1001
                    {
                        szdisplayMessage = Resources.Provision_Failed_ServerNotSupport;//服务器不支持
                    }
                    break;

                case (int)MainMenu.RecoveryConsoleExitCode.ERROR_COMMUNICATE_SERVER_FAIL: // 1014
                    {
                        szdisplayMessage = Resources.Provision_Failed_ServerConnection; ;//与服务器通讯失败
                    }
                    break;

                case (int)MainMenu.RecoveryConsoleExitCode.ERROR_GET_DISK_KEY_FAIL: // 1007
                    {
                        szdisplayMessage = Resources.Provision_Failed_DiskKeyIsCorrupted;//硬盘密钥已损坏
                    }
                    break;

                case (int)MainMenu.RecoveryConsoleExitCode.ERROR_UNABLE_TO_ENABLE_FDE: // 1003
                    {
                        szdisplayMessage = Resources.Provision_Failed_Cannot_Enable_FDE;//无法启用FDE
                    }
                    break;

                case (int)MainMenu.RecoveryConsoleExitCode.ERROR_CANNOT_PROVISION_SOFTWARE_DISK_WITH_HARDWARE_SYS_DISK: // 1013
                    {
                        szdisplayMessage = Resources.Provision_Failed_OnlySupportSED;//只支持加密此硬盘SED类型的硬盘
                    }
                    break;

                case (int)MainMenu.RecoveryConsoleExitCode.ERROR_DUPLICATE_NAME: // 73
                    {
                        szdisplayMessage = Resources.Provision_Failed_UnableToAddDisk;//无法添加硬盘
                    }
                    break;

                case (int)MainMenu.RecoveryConsoleExitCode.ERROR_FDE_UNABLE_PASS_FIPS: // 1015
                    {
                        szdisplayMessage = Resources.Provision_Failed_UnablePassFIPSTest;//无法通过FIPS测试
                    }
                    break;

                default:
                    {
                        szdisplayMessage = Resources.General_Provision_Failed_With_RetCode;
                    }
                    break;
            }
            //最后显示最原始的错误码
            szdisplayMessage += " " + string.Format(Resources.Provision_Failed_ErrorCodeString, nErrorCode);
            return szdisplayMessage;
        }

        /// <summary>
        /// Re-applies the selection rules without a selection event. Passing null works because
        /// DiskPage_SelectedIndexChanged never reads its argument.
        /// </summary>
        internal override void SetActionButtonAccordingToCurrentState()
        {
            DiskPage_SelectedIndexChanged(null);
        }
    }
}
