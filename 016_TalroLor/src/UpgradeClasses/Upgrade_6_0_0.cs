/*
 * Upgrades an installed full-disk-encryption product to 6.0.0, following a software-encryption
 * path or a self-encrypting-drive (hardware) path. Start drives the whole run. It checks the
 * install folder and fetches the known disk list over IPC. It then stops the service and tray
 * process, resets SED passwords through CheckAndUpdateSEDCred, reinstalls packages through
 * UpgradeMSI, replaces System32 files through ReplaceFiles and rebuilds the preboot through native
 * helper calls. Start fills is64Bit, isUEFI, isHardware, FDEProgramFilesDir and
 * WindowsSystem32Dir, which UpgradeMSI and ReplaceFiles read, so those two only work after Start
 * has set them. On UEFI software systems, UpdateUEFIFiles copies the new boot files onto the
 * mounted EFI partition.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Threading;
using System.Diagnostics;
using System.ServiceProcess;
using System.Management;
using System.Reflection;
using System.Runtime.InteropServices;

using CydaNia;
using CydaNia.LanraLio;

using Microsoft.Win32;

using IxveNix.UpgradeClasses;
using IxveNix.Status;

namespace IxveNix.UpgradeClasses
{
    /// <summary>
    /// Upgrade step for 6.0.0. Start is the override that the upgrade framework calls, and the
    /// other methods are helpers that Start calls in a fixed order.
    /// </summary>
    class Upgrade_6_0_0 : Upgrade
    {
        /// <summary>
        /// Start stops this service before touching files, and restarts it on most early failures
        /// so the machine is left running.
        /// </summary>
        private const string ServiceName = "DrAService";
        /// <summary>
        /// Start ends this process by name after stopping the service. If it can't be ended, the
        /// service is restarted and the upgrade stops.
        /// </summary>
        private const string TrayAppName = "EVDABEX";
        /// <summary>
        /// Passed to UninstallOldMSI together with the program folder, to remove the old
        /// installation before the new MSI goes in.
        /// </summary>
        private const string InstallDLLName = "DRInstall.dll";

        /// <summary>
        /// Set at the top of Start. It picks the "x64."-prefixed resources and the "(x64)" MSI
        /// names.
        /// </summary>
        private bool is64Bit;
        /// <summary>
        /// IsUEFISystem returns an integer. Convert.ToBoolean treats any non-zero value as true.
        /// </summary>
        private bool isUEFI;
        /// <summary>
        /// Chooses the SED branch, which keeps the driver and ends in a shutdown request. False
        /// chooses the software branch, which ends in a reboot request.
        /// </summary>
        private bool isHardware;

        /// <summary>
        /// Mirrors the integer codes returned by the native SED calls. A password change accepts
        /// both SUCCESSFUL and UNCHANGED, but the hardware preboot upgrade accepts only SUCCESSFUL.
        /// </summary>
        private enum CHANGE_PWD_RESULT
        {
            UNIMPLEMENTED = -2,
            FAILED = -1,
            UNCHANGED = 0,
            SUCCESSFUL = 1
        };

        /// <summary>
        /// Not constant: UpgradeMSI overwrites it for the x64 package and again for the second
        /// package, so after that call it holds the last name written.
        /// </summary>
        private string MSIName = "EVDABEX.msi";

        /// <summary>
        /// Assigned in Start only after the folder is confirmed to exist. UpgradeMSI passes it to
        /// UninstallOldMSI.
        /// </summary>
        private string FDEProgramFilesDir;
        /// <summary>
        /// Assigned in Start before ReplaceFiles and the driver write. It is used both as the DLL
        /// target folder and as the base of the drivers path.
        /// </summary>
        private string WindowsSystem32Dir;

        // 32 bit needings
        private readonly FileMap[] _fileMap32bitSystem32 =
        {
            new FileMap("", "FDEInstall.dll", "FDEInstall.dll"),
            new FileMap("", "DRDTL.dll", "DRDTL.dll"),
            new FileMap("", "drsp.dll", "drsp.dll"),
        };

        /// <summary>
        /// Same targets as the 32-bit table. Each entry pairs an "x64."-prefixed resource with the
        /// plain file name written into System32, and ReplaceFiles walks one table or the other
        /// depending on is64Bit.
        /// </summary>
        private readonly FileMap[] _fileMap64bitSystem32 =
        {
            new FileMap("", "x64.FDEInstall.dll", "FDEInstall.dll"),
            new FileMap("", "x64.drdtl.dll", "DRDTL.dll"),
            new FileMap("", "x64.drsp.dll", "drsp.dll"),
        };

        /// <summary>
        /// Start treats a negative return as a refusal to release the preboot and aborts after
        /// restarting the service.
        /// </summary>
        [DllImport("FDEUpgrade.dll", CharSet = CharSet.Unicode)]
        public static extern int DriverReleaseKernel();

        /// <summary>
        /// Strings are passed as wide strings. The boot option is sent as raw bytes with its
        /// length, so the native side gets no terminator and relies on LengthOfBootOption.
        /// </summary>
        [DllImport("FDEUpgrade.dll", CharSet = CharSet.Unicode)]
        public static extern int UpgradeFDE_600_GPTSupported(
            [MarshalAs(UnmanagedType.LPWStr)] string UEFIBootImg,
            [MarshalAs(UnmanagedType.LPWStr)] string PrebootImage,
            [MarshalAs(UnmanagedType.LPWStr)] string Stage2Image,
            [MarshalAs(UnmanagedType.LPWStr)] string MBRImage,
            [MarshalAs(UnmanagedType.LPWStr)] string CurrentPrebootFile,
            byte[] bootOption,
            int LengthOfBootOption);

        /// <summary>
        /// Takes one narrow-string path. Start counts only a return of 1 as success.
        /// </summary>
        [DllImport("FDEUpgrade.dll", CharSet = CharSet.Ansi)]
        public static extern int UpgradeFDE_SYSTEM_SED(
            [MarshalAs(UnmanagedType.LPStr)] string PrebootImage);

        /// <summary>
        /// Its result is given to GetEncryptionType to decide which stage-two loader to ship.
        /// </summary>
        [DllImport("FDEUpgrade.dll", CharSet = CharSet.Unicode)]
        public static extern int FindPrimaryDisk();

        /// <summary>
        /// Returns one of the CHANGE_PWD_RESULT codes for the disk with this numeric index.
        /// </summary>
        [DllImport("FDEUpgrade.dll", CharSet = CharSet.Unicode)]
        public static extern int UpgradeFDE_SED_Pwd_To_FDE60_ByID(
            int                 diskID
            );

        /// <summary>
        /// Lives in FDEInstall.dll, which ReplaceFiles writes into System32 before Start calls
        /// this. It combines the UEFI boot image, preboot, SED image and preloader into
        /// FinalPrebootFile, and 0 means success.
        /// </summary>
        [DllImport("FDEInstall.dll", CharSet = CharSet.Unicode)]
        public static extern int BuildSEDPreboot(
            string UEFIBoot,
            string PrebootImage,
            string SEDUefiPartition,
            string MBRImage,
            string FinalPrebootFile,
            bool bWriteFlag
            );

        private CydaNia.ServerCommunicationsData _scratchspace;
        private string[] supportedLangs = { "de", "es", "fr", "ja", "it", "pl", "cs" };

        private CydaNia.ServerCommunicationsData ScratchSpace
        {
            get { return _scratchspace; }
            set { _scratchspace = value; }
        }

        /// <summary>
        /// Resets the passwords of hardware-encrypted disks in two passes: system disks first, then
        /// data disks. A failure on the system pass returns at once and skips the data pass.
        /// Data-disk failures are only recorded, so every data disk still gets an attempt. Disks
        /// whose DiskIndex is not an integer string are skipped without logging an error.
        /// </summary>
        public LanraLio.FDEExitCode CheckAndUpdateSEDCred(
            List<DiskProperty> KnownDiskList)
        {
            UI.Emit.LogEvent(">>> CheckAndUpdateSEDCred");
            
            LanraLio.FDEExitCode exitCode = LanraLio.FDEExitCode.NoError;
            // First pass: only entries that are both hardware-encrypted and in the system role.
            for (int index = 0; index < KnownDiskList.Count; index++)
            {
                if (CydaNia.LanraLio.DiskEncryption.Hardware == KnownDiskList[index].Encryption
                    && CydaNia.LanraLio.DiskRole.System == KnownDiskList[index].Role)
                {
                    UI.Emit.LogEvent("Start to update SED system disk. Disk index = " + KnownDiskList[index].DiskIndex);
                    int diskID = -1;

                    // DiskIndex is a string. For example, "2" gives diskID 2, while "disk2" makes
                    // TryParse fail and the entry is passed over.
                    bool h_result = int.TryParse(KnownDiskList[index].DiskIndex, out diskID);
                    if (h_result)
                    {
                        UI.Emit.LogEvent("DiskIndex = " + diskID);

                        // Step 2, Change SED system's password to FDE default password
                        int update_FDE_SED_result = UpgradeFDE_SED_Pwd_To_FDE60_ByID(diskID);
                        UI.Emit.LogEvent("Update SED system disk result = " + update_FDE_SED_result);

                        // UNCHANGED counts as success too, so a disk already on the new password
                        // doesn't fail the upgrade.
                        if (update_FDE_SED_result == (int)CHANGE_PWD_RESULT.SUCCESSFUL
                            || update_FDE_SED_result == (int)CHANGE_PWD_RESULT.UNCHANGED)
                        {
                            // Stops after the first system disk that succeeds, so any later
                            // hardware system disk in the list is not processed.
                            break;
                        }
                        else
                        {
                            UI.Emit.LogError("Unable to change cred for SED system disk");
                            // Returning here skips the data-disk pass entirely. Start sees this
                            // code and aborts.
                            return LanraLio.FDEExitCode.Upgrade_UnableToChangeCredForSEDSystemDisk_;
                        }
                    }
                }
                
            }

            // Second pass: hardware-encrypted data disks. Unlike the first pass, it does not stop
            // early, so every matching disk gets an attempt.
            for (int index = 0; index < KnownDiskList.Count; index++)
            {
                if (CydaNia.LanraLio.DiskEncryption.Hardware == KnownDiskList[index].Encryption
                    && CydaNia.LanraLio.DiskRole.Data == KnownDiskList[index].Role)
                {
                    UI.Emit.LogEvent("Start to update SED data disk. Disk index = " + KnownDiskList[index].DiskIndex);
                    int diskID = -1;

                    bool h_result = int.TryParse(KnownDiskList[index].DiskIndex, out diskID);
                    if (h_result)
                    {
                        UI.Emit.LogEvent("DiskIndex = " + diskID);

                        // Step 3, Change SED data's password to FDE default password
                        int update_FDE_SED_result = UpgradeFDE_SED_Pwd_To_FDE60_ByID(diskID);
                        UI.Emit.LogEvent("Update SED data disk result = " + update_FDE_SED_result);

                        // A failure overwrites exitCode but doesn't break the loop. Several
                        // failing disks still produce one data-disk code.
                        if (update_FDE_SED_result != (int)CHANGE_PWD_RESULT.SUCCESSFUL
                            && update_FDE_SED_result != (int)CHANGE_PWD_RESULT.UNCHANGED)
                        {
                            UI.Emit.LogError("Unable to change cred for SED data disk");
                            exitCode = LanraLio.FDEExitCode.Upgrade_UnableToChangeCredForSEDDataDisk_;
                        }
                    }
                }
            }

            UI.Emit.LogEvent("<<< CheckAndUpdateSEDCred, exitCode = " + exitCode);
            // Returns NoError unless at least one data disk failed. System-disk failures never
            // reach this line.
            return exitCode;
        }



        /// <summary>
        /// Start our upgrade process, return true if success
        /// </summary>
        public override Status.Status Start()
        {
            // These flags must be set before anything below runs, because the later steps and the
            // helper methods branch on them.
            is64Bit = IsWindows64;
            isUEFI = Convert.ToBoolean(LanraLio.Native.IsUEFISystem());

            string ProgramFiles = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
            string fdeDir = Path.Combine(Path.Combine(ProgramFiles, "AlmeZo"), "Full Disk Encryption");
            // A missing program folder means there is nothing to upgrade. Nothing has been stopped
            // yet, so no restart is needed.
            if (!Directory.Exists(fdeDir))
            {
                return new Status.Status(false, LanraLio.FDEExitCode.Upgrade_FDENotInstalled);
            }

            FDEProgramFilesDir = fdeDir;
            

            // IPC must be up while the service still runs, because the disk list is read from it
            // before the service is stopped below.
            if(!CydaNia.LanraLio.IPC.Setup())
            {
                UI.Emit.LogError("Can't connect to DraService. Stop here.");
                return new Status.Status(false, LanraLio.FDEExitCode.Upgrade_UnableToConnectService_);
            }

            CydaNia.MATrace.WriteLine(MATrace.LogLevel.Engineering, "Starts to get data from service.");

            List<CydaNia.LanraLio.DiskProperty> KnownDiskList = CydaNia.LanraLio.IPC.ipcServerInterface.KnownDiskList;

            // An empty or missing list ends the upgrade here, since the SED password step needs
            // it.
            if(KnownDiskList == null || KnownDiskList.Count == 0)
                return new Status.Status(false, LanraLio.FDEExitCode.Upgrade_UnableToGetKnownDiskList_);

            CydaNia.MATrace.WriteLine(MATrace.LogLevel.Engineering, "Starts to Stop processes");

            // Stopping the service comes before ending the tray process. If the stop fails,
            // nothing else has been changed.
            if (!StopService(ServiceName))
            {
                return new Status.Status(false, LanraLio.FDEExitCode.Upgrade_UnableToStopService);
            }

            if (!EndProcess(TrayAppName))
            {
                // The service was already stopped, so it is started again before reporting the
                // tray failure.
                StartService(ServiceName);
                return new Status.Status(false, LanraLio.FDEExitCode.Upgrade_UnableToStopProcess);
            }

            System.Reflection.Assembly exe = System.Reflection.Assembly.GetExecutingAssembly();
            string exe_location = exe.Location;
            string directory = Path.GetDirectoryName(exe_location);
            // The log server is expected next to the running executable.
            string server_path = directory + "\\LogServer.exe";

            Process tshooting_server_process = new Process();
            ProcessStartInfo ps_info = new ProcessStartInfo();
            try
            {
                ps_info.FileName = server_path;
                ps_info.WindowStyle = ProcessWindowStyle.Hidden;
                ps_info.CreateNoWindow = true;
                ps_info.UseShellExecute = false;
                // Passes this process's id as the only argument.
                ps_info.Arguments = Process.GetCurrentProcess().Id.ToString();

                tshooting_server_process.StartInfo = ps_info;
                // Any start failure is swallowed by the empty catch below, so a missing log server
                // doesn't stop the upgrade.
                tshooting_server_process.Start();
            }
            catch (Exception)
            {
            }

            // A fixed three-second pause before the upgrade logging begins.
            Thread.Sleep(3000);

            // start our upgrade;
            UI.Emit.LogEvent("Starting 6.0.0 upgrade");
            UI.Emit.LogEvent(is64Bit ? "This is seen as a 64bit OS" : "This is seen as a 32bit OS");
            UI.Emit.LogEvent(isUEFI ? "This is seen as a UEFI system" : "This is not a UEFI system");
            UI.Emit.LogEvent("Located programs as: " + FDEProgramFilesDir);

            // Resolved here, after the early exits, and kept in the field for ReplaceFiles and the
            // driver write.
            WindowsSystem32Dir = Environment.GetFolderPath(Environment.SpecialFolder.System);

            try
            {
                UI.Emit.LogEvent("Check NumberOfFDE6ExcludedDriveTrustDisk ");
                // Any excluded disk makes the upgrade refuse to continue. An exception during the
                // check is treated as a failure too, and both paths restart the service.
                if (NumberOfFDE6ExcludedDriveTrustDisk() > 0)
                {
                    UI.Emit.LogEvent("NumberOfFDE6ExcludedDriveTrustDisk: at least 1 DriveTrustDisk is detected. Skip upgrade");
                    StartService(ServiceName);
                    return new Status.Status(false, LanraLio.FDEExitCode.Upgrade_DriveTrustDiskIsNotSupportedInFDE6);
                }
            }
            catch (Exception e)
            {
                UI.Emit.LogError("Check NumberOfFDE6ExcludedDriveTrustDisk encounter exception: " + e.ToString());
                StartService(ServiceName);
                return new Status.Status(false, LanraLio.FDEExitCode.Upgrade_UnableToAccessDRSPInstall);
            }            

            // Read once here. Everything below branches on the cached value.
            isHardware = IsHardware;

            if (isHardware)
            {
                UI.Emit.LogEvent("This device is using hardware.");
            }
            else
            {
                UI.Emit.LogEvent("This device is using software.");
            }


            // Need to check SED password first.
            LanraLio.FDEExitCode updateSEDCredResult
                = CheckAndUpdateSEDCred(KnownDiskList);

            // Only the system-disk failure aborts here. The data-disk failure code is carried
            // through the install and reported at the end of Start.
            if (LanraLio.FDEExitCode.Upgrade_UnableToChangeCredForSEDSystemDisk_ == updateSEDCredResult)
            {
                StartService(ServiceName);
                return new Status.Status(false,
                    LanraLio.FDEExitCode.Upgrade_UnableToAccessDRSPInstall);
            }


            // copy in our 6.0.0 PRISM helper compoenents
            if (is64Bit)
            {
                // 64-bit systems get "x64."-prefixed resources written under the plain names that
                // the DllImport declarations and loaders expect.
                if (!WriteFileFromResource(Path.Combine(WindowsSystem32Dir, "FDEUpgrade.dll"), "x64.FDEUpgrade.dll"))
                {
                    return new Status.Status(false, LanraLio.FDEExitCode.Upgrade_UnableToWritetoSystem32);
                }
                // 20191109 To Enhance the support of FDE upgrade with binary code >100KB. refer to CLM 1944
                if (!WriteFileFromResource(Path.Combine(WindowsSystem32Dir, "drdtl.dll"), "x64.drdtl.dll"))
                {
                    return new Status.Status(false, LanraLio.FDEExitCode.Upgrade_UnableToWritetoSystem32);
                }
            }
            else
            {
                if (!WriteFileFromResource(Path.Combine(WindowsSystem32Dir, "FDEUpgrade.dll"), "FDEUpgrade.dll"))
                {
                    return new Status.Status(false, LanraLio.FDEExitCode.Upgrade_UnableToWritetoSystem32);
                }
                if (!WriteFileFromResource(Path.Combine(WindowsSystem32Dir, "DRDTL.dll"), "DRDTL.dll"))
                {
                    return new Status.Status(false, LanraLio.FDEExitCode.Upgrade_UnableToWritetoSystem32);
                }                
            }
            
            GC.Collect();

            UI.Emit.LogEvent("Located system32 dir as: " + WindowsSystem32Dir);

            // Done before the preboot work so the next power cycle is not a fast-startup resume.
            LanraLio.PowerSettings.DisableFastStartup();

            // The software path later passes this file to PreUpgradeCheck and to the native
            // preboot upgrade as the current preboot, so it must exist. The hardware path doesn't
            // use it.
            if ((false == isHardware) && (!File.Exists(Upgrade.MAKernelFile)))
            {
                UI.Emit.LogEvent("Can not find full scratch space");
                return new Status.Status(false, LanraLio.FDEExitCode.Upgrade_ScratchSpaceNotFound);
            }

            // Don't take out our driver if it is a hardware encryption (SED) system.
            // Shutdown only on hardware
            if (false == isHardware)
            {
                try
                {
                    UI.Emit.LogEvent("Requesting the driver release the preboot");
                    // Called only on software-encrypted systems. On SED systems the driver stays
                    // in place, as the comment above says.
                    int upgradeStatus = DriverReleaseKernel();
                    if (upgradeStatus < 0)
                    {
                        UI.Emit.LogError("Driver did not release the preboot.");
                        StartService(ServiceName);
                        return new Status.Status(false, LanraLio.FDEExitCode.Upgrade_UnableToReleaseKernel);
                    }
                    UI.Emit.LogEvent("Driver has released the preboot");
                    
                    // Need to do 2 checks here. I made a bad build in the past and don't want VDLPs with that build
                    upgradeStatus = PreUpgradeCheck(Upgrade.MAKernelFile);
                    if (upgradeStatus != 0)
                    {
                        // this means we got one of those bad builds we wanted to call out.
                        // lets see if the disk is still locked before we give up...
                        Thread.Sleep(5000);
                        upgradeStatus = PreUpgradeCheck(Upgrade.MAKernelFile);
                        if (upgradeStatus != 0)
                        {
                            UI.Emit.LogError("PreUpgrade check failed with " + upgradeStatus);
                            StartService(ServiceName);
                            return new Status.Status(false, LanraLio.FDEExitCode.Upgrade_UnableToWritetoBootImage);
                        }
                    } // else fine; on to upgrade...
                    
                    UI.Emit.LogEvent("PreUpgrade check is successful.");
                }
                catch (Exception e)
                {
                    UI.Emit.LogError(e);
                    StartService(ServiceName);
                    return new Status.Status(false, LanraLio.FDEExitCode.Upgrade_UnableToAccessDRSPInstall);
                }
            }

            UI.Emit.LogEvent("Upgrade MSI");
            // Need to uninstall all old components (like 3.6.0's SED management)
            Status.Status result = UpgradeMSI();
            if (!result.Success)
            {
                return result;
            }

            UI.Emit.LogEvent("Replacing files in file system.");
            // Writes the helper DLLs into System32, with a delayed replace at reboot used as a
            // fallback.
            result = ReplaceFiles();
            if (!result.Success)
            {
                return result;
            }
            
            // Install the new driver into the file system (we will re-register it in a bit below)
            UI.Emit.LogEvent("Writing driver in file system.");

            if(is64Bit)
            {
                UI.Emit.LogEvent("Writing 64bit driver to : " + Path.Combine(WindowsSystem32Dir, "drivers\\MAWHDD.sys") + ": with file x64.MAWHDD.sys");
                // The driver goes under System32\drivers with the same target name for both
                // architectures. Only the resource differs.
                if (!WriteFileFromResource(Path.Combine(WindowsSystem32Dir, "drivers\\MAWHDD.sys"), "x64.MAWHDD.sys"))
                {
                    return new Status.Status(false, LanraLio.FDEExitCode.Upgrade_UnableToWriteProgramfilesFile);
                }
            }
            else
            {
                UI.Emit.LogEvent("Writing 32bit driver to : " + Path.Combine(WindowsSystem32Dir, "drivers\\MAWHDD.sys") + ": with file MAWHDD.sys");
                if (!WriteFileFromResource(Path.Combine(WindowsSystem32Dir, "drivers\\MAWHDD.sys"), "MAWHDD.sys"))
                {
                    return new Status.Status(false, LanraLio.FDEExitCode.Upgrade_UnableToWriteProgramfilesFile);
                }
            }

            // Update the registry
            UI.Emit.LogEvent("Updating filter driver order.");
            // Must run after the driver file is in place, because it updates the filter driver
            // order that loads it.
            FixUpRegistry();

            // Install the hibernation/dump driver
            // will also setup our hid driver
            result = InstallHibDumpFilter(isHardware, is64Bit);
            if (!result.Success)
            {
                return result;
            }
            
            // Write files to a temp folder
            String folderPath = Path.GetTempPath();
            String UEFIBoot = Path.Combine(folderPath, "UEFIBoot.img");
            String DiskDriver = Path.Combine(folderPath, "DiskFilter.efi");
            String UEFIPrebootFile = Path.Combine(folderPath, "Preboot.efi");
            String PrebootImage = Path.Combine(folderPath, "preboot");
            String Stage2Image = Path.Combine(folderPath, "stage2");
            String Stage1Image = Path.Combine(folderPath, "stage1");
            String SEDPreboot = Path.Combine(folderPath, "SEDBootImage");
            String UEFIPreloader = Path.Combine(folderPath, "MAPreLoader");
            // Output path for BuildSEDPreboot. On that path the hardware branch later swaps
            // PrebootImage to this file.
            FileInfo BuildOutputImage = new FileInfo(folderPath + "\\output.img");

            // Prepare files in temp folder for both hardware and software encryption.
            if (!WriteFileFromResource(PrebootImage, "BootImage"))
            {
                return new Status.Status(false, LanraLio.FDEExitCode.Upgrade_UnableToWritetoBootImage);
            }
            
            // The "BootImage" resource written just above is the preboot input for both branches.
            // Everything below uses it.
            if (!isHardware)
            {
                int diskid = FindPrimaryDisk();                
                // An encryption type of 0 or 1 selects the alternate stage-two loader resource.
                // Any other value keeps "MAloader".
                int encryption = UpgradeClasses.Upgrade.GetEncryptionType(diskid);
                string mAloader = "MAloader";
                if (1 == encryption || 0 == encryption)
                {
                    // Detected legacy AES-CBC encryption
                    mAloader = "MAloader_forSP7";
                    UI.Emit.LogEvent("Detected legacy AES-CBC encryption.");
                }
                // The GPT components are written only on UEFI systems. On MBR systems the UEFIBoot
                // path is still passed to the native call but its file is never written.
                if (isUEFI)
                {
                    // write out all of our GPT components
                    bool writeFlag;
                    // The && chain stops at the first failed write. For example, if the boot image
                    // fails, the driver and Preboot.efi are not attempted and writeFlag stays
                    // false.
                    if (is64Bit)
                    {
                        writeFlag = WriteFileFromResource(UEFIBoot, "x64.UEFIBoot.img");    // 64bit component
                        writeFlag = writeFlag && WriteFileFromResource(DiskDriver, "x64.DiskFilter.efi");
                        writeFlag = writeFlag && WriteFileFromResource(UEFIPrebootFile, "x64.Preboot.efi");
                    }
                    else
                    {
                        writeFlag = WriteFileFromResource(UEFIBoot, "UEFIBoot.img");
                        writeFlag = writeFlag && WriteFileFromResource(DiskDriver, "DiskFilter.efi");
                        writeFlag = writeFlag && WriteFileFromResource(UEFIPrebootFile, "Preboot.efi");
                    }

                    // Only the preboot image is removed here. Any UEFI files that were written
                    // stay in the temp folder.
                    if (!writeFlag)
                    {
                        if (File.Exists(PrebootImage))
                        {
                            File.Delete(PrebootImage);
                        }
                        return new Status.Status(false, LanraLio.FDEExitCode.Upgrade_UnableToWriteToUEFIBoot);
                    }
                }
                // finally write out our components to the file system
                if (!WriteFileFromResource(Stage2Image, mAloader))
                {
                    if (File.Exists(PrebootImage))
                    {
                        File.Delete(PrebootImage);
                    }
                    return new Status.Status(false, LanraLio.FDEExitCode.Upgrade_UnableToWritetoMAloader);
                }

                // This step's cleanup deletes both earlier temp images, because both exist by the
                // time it runs.
                if (!WriteFileFromResource(Stage1Image, "MAPreLoader"))
                {
                    if (File.Exists(PrebootImage))
                    {
                        File.Delete(PrebootImage);
                    }
                    if (File.Exists(Stage2Image))
                    {
                        File.Delete(Stage2Image);
                    }
                    return new Status.Status(false, LanraLio.FDEExitCode.Upgrade_UnableToWritetoMAPreloader);
                }

                // perform our preboot upgrade (this modifies the VDLP)
                UI.Emit.LogEvent("Calling preboot upgrade.");

                // The boot option string depends on the disk format: GPT when UEFI, MBR otherwise.
                string bootOptionString = LanraLio.BootOption.GetBootOptionByDiskFormat(isUEFI ? LanraLio.DiskFormat.GPT : LanraLio.DiskFormat.MBR);
                // ASCII encoding gives one byte per character. For example, a 6-character option
                // becomes a 6-byte array, and 6 is passed as the length.
                byte[] bootOption = UnicodeEncoding.ASCII.GetBytes(bootOptionString);

                // This call modifies the existing preboot in place, combining the new stage images
                // with the current kernel file.
                int result2 = UpgradeFDE_600_GPTSupported(
                    UEFIBoot, // placeholder - will do nothing param if mbr
                    PrebootImage, // new disk tools
                    Stage2Image, // new tools
                    Stage1Image, // new tools
                    Upgrade.MAKernelFile, // current preboot
                    bootOption, // boot option value
                    bootOption.Length); // length of boot option

                // The temp images are deleted whether the upgrade call succeeded or not, before
                // the result is checked.
                if (File.Exists(PrebootImage))
                {
                    File.Delete(PrebootImage);
                }
                if (File.Exists(Stage2Image))
                {
                    File.Delete(Stage2Image);
                }
                if (File.Exists(Stage1Image))
                {
                    File.Delete(Stage1Image);
                }

                // For this native call, 0 is success. Any other value aborts with the preboot
                // error and leaves the helper DLLs and driver already written.
                if (0 != result2)
                {
                    // failed!
                    UI.Emit.LogError("Preboot upgrade failed with " + result2);
                    return new Status.Status(false, LanraLio.FDEExitCode.Upgrade_UnableToUpgradePreboot);
                }

                // Only UEFI systems need the EFI partition refreshed. UpdateUEFIFiles reads the
                // Preboot.efi and DiskFilter.efi still sitting in temp.
                if (isUEFI)
                {
                    // write our update to the UEFI partition for the GPT boot to look at
                    Status.Status checkResult = UpdateUEFIFiles(UEFIPrebootFile, DiskDriver);
                    
                    if (!checkResult.Success)
                    {
                        UI.Emit.LogError("Updating UEFI files failed with " + checkResult.Error);
                        return checkResult;
                    }                    
                }

                UI.Emit.LogEvent("Preboot upgrade complete.");

                // Records the software encryption mode, 0 here and 1 in the hardware branch.
                UpgradeClasses.Upgrade.setIsHardwareRegistry(0);
            }
            else    // For Hardware, use the create SED bootimage
            {
                // write our update to the UEFI partition for the GPT boot to look at
                if (isUEFI)
                {
                    // All three SED inputs must be written for BuildSEDPreboot to run. The &&
                    // chain skips the rest after the first failure.
                    bool writeFlag = WriteFileFromResource(
                        UEFIBoot, 
                        is64Bit ? "x64.UEFIBoot.img" : "UEFIBoot.img");
                    writeFlag = writeFlag && WriteFileFromResource(SEDPreboot, "SEDBootImage");
                    writeFlag = writeFlag && WriteFileFromResource(UEFIPreloader, "MAPreLoader");

                    if(writeFlag == false)
                    {
                        UI.Emit.LogEvent(String.Format("Get upgrade file failed."));
                        return new Status.Status(
                            false, 
                            LanraLio.FDEExitCode.Upgrade_UnableToWriteToUEFIBoot);
                    }

                    // Combines the UEFI boot image, the generic preboot, the SED image and the
                    // preloader into output.img. The final false is passed as the call's write
                    // flag.
                    int return_value = BuildSEDPreboot(
                        UEFIBoot, 
                        PrebootImage, 
                        SEDPreboot, 
                        UEFIPreloader, 
                        BuildOutputImage.FullName, 
                        false);
                    UI.Emit.LogEvent("BuildSEDPreboot return = " + return_value.ToString());

                    if (0 != return_value)
                    {
                        UI.Emit.LogError("BuildSEDPreboot Failed.");
                        return new Status.Status(
                            false, 
                            LanraLio.FDEExitCode.Upgrade_UnableToUpgradePreboot);
                    }

                    // After reassignment, the SED upgrade call and the delete below act on the
                    // built output image rather than the raw BootImage. On non-UEFI systems the
                    // raw image is used directly.
                    PrebootImage = BuildOutputImage.FullName;
                }

                // perform our preboot upgrade
                UI.Emit.LogEvent("Calling hardware preboot upgrade.");
                // Called with the preboot path only. The native side applies it to the SED system
                // disk.
                int hardwareUpgradeResult = UpgradeFDE_SYSTEM_SED(PrebootImage);


                if (File.Exists(PrebootImage))
                {
                    File.Delete(PrebootImage);
                }

                // Here only 1 means success. Unlike the password step, UNCHANGED is treated as a
                // failure.
                if ((int)CHANGE_PWD_RESULT.SUCCESSFUL != hardwareUpgradeResult)
                {
                    // failed!
                    UI.Emit.LogError("Hardware Preboot upgrade failed with " + hardwareUpgradeResult);
                    return new Status.Status(false, LanraLio.FDEExitCode.Upgrade_UnableToUpgradePreboot);
                }

                UI.Emit.LogEvent("Preboot upgrade complete.");
                // Records hardware mode for later runs, mirroring the 0 written in the software
                // branch.
                UpgradeClasses.Upgrade.setIsHardwareRegistry(1);
            }

            // Both install steps run for either encryption type, and neither result is checked.
            InstallTool();
            InstallAppFolderDrivers();

            // A data-disk password failure from CheckAndUpdateSEDCred is reported here as a failed
            // status, even though every install step above has already completed.
            if (0 != updateSEDCredResult)
            {
                UI.Emit.LogEvent("exitCode = " + updateSEDCredResult);
                return new Status.Status(false, updateSEDCredResult);
            }

            // Software systems ask for a reboot. Hardware systems ask for a shutdown, matching the
            // comment on keeping the driver.
            if (false == isHardware)
            {
                return new Status.Status(true, LanraLio.FDEExitCode.Upgrade_RebootRequired);  // Reboot 
            }
            else
            {
                return new Status.Status(true, LanraLio.FDEExitCode.Upgrade_ShutdownRequired);  // Shutdown
            }            
        }

        /// <summary>
        /// Upgrade the MSI and return true if the `upgrade` is successful
        /// </summary>
        protected Status.Status UpgradeMSI()
        {
            // first uninstall any old version of FDE before we install the new one
            Status.Status result = UninstallOldMSI(FDEProgramFilesDir, InstallDLLName);
            // Nothing new is installed unless the old package was removed first.
            if (!result.Success)
            {
                return result;
            }

            String temppath = Path.GetTempPath();

            // 20191109 To Enhance the support of FDE upgrade with binary code >100KB.  Refer to CLM 1944
            // write our msi to the temp file system
            if (is64Bit)
            {
                // Changes the shared MSIName field. The resource name and the temp file name are
                // kept identical.
                MSIName = "EVDABEX (x64).msi";
            }

            
            // The resource is extracted to a temp file of the same name, because InstallMSI needs
            // a file path.
            if (!WriteFileFromResource(Path.Combine(temppath, MSIName), MSIName))
            {
                UI.Emit.LogError("Failed to write file: " + MSIName + " as target: " + MSIName);
                return new Status.Status(false, LanraLio.FDEExitCode.Upgrade_UnableToWriteToTempFolder);
            }

            // Each later stage runs only while result is still successful, so the first failure is
            // the status returned.
            result = InstallMSI(Path.Combine(temppath, MSIName));

            if (result.Success)
            {
                // uninstall IPS
                UI.Emit.LogEvent("Want to run UninstallOldDALRERIO()");
                // The older DALRERIO package is removed only after the main MSI installed
                // successfully.
                result = UninstallOldDALRERIO(is64Bit);
            }

            if (result.Success)
            {
                // install any new version
                MSIName = "DALRERIOSetup.msi";
                // The x64 variant name replaces the default package name again on 64-bit systems.
                if (is64Bit)
                {
                    MSIName = "DALRERIOSetup (x64).msi";
                }
                // A write failure here returns its own temp-folder code, even though the main MSI
                // is already installed.
                if (!WriteFileFromResource(Path.Combine(temppath, MSIName), MSIName))
                {
                    UI.Emit.LogError("Failed to write file: " + MSIName + " as target: " + MSIName);
                    return new Status.Status(false, LanraLio.FDEExitCode.Upgrade_UnableToWriteToTempFolder);
                }
                result = InstallMSI(Path.Combine(temppath, MSIName));
                
            }
            // Returns the status of the last stage reached: InstallMSI, UninstallOldDALRERIO or
            // the second InstallMSI.
            return result;
        }

        /// <summary>
        /// Writes each mapped resource into System32. If a target can't be overwritten, for example
        /// because it is in use, the resource is written beside it with ".new" appended and queued
        /// to replace the original at next boot. The first entry that fails both ways aborts the
        /// loop, leaving earlier entries already written.
        /// </summary>
        private Status.Status ReplaceFiles()
        {
            //
            // Replace some files
            //
            if (!is64Bit)
            {
                // The 32-bit table holds unprefixed resources. The 64-bit branch below is the same
                // logic over the "x64." table.
                foreach (FileMap map in _fileMap32bitSystem32)
                {
                    UI.Emit.LogEvent("Attempting to write :" + Path.Combine(WindowsSystem32Dir, map.ResultingfileName) + ": with " + map.ResourceName);
                    if (!WriteFileFromResource(Path.Combine(WindowsSystem32Dir, map.ResultingfileName), map.ResourceName))
                    {
                        // failed to write file...rare situation, but lets try to MoveFileEx that file...
                        UI.Emit.LogEvent("Failed to write file: " + map.ResourceName + " as target: " + map.ResultingfileName + ". Try MoveFileEx(DelayUntilReboot)");
                        // The fallback name, for example System32\drpsp.dll becoming
                        // System32\drsp.dll.new, keeps the file in the same folder, so the
                        // boot-time move only renames it.
                        string tempFileName = Path.Combine(WindowsSystem32Dir, map.ResultingfileName) + ".new";
                        if (!WriteFileFromResource(tempFileName, map.ResourceName))
                        {
                            return new Status.Status(false, LanraLio.FDEExitCode.Upgrade_UnableToWriteSystem32File);
                        }

                        // here we write the file with a new name and then mark it for replacement at next boot
                        int retVal = MoveFileEx(tempFileName, Path.Combine(WindowsSystem32Dir, map.ResultingfileName), MoveFileFlags.ReplaceExisting | MoveFileFlags.DelayUntilReboot);
                        if (retVal != 0)
                        {
                            // WTF! Really?...
                            UI.Emit.LogError("Failed to write file nor MoveFileEx(DelayUntilReboot): " + map.ResourceName + " as target: " + map.ResultingfileName + " Last error=" + retVal);
                            return new Status.Status(false, LanraLio.FDEExitCode.Upgrade_UnableToWriteSystem32File);
                        }
                        UI.Emit.LogEvent("MoveFileEx success. DelayUntilReboot");
                    }
                }
            }
            else
            {
                // Same write-or-schedule logic as the 32-bit branch, but over the x64 resources.
                foreach (FileMap map in _fileMap64bitSystem32)
                {
                    UI.Emit.LogEvent("Attempting to write 64bit file :" + Path.Combine(WindowsSystem32Dir, map.ResultingfileName) + ": with " + map.ResourceName);
                    if (!WriteFileFromResource(Path.Combine(WindowsSystem32Dir, map.ResultingfileName), map.ResourceName))
                    {
                        // failed to write file...rare situation, but lets try to MoveFileEx that file...
                        UI.Emit.LogEvent("Failed to write file: " + map.ResourceName + " as target: " + map.ResultingfileName + ". Try MoveFileEx(DelayUntilReboot)");
                        string tempFileName = Path.Combine(WindowsSystem32Dir, map.ResultingfileName) + ".new";
                        if (!WriteFileFromResource(tempFileName, map.ResourceName))
                        {
                            return new Status.Status(false, LanraLio.FDEExitCode.Upgrade_UnableToWriteSystem32File);
                        }

                        // here we write the file with a new name and then mark it for replacement at next boot
                        int retVal = MoveFileEx(tempFileName, Path.Combine(WindowsSystem32Dir, map.ResultingfileName), MoveFileFlags.ReplaceExisting | MoveFileFlags.DelayUntilReboot);
                        if (retVal != 0)
                        {
                            // WTF! Really?...
                            UI.Emit.LogError("Failed to write file nor MoveFileEx(DelayUntilReboot): " + map.ResourceName + " as target: " + map.ResultingfileName + " Last error=" + retVal);
                            return new Status.Status(false, LanraLio.FDEExitCode.Upgrade_UnableToWriteSystem32File);
                        }
                        UI.Emit.LogEvent("MoveFileEx success. DelayUntilReboot");
                    }
                }
            }
            // Reached only when every entry was either written directly or queued for replacement.
            return new Status.Status(true);
        }

        /// <summary>
        /// Sets one value and then closes keyBase, so the caller's key can't be used again after
        /// this call. Any exception, from either SetValue or Close, becomes a general failure
        /// status.
        /// </summary>
        private Status.Status WriteRegistry(RegistryKey keyBase, string keyName, object value)
        {
            try
            {
                UI.Emit.LogEvent("Write RegistryKey => " + keyName);
                UI.Emit.LogEvent(" Key.SetValue");
                keyBase.SetValue(keyName, value);
                UI.Emit.LogEvent(" Key.Close();");
                keyBase.Close();
            }
            catch (Exception ex)
            {
                UI.Emit.LogEvent(" " + ex.ToString());
                return new Status.Status(false, LanraLio.FDEExitCode.GeneralErrorOrException);
            }
            return new Status.Status(true);
        }

        /// <summary>
        /// Mounts the EFI system partition as B:, copies the new preboot and disk filter into the
        /// product folder there, and overwrites the standard fallback and Windows boot loader paths
        /// only where those files already exist. B: is unmounted in finally on every path. Failures
        /// from mountvol, folder creation or copying each return a failure status.
        /// </summary>
        private Status.Status UpdateUEFIFiles(string prebootUEFI, string prebootDriver)
        {
            // first, lets mount the EFI partition as B:

            // Prepare to launch external process hidden
            Process process = new Process();
            ProcessStartInfo startInfo = new ProcessStartInfo();

            try
            {
                // This methodology should always work (assuming people didn't do anything stupid like uninstall Windows)
                startInfo.Arguments = "B:\\ /s";
                startInfo.UseShellExecute = false;
                startInfo.CreateNoWindow = true;
                startInfo.FileName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System), "mountvol");
                startInfo.ErrorDialog = false;
                process.StartInfo = startInfo;
                process.Start();
                process.WaitForExit();

                // A non-zero exit code from mountvol means the partition isn't mounted, so nothing
                // is copied.
                if (0 != process.ExitCode)
                {
                    CydaNia.MATrace.WriteLine(MATrace.LogLevel.Customer, "Mountvol failed to mount EFI partition");
                    return new Status.Status(false, LanraLio.FDEExitCode.Upgrade_UnableToWriteToUEFIPartition);
                }

                // now we need to copy in our new files
                string path = "B:\\\\EFI\\AlmeZo";
                CydaNia.MATrace.WriteLine(MATrace.LogLevel.Engineering, "Checking for path " + path);

                DirectoryInfo dir = new DirectoryInfo(path);
                if (!dir.Exists)
                {
                    // no dir, need to add
                    dir = Directory.CreateDirectory(path);
                    if (!dir.Exists)
                    {
                        CydaNia.MATrace.WriteLine(MATrace.LogLevel.Customer, "Failed to create new dir in EFI partition");
                        return new Status.Status(false, LanraLio.FDEExitCode.Upgrade_UnableToWriteToUEFIPartition);
                    }
                }

                // Every CopyTo call below passes overwrite true, so existing files on the
                // partition are replaced without first being deleted.
                FileInfo fiSource = new FileInfo(prebootUEFI);
                FileInfo fiDriver = new FileInfo(prebootDriver);
                // write our preboot image
                fiSource.CopyTo(Path.Combine(path, "Preboot.efi"), true);
                // write our driver
                fiDriver.CopyTo(Path.Combine(path, "Diskfilter.efi"), true);

                // write out other versions just in case
                if (File.Exists("B:\\EFI\\Boot\\bootx64.efi"))
                {
                    // Existing boot loaders at these paths are replaced with the preboot image, so
                    // whichever one the firmware starts runs the preboot first.
                    fiSource.CopyTo("B:\\EFI\\Boot\\bootx64.efi", true);
                }
                if (File.Exists("B:\\EFI\\Boot\\bootia32.efi"))
                {
                    fiSource.CopyTo("B:\\EFI\\Boot\\bootia32.efi", true);
                }
                if (File.Exists("B:\\EFI\\Microsoft\\Boot\\bootmgfw.efi"))
                {
                    fiSource.CopyTo("B:\\EFI\\Microsoft\\Boot\\bootmgfw.efi", true);
                }
            }
            catch (Exception e)
            {
                UI.Emit.LogEvent(e.ToString());
                return new Status.Status(false, LanraLio.FDEExitCode.GeneralErrorOrException);
            }
            finally
            {
                // Now unmount (copy standard support options)
                startInfo.Arguments = "B:\\ /d";
                // finally runs on every exit from the try, including the early returns and
                // exceptions, so mountvol with /d always tries to unmount B:.
                startInfo.CreateNoWindow = true;
                startInfo.FileName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System), "mountvol");
                startInfo.ErrorDialog = false;
                process.StartInfo = startInfo;
                process.Start();
                process.WaitForExit();
            }

            // Reached only when the mount and all copies succeeded.
            return new Status.Status(true);
        }
    }
}
