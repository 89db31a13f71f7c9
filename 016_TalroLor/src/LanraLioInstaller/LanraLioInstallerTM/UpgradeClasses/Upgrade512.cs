/*
 * Upgrades an installed disk encryption product in place. Start stops the service and the tray
 * process and checks the disk setup. It then writes new native libraries, reinstalls the MSI,
 * replaces System32 files and the disk filter driver, rewrites the preboot image and stores
 * post-update actions in the scratch space. Steps run in a fixed order, and the first failing step
 * ends the run with a status carrying a specific exit code; some early failures restart the
 * service first. Software-encrypted and hardware (SED) disks take separate branches, and success
 * asks for a reboot or a shutdown. Start sets the bitness, mode and directory fields that
 * UpgradeMSI and ReplaceFiles read, so those helpers depend on Start having run first.
 */
namespace IxveNix.UpgradeClasses
{
    using Microsoft.Win32;
    using System;
    using System.Collections;
    using System.Diagnostics;
    using System.IO;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.ServiceProcess;
    using System.Threading;
    using System.Windows.Forms;
    using LanraLio;
    using CydaNia;
    using CydaNia.Actions;
    using IxveNix.Status;
    using Status = IxveNix.Status.Status;
    using IxveNix.UI;
    using System.Collections.Generic;
    /// <summary>
    /// This upgrade class will run with real version.
    /// </summary>
    public class Upgrade_3_1_3 : Upgrade
    {
        /// <summary>
        /// Service and tray application names.
        /// </summary>
        string ServiceName = "DrAService";
        /// <summary>
        /// Process name passed to EndProcess in Start; if it cannot be ended, the service that was
        /// already stopped is started again before returning.
        /// </summary>
        string TrayAppName = "EVDABEX";

        /// <summary>
        /// Filled from IsWindows64 at the top of Start; it selects the 64-bit file map, the
        /// x64-prefixed resource names and the MSI name with the (x64) suffix.
        /// </summary>
        bool is64Bit;
        /// <summary>
        /// Start reads IsHardware into this twice: the first read decides whether a device id is
        /// fetched, and the second, after the DriveTrust check, decides the SED credential step and
        /// which preboot branch runs.
        /// </summary>
        bool isHardware;

        /// <summary>
        /// Points to the programfiles directory
        /// </summary>
        string FDEProgramFilesDir;
        /// <summary>
        /// SYSTEM32 directory
        /// </summary>
        string WindowsSystem32Dir;

        /// <summary>
        /// List of filemaps for 32bit from/to the temp location.
        /// </summary>
        FileMap[] _fileMap32bitSystem32 = new FileMap[]{
			new FileMap(string.Empty, "FDEInstall.dll","FDEInstall.dll"),
            new FileMap(string.Empty, "DRDTL.dll","DRDTL.dll"),
            new FileMap(string.Empty, "drsp.dll","drsp.dll"),
            new FileMap(string.Empty, "DAPwdFiltCtrl.tlb","DAPwdFiltCtrl.tlb")
		};

        /// <summary>
        /// List of filemaps for 64-bit from/to the temp location.
        /// </summary>
        FileMap[] _fileMap64bitSystem32 = new FileMap[]{
			new FileMap(string.Empty, "x64.FDEInstall.dll","FDEInstall.dll"),
            new FileMap(string.Empty, "x64.drdtl.dll","DRDTL.dll"),
            new FileMap(string.Empty, "x64.drsp.dll","drsp.dll"),
            new FileMap(string.Empty, "DAPwdFiltCtrl.tlb","DAPwdFiltCtrl.tlb")
		};

        
        // Supported languages for Appfolder drivers
        private string[] supportedLangs = new string[] { "de", "es", "fr", "ja" };

        /// <summary>
        /// Start treats any negative return as failure, restarts the service and stops the upgrade.
        /// </summary>
        [DllImport("FDEUpgrade.dll", CharSet = CharSet.Unicode)]
        public static extern int DriverReleaseKernel();

        /// <summary>
        /// Writes the new preboot image, stage 2 and MBR images for a software encrypted disk.
        /// </summary>
        [DllImport("FDEUpgrade.dll", CharSet=CharSet.Unicode)]
        public static extern int UpgradeFDE_312([MarshalAs(UnmanagedType.LPWStr)] string PrebootImage,
		    [MarshalAs(UnmanagedType.LPWStr)] string Stage2Image,
		    [MarshalAs(UnmanagedType.LPWStr)] string MBRImage,
		    [MarshalAs(UnmanagedType.LPWStr)] string CurrentPrebootFile,
		    byte[] devId, byte[] bootOption,int LengthOfBootOption);

