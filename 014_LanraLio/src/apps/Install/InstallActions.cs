/*
 * Installs the full-disk-encryption product on Windows. BeginInstall first runs the MSI for the
 * user-land programs. Unless only Windows items are wanted, InstallPreboot then walks the disk
 * identity list: it puts a software or hardware preboot on the system disk and provisions data
 * disks. After that come drivers, power settings, the shortcut, the version registry value and the
 * tool files. Each step reports through InstallStatus objects, and a failed MSI or preboot step
 * calls BackoutInstall, sets a negative Environment.ExitCode and returns. The disk flags set by
 * the install methods decide how SerializeScratchSpace stores ScratchSpace, so _form, _tempDir,
 * ScratchSpace and both disk lists must be set before BeginInstall.
 */
using System;
using System.Net.NetworkInformation;
using System.Configuration.Install;
using System.IO;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.InteropServices;
using System.ServiceProcess;
using System.Collections;
using System.Windows.Forms;

using System.ComponentModel;
using System.Collections.Generic;
using System.Data;
using System.Management;

using CydaNia;
using CydaNia.LanraLio;
using CydaNia.Policy;
using LanraLio.Properties;
using CydaNia.VELNENORServer.Internal;

using System.Text;
using System.Runtime.Serialization.Formatters.Binary;

namespace LanraLio
{
    /// <summary>
    /// Actual installation steps
    /// </summary>
	public class InstallActions
    {
        /// <summary>
        /// Serialazation storage
        /// </summary>
        private ServerCommunicationsData _scratchspace;

        /// <summary>
        /// Boot image/prebootable module accessible
        /// </summary>
        private bool _prebootInstalled;

        /// <summary>
        /// The user land programs
        /// </summary>
        private bool _msiInstalled;

        /// <summary>
        /// the install status
        /// </summary>
        public static CydaNia.Install.InstallStatus InstallStatus { get; set; }

        /// <summary>
        /// our applicatin type
        /// </summary>
        private ApplicationIndex _appIndex = ApplicationIndex.DriveTrustApplication;

        /// <summary>
        /// default encryption type
        /// </summary>
        private EncryptionType _encryptionType = EncryptionType.AES256_KEY_BASE;

        /// <summary>
        /// installation temporary directory
        /// </summary>
        private string _tempDir;

        /// <summary>
        /// enable numlock
        /// </summary>
        private string _numlock;

        /// <summary>
        /// place a desktop shortcut
        /// </summary>
        private bool _shortcut;

        /// <summary>
        /// Indicate whether EVDABEX.msi should appear on the control panel
        /// </summary>
        private bool _msiOnControlPanel;

        /// <summary>
        /// enable fips
        /// </summary>
        private string _enabledFips;

        /// <summary>
        /// enable unattended boot
        /// </summary>
        private string _unattendedBoot;

        /// <summary>
        /// pass form
        /// </summary>
        private InstallMenu _form;

        /// <summary>
        /// Installation complete
        /// </summary>
        private bool _installPassed;

        /// <summary>
        /// force software
        /// </summary>
        private bool _bForceSoftware;

        /// <summary>
        /// Have a software disk
        /// </summary>
        private bool _bHaveSoftwareDisk;

        /// <summary>
        /// Have a hardware disk
        /// </summary>
        private bool _bHaveHardwareDisk;

        /// <summary>
        /// Does a software disk is physically on same disk with system partition 
        /// </summary>
        private bool _bSysSoftwareDisk;

        /// <summary>
        /// enabled debub
        ///</summary>
        private bool _enabledDebug;

        /// <summary>
        /// the detected disk table
        /// </summary>
        private List<DiskProperty> _detectDiskTable;

        /// <summary>
        /// the disk identity list
        /// </summary>
        private List<DiskIdentity> _diskIdentityList;

        /// <summary>
        /// Keeps the message box on top of other windows
        /// </summary>
        private const MessageBoxOptions MessageBoxTopMost = (MessageBoxOptions)0x40000;

        /// <summary>
        /// 1 second
        /// </summary>
        public static long TicksPerSecond = 10000000;

        /// <summary>
        /// ERROR list
        /// </summary>
        public enum ERRORS
        {
            /// <summary>
            /// Native status ints are compared against these members by position: GOOD is 0 and
            /// each later member counts up by one. Inserting or reordering members shifts the
            /// number that FAILED_TO_UPDATE_FOR_GPT maps to and changes the comparisons made in
            /// InstallSoftwarePreboot and ProvisionSoftwareDisk.
            /// </summary>
            GOOD = 0,
            OUT_OF_MEMORY,
            FAILED_TO_OPEN_VOLMUE,
            FAILED_TO_OPEN_NtFsControlFile,
            FAILED_TO_GET_VOLUME_BITMAP,
            FAILED_TO_OPEN_FILE,
            FAILED_TO_GET_FILE_FRAGMENTS,
            FAILED_TO_FIND_FREE_SPACE_ON_DISK,
            FAILED_TO_GET_TARGET_FILESIZE,
            FAILED_TO_DEFRAG_FILE,
            FAILED_TO_DEFRAG_FILE_ERROR,
            FAILED_TO_READ_FILE,
            FAILED_TO_WRITE_FILE,
            FAILED_TO_READ_PREBOOT_FILE,
            FAILED_TO_READ_STAGE2_FILE,
            FAILED_TO_READ_STAGE1_FILE,
            FAILED_TO_GET_PARTITION_START,
            FAILED_TO_OPEN_DISK,
            FAILED_TO_READ_DISK,
            FAILED_TO_WRITE_DISK,
            FAILED_TO_WRITE_TO_PREBOOT,
            ERROR_UNABLE_TO_OPEN_DRIVER_HANDLE,
            FAILED_TO_MOVE_OLD_PREBOOT,
            FAILED_TO_UPDATE_DRIVER_START,
            FAILED_TO_UPDATE_DRIVER_LENGTH,
            FAILED_RAID_VOLUME,
            FAILED_TO_COMPRESS_XML,
            FAILED_TO_DECOMPRESS_XML,
            /// <summary>
            /// GOOD and this member are the only ones this class tests against. The preboot path
            /// and the data-disk provision path both turn this value into the GPT-repair message.
            /// </summary>
            FAILED_TO_UPDATE_FOR_GPT,
            INVALID_START_SECTOR,
            INVALID_ARGUMENT,
            INVALID_FORMAT,
            FAILED_TO_FIND_FILE,
            FAILED_TO_MOVE_FILE
        }

        /// <summary>
        /// The ints returned by the native CheckMoveProvission* calls are cast straight to this
        /// enum, so member order fixes the mapping: 0 is NeedToCheckInFurther, and 1 and 2 are the
        /// two FDE version results.
        /// </summary>
        public enum eMoveOrProvisionCheckResult
        {
            NeedToCheckInFurther,
            IsFDE_This_Version,
            IsFDE_Old_Version,
        }


        /// <summary>
        /// SetReflectDriversForWindowsSetup is the only caller. It passes a token of -1 so the path
        /// resolves for the default user profile, and it treats a zero return as success.
        /// </summary>
        [DllImport("shell32.dll", CharSet = CharSet.Auto)]
        private static extern int SHGetFolderPath(
            IntPtr hwndOwner,
            int nFolder,
            int hToken,
            int dwFlags,
            StringBuilder lpszPath);
        /// <summary>
        /// SetLastError lets the caller read the Win32 error through Marshal.GetLastWin32Error
        /// after a false return.
        /// </summary>
        [DllImport("kernel32", SetLastError = true)]
        private static extern bool WritePrivateProfileString(string section,string key,string val,string filePath);
        /// <summary>
        /// The value is copied into retVal, truncated to size characters, and the default is
        /// returned when the key or file is missing. The caller passes an empty default and a
        /// 260-character buffer.
        /// </summary>
        [DllImport("kernel32", SetLastError = true)]
        private static extern int GetPrivateProfileString(string section,string key,string def,StringBuilder retVal,int size,string filePath);
        /// <summary>
        /// the encryption type
        /// </summary>
        public EncryptionType EncryptionType
        {
            get { return _encryptionType; }
            set { _encryptionType = value; }
        }

        /// <summary>
        /// has the installation passed
        /// </summary>
        public bool InstallPassed
        {
            get { return _installPassed; }
            // The setter does more than store the value. It builds a ServerCommunications over
            // ScratchSpace, writes a completed or error audit entry, adds the entry assembly
            // version under "Version", copies the server data back into ScratchSpace and
            // serializes it. Each assignment repeats all of this, so set the value once, at the
            // end of a run.
            set
            {
                _installPassed = value;

                string version = string.Empty;

                // This is a fresh wrapper over ScratchSpace. Its GetServerData is written back
                // below, so the audit entries and the version travel with the scratch space.
                ServerCommunications serverComms = new ServerCommunications(_appIndex, ScratchSpace, false);

                // >> Audit Log for installation status
                serverComms.AuditLog.AddAudit((_installPassed ? CydaNia.Audit.AuditMessage.Install_Completed : CydaNia.Audit.AuditMessage.Install_Error),
                                    CydaNia.Audit.AuditSeverity.Medium, CydaNia.Audit.AuditCategory.Installation, serverComms.LastLoggedinUser(), serverComms.DeviceID
                                    , Resources.AuditLog_ModuleName,
                                    (_installPassed ? Resources.AuditLog_Install_Completed : Resources.AuditLog_Install_Failed));

                // The extra encryption-complete audit is written only when the run passed, at
                // least one hardware disk was set up and no software disk was. A software-only or
                // mixed run gets just the install audit.
                if (_installPassed && !_bHaveSoftwareDisk && _bHaveHardwareDisk) //In only hardware disk case
                {
                    serverComms.AuditLog.AddAudit(CydaNia.Audit.AuditMessage.Device_Encryption_Complete,
                                    CydaNia.Audit.AuditSeverity.Medium, CydaNia.Audit.AuditCategory.Installation, serverComms.LastLoggedinUser(), serverComms.DeviceID
                                    , Resources.AuditLog_ModuleName, "");
                }
                // << Audit Log for installation status

                try
                {
                    //record lanralio version
                    Assembly eAssembly = Assembly.GetEntryAssembly();
                    // Any failure while reading the version or adding it is only logged, so the
                    // scratch space is still saved, just without the version.
                    version = eAssembly.GetName().Version.ToString();

                    serverComms.GetServerData.OtherItems.Add("Version", version);
                }
                catch (Exception exp)
                {
                    MATrace.WriteLine(MATrace.LogLevel.Warning,exp.ToString ());
                }

                // The data is copied back before serializing so that SerializeScratchSpace sees
                // the audit entries and the version added above.
                ScratchSpace = serverComms.GetServerData;
                serverComms = null;
                // Where the data goes depends on _bSysSoftwareDisk. An exception from the
                // software-system-disk path propagates out of this setter.
                SerializeScratchSpace();
            }
        }

        /// <summary>
        /// set form
        /// </summary>
        public InstallMenu Form
        {
            // BeginInstall, InstallPreboot, InstallHardwarePreboot and ProvisionHardwareDisk all
            // dereference _form, so it must be set before any of them runs.
            set { _form = value; }
        }

        /// <summary>
        /// the temporary directory
        /// </summary>
        public string TempDir
        {
            get { return _tempDir; }
            // Holds the extracted payload: BootImage, MAloader, MAPreLoader, the UEFI images, the
            // MSI packages, the tools and the driver files are all read from here.
            set { _tempDir = value; }
        }

        /// <summary>
        /// should we use a shortcut
        /// </summary>
        public bool Shortcut
        {
            get { return _shortcut; }
            // BeginInstall reads this flag. When it is true, BeginInstall hooks the assembly
            // resolver before calling CreateShortCut.
            set { _shortcut = value; }
        }

