/*
 * Upgrades an existing install found under Program Files to the 5.0.0 release, taking a hardware
 * or a software path as IsHardware reports. Start runs the whole sequence. It stops the service
 * and tray process and launches LogServer.exe. It then runs pre-checks and writes native helpers
 * from embedded resources into System32. Next it calls UpgradeMSI and ReplaceFiles and writes the
 * driver. Finally it hands new preboot images to the FDEUpgrade.dll entry points. Both paths
 * record post-update actions in the scratch-space server data before the preboot call. The fields
 * is64Bit, FDEProgramFilesDir and WindowsSystem32Dir are filled by Start and read by UpgradeMSI
 * and ReplaceFiles, so those helpers depend on Start having set them first.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Text;
using System.Threading;
using LanraLio;
using Microsoft.Win32;
using CydaNia;
using CydaNia.Actions;
using IxveNix.Status;
using IxveNix.UI;


namespace IxveNix.UpgradeClasses
{
    /// <summary>
    /// Entry point is Start; helpers such as WriteFileFromResource, StopService, MAKernelFile,
    /// PreUpgradeCheck and GetEncryptionType are reached through the Upgrade base class.
    /// </summary>
    internal class Upgrade_5_0_0 : Upgrade
    {
        #region DLLImports
        /// <summary>
        /// Result codes of UpgradeFDE_SED_Pwd_To_FDE60_ByID as Start reads them: only SUCCESSFUL
        /// (1) and UNCHANGED (0) let the hardware path go on, so FAILED (-1), UNIMPLEMENTED (-2) or
        /// any other value aborts the upgrade.
        /// </summary>
        private enum CHANGE_PWD_RESULT : int
        {
            UNIMPLEMENTED = -2,
            FAILED = -1,
            UNCHANGED = 0,
            SUCCESSFUL = 1,
        }

        /// <summary>
        /// Start treats a negative return from this call as the driver refusing to release the
        /// preboot; zero or any positive value lets it continue.
        /// </summary>
        [DllImport("FDEUpgrade.dll", CharSet = CharSet.Unicode)]
        public static extern int DriverReleaseKernel();

        /// <summary>
        /// Takes three image paths and the current kernel file as wide strings, plus the device ID
        /// and boot option as raw byte arrays with the option's length passed separately; Start
        /// fills the third path with the stage1 temp file and treats 0 as success.
        /// </summary>
        [DllImport("FDEUpgrade.dll", CharSet = CharSet.Unicode)]
        public static extern int UpgradeFDE_312(
            [MarshalAs(UnmanagedType.LPWStr)]string PrebootImage,
            [MarshalAs(UnmanagedType.LPWStr)]string Stage2Image,
            [MarshalAs(UnmanagedType.LPWStr)]string MBRImage,
            [MarshalAs(UnmanagedType.LPWStr)]string CurrentPrebootFile,
            byte[] devId,
            byte[] bootOption,
            int LengthOfBootOption);

        /// <summary>
        /// Unlike the other imports, this one marshals its single path as an ANSI string, and Start
        /// treats a return of 1, not 0, as success.
        /// </summary>
        [DllImport("FDEUpgrade.dll", CharSet = CharSet.Ansi)]
        public static extern int UpgradeFDE_SYSTEM_SED(
            [MarshalAs(UnmanagedType.LPStr)]string PrebootImage);

        /// <summary>
        /// Returns the disk index that Start passes to GetEncryptionType to choose the stage-two
        /// loader image.
        /// </summary>
        [DllImport("FDEUpgrade.dll", CharSet = CharSet.Unicode)]
        public static extern int FindPrimaryDisk();

        [DllImport("FDEUpgrade.dll", CharSet = CharSet.Unicode)]
        public static extern int UpgradeFDE_SED_Pwd_To_FDE60_ByID(int diskID);

        /// <summary>
        /// Its result goes unchanged into UpgradeFDE_SED_Pwd_To_FDE60_ByID on the hardware path.
        /// </summary>
        [DllImport("FDEUpgrade.dll", CharSet = CharSet.Unicode)]
        public static extern int GetsystemDiskIndex();
        #endregion

        /// <summary>
        /// ServiceName is stopped at the beginning of Start and started again on most early
        /// failures; InstallDLLName is passed with the program directory to UninstallOldMSI.
        /// </summary>
        private const string ServiceName = "DrAService";
        private const string TrayAppName = "EVDABEX";
        private const string InstallDLLName = "DRInstall.dll";

        /// <summary>
        /// Serves as both the resource name and the temp file name. UpgradeMSI overwrites it in
        /// turn with the x64 name and then the DALRERIOSetup names, so its value depends on how far
        /// UpgradeMSI got.
        /// </summary>
        private string MSIName = "EVDABEX.msi";

        /// <summary>
        /// Each entry pairs an embedded resource with the file name written into System32;
        /// ReplaceFiles walks this table on 32-bit Windows.
        /// </summary>
        private FileMap[] _fileMap32bitSystem32 = new FileMap[]
        {
            new FileMap(  ""                          , "FDEInstall.dll"        , "FDEInstall.dll"        ),
            new FileMap(  ""                          , "DRDTL.dll"             , "DRDTL.dll"             ),
            new FileMap(  ""                          , "drsp.dll"              , "drsp.dll"              ),
            new FileMap(  ""                          , "DAPwdFiltCtrl.tlb"     , "DAPwdFiltCtrl.tlb"     ),
        };

        /// <summary>
        /// The 64-bit table maps x64-prefixed resources onto the same target names as the 32-bit
        /// table, so System32 ends up with identical file names on either platform.
        /// </summary>
        private FileMap[] _fileMap64bitSystem32 = new FileMap[]
        {
            new FileMap(  ""                          , "x64.FDEInstall.dll"    , "FDEInstall.dll"        ),
            new FileMap(  ""                          , "x64.drdtl.dll"         , "DRDTL.dll"             ),
            new FileMap(  ""                          , "x64.drsp.dll"          , "drsp.dll"              ),
            new FileMap(  ""                          , "DAPwdFiltCtrl.tlb"     , "DAPwdFiltCtrl.tlb"     ),
        };

        private string[] supportedLangs = new string[]
        {
            "de",
            "es",
            "fr",
            "ja",
            "it",
            "pl",
            "cs"
        };

        /// <summary>
        /// Both flags are set inside Start and steer the architecture and hardware branches that
        /// follow, including those inside UpgradeMSI and ReplaceFiles.
        /// </summary>
        private bool is64Bit = false;
        private bool isHardware = false;

        /// <summary>
        /// Both stay null until Start assigns them; FDEProgramFilesDir is set only when the install
        /// folder exists.
        /// </summary>
        private String FDEProgramFilesDir = null;
        private String WindowsSystem32Dir = null;

        private ServerCommunicationsData _scratchspace;
        private ServerCommunicationsData ScratchSpace
        {
            get { return _scratchspace; }
            set { _scratchspace = value; }
        }

        /// <summary>
        /// Succeeds only at the very end, returning Upgrade_RebootRequired for software and
        /// Upgrade_ShutdownRequired for hardware. Every earlier return is a failure status naming
        /// the step that stopped it.
        /// </summary>
        public override Status.Status Start()
        {
            is64Bit = IsWindows64;
            string ProgramFilesDir = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ProgramFiles);
            // Example: with Program Files at C:\Program Files, this checks C:\Program
            // Files\AlmeZo\Full Disk Encryption. If that folder is absent, nothing has been
            // stopped yet, so the method can fail at once.
            string TmpFDEProgramFilesDir = Path.Combine(Path.Combine(ProgramFilesDir, "AlmeZo"), "Full Disk Encryption");

            if (Directory.Exists(TmpFDEProgramFilesDir))
            {
                FDEProgramFilesDir = TmpFDEProgramFilesDir;
            }
            else
            {
                return new Status.Status(false, FDEExitCode.Upgrade_FDENotInstalled);
            }

            if (!StopService(ServiceName))
            {
                return new Status.Status(false, FDEExitCode.Upgrade_UnableToStopService);
            }
            // If the tray process cannot be ended, the service stopped just before is started
            // again before the failure is returned.
            if (!EndProcess(TrayAppName))
            {
                StartService(ServiceName);
                return new Status.Status(false, FDEExitCode.Upgrade_UnableToStopProcess);
            }

            //Start The Log Server
            Assembly thisExe = System.Reflection.Assembly.GetExecutingAssembly();
            // LogServer.exe is looked for in the same folder as this assembly.
            string fileLocation = thisExe.Location;
            string FDIRectory = Path.GetDirectoryName(fileLocation);
            string logserverlocation = FDIRectory + "\\LogServer.exe";
            Process logServerProcess = new Process();
            ProcessStartInfo startInfo = new ProcessStartInfo();
            // A failed launch is swallowed, and the upgrade goes on without the log server.
            try
            {
                startInfo.FileName = logserverlocation;
                startInfo.WindowStyle = ProcessWindowStyle.Hidden;
                startInfo.CreateNoWindow = true;
                startInfo.UseShellExecute = false;
                // The log server gets this process's ID as its only argument.
                startInfo.Arguments = (Process.GetCurrentProcess().Id).ToString();
                logServerProcess.StartInfo = startInfo;
                logServerProcess.Start();
            }
            catch (Exception)
            {
            }
            // The three-second pause happens whether or not the launch worked, before any of the
            // log calls that follow.
            Thread.Sleep(3000);

            isHardware = IsHardware;
            UI.Emit.DebugEvent("[Start] isHardware = " + isHardware);
            String DeviceID = "";
            // Only the software path needs a device ID. GetDeviceId also returns an empty string
            // on any exception, so a read failure and a missing ID both stop the upgrade here.
            if (isHardware != true)
            {
                DeviceID = GetDeviceId();

                UI.Emit.LogEvent("DeviceID: " + DeviceID);

                if (String.IsNullOrEmpty(DeviceID))
                {
                    UI.Emit.LogError("Got a null device id. Stop upgrade.");
                    return new Status.Status(false, FDEExitCode.Upgrade_UnableToGetDeviceId);
                }
            }

            UI.Emit.LogEvent("Starting 5.0.0 upgrade");
           
            if (is64Bit) UI.Emit.LogEvent("This is seen as a 64bit OS");
            else UI.Emit.LogEvent("This is seen as a 32bit OS");

            UI.Emit.LogEvent("Located programs as: " + FDEProgramFilesDir);

            try
            {
                UI.Emit.LogEvent("Check NumberOfFDE6ExcludedDriveTrustDisk ");
                // Any positive count aborts the upgrade; an exception during the check also
                // aborts, with a different exit code. Both cases restart the service.
                if (0 < Upgrade.NumberOfFDE6ExcludedDriveTrustDisk())
                {
                    UI.Emit.LogEvent("NumberOfFDE6ExcludedDriveTrustDisk: at least 1 DriveTrustDisk is detected. Skip upgrade");
                    StartService(ServiceName);
                    return new Status.Status(false, FDEExitCode.Upgrade_DriveTrustDiskIsNotSupportedInFDE6);
                }
            }
            catch (Exception ex)
            {
                UI.Emit.LogError("Check NumberOfFDE6ExcludedDriveTrustDisk encounter exception: " + ex.ToString());
                StartService(ServiceName);
                return new Status.Status(false, FDEExitCode.Upgrade_UnableToAccessDRSPInstall);
            }

            WindowsSystem32Dir = System.Environment.GetFolderPath(System.Environment.SpecialFolder.System);


            isHardware = IsHardware;
            if (isHardware)
            {
                UI.Emit.LogEvent("This device is using hardware.");
            }
            else
            {
                UI.Emit.LogEvent("This device is using software.");
            }

            if (isHardware)
            {
                int nSystemDiskIndex = GetsystemDiskIndex();
                UI.Emit.LogEvent("nSystemDiskIndex = " + nSystemDiskIndex);
                UI.Emit.LogEvent("Start to update SED system disk. Disk index = " + nSystemDiskIndex);
                // The system disk index goes straight to the native password update. Example: a
                // return of 0 (UNCHANGED) still passes, while -1 restarts the service and fails.
                int nDiskUpdateStatus = UpgradeFDE_SED_Pwd_To_FDE60_ByID(nSystemDiskIndex);
                UI.Emit.LogEvent("Update SED system disk result = " + nDiskUpdateStatus);
                if (nDiskUpdateStatus != (int)CHANGE_PWD_RESULT.SUCCESSFUL // 1
                    && nDiskUpdateStatus != (int)CHANGE_PWD_RESULT.UNCHANGED) // 0
                {
                    StartService(ServiceName);
                    return new Status.Status(false, FDEExitCode.Upgrade_UnableToChangeCredForSEDSystemDisk_);
                }
            }

            // The x64-prefixed resources are chosen on 64-bit Windows; either way the targets are
            // FDEUpgrade.dll and the drdtl library in System32.
            if (is64Bit)
            {
                if (!WriteFileFromResource(Path.Combine(WindowsSystem32Dir, "FDEUpgrade.dll"), "x64.FDEUpgrade.dll"))
                {
                    return new Status.Status(false, FDEExitCode.Upgrade_UnableToWritetoSystem32);
                }
                if (!WriteFileFromResource(Path.Combine(WindowsSystem32Dir, "drdtl.dll"), "x64.drdtl.dll"))
                {
                    return new Status.Status(false, FDEExitCode.Upgrade_UnableToWritetoSystem32);
                }
            }
            else
            {
                if (!WriteFileFromResource(Path.Combine(WindowsSystem32Dir, "FDEUpgrade.dll"), "FDEUpgrade.dll"))
                {
                    return new Status.Status(false, FDEExitCode.Upgrade_UnableToWritetoSystem32);
                }
                if (!WriteFileFromResource(Path.Combine(WindowsSystem32Dir, "DRDTL.dll"), "DRDTL.dll"))
                {
                    return new Status.Status(false, FDEExitCode.Upgrade_UnableToWritetoSystem32);
                }
            }
            GC.Collect();

            UI.Emit.LogEvent("Located system32 dir as: " + WindowsSystem32Dir);
            LanraLio.PowerSettings.DisableFastStartup();

            // On the software path, the kernel file named by MAKernelFile must already exist
            // before anything further is changed.
            if (isHardware != true)
            {
                if (!File.Exists(MAKernelFile))
                {
                    UI.Emit.LogEvent("Can not find full scratch space");
                    return new Status.Status(false, FDEExitCode.Upgrade_ScratchSpaceNotFound);
                }
            }

            if (isHardware != true)
            {
                try
                {
                    UI.Emit.LogEvent("Requesting the driver release the preboot");
                    int status = DriverReleaseKernel();
                    if (status < 0)
                    {
                        UI.Emit.LogError("Driver did not release the preboot.");
                        StartService(ServiceName);
                        return new Status.Status(false, FDEExitCode.Upgrade_UnableToReleaseKernel);
                    }
                    UI.Emit.LogEvent("Driver has released the preboot");

                    // PreUpgradeCheck gets one retry after five seconds, so the step fails only on
                    // two nonzero results in a row.
                    status = Upgrade.PreUpgradeCheck(Upgrade.MAKernelFile);
                    if (status != 0)
                    {
                        Thread.Sleep(5000);
                        status = Upgrade.PreUpgradeCheck(Upgrade.MAKernelFile);
                        if (status != 0)
                        {
                            UI.Emit.LogError("PreUpgrade check failed with " + status);
                            StartService(ServiceName);
                            return new Status.Status(false, FDEExitCode.Upgrade_UnableToWritetoBootImage);
                        }
                    }

                    UI.Emit.LogEvent("PreUpgrade check is successful.");
                }
                catch (Exception e)
                {
                    // Any exception from the release call or the check restarts the service and
                    // reports Upgrade_UnableToAccessDRSPInstall.
                    UI.Emit.LogError(e);
                    StartService(ServiceName);
                    return new Status.Status(false, FDEExitCode.Upgrade_UnableToAccessDRSPInstall);
                }
            }
            UI.Emit.LogEvent("Upgrade MSI");
            // From here the order is fixed: MSI upgrade, System32 file replacement, driver write,
            // registry fix-up and dump-filter install. A failing status from any of these except
            // FixUpRegistry ends the sequence before the preboot images are prepared.
            Status.Status status_msi = UpgradeMSI();
            if (!status_msi.Success)
            {
                return status_msi;
            }
            UI.Emit.LogEvent("Replacing files in file system.");
            Status.Status status_fileSystem = ReplaceFiles();
            if (!status_fileSystem.Success)
            {
                return status_fileSystem;
            }

            UI.Emit.LogEvent("Writing driver in file system.");
            // The driver is written as MAWHDD.sys under System32\drivers on both architectures;
            // only the source resource differs.
            if (is64Bit)
            {
                UI.Emit.LogEvent("Writing 64bit driver to : " + Path.Combine(WindowsSystem32Dir, "drivers\\MAWHDD.sys") + ": with file " + "x64.MAWHDD.sys");
                if (!WriteFileFromResource(Path.Combine(WindowsSystem32Dir, "drivers\\MAWHDD.sys"), "x64.MAWHDD.sys"))
                {
                    return new Status.Status(false, FDEExitCode.Upgrade_UnableToWriteProgramfilesFile);
                }
            }
            else
            {
                UI.Emit.LogEvent("Writing 32bit driver to : " + Path.Combine(WindowsSystem32Dir, "drivers\\MAWHDD.sys") + ": with file " + "MAWHDD.sys");
                if (!WriteFileFromResource(Path.Combine(WindowsSystem32Dir, "drivers\\MAWHDD.sys"), "MAWHDD.sys"))
                {
                    return new Status.Status(false, FDEExitCode.Upgrade_UnableToWriteProgramfilesFile);
                }
            }

            UI.Emit.LogEvent("Updating filter driver order.");
            FixUpRegistry();

            // Receives both flags, and a failing status is passed straight back to the caller.
            Status.Status hibDumpFilterInstallResult = InstallHibDumpFilter(isHardware, is64Bit);
            if (!hibDumpFilterInstallResult.Success)
            {
                return hibDumpFilterInstallResult;
            }

            // All three images go to the user's temp folder under fixed names. The preboot image
            // is written for both paths, the stage images only for software. Each branch deletes
            // what it wrote once its native call returns.
            string TemporaryDirectory = Path.GetTempPath();
            string prebootpath = Path.Combine(TemporaryDirectory, "preboot");
            string loaderpath = Path.Combine(TemporaryDirectory, "stage2");
            string preloaderpath = Path.Combine(TemporaryDirectory, "stage1");

            if (!WriteFileFromResource(prebootpath, "BootImage"))
            {
                return new Status.Status(false, FDEExitCode.Upgrade_UnableToWritetoBootImage);
            }

            if (isHardware != true)
            {
                // Example: if the primary disk reports AES_CBC or AES_CBC_OLD, the stage-two image
                // comes from MAloader_forSP7 instead of MAloader.
                int DiskIndex = FindPrimaryDisk();
                int encryptionType = Upgrade.GetEncryptionType(DiskIndex);
                string loaderRscName = "MAloader";

                if ((encryptionType == (int)Upgrade.EncryptionType.AES_CBC)
                    || (encryptionType == (int)Upgrade.EncryptionType.AES_CBC_OLD))
                {
                    UI.Emit.LogEvent("Detected legacy AES-CBC encryption.");
                    loaderRscName = "MAloader_forSP7";
                }

                // When a write fails, the temp images already written are deleted before
                // returning, so no partial set stays in the temp folder.
                if (!WriteFileFromResource(loaderpath, loaderRscName))
                {
                    if (File.Exists(prebootpath))
                    {
                        File.Delete(prebootpath);
                    }
                    return new Status.Status(false, FDEExitCode.Upgrade_UnableToWritetoMAloader);
                }

                if (!WriteFileFromResource(preloaderpath, "MAPreLoader"))
                {
                    if (File.Exists(prebootpath))
                    {
                        File.Delete(prebootpath);
                    }

                    if (File.Exists(loaderpath))
                    {
                        File.Delete(loaderpath);
                    }

                    return new Status.Status(false, FDEExitCode.Upgrade_UnableToWritetoMAPreloader);
                }

                UI.Emit.LogEvent("Putting PostUpdateActions to scratchSapce.");

                // A StatusFlag of 1 is read as the server data being unreadable, and the upgrade
                // stops before any actions are queued.
                LanraLioScratchSpace scratchSpace = new LanraLioScratchSpace();
                ServerCommunicationsData serverData = scratchSpace.ServerData;
                if (scratchSpace.StatusFlag == 1)
                {
                    UI.Emit.LogError("Cannot read server data");
                    return new Status.Status(false, FDEExitCode.Upgrade_UnableToUpgradeCurrentXML);
                }

                UI.Emit.LogEvent("Check if wifi setting");

                // If the policy collection holds key 19041, the sync date is set to
                // DateTime.MinValue in the universal sortable format, 0001-01-01 00:00:00Z. The
                // log text describes this as forcing a policy sync.
                int DrSBPolicy_UsePacketFiltering = 19041;
                if (serverData.PolicyCollection.ContainsKey(DrSBPolicy_UsePacketFiltering) == true)
                {
                    UI.Emit.LogEvent("Found wifi policy in this version. Reset the sync date to forece sync policy.");
                    UI.Emit.LogEvent("Ori sync date = " + serverData.PolicySyncDateString);
                    serverData.PolicySyncDateString = DateTime.MinValue.ToString("u");
                }

                // The software path queues two actions, re-authoring test sectors and installing
                // the system disk. The result is stored by assigning ServerData back on the
                // scratch space.
                ServerCommunications serverComm = new ServerCommunications(ApplicationIndex.FDE, serverData, false);
                IList<PostUpdateAction> PostUpdateActions = new List<PostUpdateAction>();
                PostUpdateActions.Add(new PostUpdateAction(PostUpdateType.ReAuthorTestSectors, PostUpdateActionDetails.ReAuthorTestSectors));
                PostUpdateActions.Add(new PostUpdateAction(PostUpdateType.InstallSystemDisk, string.Empty));
                serverComm.SetActions(PostUpdateActions);
                scratchSpace.ServerData = serverComm.GetServerData;
                UI.Emit.LogEvent("sync date in the scratchSpace = " + scratchSpace.ServerData.PolicySyncDateString);
                UI.Emit.LogEvent("ScratchSpace xml upgrade complete.");

                UI.Emit.LogEvent("Calling preboot upgrade.");
                // The MBR boot option and the device ID are both converted to ASCII bytes, and the
                // option's byte count goes in as the length argument.
                string bootOption = BootOption.GetBootOptionByDiskFormat(DiskFormat.MBR);
                byte[] bootOptionBytes = System.Text.Encoding.ASCII.GetBytes(bootOption);
                byte[] devIdAnsiBytes = System.Text.Encoding.ASCII.GetBytes(DeviceID);

                int status = UpgradeFDE_312(prebootpath, loaderpath, preloaderpath, Upgrade.MAKernelFile, devIdAnsiBytes, bootOptionBytes, bootOptionBytes.Length);
                // The temp images are removed before the status is checked, so they are cleaned up
                // on success and failure alike.
                if (File.Exists(prebootpath))
                {
                    File.Delete(prebootpath);
                }
                if (File.Exists(loaderpath))
                {
                    File.Delete(loaderpath);
                }
                if (File.Exists(preloaderpath))
                {
                    File.Delete(preloaderpath);
                }

                // On failure the queued actions are replaced with an empty list and stored again,
                // so the actions set above do not stay recorded after a failed preboot upgrade.
                if (status != 0)
                {
                    UI.Emit.LogError("Preboot upgrade failed with " + status);
                    ServerCommunications serverComm1 = new ServerCommunications(ApplicationIndex.FDE, serverData, false);
                    serverComm1.SetActions(new List<PostUpdateAction>());
                    scratchSpace.ServerData = serverComm1.GetServerData;

                    return new Status.Status(false, FDEExitCode.Upgrade_UnableToUpgradePreboot);
                }

                UI.Emit.LogEvent("Preboot upgrade complete.");

                // Records 0 here for the software path and 1 in the hardware branch, in each case
                // only after the preboot upgrade has succeeded.
                Upgrade.setIsHardwareRegistry(0);
            }
            else
            {
                UI.Emit.LogEvent("Putting PostUpdateActions to scratchSapce for SED.");

                // This repeats the scratch-space steps of the software branch, but queues only
                // InstallSystemDisk and uses neither the device ID nor the stage images.
                LanraLioScratchSpace scratchSpace = new LanraLioScratchSpace();
                ServerCommunicationsData serverData = scratchSpace.ServerData;
                if (scratchSpace.StatusFlag == 1)
                {
                    UI.Emit.LogError("Cannot read server data");
                    return new Status.Status(false, FDEExitCode.Upgrade_UnableToUpgradeCurrentXML);
                }

                UI.Emit.LogEvent("Check if wifi setting");

                int DrSBPolicy_UsePacketFiltering = 19041;
                if (serverData.PolicyCollection.ContainsKey(DrSBPolicy_UsePacketFiltering) == true)
                {
                    UI.Emit.LogEvent("Found wifi policy in this version. Reset the sync date to forece sync policy.");
                    UI.Emit.LogEvent("Ori sync date = " + serverData.PolicySyncDateString);
                    serverData.PolicySyncDateString = DateTime.MinValue.ToString("u");
                }

                ServerCommunications serverComm = new ServerCommunications(ApplicationIndex.FDE, serverData, false);
                IList<PostUpdateAction> PostUpdateActions = new List<PostUpdateAction>();
                PostUpdateActions.Add(new PostUpdateAction(PostUpdateType.InstallSystemDisk, string.Empty));
                serverComm.SetActions(PostUpdateActions);
                scratchSpace.ServerData = serverComm.GetServerData;
                UI.Emit.LogEvent("sync date in the scratchSpace = " + scratchSpace.ServerData.PolicySyncDateString);
                UI.Emit.LogEvent("ScratchSpace xml upgrade complete.");

                UI.Emit.LogEvent("Calling hardware preboot upgrade.");
                int status = UpgradeFDE_SYSTEM_SED(prebootpath);
                if (File.Exists(prebootpath))
                {
                    File.Delete(prebootpath);
                }
                // Success here is 1, unlike the 0 that UpgradeFDE_312 returns on success.
                if (status != 1)
                {
                    UI.Emit.LogError("Hardware Preboot upgrade failed with " + status);
                    return new Status.Status(false, FDEExitCode.Upgrade_UnableToUpgradePreboot);
                }
                UI.Emit.LogEvent("Preboot upgrade complete.");

                Upgrade.setIsHardwareRegistry(1);
            }

            // Both run after either branch and their results are not checked; the returned code
            // then asks for a reboot on software and a shutdown on hardware.
            InstallTool();
            InstallAppFolderDrivers();
            if (isHardware != true)
            {
                return new Status.Status(true, FDEExitCode.Upgrade_RebootRequired);
            }
            else
            {
                return new Status.Status(true, FDEExitCode.Upgrade_ShutdownRequired);
            }
        }

        /// <summary>
        /// Runs four steps in order: uninstall the old package, install the main MSI, remove the
        /// old DALRERIO package and install its replacement. Each step runs only if the previous
        /// status succeeded, and the last status reached is returned. A failed temp write returns
        /// at once.
        /// </summary>
        protected Status.Status UpgradeMSI()
        {
            Status.Status status = UninstallOldMSI(FDEProgramFilesDir, InstallDLLName);
            if (!status.Success)
            {
                return status;
            }

            string TemporaryDirectory = Path.GetTempPath();
            if (is64Bit)
            {
                // Example: on 64-bit the resource and the temp file both become EVDABEX (x64).msi,
                // so the embedded resource must carry that exact name.
                MSIName = "EVDABEX (x64).msi";
            }
            if (!WriteFileFromResource(Path.Combine(TemporaryDirectory, MSIName), MSIName))
            {
                UI.Emit.LogError("Failed to write file: " + MSIName + " as target: " + MSIName);
                return new Status.Status(false, FDEExitCode.Upgrade_UnableToWriteToTempFolder);
            }
            status = InstallMSI(Path.Combine(TemporaryDirectory, MSIName));

            if (status.Success)
            {
                UI.Emit.LogEvent("Want to run UninstallOldDALRERIO()");
                status = UninstallOldDALRERIO(is64Bit);
            }

            if (status.Success)
            {
                MSIName = "DALRERIOSetup.msi";
                if (is64Bit)
                {
                    MSIName = "DALRERIOSetup (x64).msi";
                }
                if (!WriteFileFromResource(Path.Combine(TemporaryDirectory, MSIName), MSIName))
                {
                    UI.Emit.LogError("Failed to write file: " + MSIName + " as target: " + MSIName);
                    return new Status.Status(false, FDEExitCode.Upgrade_UnableToWriteToTempFolder);
                }
                status = InstallMSI(Path.Combine(TemporaryDirectory, MSIName));
            }

            return status;
        }

        /// <summary>
        /// Walks the table for the current architecture and writes each resource straight into
        /// System32. When a direct write fails, the file is written beside its target with a .new
        /// suffix and scheduled to replace the target at the next reboot.
        /// </summary>
        private Status.Status ReplaceFiles()
        {
            if (is64Bit == false)
            {
                foreach (FileMap fileMap in _fileMap32bitSystem32)
                {
                    UI.Emit.LogEvent("Attempting to write :" + Path.Combine(WindowsSystem32Dir, fileMap.ResultingfileName) + ": with " + fileMap.ResourceName);
                    if (!WriteFileFromResource(Path.Combine(WindowsSystem32Dir, fileMap.ResultingfileName), fileMap.ResourceName))
                    {
                        UI.Emit.LogEvent("Failed to write file: " + fileMap.ResourceName + " as target: " + fileMap.ResultingfileName + ". Try MoveFileEx(DelayUntilReboot)");

                        string fileStr = Path.Combine(WindowsSystem32Dir, fileMap.ResultingfileName) + ".new";
                        if (!WriteFileFromResource(fileStr, fileMap.ResourceName))
                        {
                            return new Status.Status(false, FDEExitCode.Upgrade_UnableToWriteSystem32File);
                        }

                        // Example: if DRDTL.dll cannot be overwritten, DRDTL.dll.new is written
                        // and moved over DRDTL.dll at reboot. A nonzero value from
                        // Upgrade.MoveFileEx is logged as the last error and fails the whole step.
                        // Files replaced earlier in the loop stay in place.
                        int status = Upgrade.MoveFileEx(fileStr, Path.Combine(WindowsSystem32Dir, fileMap.ResultingfileName),
                                Upgrade.MoveFileFlags.ReplaceExisting | Upgrade.MoveFileFlags.DelayUntilReboot);
                        if (status != 0)
                        {
                            UI.Emit.LogError("Failed to write file nor MoveFileEx(DelayUntilReboot): " + fileMap.ResourceName + " as target: " + fileMap.ResultingfileName + " Last error=" + status);
                            return new Status.Status(false, FDEExitCode.Upgrade_UnableToWriteSystem32File);
                        }
                        UI.Emit.LogEvent("MoveFileEx success. DelayUntilReboot");
                    }
                }
            }
            else
            {
                // The same direct-write-then-delayed-move fallback, applied to the x64 table.
                foreach(FileMap fileMap in _fileMap64bitSystem32)
                {
                    UI.Emit.LogEvent("Attempting to write 64bit file :" + Path.Combine(WindowsSystem32Dir, fileMap.ResultingfileName) + ": with " + fileMap.ResourceName);
                    if (!WriteFileFromResource(Path.Combine(WindowsSystem32Dir, fileMap.ResultingfileName), fileMap.ResourceName))
                    {
                        UI.Emit.LogEvent("Failed to write file: " + fileMap.ResourceName + " as target: " + fileMap.ResultingfileName + ". Try MoveFileEx(DelayUntilReboot)");

                        string fileStr = Path.Combine(WindowsSystem32Dir, fileMap.ResultingfileName) + ".new";
                        if (!WriteFileFromResource(fileStr, fileMap.ResourceName))
                        {
                            return new Status.Status(false, FDEExitCode.Upgrade_UnableToWriteSystem32File);
                        }

                        int status = Upgrade.MoveFileEx(fileStr, Path.Combine(WindowsSystem32Dir, fileMap.ResultingfileName),
                                Upgrade.MoveFileFlags.ReplaceExisting | Upgrade.MoveFileFlags.DelayUntilReboot);
                        if (status != 0)
                        {
                            UI.Emit.LogError("Failed to write file nor MoveFileEx(DelayUntilReboot): " + fileMap.ResourceName + " as target: " + fileMap.ResultingfileName + " Last error=" + status);
                            return new Status.Status(false, FDEExitCode.Upgrade_UnableToWriteSystem32File);
                        }
                        UI.Emit.LogEvent("MoveFileEx success. DelayUntilReboot");
                    }
                }
            }
            return new Status.Status(true);
        }

        /// <summary>
        /// Sets one value and then closes the key it was given, so the caller cannot use keyBase
        /// afterwards. Any exception, including one from Close, becomes GeneralErrorOrException.
        /// </summary>
        private Status.Status WriteRegistry(RegistryKey keyBase, string keyName, object value)
        {
            try
            {
                UI.Emit.LogEvent("Write RegistryKey => " + keyName);
                UI.Emit.LogEvent(" Key.SetValue");
                keyBase.SetValue(keyName, value);

                //Close the Registry
                UI.Emit.LogEvent(" Key.Close();");
                keyBase.Close();
            }
            catch (Exception ex)
            {
                UI.Emit.LogError("Failed to WriteRegistry ex: " + ex);
                return new Status.Status(false, FDEExitCode.GeneralErrorOrException);
            }

            return new Status.Status(true);
        }

        /// <summary>
        /// Reads DeviceID from a fresh scratch-space instance. An exception is logged and turned
        /// into an empty string, which Start treats the same as a missing ID.
        /// </summary>
        private string GetDeviceId()
        {
            UI.Emit.LogEvent(" enter GetDeviceId()");
            try
            {
                LanraLioScratchSpace scratchSpace = new LanraLioScratchSpace();
                ServerCommunicationsData serverData = scratchSpace.ServerData;
                return serverData.DeviceID;
            }
            catch (Exception ex)
            {
                UI.Emit.LogError("Failed to GetDeviceId() ex: " + ex);
                return "";
            }
        }
    }
}