        /// <summary>
        /// ANSI-marshalled preboot update for a system SED disk; Start takes only a return of
        /// exactly 1 as success, not the kUG_OK value used for the software path.
        /// </summary>
        [DllImport("FDEUpgrade.dll", CharSet = CharSet.Ansi)]
        public static extern int UpgradeFDE_SYSTEM_SED([MarshalAs(UnmanagedType.LPStr)] string PrebootImage);

        /// <summary>
        /// Return codes of UpgradeFDE_SED_Pwd_To_FDE60_ByID; Start goes on for SUCCESSFUL or
        /// UNCHANGED and stops on any other value, including values outside this list.
        /// </summary>
        enum CHANGE_PWD_RESULT
        {
            UNIMPLEMENTED = -2,
            FAILED = -1,
            UNCHANGED =   0,
            SUCCESSFUL =  1,
        };

        /// <summary>
        /// Gives the disk whose boot sector encryption type is read in the software branch of
        /// Start.
        /// </summary>
        [DllImport("FDEUpgrade.dll", CharSet = CharSet.Unicode)]
        public static extern int FindPrimaryDisk();

        /// <summary>
        /// Takes the index returned by GetsystemDiskIndex; its result is compared against
        /// CHANGE_PWD_RESULT.
        /// </summary>
        [DllImport("FDEUpgrade.dll", CharSet = CharSet.Unicode)]
        public static extern int UpgradeFDE_SED_Pwd_To_FDE60_ByID(int diskID);

        /// <summary>
        /// Called only in the hardware branch; the index is logged and passed straight on without a
        /// range check.
        /// </summary>
        [DllImport("FDEUpgrade.dll", CharSet = CharSet.Unicode)]
        public static extern int GetsystemDiskIndex();

        /// <summary>
        /// Rewrites the UpperFilters multi-string of the disk drive device class so that MAWHDD
        /// appears once, as the first entry, with the other filters kept in their original order.
        /// Any exception, including one caused by a missing key or value, is logged and returned as
        /// GeneralErrorOrException.
        /// </summary>
        protected Status FixUpRegistry313()
        {
            try
            {
                Emit.LogEvent("entering FixUpRegistry");                
                Emit.LogEvent(" RegistryKey newKey");

                // Opened writable because the filter list is written back to this same key; if the
                // key is absent the null result fails at the next call and ends in the catch.
                RegistryKey newKey = Registry.LocalMachine.OpenSubKey(@"system\currentcontrolset\control\class\{4D36E967-E325-11CE-BFC1-08002BE10318}", true);
                // Sample registry key: [HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Control\Class\{4D36E967-E325-11CE-BFC1-08002BE10318}]
                //"UpperFilters"=hex(7):4d,00,41,00,57,00,48,00,44,00,44,00,00,00,56,00,46,00,53,00,4b,00,00,00,00,00
                string[] filterList = (string[])newKey.GetValue("UpperFilters");
                // One extra slot is reserved for MAWHDD at index 0, so the new array can hold
                // every old entry plus it.
                int numFilterItems = filterList.Length;
                string[] newFilterList = new String[numFilterItems + 1];
                // Next free slot; it starts at 1 because slot 0 is filled after the loop.
                int Use = 1;

                // Scan the original UpperFilter list and remove any MAWHDD entries.
                for (int i = 0; i < numFilterItems; i++)
                {
                    // The check ignores case, so any spelling of mawhdd is dropped here and added
                    // once at the front. Example: {"mawhdd","VFSK"} gives an array of length 3,
                    // VFSK goes to slot 1 and Use ends at 2.
                    if (filterList[i].ToLowerInvariant() != "mawhdd")
                    {
                        newFilterList[Use++] = filterList[i];
                    }
                }

                // finally - add HDD item at the top of the list
                newFilterList[0] = "MAWHDD"; 
                // Trims the unused slots. Continuing the example, the 3-slot array becomes
                // {"MAWHDD","VFSK"}. With no earlier MAWHDD entry, no slot is unused and the list
                // grows by one.
                Array.Resize(ref newFilterList, Use);
              
                Emit.LogEvent(" newKey.SetValue");

                // Writing a string array stores a REG_MULTI_SZ value, the same type that was read
                // above.
                newKey.SetValue("UpperFilters", newFilterList);
                
                Emit.LogEvent(" newKey.Flush();");

                // Flush asks for the change to be written to disk before the key is closed.
                newKey.Flush();
                
                Emit.LogEvent(" newKey.Close();");

                newKey.Close();

                Emit.LogEvent("exit FixUpRegistry");

                return new Status(true);
            }
            catch (Exception ex)
            {
                Emit.LogEvent(" ex.ToString()");
                MATrace.WriteLine(MATrace.LogLevel.Support, "FixUpRegistry313 failed with exception: " + ex.ToString());
                return new Status(false, FDEExitCode.GeneralErrorOrException);
            }
        }