        /// <summary>
        /// should we enable msi showing on Control Panel 
        /// </summary>
        public bool MsiOnControlPanel
        {
            get { return _msiOnControlPanel; }
            // When true, BeginInstall calls Native.setPrograms, but only after the MSI succeeded.
            set { _msiOnControlPanel = value; }
        }

        /// <summary>
        /// numlock enabled
        /// </summary>
        public string Numlock
        {
            get { return _numlock; }
            // Kept as text and parsed in InstallSoftwarePreboot. Convert.ToInt32 turns null into
            // 0, so null or "0" switches numlock off. Unparsable text keeps the default of on.
            set { _numlock = value; }
        }

        /// <summary>
        /// enable fips
        /// </summary>
        public string EnabledFips
        {
            get { return _enabledFips; }
            // Parsed separately in three places. InstallSoftwarePreboot and SetEncKeySizeByPolicy
            // default to FIPS on when the text does not parse. InstallPreboot defaults to 0,
            // because its conversion failure lands in the policy catch.
            set { _enabledFips = value; }
        }

        /// <summary>
        /// enable unattended boot
        /// </summary>
        public string UnattendedBoot
        {
            get { return _unattendedBoot; }
            // Only a value that converts to exactly 1 enables unattended boot. Anything else
            // leaves the native flag untouched rather than writing 0.
            set { _unattendedBoot = value; }
        }

        /// <summary>
        /// Application Type, should be lanralio
        /// </summary>
        public ApplicationIndex AppIndex
        {
            get { return _appIndex; }
            // Passed to each ServerCommunications constructed in this class.
            set { _appIndex = value; }
        }

        /// <summary>
        /// policy for the destinatin computer
        /// </summary>
        public ServerCommunicationsData ScratchSpace
        {
            get { return _scratchspace; }
            // Every ServerCommunications in this class is built over this data. InstallPreboot
            // adds network info to it, and the InstallPassed setter replaces it before it is
            // serialized.
            set { _scratchspace = value; }
        }

        /// <summary>
        /// detected disk table
        /// </summary>
        public List<DiskProperty> DetectDiskTable
        {
            get { return _detectDiskTable; }
            // The install steps change entries in place or replace the whole list with the result
            // of DiskPropertyUtil.SetDiskPropertyByDiskID. Read the property again after
            // installing rather than keeping an old reference.
            set { _detectDiskTable = value; }
        }

        /// <summary>
        /// enabled debug
        /// </summary>
        public bool EnabledDebug
        {
            get { return _enabledDebug; }
            // Converted to 0 or 1 and passed to Native.SetEnableDebug, on the software preboot
            // path only.
            set { _enabledDebug = value; }
        }

        /// <summary>
        /// the disk identity list
        /// </summary>
        public List<DiskIdentity> DiskIdentityList
        {
            get { return _diskIdentityList; }
            // Drives InstallPreboot. An entry is acted on only when it has a non-empty
            // DiskEncryptionKey and its DiskID is found in the detected disk table; other entries
            // are skipped.
            set { _diskIdentityList = value; }
        }

        /// <summary>
        /// Backout on an installation that has failed
        /// </summary>
        private void BackoutInstall()
        {
            // Only steps this run recorded as done are undone. The preboot is removed when
            // _prebootInstalled was set at the end of InstallPreboot. The MSI is removed when
            // InstallMsi saw a success exit code.
            if (_prebootInstalled)
                Native.UnInstallPreboot(Encoding.ASCII.GetBytes("{FB9E6139-C86E-4e87-A1A8-649692A46B54}"));

            if (_msiInstalled)
                UninstallMsi();
        }


        /// <summary>
        /// driver files copied to the application folder
        /// </summary>
        private readonly List<string> driversName = new List<string> { "hibdumpfilter.cat", "HibDumpFilter.inf", "HibDumpFilter.sys", "HibDumpFilter64.sys", "mawhdd.cat", "mawhdd.inf", "MAWHDD.sys", "MAWHDD64.sys"};

        /// <summary>
        /// is this a uefi machine
        /// </summary>
        private bool isUEFI
        {
            // Any OS with a major version below 6 is treated as legacy BIOS without asking the
            // native layer. From 6 up the result is Native.IsUEFISystem() == 1, so any other
            // return counts as not UEFI.
            get
            {
                if (6 > Environment.OSVersion.Version.Major)   //Vista, Windows 7 and Windows 8: Major version is 6
                    return false;
                else
                    return (Native.IsUEFISystem() == 1 ? true : false);
            }

        }