        /// <summary>
        /// Runs the whole upgrade and returns the status of the first failing step. On success the
        /// exit code tells the caller whether a reboot (software disk) or a shutdown (hardware
        /// disk) is needed.
        /// </summary>
        public override Status Start()
        {
            is64Bit = IsWindows64;

            //do the fdeprogramfiles directory exist? 
            string programfiles = System.Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
            string fdeProgFileDir = Path.Combine(Path.Combine(programfiles, "AlmeZo"), "Full Disk Encryption");
            // The product folder under Program Files is the install check. It is stored for
            // UpgradeMSI, which uninstalls the old MSI through it.
            if (Directory.Exists(fdeProgFileDir))
            {
                this.FDEProgramFilesDir = fdeProgFileDir;
            }
            else
            {
                // Returns before anything is stopped, so a machine without the product folder is
                // left unchanged.
                return new Status(false, FDEExitCode.Upgrade_FDENotInstalled);
            }

            //Stop the DrA service, which includes preboot and driver
            if (!StopService(ServiceName))
            {
                // Nothing has been changed yet at this point, so the failure is returned without
                // cleanup.
                return new Status(false, FDEExitCode.Upgrade_UnableToStopService);
            }

            // The service was stopped just before, so it is restarted here to undo that step when
            // the tray process cannot be ended.
            if (!EndProcess(TrayAppName))
            {
                StartService(ServiceName);
                return new Status(false, FDEExitCode.Upgrade_UnableToStopProcess);
            }

            Assembly assembly = Assembly.GetExecutingAssembly();
            string codeBase = assembly.Location;
            string curdir = Path.GetDirectoryName(codeBase);
            // LogServer.exe is looked up next to the running assembly, not in the product folder.
            string logSvrfPath = curdir + "\\LogServer.exe";
            // start logserver
            using (Process LogSvrProcess = new Process())
            {
                // Any exception while starting the log server is swallowed, so a missing
                // LogServer.exe does not stop the upgrade.
                try
                {
                    // Disposing the Process at the end of the using block releases only the
                    // handle; the started server keeps running.
                    ProcessStartInfo Info = new ProcessStartInfo();
                    Info.FileName = logSvrfPath;
                    Info.WindowStyle = ProcessWindowStyle.Hidden;
                    Info.CreateNoWindow = true;
                    Info.UseShellExecute = false;
                    // passing current process id as argument
                    Info.Arguments = (Process.GetCurrentProcess().Id).ToString();
                    LogSvrProcess.StartInfo = Info;
                    LogSvrProcess.Start();
                }
                catch (Exception)
                {
                }
            }

            // Wait for 3 seconds to let LogServer.exe finish initialization
            System.Threading.Thread.Sleep(3000);
            // First read of IsHardware. Only the software path needs a device id, which is later
            // sent to UpgradeFDE_312.
            isHardware = IsHardware;
            string sDeviceID = "";
            Emit.DebugEvent("[Start] isHardware = " + isHardware);
            if(!isHardware)
            {            
                sDeviceID = GetDeviceId();
                Emit.LogEvent("DeviceID: " + sDeviceID);

                // An empty id is treated like a missing one, since it is later encoded as ASCII
                // bytes for the preboot update.
                if (String.IsNullOrEmpty(sDeviceID))
                {
                    Emit.LogError("Got a null device id. Stop upgrade.");
                    return new Status(false, FDEExitCode.Upgrade_UnableToGetDeviceId);
                }
            }
            #region Upgrade proper

            Emit.LogEvent("Starting 3.1.3 upgrade");
            Emit.LogEvent(is64Bit ? "This is seen as a 64bit OS" : "This is seen as a 32bit OS");
            Emit.LogEvent("Located programs as: " + this.FDEProgramFilesDir);

            // Set after the early checks and used by every System32 write that follows, including
            // those in ReplaceFiles.
            WindowsSystem32Dir = System.Environment.GetFolderPath(Environment.SpecialFolder.System);

            try
            {
                Emit.LogEvent("Check NumberOfFDE6ExcludedDriveTrustDisk ");
                // Any DriveTrust disk counted here stops the upgrade. An exception from the count
                // also stops it, with a different exit code, and both paths restart the service.
                if(0 < NumberOfFDE6ExcludedDriveTrustDisk())
                {
                    Emit.LogEvent("NumberOfFDE6ExcludedDriveTrustDisk: at least 1 DriveTrustDisk is detected. Skip upgrade");
                    StartService(ServiceName);
                    return new Status(false, FDEExitCode.Upgrade_DriveTrustDiskIsNotSupportedInFDE6);
                }

            }
            catch(Exception ex)
            {
                Emit.LogError("Check NumberOfFDE6ExcludedDriveTrustDisk encounter exception: " + ex.ToString());
                StartService(ServiceName);
                return new Status(false, FDEExitCode.Upgrade_UnableToAccessDRSPInstall);
            }

            // IsHardware is read again, and this value decides the SED credential step below and
            // the preboot branch.
            isHardware = this.IsHardware;
            if(isHardware)
            {
                Emit.LogEvent("This device is using hardware.");
            }
            else
            {
                Emit.LogEvent("This device is using software.");
            }

            if (isHardware)
            {
                int nSystemDiskIndex = 0;
               
                nSystemDiskIndex = GetsystemDiskIndex();
                Emit.LogEvent("nSystemDiskIndex = " + nSystemDiskIndex);

                Emit.LogEvent("Start to update SED system disk. Disk index = "+ nSystemDiskIndex);
                int nRetCode = UpgradeFDE_SED_Pwd_To_FDE60_ByID(nSystemDiskIndex);
                Emit.LogEvent("Update SED system disk result = " + nRetCode);

                // Example: a return of 0 (UNCHANGED) or 1 (SUCCESSFUL) passes; -1, -2 or any other
                // value restarts the service and fails the upgrade.
                if (nRetCode != (int)CHANGE_PWD_RESULT.SUCCESSFUL && nRetCode != (int)CHANGE_PWD_RESULT.UNCHANGED)
                {
                    StartService(this.ServiceName);
                    return new Status(false, FDEExitCode.Upgrade_UnableToChangeCredForSEDSystemDisk_);
                }     
            }

            // The native helper libraries are written into System32 under fixed names, using the
            // x64-prefixed resources on 64-bit Windows. A failure here returns without restarting
            // the service.
            if (is64Bit)
            {
                if (!WriteFileFromResource(System.IO.Path.Combine(this.WindowsSystem32Dir, "FDEUpgrade.dll"), "x64.FDEUpgrade.dll"))
                {
                    return new Status(false, FDEExitCode.Upgrade_UnableToWritetoSystem32);
                }

                if (!WriteFileFromResource(System.IO.Path.Combine(this.WindowsSystem32Dir, "drdtl.dll"), "x64.drdtl.dll"))
                {
                    return new Status(false, FDEExitCode.Upgrade_UnableToWritetoSystem32);
                }

            }
            else
            {
                if (!WriteFileFromResource(System.IO.Path.Combine(this.WindowsSystem32Dir, "FDEUpgrade.dll"), "FDEUpgrade.dll"))
                {
                    return new Status(false, FDEExitCode.Upgrade_UnableToWritetoSystem32);
                }

                if (!WriteFileFromResource(System.IO.Path.Combine(this.WindowsSystem32Dir, "DRDTL.dll"), "DRDTL.dll"))
                {
                    return new Status(false, FDEExitCode.Upgrade_UnableToWritetoSystem32);
                }
            }
            GC.Collect();

            Emit.LogEvent("Located system32 dir as: " + WindowsSystem32Dir);

            PowerSettings.DisableFastStartup();

            // GetScratchSpace
            if (!isHardware)
            {
                // The software path needs the existing file named by MAKernelFile. It is checked
                // by PreUpgradeCheck and later passed to UpgradeFDE_312 as the current preboot
                // file.
                if (!File.Exists(MAKernelFile))
                {
                    Emit.LogEvent("Can not find full scratch space");
                    return new Status(false, FDEExitCode.Upgrade_ScratchSpaceNotFound);
                }
                try
                {
                    Emit.LogEvent("Requesting the driver release the preboot");
                    int nRetCode = DriverReleaseKernel();
                    if (nRetCode < 0)
                    {
                        Emit.LogError("Driver did not release the preboot.");
                        StartService(ServiceName);
                        return new Status(false, FDEExitCode.Upgrade_UnableToReleaseKernel);
                    }

                    Emit.LogEvent("Driver has released the preboot");
                    nRetCode = PreUpgradeCheck(MAKernelFile);
                    // One retry: if the first check is not kUG_OK, Start waits 5 seconds and
                    // checks once more before failing with Upgrade_UnableToWritetoBootImage.
                    if (nRetCode != (int)Upgrade.UpgradeCheckStatus.kUG_OK)
                    {
                        System.Threading.Thread.Sleep(5000);    
                        nRetCode = PreUpgradeCheck(MAKernelFile);
                        if (nRetCode != (int)Upgrade.UpgradeCheckStatus.kUG_OK)
                        {
                            Emit.LogError("PreUpgrade check failed with " + nRetCode);
                            StartService(ServiceName);
                            return new Status(false, FDEExitCode.Upgrade_UnableToWritetoBootImage);
                        }
                    }

                    Emit.LogEvent("PreUpgrade check is successful.");
                }
                catch (Exception ex)
                {
                    Emit.LogError(ex);
                    StartService(ServiceName);
                    return new Status(false, FDEExitCode.Upgrade_UnableToAccessDRSPInstall);
                }
            }
            // Install the MSI
            Emit.LogEvent("Upgrade MSI");
            // From here on, failures no longer restart the service; each step's status is returned
            // as it stands.
            Status status = UpgradeMSI();
            if (!status.Success)
                return status;

            // Replace the system32 files
            Emit.LogEvent("Replacing files in file system.");
            // ReplaceFiles relies on WindowsSystem32Dir having been set earlier in Start.
            status = ReplaceFiles();
            if (!status.Success)
                return status;
            
            // Replace the hdd filter driver
            Emit.LogEvent("Writing driver in file system.");
            // Both branches write the driver to the same System32\drivers\MAWHDD.sys path; only
            // the resource name differs.
            if (is64Bit)
            {
                Emit.LogEvent("Writing 64bit driver to : " + Path.Combine(WindowsSystem32Dir, "drivers\\MAWHDD.sys") + ": with file x64.MAWHDD.sys");
                if (!WriteFileFromResource(System.IO.Path.Combine(WindowsSystem32Dir, "drivers\\MAWHDD.sys"), "x64.MAWHDD.sys"))
                {
                    return new Status(false, FDEExitCode.Upgrade_UnableToWriteProgramfilesFile);
                }
            }
            else
            {
                Emit.LogEvent("Writing 32bit driver to : " + Path.Combine(WindowsSystem32Dir, "drivers\\MAWHDD.sys: with file MAWHDD.sys"));
                if (!WriteFileFromResource(System.IO.Path.Combine(WindowsSystem32Dir, "drivers\\MAWHDD.sys"), "MAWHDD.sys"))
                {
                    return new Status(false, FDEExitCode.Upgrade_UnableToWriteProgramfilesFile);
                }
            }
            Emit.LogEvent("Updating filter driver order.");
            // This calls the base class's filter order update, not FixUpRegistry313 defined above.
            base.FixUpRegistry();
            
            //*****Installing Hibernation/Dump Filter and updating Registry
            status = InstallHibDumpFilter(isHardware, is64Bit);
            if (!status.Success)
            {
                return status;
            }
            
            // Replace the preboot files (AKA Boot Image)
            string tmpDir = Path.GetTempPath();
            // Fixed names in the user temp folder. BootImage is written for both branches, while
            // stage2 and stage1 are written only for software disks. Each branch deletes what it
            // wrote once its native call returns.
            string sTempLoc_BtImage = Path.Combine(tmpDir, "preboot");
            string sTempLoc_Stage2 = Path.Combine(tmpDir, "stage2");
            string sTempLoc_Stage1 = Path.Combine(tmpDir, "stage1");
            
            if (!WriteFileFromResource(sTempLoc_BtImage, "BootImage"))
            {
                return new Status(false, FDEExitCode.Upgrade_UnableToWritetoBootImage);
            }
            
            if (!isHardware)
            {
                // get the boot sector encryption type
                int nDiskId = FindPrimaryDisk();
                // The boot sector encryption type of the primary disk picks the loader resource
                // written as stage2.
                int encryptionType = GetEncryptionType(nDiskId);

                // AES-CBC?
                string MAloaderFile = "MAloader";
                // AES-CBC and an unspecified type both select MAloader_forSP7; any other type
                // keeps MAloader.
                if (encryptionType == (int)MA_NETWORKPROTECT_ENCRYPTION_TYPE.MA_WDE_ENCRYPTION_TYPE_AES_CBC
                    || encryptionType == (int)MA_NETWORKPROTECT_ENCRYPTION_TYPE.MA_WDE_ENCRYPTION_TYPE_UNSPECIFIED)
                {
                    Emit.LogEvent("Detected legacy AES-CBC encryption.");
                    MAloaderFile = "MAloader_forSP7";
                }

                // Each failure deletes the temp files written before it, so no partial set is left
                // in the temp folder.
                if (!WriteFileFromResource(sTempLoc_Stage2, MAloaderFile))
                {
				    File.Delete(sTempLoc_BtImage);
                    return new Status(false, FDEExitCode.Upgrade_UnableToWritetoMAloader);
                }
                if (!WriteFileFromResource(sTempLoc_Stage1, "MAPreLoader"))
                {
				    File.Delete(sTempLoc_BtImage);
				    File.Delete(sTempLoc_Stage2);
                    return new Status(false, FDEExitCode.Upgrade_UnableToWritetoMAPreloader);
                }
                
                Emit.LogEvent("Putting PostUpdateActions to scratchSapce.");

                LanraLioScratchSpace scratchSpace = new LanraLioScratchSpace();
                ServerCommunicationsData InfoData = scratchSpace.ServerData;
                // A StatusFlag of 1 means the server data could not be read; the upgrade stops
                // before any actions are stored.
                if (scratchSpace.StatusFlag == 1)
                {
                    Emit.LogError("Cannot read server data");
                    return new Status(false, FDEExitCode.Upgrade_UnableToUpgradeCurrentXML);
                }

                Emit.LogEvent("Check if wifi setting");
                // Only whether this id is in the policy collection matters here, not the policy's
                // contents.
                int policyID = 19041; //this is the wifi policy id, if it is the old version, the policy is not downloaded.

                if (InfoData.PolicyCollection.ContainsKey(policyID)) //already downloaded the wifi policy (this is the new version).
                {
                    Emit.LogEvent("Found wifi policy in this version. Reset the sync date to forece sync policy.");
                    Emit.LogEvent("Ori sync date = " + InfoData.PolicySyncDateString);
                    // DateTime.MinValue formatted with "u" gives 0001-01-01 00:00:00Z, the
                    // earliest date the type can hold.
                    InfoData.PolicySyncDateString = DateTime.MinValue.ToString("u");
                    
                }

                // Store the post upgrade actions in the XML
                ServerCommunications serverComm = new ServerCommunications(
                            ApplicationIndex.FDE,
                            InfoData,
                            false);
                // The software path queues two actions, re-authoring the test sectors and then
                // installing the system disk. The SED branch below queues only the install action.
                IList<PostUpdateAction> postUpdateActions = new List<PostUpdateAction>();
                postUpdateActions.Add(new PostUpdateAction(PostUpdateType.ReAuthorTestSectors, PostUpdateActionDetails.ReAuthorTestSectors));
                postUpdateActions.Add(new PostUpdateAction(PostUpdateType.InstallSystemDisk, String.Empty));
                serverComm.SetActions(postUpdateActions);
                // Assigning ServerData back is what stores the new actions and the sync date in
                // the scratch space.
                scratchSpace.ServerData = serverComm.GetServerData;
                Emit.LogEvent("sync date in the scratchSpace = " + scratchSpace.ServerData.PolicySyncDateString);
                Emit.LogEvent("ScratchSpace xml upgrade complete.");
                Emit.LogEvent("Calling preboot upgrade.");

                // Updat Preboot
                string bootOption = LanraLio.BootOption.GetBootOptionByDiskFormat(LanraLio.DiskFormat.MBR);
                // The boot option for MBR disks and the device id are both sent as ASCII bytes;
                // the length of the option bytes is passed as a separate argument.
                byte[] bootOptionInBytes = System.Text.Encoding.ASCII.GetBytes(bootOption);
                byte[] devId = System.Text.Encoding.ASCII.GetBytes(sDeviceID);

                // The temp files are deleted right after this call whatever it returns; the result
                // is then checked against kUG_OK.
                int nRetVal = UpgradeFDE_312(sTempLoc_BtImage, sTempLoc_Stage2, sTempLoc_Stage1, MAKernelFile,
                    devId, bootOptionInBytes, bootOptionInBytes.Length);

                // Delete the copied 
                File.Delete(sTempLoc_BtImage);
                File.Delete(sTempLoc_Stage2);
                File.Delete(sTempLoc_Stage1);
                if (nRetVal != (int)Upgrade.UpgradeCheckStatus.kUG_OK)
                {
                    Emit.LogError("Preboot upgrade failed with " + nRetVal);
                    // On failure an empty action list is written back, so the actions queued above
                    // no longer stay in the scratch space.
                    ServerCommunications comm = new ServerCommunications(ApplicationIndex.FDE, InfoData, false);
                    comm.SetActions(new List<PostUpdateAction>());
                    scratchSpace.ServerData = comm.GetServerData;
                    return new Status(false, FDEExitCode.Upgrade_UnableToUpgradePreboot);
                }

                Emit.LogEvent("Preboot upgrade complete.");
                // No post upgrade required as we have to update the installdate with the scratch space setting,
                // as a reboot is required.
                setIsHardwareRegistry(0);

            }
            else
            {
                Emit.LogEvent("Putting PostUpdateActions to scratchSapce for SED.");

                // Repeats the scratch space steps of the software branch with a single action,
                // then updates the preboot from the same BootImage temp file.
                LanraLioScratchSpace scratchSpace = new LanraLioScratchSpace();
                ServerCommunicationsData InfoData = scratchSpace.ServerData;
                if (scratchSpace.StatusFlag == 1)
                {
                    Emit.LogError("Cannot read server data");
                    return new Status(false, FDEExitCode.Upgrade_UnableToUpgradeCurrentXML);
                }

                Emit.LogEvent("Check if wifi setting");
                int policyID = 19041; //this is the wifi policy id, if it is the old version, the policy is not downloaded.

                if (InfoData.PolicyCollection.ContainsKey(policyID)) //already downloaded the wifi policy (this is the new version).
                {
                    Emit.LogEvent("Found wifi policy in this version. Reset the sync date to forece sync policy.");
                    Emit.LogEvent("Ori sync date = " + InfoData.PolicySyncDateString);
                    InfoData.PolicySyncDateString = DateTime.MinValue.ToString("u");

                }

                // Store the post upgrade actions in the XML
                ServerCommunications serverComm = new ServerCommunications(
                            ApplicationIndex.FDE,
                            InfoData,
                            false);
                IList<PostUpdateAction> postUpdateActions = new List<PostUpdateAction>();
                postUpdateActions.Add(new PostUpdateAction(PostUpdateType.InstallSystemDisk, String.Empty));
                serverComm.SetActions(postUpdateActions);
                scratchSpace.ServerData = serverComm.GetServerData;
                Emit.LogEvent("sync date in the scratchSpace = " + scratchSpace.ServerData.PolicySyncDateString);
                Emit.LogEvent("ScratchSpace xml upgrade complete.");
                Emit.LogEvent("Calling hardware preboot upgrade.");

                // Updat Preboot                  
                int nRetVal = UpgradeFDE_SYSTEM_SED(sTempLoc_BtImage);

                // Delete the copied 
                File.Delete(sTempLoc_BtImage);
           
                // Success here means a return of exactly 1. The temp boot image has already been
                // deleted by this point.
                if (nRetVal != 1)
                {
                    Emit.LogError("Hardware Preboot upgrade failed with " + nRetVal);
                    return new Status(false, FDEExitCode.Upgrade_UnableToUpgradePreboot);
                }

                Emit.LogEvent("Preboot upgrade complete.");
                // No post upgrade required as we have to update the installdate with the scratch space setting,
                // as a reboot is required.
                setIsHardwareRegistry(1);


            }
            #endregion   // Upgrade proper

            // These run after either branch succeeds. Start checks nothing from them before
            // reporting success.
            InstallTool();
            InstallAppFolderDrivers();

            // Reboot.
            if(!isHardware)
                return new Status(true, FDEExitCode.Upgrade_RebootRequired);
            else
                return new Status(true, FDEExitCode.Upgrade_ShutdownRequired);
        }