        /// <summary>
        /// Start a service
        /// </summary>
        /// <param name="serviceName"></param>
        /// <returns></returns>
        public static bool StartService(string serviceName)
        {
            // The service is started only if it is not already running, then the method waits up
            // to 20 seconds (20 × TicksPerSecond = 200,000,000 ticks). A timeout throws, and the
            // catch logs it and returns false.
            try
            {
                var service = new ServiceController(serviceName);

                if (service.Status != ServiceControllerStatus.Running)
                {
                    service.Start();
                }

                service.WaitForStatus(ServiceControllerStatus.Running, new TimeSpan(20 * InstallActions.TicksPerSecond));	//give it chance to run event to windows

                if (service.Status != ServiceControllerStatus.Running) return false;
            }
            catch (Exception ex)
            {
                MATrace.WriteLine(MATrace.LogLevel.Warning,"Failed to start service with exception: " + ex);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Start a process
        /// </summary>
        /// <param name="processName"></param>
        /// <returns></returns>
        public static bool StartProcess(string processName)
        {
            // Reports only whether the launch itself threw. The process is not waited on and its
            // exit code is not seen.
            try
            {
                var process = new Process { StartInfo = { FileName = processName } };
                process.Start();
            }
            catch (Exception ex)
            {
                MATrace.WriteLine(MATrace.LogLevel.Warning,"Failed to start process with exception: " + ex);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Start service
        /// </summary>
        /// <returns></returns>
        private InstallStatus StartPrograms()
        {
            // Starts the service, pauses 15 seconds, then launches the program from the Program
            // Files subfolder named in the resources. The bool results of StartService and
            // StartProcess are ignored, so the method reports success unless an exception escapes
            // this try.
            try
            {
                string path_Program = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) + ResourceNoLocalization.InstallActions_StartPrograms__CydaNia_LanraLio_;
                StartService(ResourceNoLocalization.Uninstall_StopAllServices_DrAService);
                System.Threading.Thread.Sleep(1000*15);
                StartProcess(path_Program + ResourceNoLocalization.InstallActions_StartPrograms_LanraLio_exe);
                
                return new InstallSucessful();
            }
            catch (Exception ex)
            {
                MATrace.WriteLine(MATrace.LogLevel.Error,"Failed to start programs with exception: " + ex);
            }

            return new InstallFailed(Resources.InstallActions_StartPrograms_Could_not_start_services_or_programs);
        }

        /// <summary>
        /// Find the mounted EFI system partition
        /// </summary>
        /// <returns>the drive name of the EFI system partition, or "NotFound"</returns>
        public String CheckUefiPartition()
        {
            // Returns the root of the first ready FAT32 drive that holds
            // EFI\Microsoft\Boot\bootmgfw.efi, such as "S:\", or the text "NotFound".
            // UEFIBootUpdate compares against that exact text. A drive that throws while being
            // probed is logged and skipped.
            String result = "NotFound";

            MATrace.WriteLine(MATrace.LogLevel.Info, "CheckUefiPartition >>>");

            DriveInfo[] drives = DriveInfo.GetDrives();

            MATrace.WriteLine(MATrace.LogLevel.Error, string.Format("Drive total counts: {0}", drives.Length));

            foreach (DriveInfo drive in drives)
            {
                try
                {
                    MATrace.WriteLine(MATrace.LogLevel.Error, string.Format("Drive {0}, Drive type: {1}, Is ready: {2}", drive.Name, drive.DriveType, drive.IsReady));
                    // DriveFormat throws on a drive that is not ready, so readiness is checked
                    // first.
                    if (drive.IsReady)
                    {
                        MATrace.WriteLine(MATrace.LogLevel.Error, string.Format("File system: {0}", drive.DriveFormat));
                        // Equals is exact and case-sensitive, so only a format reported as "FAT32"
                        // qualifies; FAT or exFAT partitions are passed over.
                        if (drive.DriveFormat.Equals("FAT32")) //FAT32 only
                        {
                            // drive.Name already ends with a backslash, so the relative path is
                            // appended directly.
                            FileInfo preboot = new FileInfo(drive.Name + "EFI\\Microsoft\\Boot\\bootmgfw.efi");
                            if (preboot.Exists)                     
                            {
                                MATrace.WriteLine(MATrace.LogLevel.Error, "It's EFI system partition.");
                                return drive.Name;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    MATrace.WriteLine(MATrace.LogLevel.Info, ex.ToString());
                }
            }

            return result;
        }

        /// <summary>
        /// Update UEFI boot
        /// </summary>
        /// <param name="prebootUEFI"></param>
        /// <param name="prebootDriver"></param>
        /// <returns></returns>
        private InstallStatus UEFIBootUpdate(String prebootUEFI, String prebootDriver)
        {
            // Copies the UEFI preboot and filter driver into a vendor folder under \EFI on the EFI
            // system partition. Each Windows boot loader found there is renamed with a leading
            // underscore and replaced by the preboot. Finally the UEFI boot variables are pointed
            // at the new loader. Only a native status of 1 counts as success.
            string path_Sys = Environment.GetFolderPath(Environment.SpecialFolder.System);
            bool bMountBySelf = false;

            string efiMount = CheckUefiPartition();

            // When no EFI partition is mounted, the method mounts it itself at B:\ with mountvol
            // /s. bMountBySelf records this so the finally block unmounts it with /d on every exit
            // path.
            if (efiMount.Equals("NotFound"))
            {
                efiMount = @"B:\"; //Mount by yourself
                bMountBySelf = true;
                MATrace.WriteLine(MATrace.LogLevel.Info, "Mount by FDE installer");
            }

            Process proc = new Process();
            ProcessStartInfo info = new ProcessStartInfo();
            
            try
            {
                if (bMountBySelf) //Not access EFI partition so we need to mount by ourselves
                {
                    info.Arguments = efiMount + " /s";
                    info.UseShellExecute = false; 
                    info.CreateNoWindow = true;
                    info.FileName = Path.Combine(path_Sys, "mountvol");
                    info.ErrorDialog = false;
                    proc.StartInfo = info;

                    proc.Start();
                    proc.WaitForExit();

                    //Check exit value
                    if (proc.ExitCode != 0)
                    {
                        // A non-zero mountvol exit code aborts before anything is written to the
                        // partition; the finally block still runs mountvol /d.
                        string errorMessage = "Mountvol failed to mount EFI partition";
                        MATrace.WriteLine(MATrace.LogLevel.Error, errorMessage);
                        return new InstallFailed(errorMessage);
                    }
                }

                string uefiPath = efiMount + "\\EFI\\AlmeZo";
                
                MATrace.WriteLine(MATrace.LogLevel.Info, "Creating path " + uefiPath);

                // CreateDirectory returns the existing folder on a rerun, so repeated installs
                // reuse it.
                DirectoryInfo env = Directory.CreateDirectory(uefiPath);

                if (!env.Exists)
                {
                    string errorMessage = "Failed to create new dir in EFI partition";
                    MATrace.WriteLine(MATrace.LogLevel.Error, errorMessage);
                    return new InstallFailed(errorMessage);
                }

                FileInfo eFileUEFI = new FileInfo(prebootUEFI);
                FileInfo eFileDriver = new FileInfo(prebootDriver);

                eFileUEFI.Directory.Create();

                // Overwrite is allowed here, so a rerun replaces the loader and driver copied
                // earlier.
                eFileUEFI.CopyTo(Path.Combine(uefiPath, "Preboot.efi"), true);
                eFileDriver.CopyTo(Path.Combine(uefiPath, "Diskfilter.efi"), true);

                //Backup windows boot image
                String EFIBootPath = efiMount + @"EFI\Boot\";
                String EFIMicrosoftBootPath = efiMount + @"EFI\Microsoft\Boot\";
                                
                // The backup name must not already exist. If it does, File.Move throws and the
                // catch below reports the UEFI update as failed.
                if (File.Exists(EFIBootPath + @"bootx64.efi"))
                {
                    File.Move(EFIBootPath + @"bootx64.efi", EFIBootPath + @"_ootx64.efi");
                    // CopyTo without overwrite works here because the Move just freed the name.
                    eFileUEFI.CopyTo(EFIBootPath + @"bootx64.efi");
                }
                if (File.Exists(EFIBootPath + @"bootia32.efi"))
                {
                    File.Move(EFIBootPath + @"bootia32.efi", EFIBootPath + @"_ootia32.efi");
                    eFileUEFI.CopyTo(EFIBootPath + @"bootia32.efi");
                }
                if (File.Exists(EFIMicrosoftBootPath + @"bootmgfw.efi"))
                {
                    File.Move(EFIMicrosoftBootPath + @"bootmgfw.efi", EFIMicrosoftBootPath + @"_ootmgfw.efi");
                    eFileUEFI.CopyTo(EFIMicrosoftBootPath + @"bootmgfw.efi");
                }

                // The path is relative to the partition root and must match the folder and file
                // name used in the copies above.
                int status = Native.UpdateUEFIBootVars(@"\EFI\AlmeZo\Preboot.efi");

                // 1 means success. Any other value, including 0, is reported along with its
                // number.
                if (status == 1)
                {
                    MATrace.WriteLine(MATrace.LogLevel.Info, "Update UEFI boot sucessfully.");
                    return new InstallSucessful();
                }
                else
                {
                    MATrace.WriteLine(MATrace.LogLevel.Error, "Unable to update UEFI boot variables with error: " + status);
                    return new InstallFailed("Unable to update UEFI boot variables with error: " + status);
                }

            }
            catch (Exception exp)
            {
                MATrace.WriteLine(MATrace.LogLevel.Error, "Exception updating UEFI boot process: " + exp);
                return new InstallFailed("Exception updating UEFI boot process: " + exp);
            }
            finally
            {
                // The same Process and ProcessStartInfo are reused with /d to remove the drive
                // letter this method assigned; UseShellExecute stays false from the mount call.
                if (bMountBySelf)
                {
                    info.Arguments = efiMount + " /d";
                    info.CreateNoWindow = true;
                    info.FileName = Path.Combine(path_Sys, "mountvol");
                    info.ErrorDialog = false;
                    proc.StartInfo = info;

                    proc.Start();
                    proc.WaitForExit();
                }
            }
        }

        /// <summary>
        /// Determines what is the encryption useage based on the Device policies
        /// </summary>
        /// <param name="enableBypass">whether to enable Bypass</param>
        /// <param name="DiskID">the disk's ID</param>
        /// <param name="DEK">Disk encryption key</param>
        /// <param name="framebuffer">if we have a framebuffer</param>
        /// <param name="encryptionStatus">encryption status</param>
        /// <param name="preboot">pass the preboot, since this method is called multiple times</param>
        /// <param name="bootOption">bootOption name in {"EFI" , "Microsoft RecoveryEnv"}</param>
        /// <returns>result of action</returns>
        private InstallStatus InstallSoftwarePreboot(bool enableBypass, string DiskID, byte[] DEK, int framebuffer, EncryptionStatus encryptionStatus, FileInfo preboot, string bootOption)
        {
            // Pushes the install settings into the native layer through setters: key type,
            // framebuffer, encryption status, numlock, FIPS, debug, unattended boot and disk ID.
            // Only then does it call the native install, passing file paths and the encoded key.
            // On success, the System-role entry in _detectDiskTable is marked as software with
            // full scratch space, and both software flags are set.
            MATrace.WriteLine(MATrace.LogLevel.Info, "InstallSoftwarePreboot() in");
            MATrace.WriteLine(MATrace.LogLevel.Info, "Want to install software preboot to disk");

            int status;

            // Pass the preboot file with DiskID-MBRSN mapping passed
            FileInfo softwarePrebootFile = new FileInfo(_tempDir + @"\MAloader");
            FileInfo softstage2file = new FileInfo(_tempDir + @"\MAPreLoader");

            // The policy may change _encryptionType to another key size before it reaches the
            // native layer; see SetEncKeySizeByPolicy.
            Native.SetEncryptionType((int)SetEncKeySizeByPolicy(_encryptionType));
            Native.SetFramebuffer(framebuffer);
            Native.SetEncryptionStatus((int)encryptionStatus);

            //The default numlock is 1.
            int defaultNumlock = 1;
            int numlockInt;
            try
            {
                // Convert.ToInt32 returns 0 for a null string, so an unset Numlock turns numlock
                // off. Text such as "yes" throws and keeps the default 1. For example, "0" gives 0
                // and "2" gives 1.
                numlockInt = Convert.ToInt32(_numlock);
                MATrace.WriteLine(MATrace.LogLevel.Info, "numlockInt: " + numlockInt);
                if (0 == numlockInt)
                    defaultNumlock = 0;
            }
            catch (Exception)
            {
                MATrace.WriteLine(MATrace.LogLevel.Info, "can't convert _numlock: " + _numlock);
            }
            MATrace.WriteLine(MATrace.LogLevel.Info, "defaultNumlock: " + defaultNumlock);
            Native.SetNumLock(defaultNumlock);

            //The default fips is 1.
            int defaultFips = 1;
            int enableFipsInt;
            try
            {
                // Parsed the same way as numlock: null or "0" gives 0, and unparsable text keeps
                // FIPS at 1.
                enableFipsInt = Convert.ToInt32(_enabledFips);
                MATrace.WriteLine(MATrace.LogLevel.Info, "enableFipsInt: " + enableFipsInt);
                if (0 == enableFipsInt)
                    defaultFips = 0;
            }
            catch (Exception)
            {
                MATrace.WriteLine(MATrace.LogLevel.Info, "can't convert _enabledFips: " + _enabledFips);
            }
            MATrace.WriteLine(MATrace.LogLevel.Info, "defaultFips: " + defaultFips);
            Native.SetEnableFips(defaultFips);

            //Set if debug log is enabled
            Native.SetEnableDebug(Convert.ToInt32(_enabledDebug));

            // Unlike numlock and FIPS, this default is off, and only an exact 1 turns it on. "2"
            // or null leave it at 0.
            int defaultunattendedBoot = 0;
            int unattendedBootFlagInt;
            try
            {
                unattendedBootFlagInt = Convert.ToInt32(_unattendedBoot);
                MATrace.WriteLine(MATrace.LogLevel.Info, "unattendedBootFlagInt: " + unattendedBootFlagInt);
                if (unattendedBootFlagInt == 1)
                    defaultunattendedBoot = 1;
            }
            catch (Exception)
            {
                MATrace.WriteLine(MATrace.LogLevel.Info, "can't convert _unattendedBoot: " + _unattendedBoot);
            }
            MATrace.WriteLine(MATrace.LogLevel.Info, "defaultunattendedBoot: " + defaultunattendedBoot);
            // The native setter is called only to enable. With 0 no call is made, so whatever the
            // native layer already holds stays.
            if (defaultunattendedBoot == 1)
                Native.SetUnattendedBootFalg(defaultunattendedBoot);

            MATrace.WriteLine(MATrace.LogLevel.Info, "DiskID: " + DiskID);
            byte[] diskID = Encoding.UTF8.GetBytes(DiskID);
            Native.SetDiskID(diskID);

            // The boot option name comes from BootOption.GetBootOptionByDiskFormat: GPT on UEFI
            // and MBR otherwise. Its byte length is passed alongside it, because GetBytes adds no
            // terminator.
            byte[] bootOptionBytes = Encoding.ASCII.GetBytes(bootOption);
            if (this.isUEFI)
            {
                FileInfo uefibootFile = new FileInfo(_tempDir + @"\UEFIBoot.img");
                // The key is not passed raw: it is Base64-encoded and the UTF-8 bytes of that text
                // are sent. A 32-byte key, for example, becomes 44 characters and so 44 bytes. A
                // null DEK throws here, and InstallPreboot's catch turns that into the generic
                // preboot failure.
                string DEK64 = System.Convert.ToBase64String(DEK);

                byte[] byteArrayKey = Encoding.UTF8.GetBytes(DEK64);

                // On this UEFI path a native return of 0 means the image build worked and the EFI
                // files still have to be placed. The status is then rewritten to 1 or 0 from
                // UEFIBootUpdate, so the shared check below reads it the same way as the legacy
                // call.
                status = Native.InstallFDEForUEFI(uefibootFile.FullName, preboot.FullName, softwarePrebootFile.FullName, softstage2file.FullName, "C:\\MAkernel", byteArrayKey, (uint)byteArrayKey.Length, enableBypass, bootOptionBytes, (uint)bootOptionBytes.Length);
                if (status == 0)
                {
                    FileInfo efiPrebootFile = new FileInfo(_tempDir + @"\Preboot.efi");
                    FileInfo efiDriverFile = new FileInfo(_tempDir + @"\DiskFilter.efi");
                    //Install preboot for UEFI
                    InstallStatus uefiBootStatus = UEFIBootUpdate(efiPrebootFile.FullName, efiDriverFile.FullName);
                    if (uefiBootStatus.IsSucessful)
                    {
                        //UEFI boot success
                        status = 1;
                    }
                    else
                    {
                        //UEFI boot fail
                        status = 0;
                    }
                }
                else if (status == (int)ERRORS.FAILED_TO_UPDATE_FOR_GPT)
                {
                    //Corrupted GPT
                    preboot.Delete();
                    // A corrupt GPT gets its own message and returns before the shared failure
                    // check. BootImage is deleted first, as on the other failure path.
                    MATrace.WriteLine(MATrace.LogLevel.Error, String.Format("Failed to install software preboot with error: {0}, please check your GPT header.", status));
                    return new InstallFailed(Resources.InstallActions_InstallPreboot_Unable_to_install_GPT_repair_required_);
                }
                else
                {
                    // Any other native error is folded into 0, so the shared failure path reports
                    // it with the defragment-required message.
                    status = 0;
                }

            }
            else
            {
                string DEK64 = System.Convert.ToBase64String(DEK);

                byte[] byteArrayKey = Encoding.UTF8.GetBytes(DEK64);

                status = Native.InstallSoftwarePreboot(preboot.FullName, softwarePrebootFile.FullName, softstage2file.FullName, "C:\\MAkernel", byteArrayKey, (uint)byteArrayKey.Length, enableBypass, bootOptionBytes, (uint)bootOptionBytes.Length);
            }

            // On both paths, 0 is the failure value by this point. Because BootImage is deleted, a
            // retry needs the payload extracted again.
            if (status == 0)
            {
                preboot.Delete();
                MATrace.WriteLine(MATrace.LogLevel.Error, "Failed to install software preboot with error: " + status);
                return new InstallFailed(Resources.InstallActions_InstallPreboot_Unable_to_install_defragment_required_);
            }

            // _bSysSoftwareDisk later sends SerializeScratchSpace down the WriteInstallData path
            // and makes BeginInstall write 0 to setIsHardwareRegistry.
            _bHaveSoftwareDisk = true;
            _bSysSoftwareDisk = true;

            // Only the first entry with the System role is updated, and the loop stops there. The
            // object is changed in place, so references held elsewhere see the change.
            for (int i = 0; i < _detectDiskTable.Count; i++)                            //add or update scan disk table
            {
                if (_detectDiskTable[i].Role == DiskRole.System)
                {
                    _detectDiskTable[i].Encryption = DiskEncryption.Software;      //update encryption
                    _detectDiskTable[i].ScratchSpace = DiskScratchSpace.Full; //update scratch space                    
                    break;
                }
            }


            MATrace.WriteLine(MATrace.LogLevel.Info, "InstallSoftwarePreboot() out");

            return new InstallSucessful();
        }

        /// <summary>
        /// Install a hardware preboot
        /// </summary>
        /// <param name="preboot">prebootable file</param>
        /// <returns>result of install</returns>
        /// <param name="enableFips">whether to enable fips</param>
        /// <param name="enableBypass">whether to enable Bypass</param>
        /// <param name="aDisk">the disk's info</param>
        /// <param name="DEK">Disk encryption key</param>
        private InstallStatus InstallHardwarePreboot(int enableFips, bool enableBypass, DiskProperty aDisk, byte[] DEK, FileInfo preboot)
        {
            // Installs the preboot onto a hardware-encrypting disk by its numeric index. It then
            // writes the disk ID and FIPS flag, and the encoded key when bypass is on, through
            // Native.WriteDTFileByID.
            MATrace.WriteLine(MATrace.LogLevel.Info, "InstallHardwarePreboot() in");
            MATrace.WriteLine(MATrace.LogLevel.Info, String.Format("Want to install hardware preboot to disk: DiskIndex = {0}, DiskID = {1}, SN = {2}", aDisk.DiskIndex, aDisk.DiskID, aDisk.SerialNumber));

            int diskID = -1;
            int status = 0;

            // DiskIndex is text. If it does not parse, nothing is wiped or installed and status
            // stays 0, which becomes the FDE-card failure below. For example, "2" gives diskID 2,
            // while "" fails.
            if (int.TryParse(aDisk.DiskIndex, out diskID))
            {
                Native.WipeShortScratchSpace(diskID);
                status = Native.DTLInstallPrebootByID(diskID, preboot.FullName, true);
            }

            if (status == 0)
            {
                preboot.Delete();
                MATrace.WriteLine(MATrace.LogLevel.Error, "Failed to install hardware preboot with error: " + status);
                return new InstallFailed(Resources.InstallActions_InstallPreboot_Unable_to_install_on_FDE_card_);
            }

            // Status values other than 0 and 1 skip the metadata writes and the disk marking, and
            // still return success below.
            if (status == 1)
            {
                //Style my writing DT Disk ID
                byte[] aDiskID = System.Text.Encoding.UTF8.GetBytes(aDisk.DiskID);
                Native.WriteDTFileByID("DiskID", aDiskID, aDiskID.Length, diskID);

                // BitConverter gives the int's bytes in machine order, so on little-endian Windows
                // the value 1 is written as 01 00 00 00.
                byte[] enableFipsByte = BitConverter.GetBytes(enableFips);
                Native.WriteDTFileByID("ForceFIPS", enableFipsByte, enableFipsByte.Length, diskID);

                // With bypass off, bypass is disabled explicitly and no key is written. With
                // bypass on and a null DEK, bypass is enabled but no key is stored.
                if (enableBypass)
                {
                    Native.EnableBypass();
                    if (DEK != null)
                    {
                        string DEK64 = System.Convert.ToBase64String(DEK);

                        byte[] byteArrayKey = Encoding.UTF8.GetBytes(DEK64);
                        Native.WriteDTFileByID("DEK", byteArrayKey, byteArrayKey.Length, diskID);
                    }
                }
                else
                    Native.DisableBypass();

                try
                {
                    // Only whole hours of the UTC offset are passed, so a +5:30 zone is sent as 5
                    // and -3:30 as -3.
                    Native.SetTimeZone(TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now).Hours);
                }
                catch (Exception exp)
                {
                    MATrace.WriteLine(MATrace.LogLevel.Warning,"Failed to set timezone with exception: " + exp);
                }



                // Mark the hardware disk is hardware
                aDisk.Encryption = DiskEncryption.Hardware;
                aDisk.ScratchSpace = DiskScratchSpace.Full;
                // The list returned by SetDiskPropertyByDiskID replaces _detectDiskTable.
                _detectDiskTable = DiskPropertyUtil.SetDiskPropertyByDiskID(aDisk.DiskID, _detectDiskTable, aDisk);

                // _bHaveHardwareDisk feeds the audit in InstallPassed, the power settings in
                // InstallPreboot and the hardware byte written by SerializeScratchSpace; the form
                // gets the same flag.
                _bHaveHardwareDisk = true;
                _form.HaveHardwareDisk = true;
            }

            MATrace.WriteLine(MATrace.LogLevel.Info, "InstallHardwarePreboot() out");

            return new InstallSucessful();
        }

        /// <summary>
        /// Provision a software disk
        /// </summary>
        /// <returns>result of install</returns>
        private InstallStatus ProvisionSoftwareDisk(int enableFips, bool enableBypass, int EncryptionAction, int EncType, string deviceID, byte[] encryptedDEK, DiskProperty aDisk, String groupGUID, byte[] deviceDEK)
        {
            // Unwraps the data disk's key and provisions the disk without the driver. The device
            // DEK and device ID produce a hashed password. That password AES-decrypts the disk's
            // encrypted DEK. The plain key is then sent Base64-encoded, with its length in
            // characters.
            using (var ml = new MALog())
            {
                ml.Debug(string.Format("Want to provision the software disk: Index={3}, DiskID={0}, SN={1}, GroupGUID={2}",
                                      aDisk.DiskID,
                                      aDisk.SerialNumber,
                                      groupGUID,
                                      aDisk.DiskIndex));

                int status;

                // Without a device DEK or device ID the key cannot be unwrapped, so status 0 takes
                // the failure branch below.
                if (deviceDEK == null || String.IsNullOrEmpty(deviceID))
                {
                    ml.Error("Device DEK is null. Can not to decrypt data disk's DEK");
                    status = 0;
                }
                else
                {
                    var pw = CydaNia.Disk.DeviceUtils.GetHashedDeviceDEK(deviceDEK, deviceID);

                    byte[] plainDEK = CydaNia.Cryptography.Cryptography.AesDecryptPadded(encryptedDEK, pw);

                    string DEK64 = System.Convert.ToBase64String(plainDEK);

                    // DEK64.Length counts characters. Base64 output is ASCII, so this equals its
                    // byte count.
                    status = Native.ProvisionDiskWithoutDriver(aDisk.DiskName, groupGUID, deviceID, aDisk.DiskID, DEK64, DEK64.Length, EncryptionAction, EncType, enableBypass, enableFips);

                    ml.Info(string.Format("ProvisionDiskWithoutDriver return value = {0}", status));
                }

                // The native call signals success with 1, so ERRORS.GOOD (0) means failure here,
                // and FAILED_TO_UPDATE_FOR_GPT gets the GPT message. Any other value reaches the
                // success return without marking the disk.
                if (status == (int)ERRORS.GOOD)
                {
                    ml.Error("Fail to provision the disk");                    
                    return new InstallFailed(Resources.Provision_Failed_Cannot_Enable_FDE);
                }
                else if (status == (int)ERRORS.FAILED_TO_UPDATE_FOR_GPT)
                {
                    ml.Error("Fail to provision the disk, please check your GPT header.");                    
                    return new InstallFailed(Resources.InstallActions_InstallPreboot_Unable_to_install_GPT_repair_required_);
                }
                else if (status == 1)
                {
                    // Mark it's a FDE Standard disk
                    aDisk.Encryption = DiskEncryption.Software;
                    // Data disks get Short scratch space, while InstallSoftwarePreboot gives the
                    // system disk Full.
                    aDisk.ScratchSpace = DiskScratchSpace.Short; // doesn't have scratch space on Data Disk
                    _detectDiskTable = DiskPropertyUtil.SetDiskPropertyByDiskID(aDisk.DiskID, _detectDiskTable, aDisk);
                    // Only _bHaveSoftwareDisk is set. _bSysSoftwareDisk keeps its value, so a
                    // provisioned data disk alone does not switch SerializeScratchSpace to the
                    // WriteInstallData path.
                    _bHaveSoftwareDisk = true;
                }                

                ml.Debug("provision the disk successfully");                

                return new InstallSucessful();
            }
        }

        /// <summary>
        /// Provision a hardware disk
        /// </summary>
        /// <param name="aDisk">disk info</param>
        /// <returns>result of install</returns>
        private InstallStatus ProvisionHardwareDisk(string DeviceID, DiskProperty aDisk)
        {
            // Sets up a hardware-encrypting data disk through Native.DTLInstallByID with false as
            // its flag. Only the disk ID is written afterwards, without the FIPS, bypass or key
            // entries that InstallHardwarePreboot writes.
            MATrace.WriteLine(MATrace.LogLevel.Info, "ProvisionHardwareDisk() in");
            MATrace.WriteLine(MATrace.LogLevel.Info, "Want to provision the hardward disk: DiskID=" + aDisk.DiskID + ", SN=" + aDisk.SerialNumber);

            int status;

            int diskIndex = -1;
            status = 0;

            // Same parse rule as InstallHardwarePreboot: an unparsable DiskIndex leaves status 0
            // and returns the FDE-card failure.
            if (int.TryParse(aDisk.DiskIndex, out diskIndex))
                status = Native.DTLInstallByID(diskIndex, false);

            if (status == 0)
            {
                MATrace.WriteLine(MATrace.LogLevel.Error, "Failed to provision hardware disk with error: " + status);
                return new InstallFailed(Resources.InstallActions_InstallPreboot_Unable_to_install_on_FDE_card_);
            }

            if (status == 1)
            {
                //Style my writing DT Disk ID
                byte[] aDiskID = System.Text.Encoding.UTF8.GetBytes(aDisk.DiskID);
                Native.WriteDTFileByID("DiskID", aDiskID, aDiskID.Length, diskIndex);

                // Mark it's a FDE Hardware disk
                aDisk.Encryption = DiskEncryption.Hardware;
                aDisk.ScratchSpace = DiskScratchSpace.Short;
                _detectDiskTable = DiskPropertyUtil.SetDiskPropertyByDiskID(aDisk.DiskID, _detectDiskTable, aDisk);

                _bHaveHardwareDisk = true;
                _form.HaveHardwareDisk = true;
            }

            MATrace.WriteLine(MATrace.LogLevel.Info, "ProvisionHardwareDisk() out");

            return new InstallSucessful();
        }

        /// <summary>
        /// Check if we could move/provision a disk.
        /// </summary>
        /// <param name="dssScratchSpace">scratch space usage of the disk to be provisioned</param>
        /// <param name="strDiskName">name of the disk to be provisioned</param>
        /// <param name="strDiskID">index of the disk to be provisioned</param>
        /// <returns>Yes or No</returns>
        private bool CanProvisionDisk(DiskScratchSpace dssScratchSpace, string strDiskName, string strDiskID)
        {
            // Runs the native checks in order of strictness and stops at the first one with a
            // definite answer. If the last check run still says NeedToCheckInFurther, the result
            // is true. Any other answer is accepted only if the NTFS/FAT signature scan over the
            // disk index succeeds.
            using (MALog ml = new MALog())
            {
                // Default
                bool fRet = false;
                eMoveOrProvisionCheckResult eCheckResult = eMoveOrProvisionCheckResult.NeedToCheckInFurther;

                // Header
                ml.Debug(string.Format("It is Provision Disk case."));
                ml.Debug(string.Format("dssScratchSpace = {0}, strDiskName = {1}, eCheckResult = {2}",
                                       dssScratchSpace,
                                       strDiskName,
                                       eCheckResult));

                // Important Note: Check System Disk before checking Data Disk, since System Disk is stricter than Data Disk.
                switch (dssScratchSpace)
                {
                    case DiskScratchSpace.Full:
                        // Full scratch space uses the system-disk check alone.
                        eCheckResult = (eMoveOrProvisionCheckResult)Native.CheckMoveProvissionSystemDisk(strDiskName);
                        ml.Debug(string.Format("CheckMoveProvissionSystemDisk() return [{0}]", eCheckResult));
                        break;

                    // Short scratch space runs the data-disk check and, if that is still
                    // undecided, the GPT variant.
                    case DiskScratchSpace.Short:
                        eCheckResult = (eMoveOrProvisionCheckResult)Native.CheckMoveProvissionDataDisk(strDiskName);
                        ml.Debug(string.Format("CheckMoveProvissionDataDisk() return [{0}]", eCheckResult));
                        if (eMoveOrProvisionCheckResult.NeedToCheckInFurther == eCheckResult)
                        {
                            eCheckResult = (eMoveOrProvisionCheckResult)Native.CheckMoveProvissionDataDiskForGPT(strDiskName);
                            ml.Debug(string.Format("CheckMoveProvissionDataDiskForGPT() return [{0}]", eCheckResult));
                        }
                        break;
                    
                    // Default
                    default:
                        //First, check if it can support system disk.
                        eCheckResult = (eMoveOrProvisionCheckResult)Native.CheckMoveProvissionSystemDisk(strDiskName);
                        ml.Debug(string.Format("CheckMoveProvissionSystemDisk() return [{0}]", eCheckResult));
                        // The default case, which InstallPreboot reaches with
                        // DiskScratchSpace.None, chains all three checks. Example: system
                        // undecided, then data undecided, then GPT returns IsFDE_Old_Version, so
                        // the answer comes from the signature scan.
                        if (eMoveOrProvisionCheckResult.NeedToCheckInFurther == eCheckResult)
                        {
                            // Second, check if it can support data disk.
                            eCheckResult = (eMoveOrProvisionCheckResult)Native.CheckMoveProvissionDataDisk(strDiskName);
                            ml.Debug(string.Format("CheckMoveProvissionDataDisk() return [{0}]", eCheckResult));
                            if (eMoveOrProvisionCheckResult.NeedToCheckInFurther == eCheckResult)
                            {
                                // Third, check if it can support data disk with GPT
                                eCheckResult = (eMoveOrProvisionCheckResult)Native.CheckMoveProvissionDataDiskForGPT(strDiskName);
                                ml.Debug(string.Format("CheckMoveProvissionDataDiskForGPT() return [{0}]", eCheckResult));
                            }
                        }
                        break;
                }

                if (eMoveOrProvisionCheckResult.NeedToCheckInFurther == eCheckResult)
                {
                    // A result still undecided after every check run is taken as permission to
                    // provision.
                    fRet = true;
                }
                else if (Native.CanFindAllSignatureForNTFS_FAT(int.Parse(strDiskID)))  // Need to check if we could find all signature for NTFS
                {
                    // strDiskID goes through int.Parse, so a non-numeric index throws instead of
                    // returning false, and InstallPreboot's catch then reports the generic preboot
                    // failure.
                    fRet = true;
                }

                string strFormat = "Can Provision Disk result is [{0}]";
                ml.Debug(string.Format(strFormat, fRet));

                return fRet;
            }
        }

        /// <summary>
        /// Main Entry Point to install the preboot
        /// </summary>
        /// <returns>results of all the attempts to install all disks, in software or hardware</returns>
        private InstallStatus InstallPreboot()
        {
            // Collects the policy and environment settings once, then handles each disk identity
            // in list order. System disks get a software or hardware preboot. Data disks are
            // provisioned in software once CanProvisionDisk agrees, or in hardware. The first
            // failing disk ends the method with its status: later disks are not touched, and disks
            // already done are not rolled back here.
            bool bypassEnabled = false;

            //default fips value
            int enableFips = 0;

            byte[] DEK = null;

            string deviceID = "";
            String deviceGroupGUID = "";

            // Complete is the fallback when the policy read below fails.
            int EncryptionAction = (int)ProvisionAction.Complete;
            // SetEncKeySizeByPolicy reads the key-size policy itself, so it runs outside the try
            // below.
            int EncType = (int)SetEncKeySizeByPolicy(this._encryptionType);

            #region Get LanraLio Group's policy
            try
            {
                // The values below are read in order inside one try. An exception at any step
                // leaves that value and every later one at its default: bypass false, DEK null,
                // empty IDs, FIPS 0.
                ServerCommunications serverComms = new ServerCommunications(_appIndex, ScratchSpace, false);

                PolicyValueBool enableBypass = (PolicyValueBool)serverComms.GetPolicy(CydaNia.Policy.PolicyIndex.LANRALIO_PREBOOTBYPASS_CLIENT_COMPUTER);

                // A missing bypass policy leaves bypass off.
                if (enableBypass != null)
                    bypassEnabled = enableBypass.Value;
                MATrace.WriteLine(MATrace.LogLevel.Info, "Enable bypass: " + bypassEnabled);

                // Get User defined DEK
                DEK = InstallStatus.AuthenticationStatus.DEK.Key;

                EncryptionAction = (int)PolicyUtil.GetEncryptionStatusFromPolicy(serverComms);
                MATrace.WriteLine(MATrace.LogLevel.Info, "EncryptionAction: " + EncryptionAction);

                deviceID = serverComms.DeviceID;
                MATrace.WriteLine(MATrace.LogLevel.Info, "DeviceID: " + deviceID);

                deviceGroupGUID = serverComms.DeviceGroupGUID;
                MATrace.WriteLine(MATrace.LogLevel.Info, "GroupGUID: " + deviceGroupGUID);

                // Convert.ToInt32 of a null string yields 0, and unparsable text throws into the
                // catch. FIPS therefore defaults to off here, unlike the separate parses that
                // default to on.
                enableFips = System.Convert.ToInt32(_enabledFips);
                MATrace.WriteLine(MATrace.LogLevel.Info, "Enable FIPS: " + enableFips);

                serverComms = null;
            }
            catch (Exception exp)
            {
                MATrace.WriteLine(MATrace.LogLevel.Warning, "Failed to get info in policy with exception: " + exp);
            }
            #endregion

            // Returns 1 or 0 and is passed to the native layer as the framebuffer flag.
            int IsEmulated = IsFramebufferSupported();

            EncryptionStatus encryptionStatus = GetEncryptionStatus();

            // GPT is used on UEFI machines and MBR otherwise; the resulting name is passed to the
            // software preboot install.
            string bootOption = BootOption.GetBootOptionByDiskFormat(this.isUEFI ? DiskFormat.GPT : DiskFormat.MBR);

            try
            {              

                // A single BootImage file serves every disk. The software and hardware preboot
                // paths delete it on failure, and the UEFI hardware path replaces it with
                // output.img.
                FileInfo preboot = new FileInfo(_tempDir + @"\BootImage");


                // Reset before the loop; the hardware install and provision methods set it back to
                // true.
                _form.HaveHardwareDisk = false;
                InstallStatus retStatus = new InstallSucessful();

                /***** Provision Step 1: Prepare Drive Separation Space *****/
                int i=0;
                DiskProperty aDisk;
                for (i = 0; i < _diskIdentityList.Count; i++)
                {

                    //Get Disk identity from Drive Separation
                    aDisk = DiskPropertyUtil.GetDiskPropertyByDiskID(_diskIdentityList[i].DiskID, _detectDiskTable);
                    
                    // An entry is skipped when its disk ID is missing from the detected table or
                    // it has no key. An empty list still reaches the steps after the loop and
                    // returns success with nothing installed.
                    if (aDisk != null && _diskIdentityList[i].DiskEncryptionKey != null && _diskIdentityList[i].DiskEncryptionKey.Length > 0)
                    {
                        if (aDisk.Role == DiskRole.System)                                                         // action to system disk
                        {
                            #region Install preboot to SYSTEM DISK

                            // PreBoot Step 1: Real Install preboot to disk

                            if (_bForceSoftware ||
                                aDisk.Type == DiskModel.Software)  // If the disk is a software disk, we need to Install or update preboot... might ConvertModuleIn
                            {
                                // _bForceSoftware sends a hardware-type system disk down the
                                // software preboot path as well.
                                retStatus = InstallSoftwarePreboot(bypassEnabled, aDisk.DiskID, DEK, IsEmulated, encryptionStatus, preboot, bootOption);
                            }
                            else if (aDisk.Type == DiskModel.Hardware)   // Hardware Disk need Install or update preboot
                            {
                                // On UEFI a hardware system disk needs a combined image.
                                // BuildSEDPreboot builds output.img from the UEFI boot image,
                                // BootImage, the SED preboot and the stage-2 loader. The UEFI
                                // variables are then set, the inputs deleted, and output.img
                                // becomes the preboot passed on.
                                if(isUEFI)
                                {
                                    //Backoff SED image and preboot
                                    FileInfo uefibootFile = new FileInfo(_tempDir + @"\UEFIBoot.img");
                                    FileInfo SEDPrebootFile = new FileInfo(_tempDir + @"\SEDBootImage");
                                    FileInfo stage2File = new FileInfo(_tempDir + @"\MAPreLoader");
                                    FileInfo outputfile = new FileInfo(_tempDir + @"\output.img");
                                    int status = Native.BuildSEDPreboot(uefibootFile.FullName, preboot.FullName, SEDPrebootFile.FullName, stage2File.FullName, outputfile.FullName, true);

                                    // This native call uses 0 (ERRORS.GOOD) for success, while
                                    // InstallUEFISEDBootVars below needs 1 or more. Both failures
                                    // are thrown and end in the outer catch as the generic preboot
                                    // failure.
                                    if (status != (int)ERRORS.GOOD)
                                    {
                                        throw new Exception("Failed to build SED image for UEFI with error " + status);
                                    }

                                    status = Native.InstallUEFISEDBootVars();

                                    if (status < 1)
                                    {
                                        throw new Exception("Failed to update UEFI variables for the SED image with error " + status);
                                    }

                                    preboot.Delete();
                                    uefibootFile.Delete();
                                    stage2File.Delete();
                                    SEDPrebootFile.Delete();
                                    preboot = outputfile; //Replace preboot
                                }
                                retStatus = InstallHardwarePreboot(enableFips, bypassEnabled, aDisk, DEK, preboot);
                            }

                            #endregion
                        }
                        else if (aDisk.Role == DiskRole.Data)   // HardwarePreBoot and DataDisk are merged
                        {
                            // Data disks are checked with DiskScratchSpace.None, which runs all
                            // three native checks. A refusal is only logged: retStatus keeps its
                            // previous success value and the loop moves on.
                            if (_bForceSoftware ||
                                aDisk.Type == DiskModel.Software)       // Software disk will also be provisioned first very time later on
                            {
                                // check here.
                                if (!CanProvisionDisk(DiskScratchSpace.None, aDisk.DiskName, aDisk.DiskIndex))
                                {
                                    MATrace.WriteLine(MATrace.LogLevel.Info, "Doesn't support this Disk[" + aDisk.DiskName + "]. Can't provision...");
                                }
                                else
                                {
                                    retStatus = ProvisionSoftwareDisk(enableFips, bypassEnabled, EncryptionAction, EncType, deviceID, _diskIdentityList[i].DiskEncryptionKey, aDisk, deviceGroupGUID, DEK);
                                }
                            }
                            else if (aDisk.Type == DiskModel.Hardware)// If we have a harware disk, we will wipeout first
                            {
                                retStatus = ProvisionHardwareDisk(deviceID, aDisk);
                            }
                        }

                        // retStatus is checked after each keyed disk, so the first failure ends
                        // the loop and none of the steps below run.
                        if (!retStatus.IsSucessful)
                        {
                            return retStatus;
                        }
                    }

                }


                // Set only after the loop completes; BackoutInstall reads it to decide whether to
                // call UnInstallPreboot.
                _prebootInstalled = true;


                MATrace.WriteLine(MATrace.LogLevel.Info, "InstallPreboot() _detectDiskTable.Count=" + _detectDiskTable.Count);
                for (i = 0; i < _detectDiskTable.Count; i++)
                {
                    MATrace.WriteLine(MATrace.LogLevel.Info, "InstallPreboot() _detectDiskTable[" + i + "]: " + _detectDiskTable[i].ToString());
                }

                //get network info and storage in dt scratchpad
                try
                {
                    // Network info is best effort. Any failure is swallowed and installation
                    // continues without the "network" entry.
                    var wn = new NetworkControl.WindowsNetworking();
                    var configs = wn.GetWindowsNetworking(true, true);
                    ScratchSpace.OtherItems.Add("network", configs);

                }
                catch(Exception)
                {
                }

                #region Save Data to Disk

                try
                {                   
                    // A serialization failure is shown to the user and logged, but it does not
                    // fail the preboot step.
                    SerializeScratchSpace();
                }
                catch (Exception w)
                {
                    MessageBox.Show(w.ToString(),Resources.InstallMenu_LanraLio);
                    MATrace.WriteLine(MATrace.LogLevel.Error,"Failed to serialize scratch space with exception: " + w);
                }

                // Power settings are saved and standby disabled only when a hardware disk was set
                // up.
                if (_bHaveHardwareDisk)
                {
                    // Set Power Settings while it's hard disk.
                    MATrace.WriteLine(MATrace.LogLevel.Info, "Endpoiint has HardwareDisk, execute PowerSettings.SavePowerSetting and DisableStandby");
                    PowerSettings.SavePowerSetting();
                    PowerSettings.DisableStandby();
                }


                // Launch the handle grabber from the install directory
                Process.Start(_tempDir + "GrabHandle.exe");

                #endregion

                // The GrabHandle.exe launch above runs inside this try, so an exception from it
                // returns the preboot failure below.
                return new InstallSucessful();
            }
            catch (Exception exp)
            {
                MATrace.WriteLine(MATrace.LogLevel.Error, "Failed to install preboot with exception: " + exp);
            }

            return new InstallFailed(Resources.InstallActions_InstallPreboot_Unable_to_install_preboot_);
        }

        /// <summary>
        /// Determine the encruption by asking the server (if we have a policy)
        /// </summary>
        /// <returns>the determined encryption level</returns>
        private EncryptionStatus GetEncryptionStatus()
        {
            // Falls back to EncryptionStatus.Never whenever building the communications object or
            // reading the policy throws.
            try
            {
                ServerCommunications serverComms = new ServerCommunications(_appIndex, ScratchSpace, false);
                return PolicyUtil.GetEncryptionStatusFromPolicy(serverComms);
            }
            catch (Exception exp)
            {
                MATrace.WriteLine(MATrace.LogLevel.Warning, "GetEncryptionStatus failed with exception: " + exp);
            }

            // Default 
            return EncryptionStatus.Never;
        }

        /// <summary>
        /// Queries the OS via wmi
        /// </summary>
        /// <param name="queryObject">the OS object</param>
        /// <returns>a query of the OS property</returns>
        private ArrayList GetWmiInfo(string queryObject)
        {
            // Flattens every property of every returned WMI instance into one list, so with two
            // video controllers both sets of properties appear in sequence and names repeat.
            // Errors are logged and whatever was gathered so far is returned; the result is never
            // null.
            int listCount = 0;

            ArrayList retList = new ArrayList();

            try
            {
                // queryObject is placed into the WQL text unchanged; the caller passes a class
                // name such as Win32_VideoController.
                ManagementObjectSearcher os = new ManagementObjectSearcher("SELECT * FROM " + queryObject);
                ManagementObjectCollection windowsOS = os.Get();

                foreach (ManagementObject managementObject in windowsOS)
                {
                    listCount++;

                    PropertyDataCollection properties = managementObject.Properties;

                    foreach (PropertyData property in properties)
                    {
                        retList.Add(property);
                    }
                }

            }
            catch (Exception exp)
            {
                MATrace.WriteLine(MATrace.LogLevel.Warning, "GetWmiInfo failed with exception: " + exp);
            }

            return retList;
        }

        /// <summary>
        /// determine if we support a framebuffer installtion
        /// </summary>
        /// <returns>non zero if we support</returns>
        private int IsFramebufferSupported()
        {

            //by default we do
            int retVal = 1;

            try
            {
                // Because the list is flat, the last controller reporting a property wins. An
                // exception while reading, such as unboxing a null value, is logged, and the
                // default of 1 is still returned.
                UInt32 currentBitsPerPixel = 0;
                UInt32 currentHorzRes = 0;
                UInt32 currentVertRes = 0;

                //We will ask the OS properties
                ArrayList wmi = GetWmiInfo("Win32_VideoController");

                // No video controller data means no framebuffer support.
                if (wmi == null || wmi.Count == 0)
                    return 0;

                foreach (PropertyData property in wmi)
                {
                    if (property.Name == "CurrentBitsPerPixel")
                    {
                        currentBitsPerPixel = (UInt32)property.Value;
                    }

                    if (property.Name == "CurrentVerticalResolution")
                    {
                        currentVertRes = (UInt32)property.Value;
                    }

                    if (property.Name == "CurrentHorizontalResolution")
                    {
                        currentHorzRes = (UInt32)property.Value;
                    }
                }

                // If we didn't get the video info
                if (currentVertRes == 0 || currentHorzRes == 0 || currentBitsPerPixel == 0)
                    return 0;

            }
            catch (Exception exp)
            {
                MATrace.WriteLine(MATrace.LogLevel.Warning, "IsFramebufferSupported failed with exception: " + exp);
            }

            return retVal;
        }

        /// <summary>
        /// install our MSI
        /// </summary>        
        /// <param name="MsiFile">file to install from</param>
        /// <param name="debug">debug to be verbose</param>
        /// <returns>return from process</returns>
        private int InstallMSI(string MsiFile, bool debug)
        {

            //need SYSTEM path so we can install
            string path_Sys = Environment.GetFolderPath(Environment.SpecialFolder.System);

            // Runs msiexec from the System folder with /i on _tempDir + MsiFile and a verbose log
            // named after the package in the install log folder. It waits for exit and returns the
            // exit code unchanged. The two argument strings differ only by /quiet; both keep /qn
            // and /norestart.
            string installPath = GetInstallLogPath();

            var proc = new Process();
            var info = new ProcessStartInfo();
            if (debug)
            {
                // The package path is quoted, so spaces are allowed, but it is joined by plain
                // concatenation, so _tempDir has to end with a path separator.
                info.Arguments = @"/i """ + _tempDir + MsiFile
                                 + @""" /norestart /qn /l*v """ + Path.Combine(installPath, MsiFile + @".log") + @"""" ;
            }

            else
            {
                info.Arguments = @"/i """ + _tempDir + MsiFile
                                    + @""" /norestart /quiet /qn /l*v """ + Path.Combine(installPath, MsiFile + @".log") + @"""";
            }
            info.CreateNoWindow = true;

            info.FileName = Path.Combine(path_Sys, "msiexec.exe");
            info.ErrorDialog = false;
            proc.StartInfo = info;

            // Start throws if msiexec cannot be launched. InstallMsi does not catch this, so it
            // reaches BeginInstall's catch.
            proc.Start();
            proc.WaitForExit();

            return proc.ExitCode;
        }

        /// <summary>
        /// installs Microsoft Installer support for 32 or 64 bit systems
        /// </summary>
        /// <param name="debug">in debug mode we will provide a user interface in a console window</param>
        /// <returns>installation success or not</returns>
        private InstallStatus InstallMsi(bool debug)
        {

            //need SYSTEM path so we can install
            string path_Sys = Environment.GetFolderPath(Environment.SpecialFolder.System);

            // Tries the 32-bit package name first and the x64 name only when the first file is
            // absent, so at most one package runs. Exit codes 0 and 3010 count as success and set
            // _msiInstalled for BackoutInstall; any other code fails. The package file is deleted
            // afterwards whatever the result, and delete errors are ignored.
            if (File.Exists(_tempDir + ResourceNoLocalization.InstallActions_InstallMsi_LanraLioSetup_msi))
            {
                int errorVal = InstallMSI(ResourceNoLocalization.InstallActions_InstallMsi_LanraLioSetup_msi, debug);

                MATrace.WriteLine(MATrace.LogLevel.Warning,"MSIEXEC return code: " +errorVal);

                try
                {
                    File.Delete(_tempDir + ResourceNoLocalization.InstallActions_InstallMsi_LanraLioSetup_msi);
                }
                catch { }

                switch (errorVal)
                {
                    //success no reboot, success reboot required
                    case 0:
                    case 3010:
                        _msiInstalled = true;
                        break;
                    default:
                        return new InstallFailed(Resources.InstallActions_InstallMsi_Unable_to_install_MSI_);
                }                
            }
            else if (File.Exists(_tempDir + ResourceNoLocalization.InstallActions_InstallMsi_LanraLioSetup__x64__msi))
            {
                int errorVal = InstallMSI(ResourceNoLocalization.InstallActions_InstallMsi_LanraLioSetup__x64__msi, debug);

                MATrace.WriteLine(MATrace.LogLevel.Warning, "MSIEXEC return code: " + errorVal);

                try
                {
                    File.Delete(_tempDir + ResourceNoLocalization.InstallActions_InstallMsi_LanraLioSetup__x64__msi);
                }
                catch { }

                switch (errorVal)
                {
                    //success no reboot, success reboot required
                    case 0:
                    case 3010:
                        _msiInstalled = true;
                        break;
                    default:
                        return new InstallFailed(Resources.InstallActions_InstallMsi_Unable_to_install_MSI_);
                }
            }
            else
            {
                return new InstallFailed(Resources.InstallActions_InstallMsi_Unable_to_install_MSI_);
            }

            // A passing exit code is not enough on its own: the main program file must also exist
            // under Program Files. If it does not, the step fails with _msiInstalled already true,
            // so BackoutInstall will uninstall.
            string path_ProgramFiles = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
            path_ProgramFiles = Path.Combine(Path.Combine(Path.Combine(path_ProgramFiles, "AlmeZo"), "Full Disk Encryption"), "EVDABEX.exe");
            if (File.Exists(path_ProgramFiles))
            {
                return new InstallSucessful();
            }
            else
            {
                return new InstallFailed(Resources.InstallActions_InstallMsi_Unable_to_install_MSI_);
            }

        }

        /// <summary>
        /// uninstall the MSI
        /// </summary>
        /// <returns>results of the methd</returns>
        private InstallStatus UninstallMsi()
        {
            //need SYSTEM path so we can install
            string path_Sys = Environment.GetFolderPath(Environment.SpecialFolder.System);

            // Removes the product by its uninstall GUID with msiexec /x, quietly and without
            // restart, logging to the install log folder. Any non-zero exit code, 3010 included,
            // is reported with the install-failed message. BackoutInstall discards this result.
            string installPath = Path.GetTempPath();
            if (installPath == null) installPath = path_Sys;

            var proc = new Process();
            var info = new ProcessStartInfo();
            info.Arguments = @"/x " + ProductInfo.EVDABEXUninstallGuid +
                                @" /norestart /quiet /qn /l*v """ + Path.Combine(GetInstallLogPath(), "EVDABEX.uninstall.log") + @"""";
            info.CreateNoWindow = true;

            info.FileName = Path.Combine(path_Sys, "msiexec.exe");
            info.ErrorDialog = false;
            proc.StartInfo = info;

            proc.Start();
            proc.WaitForExit();

            var errorVal = proc.ExitCode;
            return errorVal != 0 ? (InstallStatus)new InstallFailed(Resources.InstallActions_InstallMsi_Unable_to_install_MSI_) : (new InstallSucessful());
        }

    	/// <summary>
        /// copy lanralio exe files.
        /// </summary>
        private void InstallTool()
        {
            // Each listed tool is copied from _tempDir into the product's Program Files folder,
            // overwriting what is there. A failed copy is logged, the remaining files are still
            // tried, and the install does not fail.
            var files = new string[] { "SyncPassword.exe" };
            string pFilesPath = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
            string efeInstallDir = Path.Combine(Path.Combine(pFilesPath, "AlmeZo"), "Full Disk Encryption");
            foreach (var f in files)
            {
                try
                {
                	File.Copy(Path.Combine(_tempDir, f), Path.Combine(efeInstallDir, f), true);
                    MATrace.WriteLine(MATrace.LogLevel.Info,string.Format("Copy {0} to {1}", f, efeInstallDir));
                }
                catch(Exception exception)
                {
                    MATrace.WriteLine(MATrace.LogLevel.Warning,string.Format("Failed to copy {0} to {1} with exception: {2}", f, efeInstallDir, exception.Message));
                }
            }
        }

        /// <summary>
        /// copy app folder driver files
        /// </summary>
        private void InstallAppFolderDrivers()
        {
            // The trailing backslash makes FileInfo.Directory the Drivers folder itself, and
            // Create builds it together with any missing parents.
            string pFilesPath = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
            string efeInstallDir = Path.Combine(Path.Combine(pFilesPath, "AlmeZo"), "Full Disk Encryption\\Drivers\\");

            // create the directory
            FileInfo env = new FileInfo(efeInstallDir);
            env.Directory.Create();

            // A missing or locked file is logged by name and skipped; each name in driversName is
            // tried.
            foreach (var f in driversName)
            {
                try
                {
                    File.Copy(Path.Combine(_tempDir, f), Path.Combine(efeInstallDir, f), true);
                    MATrace.WriteLine(MATrace.LogLevel.Info, string.Format("Copy {0} to {1}", f, efeInstallDir));
                }
                catch (Exception exception)
                {
                    MATrace.WriteLine(MATrace.LogLevel.Warning, string.Format("Failed to copy {0} to {1} with exception: {2}", f, efeInstallDir, exception.Message));
                }
            }
        }

		/// <summary>
		/// Returns an assembly loaded from the embedded resource of the same name only when
		/// args.Name equals the interop name exactly. For any other request it returns null and
		/// leaves resolution to the runtime.
		/// </summary>
		private Assembly MyResolveEventHandler(object sender, ResolveEventArgs args)
        {
		  Assembly objExecuting;
		  objExecuting = null;
		  if (args.Name == @"Interop.IWshRuntimeLibrary")
		  {
		      var objStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Interop.IWshRuntimeLibrary");
		      byte[] baData = new byte[objStream.Length];
		      objStream.Read(baData, 0, Int32.Parse(objStream.Length.ToString()));
		      objExecuting = Assembly.Load(baData);

		  }
		  return objExecuting;
		}


    	/// <summary>
        /// create the dt shortcut
        /// </summary>
        private void CreateShortCut()
        {
            // Writes a .lnk on the current user's desktop that points at the main program in
            // Program Files. Any failure, including the interop assembly not resolving, is
            // swallowed, so the install goes on without a shortcut.
            try
            {
                string shortcutLocation = Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + @"\AlmeZo Full Disk Encryption.lnk";
                IWshRuntimeLibrary.WshShell shell = new IWshRuntimeLibrary.WshShellClass();
                IWshRuntimeLibrary.IWshShortcut shortcut = shell.CreateShortcut(shortcutLocation) as IWshRuntimeLibrary.IWshShortcut;

                shortcut.Arguments = "";
                shortcut.TargetPath = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) + @"\AlmeZo\Full Disk Encryption\EVDABEX.exe";
                // not running as minimized
                shortcut.WindowStyle = 1;
                shortcut.Description = "AlmeZo Full Disk Encryption";
                shortcut.WorkingDirectory = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) + @"\AlmeZo\Full Disk Encryption\";
                shortcut.Save();
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// check fault tolerance driver and  hiberfile filter driver are installed or not
        /// </summary>
        /// <returns>installed or not</returns>
        private bool CheckDriverInstallStatus()
        {
            // True only when both drivers report installed. Both queries run regardless of the
            // first result.
            bool bFaultTolerance = DriverInstall.IsDriverInstalled();
            bool bFilterDriver = DriverInstall.IsHibDumpFilterInstalled();
            if (bFaultTolerance)
            {
                return bFilterDriver;
            }

            return false;
        }

        /// <summary>
        /// installs lanralio. turns on bootable media if it needs to
        /// </summary>
        public void BeginInstall(bool standalone, bool forceSoftware, bool debug)
        {
            // forceSoftware is kept for InstallPreboot, where it sends hardware disks down the
            // software paths. debug only reaches InstallMsi.
            _bForceSoftware = forceSoftware;
            bool bFastStartupDisabled = false;
            try
            {
                #region MSI Installation

                // InstallOnlyWindows chooses this first progress text and, further down, whether
                // the preboot section runs at all.
                _form.SetProgressText(_form.InstallOnlyWindows ? Resources.InstallActions_BeginInstall_Installing_windows_items___ : Resources.InstallActions_BeginInstall_Preparing_user_accounts);

                var re = InstallMsi(debug);
                if (!re.IsSucessful)
                {
                    MATrace.WriteLine(MATrace.LogLevel.Info, ((InstallFailed)re).Message);

                    //return failed
                    _form.SetInstallBannerText(Resources.InstallActions_BeginInstall_Install_Failed);
                    _form.SetProgressText(Resources.InstallActions_BeginInstall_Failed_to_install_userland_items_);
                    // BackoutInstall runs before InstallPassed is set. Setting InstallPassed to
                    // false still writes the error audit and serializes the scratch space.
                    BackoutInstall();
                    InstallPassed = false;
                    // -6 marks an MSI failure, -7 a preboot failure and -1 an unexpected
                    // exception. A completed run leaves the exit code as it was.
                    Environment.ExitCode = -6;
                    MATrace.WriteLine(MATrace.LogLevel.Warning,"BeginInstall MSIInstallFailed");
                    return;
                }

                // setPrograms runs only after the MSI succeeded, because the failure branch above
                // returns first.
                if (_msiOnControlPanel)
                {
                    // Enable Secure Wipe and Volume Scan Applications to be seen on Control Panel
                    //TMTP-5539, changes are needs as the SecureWipe and VolumeScan applications are installed on Control Panel.
                    Native.setPrograms();
                }

                MATrace.WriteLine(MATrace.LogLevel.Info,"BeginInstall MSI installed");
                #endregion  MSI Installation

                #region Preboot Installation

                InstallStatus pstatus;

                if (!_form.InstallOnlyWindows)
                {
                    _form.SetProgressText(Resources.InstallActions_BeginInstall_Initializing_secure_authentication_engine);

                    pstatus = InstallPreboot();
                    if (!pstatus.IsSucessful)
                    {
                        //return failed
                        _form.SetInstallBannerText(Resources.InstallActions_BeginInstall_Install_Failed);
                        _form.SetProgressText(Resources.InstallActions_BeginInstall_Install_of_DriveTrust_failed_);
                        _form.SetCloseButtonVisable();
                        MATrace.WriteLine(MATrace.LogLevel.Warning, ((InstallFailed)pstatus).Message);
                        BackoutInstall();
                        InstallPassed = false;
                        Environment.ExitCode = -7;
                        return;
                    }

                    //driver installation
                    _form.SetProgressText(Resources.InstallActions_BeginInstall_Adjusting_regestry);
                    // The drivers are installed only when the preboot section runs and its step
                    // passed.
                    DriverInstall.InstallDriver();
                    DriverInstall.InstallHibDumpFilter();

                    // The returned flag decides, near the end, whether the user is told that Fast
                    // Startup was disabled.
                    bFastStartupDisabled = PowerSettings.DisableFastStartup();

                    // 0 is written when the system disk got the software preboot, and 1 otherwise,
                    // including runs that handled only hardware or data disks.
                    if (_bSysSoftwareDisk)
                    {
                        Native.setIsHardwareRegistry(0);
                    }
                    else
                    {
                        Native.setIsHardwareRegistry(1);
                    }

                    // Any software disk, system or data, triggers DelSleepStopper, and a failure
                    // there is only a warning.
                    if (_bHaveSoftwareDisk)
                    {
                        try
                        {
                            PowerSettings.DelSleepStopper();
                        }
                        catch (Exception ex)
                        {
                            MATrace.WriteLine(MATrace.LogLevel.Warning, "DelSleepStopper failed with exception:" + ex);
                        }
                    }
                }

                #endregion Preboot Installation

                #region Create Shortcut and Disable Fast Startup

                if (_shortcut)
                {
                    // The resolver is attached before CreateShortCut so the interop assembly can
                    // come from the embedded resource; it stays attached for the rest of the
                    // domain's life.
                    AppDomain currentDomain = AppDomain.CurrentDomain;
                    currentDomain.AssemblyResolve += MyResolveEventHandler;
                    CreateShortCut();
                }

                //record install version number

                WriteVer2Reg();


                #endregion Create Shortcut and Disable Fast Startup

                if (bFastStartupDisabled)
                {
                    // _form._ui chooses a top-most message box for interactive runs and a progress
                    // line otherwise.
                    if (_form._ui)
                    {
                        MessageBox.Show(Resources.InstallActions_BeginInstall_Disable_FastStartup, Resources.InstallMenu_LanraLio, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1, MessageBoxTopMost);
                    }
                    else
                    {
                        _form.SetProgressText(Resources.InstallActions_BeginInstall_Disable_FastStartup);
                    }
                }

                // The driver check result is only logged; false does not fail the install.
                bool DrvInstalled = CheckDriverInstallStatus();
                MATrace.WriteLine(MATrace.LogLevel.Info, "Installed driver status is " + DrvInstalled);

                // Tool and driver files are copied after everything else, and their copy failures
                // are only logged.
                InstallTool();

                InstallAppFolderDrivers();

                _form.SetInstallBannerText(Resources.InstallActions_BeginInstall_Install_sucessful);
                _form.SetProgressText(Resources.InstallActions_BeginInstall_Install_Complete_);
                _form.SetCloseButtonVisable();

                // Setting InstallPassed last writes the success audit and serializes the scratch
                // space. An exception from that, such as a serialization failure, lands in the
                // catch below and sets exit code -1.
                InstallPassed = true;
            }
            catch (Exception ex)
            {
                // The exception is shown in a message box whatever the UI mode, and InstallPassed
                // is not set on this path, so no completion audit is written.
                MessageBox.Show(ex.ToString(), Resources.InstallMenu_LanraLio);
                MATrace.WriteLine(MATrace.LogLevel.Error,"Failed to begin installation with exception: " + ex);
                _form.SetInstallBannerText(Resources.InstallActions_BeginInstall_Install_Failed);
                _form.SetProgressText(Resources.InstallActions_BeginInstall_An_error_has_prevented_the_installer_from_completing_);
                Environment.ExitCode = -1;
            }
            finally
            {
                // The close button is made visible on every exit path, including the early
                // returns.
                _form.SetCloseButtonVisable();
            }
        }

        /// <summary>
        /// serializes the scratch space to the PBA_1 if this is a hardware drive or, on a software install, it saves it to the installtion directory
        /// </summary>
        private void SerializeScratchSpace()
        {
            // The target depends on _bSysSoftwareDisk. With a software system disk, ScratchSpace
            // is binary-serialized and written through Native.WriteInstallData with the locale,
            // keyboard layout, hardware flag, device ID and group GUID. Otherwise only the locale
            // name and keyboard layout id are written as named native files.
            var cultureInfo = new CydaNia.CrossOS.I18N.CultureInfoHelper();
            MATrace.WriteLine(MATrace.LogLevel.Info,String.Format("Input Keyboard Locale 0x{0:x4}",cultureInfo.InputLocaleId));
            byte[] localeName;

            if (_bSysSoftwareDisk)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    BinaryFormatter serializeObj = new BinaryFormatter();

                    try
                    {
                        // have to do this(the SimpleBinder) in the preboot 
                        serializeObj.AssemblyFormat = System.Runtime.Serialization.Formatters.FormatterAssemblyStyle.Simple;
                        serializeObj.Serialize(ms, ScratchSpace);

                        byte[] byteDeviceId = System.Text.Encoding.UTF8.GetBytes(ScratchSpace.DeviceID);

                        ServerCommunications serverComms = new ServerCommunications(_appIndex, ScratchSpace, false);
                        // The group GUID comes from a new ServerCommunications over the same
                        // ScratchSpace. A null ScratchSpace.DeviceID would make GetBytes throw
                        // just above, and that exception is rethrown wrapped below.
                        byte[] byteDeviceGroupGUID = System.Text.Encoding.UTF8.GetBytes(serverComms.DeviceGroupGUID);

                        byte[] installData = ms.ToArray();

                        localeName = Encoding.ASCII.GetBytes(cultureInfo.Name);

                        int ret;
                        ret = Native.WriteInstallData(installData, installData.Length, localeName, localeName.Length, (uint)cultureInfo.InputLocaleId, Convert.ToByte(_bHaveHardwareDisk), byteDeviceId, byteDeviceGroupGUID);

                        // A non-zero native result is only logged; the caller is not told.
                        if (ret != 0)
                        {
                            MATrace.WriteLine(MATrace.LogLevel.Error, "WriteInstallData failed: errno=" + ret);
                        }

                        //Free memory
                        installData = null;
                        GC.Collect();
                    }
                    catch (Exception ex)
                    {
                        MATrace.WriteLine(MATrace.LogLevel.Error, "ServerCommunicationsData failed to serialize: " + ex);
                        // Every failure on this path is rethrown wrapped, so callers see an
                        // ApplicationException with the original as its inner exception.
                        throw new ApplicationException("ServerCommunicationsData failed to serialize.", ex);
                    }
                }
            }
            else
            {
                LanraLioScratchSpace dtscratch = new LanraLioScratchSpace();
                dtscratch.ServerData = ScratchSpace;

                localeName = Encoding.ASCII.GetBytes(cultureInfo.Name);
                Native.WriteDTFile("locale", localeName, localeName.Length);

                // keymap receives the raw BitConverter bytes of InputLocaleId, while locale gets
                // the ASCII name, so "en-US" becomes 5 bytes.
                localeName = BitConverter.GetBytes(cultureInfo.InputLocaleId);
                Native.WriteDTFile("keymap", localeName, localeName.Length);
            }
        }

        /// <summary>
        /// Maps the requested type to a key size using policy and the FIPS setting. bEnableAES256
        /// becomes true only when the key-size policy reads "encryptionkeysize_128", and true then
        /// selects the 128-bit member. With FIPS on, the plain AES types all become AES256 and the
        /// *_KEY_BASE types pass through unchanged. With FIPS off, both families follow policy.
        /// Example: AES256_KEY_BASE with FIPS off and a 128 policy returns AES128_KEY_BASE.
        /// </summary>
        public CydaNia.EncryptionType SetEncKeySizeByPolicy(CydaNia.EncryptionType encType )
        {
            bool bEnableAES256 = false;
            try
            {
                ServerCommunications serverComms = new ServerCommunications(_appIndex, ScratchSpace, false);
                var EncKeySize = (PolicyValueString)serverComms.GetPolicy(CydaNia.Policy.PolicyIndex.TM_FDE_ENCRYPTION_KEYSIZE);
                if (EncKeySize != null)
                {
                   // ToLowerInvariant makes the match case-insensitive. A missing policy or a read
                   // failure keeps bEnableAES256 false, which selects the 256-bit members.
                   bEnableAES256 = (EncKeySize.Value.ToLowerInvariant() == "encryptionkeysize_128") ? true : false;
                }
            }
            catch (Exception exp)
            {
                MATrace.WriteLine(MATrace.LogLevel.Warning, string.Format("Failed to get Encryption Key size with exception: {0}",exp.Message));
            }

            // Parsed the same way as in InstallSoftwarePreboot: only a value converting to 0,
            // which includes null, turns FIPS off.
            int iEnableFips = 1;
            int enableFipsInt;
            try
            {
                enableFipsInt = Convert.ToInt32(_enabledFips);
                MATrace.WriteLine(MATrace.LogLevel.Info, "enableFipsInt: " + enableFipsInt);
                if (0 == enableFipsInt)
                    iEnableFips = 0;
            }
            catch (Exception)
            {
                MATrace.WriteLine(MATrace.LogLevel.Info, "can't convert _enabledFips: " + _enabledFips);
            }

            if (1 == iEnableFips)
            {
                switch (encType)
                {
                    case EncryptionType.AES128:
                    case EncryptionType.AES256_CBC:
                    case EncryptionType.AES256:
                        encType = EncryptionType.AES256;
                        break;
                    case EncryptionType.DiskKey_AES_128:
                    case EncryptionType.DiskKey_AES_256_CBC:
                    case EncryptionType.DiskKey_AES_256:
                        encType = bEnableAES256 ? EncryptionType.DiskKey_AES_128 : EncryptionType.DiskKey_AES_256;
                        break;
                    case EncryptionType.Deprecated_DES_168:
                    case EncryptionType.Deprecated_DES_168_PWD_BASE:
                    case EncryptionType.Deprecated_DES_168_KEY_BASE:
                    default:
                        break;
                }
            }
            else
            {
                switch (encType)
                {
                    case EncryptionType.AES128:
                    case EncryptionType.AES256_CBC:
                    case EncryptionType.AES256:
                        encType = bEnableAES256 ? EncryptionType.AES128 : EncryptionType.AES256;
                        break;
                    case EncryptionType.AES128_KEY_BASE:
                    case EncryptionType.AES256_CBC_KEY_BASE:
                    case EncryptionType.AES256_KEY_BASE:
                        encType = bEnableAES256 ? EncryptionType.AES128_KEY_BASE : EncryptionType.AES256_KEY_BASE;
                        break;
                    case EncryptionType.DiskKey_AES_128:
                    case EncryptionType.DiskKey_AES_256_CBC:
                    case EncryptionType.DiskKey_AES_256:
                        encType = bEnableAES256 ? EncryptionType.DiskKey_AES_128 : EncryptionType.DiskKey_AES_256;
                        break;
                    case EncryptionType.Deprecated_DES_168:
                    case EncryptionType.Deprecated_DES_168_PWD_BASE:
                    case EncryptionType.Deprecated_DES_168_KEY_BASE:
                    default:
                        break;
                }
            }

            MATrace.WriteLine(MATrace.LogLevel.Info, string.Format("SetEncKeySizeByPolicy EncryptionType is {0}: ", encType.ToString()));
            return encType;
        }

        public static void WriteVer2Reg() 
        {
            Assembly eAssembly = Assembly.GetEntryAssembly();
            Version ver = eAssembly.GetName().Version;
            String verString = ver.ToString();
            String regStr = "HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\{17BACE08-76BD-4FF5-9A06-5F2FA9EBDDEA}";
            String verKeystr = "DisplayVersion";
            Microsoft.Win32.Registry.SetValue(regStr, verKeystr, verString);
       }

        /// <summary>
        /// Help HWSetup to finish its job by isHardware flag. This fucntion
        /// should run in FDE Installer. 
        /// </summary>
        /// <returns></returns>
        public static int GetRegKeyIsHardware()
        {
            // Returns 0 when the key is absent, and also when the value is absent, since
            // Convert.ToInt32(null) yields 0. A present value converts to its integer.
            int isHardware = 0;
            Microsoft.Win32.RegistryKey key = null;
            key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(ProductInfo.VELNENOR_REG_SUB_KEY_SERVICE);
            if (key != null)
            {
                object value = key.GetValue("isHardware"); //this value will be created while it's hardware endpoint
                isHardware = Convert.ToInt32(value);
            }
            return isHardware;
        }

        /// <summary>
        /// Creates the product folder under CommonApplicationData when needed and returns it; if
        /// that throws, the root of C: is returned instead.
        /// </summary>
        private string GetInstallLogPath()
        {
            string retPath = "";
            try
            {
                retPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), ResourceNoLocalization.InstallActions_ProductFolder_FullDiskEncryption);
                if (!Directory.Exists(retPath))
                {
                    Directory.CreateDirectory(retPath);
                    MATrace.WriteLine(MATrace.LogLevel.Info, "Create directory for logs: " + retPath);
                }
            }
            catch (Exception)
            {
                retPath = @"c:\"; //Always has permission
                MATrace.WriteLine(MATrace.LogLevel.Warning, "Failed to get folder path for logs, return c:\\ as default value");
            }

            return retPath;
        }

        /// <summary>
        /// Points Windows Setup's ReflectDrivers setting at the product's Drivers folder by writing
        /// setupconfig.ini in the default user's WSUS folder. An existing file is left alone when
        /// it already names that folder; otherwise it is first copied to a backup beside it. Every
        /// error, including a failed path lookup, is logged as a warning and not rethrown.
        /// </summary>
        public static void SetReflectDriversForWindowsSetup()
        {
            StringBuilder sbPath = new StringBuilder(260);  // 260==MAX_PATH
            try
            {
                // Get Default User's local application data path.
                // We are not sure c:\windows\system32\config\systemprofile's local application data is 
                // Default User's local application data
                if (SHGetFolderPath(IntPtr.Zero, 0x001C/*CSIDL_LOCAL_APPDATA HKEY_USERS_DEFAULT*/, -1/*NULL*/, 0/*SHGFP_TYPE_CURRENT*/, sbPath) == 0/*S_OK*/)
                {
                    string strWSUSFolderPath = System.IO.Path.Combine(sbPath.ToString(), @"Microsoft\Windows\WSUS");
                    if (!Directory.Exists(@strWSUSFolderPath))
                    {
                        DirectoryInfo dir = Directory.CreateDirectory(@strWSUSFolderPath);
                        if (!dir.Exists)
                        {
                            throw new System.Exception(string.Format("Failed to create directory {0}", @strWSUSFolderPath));
                        }
                    }

                    string strSetupConfigFileFullPath = System.IO.Path.Combine(@strWSUSFolderPath, @"setupconfig.ini");
                    string strReflectDriversPath = System.IO.Path.Combine(System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ProgramFiles), ResourceNoLocalization.InstallActions_ProductFolder_FullDiskEncryption), @"Drivers");
                    if (System.IO.File.Exists(@strSetupConfigFileFullPath))
                    {  
                        // The buffer is cleared and reused for the INI read.
                        // GetPrivateProfileString drops surrounding quotes, so a value written
                        // below compares equal to the unquoted folder path.
                        sbPath.Length = 0;
                        GetPrivateProfileString("SetupConfig", "ReflectDrivers", "", sbPath, 260, @strSetupConfigFileFullPath);
                        if (sbPath.ToString().Equals(strReflectDriversPath))
                        {
                            return;
                        }
                        else
                        {
                            // Backup
                            string strBakSetupConfigFileFullPath = @strSetupConfigFileFullPath + "_evdabex.bak";
                            System.IO.File.Copy(@strSetupConfigFileFullPath, @strBakSetupConfigFileFullPath, true); 
                        }
                    }

                    // The value is written inside double quotes so a folder path with spaces stays
                    // one value. On failure, the Win32 error code goes into the exception message.
                    if(!WritePrivateProfileString("SetupConfig", "ReflectDrivers", "\"" + strReflectDriversPath + "\"", @strSetupConfigFileFullPath))
                    {
                        throw new System.Exception(string.Format("Failed to update file {0} : error = {1}", @strSetupConfigFileFullPath, Marshal.GetLastWin32Error()));
                    }
                }
                else
                {
                    throw new System.Exception("Failed to get Default User's local application data path");
                }
            }
            catch (Exception exp)
            {
                MATrace.WriteLine(MATrace.LogLevel.Warning, "Failed to set ReflectDrivers configuration for Windows Setup with exception: " + exp);
            }
        }
    }
}