        /// <summary>
        /// Uninstalls the old MSI through FDEProgramFilesDir and writes the new MSI from resources
        /// into the temp folder, under the same name as its resource. It then installs that file
        /// and returns the status from InstallMSI.
        /// </summary>
        protected Status UpgradeMSI()
        {
            Status status;

            status = UninstallOldMSI(FDEProgramFilesDir, "DRInstall.dll");
            if (!status.Success)
                return status;

            string tempPath = System.IO.Path.GetTempPath();
            string msiName = "EVDABEX.msi";

            // On 64-bit Windows both the resource and the temp file are named EVDABEX (x64).msi.
            if (is64Bit)
            {
                msiName = "EVDABEX (x64).msi";  // AlmeZo MSI always had parentheses
            }

            // Write the msi installer to the tempfile.
            if (!WriteFileFromResource(System.IO.Path.Combine(tempPath, msiName), msiName))
            {
                Emit.LogError("Failed to write file: " + msiName + " as target: " + msiName);
                return new Status(false, FDEExitCode.Upgrade_UnableToWriteToTempFolder);
            }

            // install the msi...
            status = InstallMSI(System.IO.Path.Combine(tempPath, msiName));

            return status;
        }

        /// <summary>
        /// This replaces the resources with the correct file and names.
        /// </summary>
        private Status ReplaceFiles()
        {
            // Each entry is first written straight into System32. If that fails, the resource is
            // written beside the target with a .new suffix, and MoveFileEx is asked to replace the
            // target at the next reboot. Example: drsp.dll is written to System32\drsp.dll.new,
            // which is moved over drsp.dll on reboot.
            if (!is64Bit)
            {
                foreach (FileMap fileMap in this._fileMap32bitSystem32)
                {
                    Emit.LogEvent("Attempting to write :" + Path.Combine(this.WindowsSystem32Dir, fileMap.ResultingfileName) + ": with " + fileMap.ResourceName);
                    if (!WriteFileFromResource(System.IO.Path.Combine(this.WindowsSystem32Dir, fileMap.ResultingfileName), fileMap.ResourceName))
                    {
                        Emit.LogEvent("Failed to write file: " + fileMap.ResourceName + " as target: " + fileMap.ResultingfileName + ". Try MoveFileEx(DelayUntilReboot)");
                        string tempFile = System.IO.Path.Combine(WindowsSystem32Dir, fileMap.ResultingfileName) + ".new";
                        if (!WriteFileFromResource(tempFile, fileMap.ResourceName))
                        {
                            return new Status(false, FDEExitCode.Upgrade_UnableToWriteSystem32File);
                        }
                        // The result of this MoveFileEx wrapper is read as an error code, where 0
                        // means the delayed move was registered.
                        int dwLastError = MoveFileEx(tempFile, System.IO.Path.Combine(WindowsSystem32Dir, fileMap.ResultingfileName), MoveFileFlags.ReplaceExisting | MoveFileFlags.DelayUntilReboot);
                        if (dwLastError != 0)
                        {
                            Emit.LogError("Failed to write file nor MoveFileEx(DelayUntilReboot): " + fileMap.ResourceName + " as target: " + fileMap.ResultingfileName + " Last error=" + dwLastError);
                            return new Status(false, FDEExitCode.Upgrade_UnableToWriteSystem32File);
                        }
                        Emit.LogEvent("MoveFileEx success. DelayUntilReboot");
                    }
                }
            }
            else
            {
               
                // Same fallback as the 32-bit loop, over the 64-bit map. The first failure returns
                // at once, and files written earlier stay in place.
                foreach (FileMap fileMap in this._fileMap64bitSystem32)
                {
                    Emit.LogEvent("Attempting to write 64bit file :" + Path.Combine(this.WindowsSystem32Dir, fileMap.ResultingfileName) + ": with " + fileMap.ResourceName);
                    if (!WriteFileFromResource(System.IO.Path.Combine(this.WindowsSystem32Dir, fileMap.ResultingfileName), fileMap.ResourceName))
                    {
                        Emit.LogEvent("Failed to write file: " + fileMap.ResourceName + " as target: " + fileMap.ResultingfileName + ". Try MoveFileEx(DelayUntilReboot)");
                        string tempFile = System.IO.Path.Combine(WindowsSystem32Dir, fileMap.ResultingfileName) + ".new";                      
                        if (!WriteFileFromResource(tempFile, fileMap.ResourceName))
                        {
                            return new Status(false, FDEExitCode.Upgrade_UnableToWriteSystem32File);
                        }
                        int dwLastError = MoveFileEx(tempFile, System.IO.Path.Combine(WindowsSystem32Dir, fileMap.ResultingfileName), MoveFileFlags.ReplaceExisting | MoveFileFlags.DelayUntilReboot);
                        if (dwLastError != 0)
                        {
                            Emit.LogError("Failed to write file nor MoveFileEx(DelayUntilReboot): " + fileMap.ResourceName + " as target: " + fileMap.ResultingfileName + " Last error=" + dwLastError);
                            return new Status(false, FDEExitCode.Upgrade_UnableToWriteSystem32File);
                        }
                        Emit.LogEvent("MoveFileEx success. DelayUntilReboot");
                    }
                }
            }

            return new Status(true);
        }

        /// <summary>
        /// Sets one value on the given key and then closes that key, so callers must not use the
        /// key afterwards. Any exception is turned into GeneralErrorOrException.
        /// </summary>
        private Status WriteRegistry(RegistryKey keyBase, string keyName, object value)
        {
            try
            {
                Emit.LogEvent("Write RegistryKey => " + keyName);
                Emit.LogEvent(" Key.SetValue");
                keyBase.SetValue(keyName, value);
                Emit.LogEvent(" Key.Close();");
                keyBase.Close();
            }
            catch (Exception)
            {
                 Emit.LogEvent(" ex.ToString()");
                return new Status(false, FDEExitCode.GeneralErrorOrException);
            }

            return new Status(true);
        }

        /// <summary>
        /// Reads the device id from a newly loaded scratch space. For software disks, Start stops
        /// when this is null or empty.
        /// </summary>
        private string GetDeviceId()
        {
            Emit.LogEvent(" enter GetDeviceId()");

            LanraLioScratchSpace scratchSpace = new LanraLioScratchSpace();
            ServerCommunicationsData sData = scratchSpace.ServerData;

            return sData.DeviceID;
        }
    }
}
