using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using CydaNia;
using CydaNia.LanraLio;
using LanraLio;
using LanraLioInstall.Properties;
using IxveNix.UI;

namespace LanraLioInstall
{
    /// <summary>
    /// A fresh install from the command line: switches, pre-install checks, the device registered with the
    /// PolicyServer, then the install actions (MSI, preboot, drivers, scratch space).
    /// </summary>
    public class Abstraction
    {
        public static bool _ui;
        public static bool _skipPreCheck;
        public static bool _forceSoftware;

        private string _host;
        private string _enterprise;
        private string _username;
        private string _password;
        private string _appIndex;
        private string _numlock;
        private string _enableFips;
        private string _encryption;
        private bool _debug;
        private bool _shortcut;
        private bool _msiOnControlPanel;

        private string[] _payload = new string[] { "BootImage", "MAloader", "MAPreLoader", "UEFIBoot.img", "Preboot.efi", "DiskFilter.efi", "SEDBootImage" };
        private string[] _tools = new string[] { "GrabHandle.exe", "SyncPassword.exe", "hibdumpfilter.cat", "HibDumpFilter.inf", "HibDumpFilter.sys", "HibDumpFilter64.sys", "mawhdd.cat", "mawhdd.inf", "MAWHDD.sys", "MAWHDD64.sys" };

        public int Main(string[] commandline)
        {
            _ui = commandline.Length == 0;

            if (!ParseCommandLine(commandline))
            {
                Report(Resources.Abstraction_Main_Invalid_command_line_);
                return (int)FDEExitCode.InvalidCommandLine;
            }

            InstallStatus canInstall = PreinstallCheck.CanInstall(commandline, _appIndex);
            if (canInstall is InstallFailed)
            {
                Report(canInstall.Message);
                return (int)PrecheckExitCode(canInstall.Message);
            }
            if (canInstall is InstallAlreadyInstalled)
            {
                Report(canInstall is Install3rdPartyInstalled ? Resources.Abstraction_DetectAlreadyInstalled_Install_has_detected_3rdParty_encryption_software
                    : canInstall is InstallLanraLioAlreadyInstalled ? Resources.Abstraction_DetectAlreadyInstalled_Install_has_detected_another_version_of_LanraLio_is_already_installed__Please_uninstall_it_
                    : Resources.Abstraction_DetectAlreadyInstalled_FDE_is_already_installed);
                return (int)FDEExitCode.AlreadyInstalled;
            }
            if (!((InstallSucessful)canInstall).SoftwareEnabled)
            {
                Emit.LogEvent("DriveTrust drives found, installing software encryption where the disks allow it");
            }

            string tempDir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()) + Path.DirectorySeparatorChar;
            if (!Unpack(tempDir))
            {
                Report(Resources.Abstraction_Unpack_Unable_to_write_to_tempory_dir_);
                return (int)FDEExitCode.InstallTempUnwritableError;
            }

            // register the device with the PolicyServer
            Emit.LogEvent("Registering the device with " + _host);
            CydaNia.Install.InstallStatus serverStatus = new CydaNia.Install.ServerInstall().Install(_username, new TMSecureString(_password), _enterprise, _host, ApplicationIndex.FDE);
            if (!serverStatus.Success)
            {
                Report(serverStatus.Reason());
                if (serverStatus.GetResponseCode == (int)CydaNia.Data.Types.CommonFramework.ResponseCode.InvalidUserNameOrPassword)
                    return (int)FDEExitCode.InvalidUsernameOrPassword;
                return (int)FDEExitCode.GeneralErrorOrException;
            }
            Emit.LogEvent("Device ID: " + serverStatus.GetServerData.DeviceID);

            List<DiskProperty> detectDiskTable;
            List<DiskProperty> knownDiskTable = new List<DiskProperty>();
            Disks.InitializeDiskTable(out detectDiskTable, ref knownDiskTable);

            // register the disks with the server (the system disk as "system"): each gets its ID and key, kept in the server data
            detectDiskTable = detectDiskTable ?? new List<DiskProperty>();
            List<CydaNia.VELNENORServer.Internal.DiskIdentity> disks = detectDiskTable.ConvertAll(disk => new CydaNia.VELNENORServer.Internal.DiskIdentity
                { DiskSN = disk.SerialNumber, DiskModel = disk.Model, DiskID = disk.Role == DiskRole.System ? "system" : string.Empty });
            RequestDiskStatus disksStatus = new CydaNia.Disk.Disk().RequestDisks(_host, null, serverStatus.GetServerData, disks, false);
            for (int i = 0; i < disksStatus.GetDiskList.Count && i < detectDiskTable.Count; i++)
                detectDiskTable[i].DiskID = disksStatus.GetDiskList[i].DiskID;

            InstallMenu menu = new InstallMenu();
            menu._ui = _ui;

            InstallActions.InstallStatus = serverStatus;
            InstallActions actions = new InstallActions();
            actions.Form = menu;
            actions.AppIndex = ApplicationIndex.FDE;
            actions.ScratchSpace = disksStatus.GetServerData;
            actions.DetectDiskTable = detectDiskTable;
            actions.DiskIdentityList = disksStatus.GetDiskList;
            actions.TempDir = tempDir;
            actions.Numlock = _numlock;
            actions.EnabledFips = _enableFips;
            actions.EnabledDebug = _debug;
            actions.Shortcut = _shortcut;
            actions.MsiOnControlPanel = _msiOnControlPanel;
            if (!string.IsNullOrEmpty(_encryption))
                actions.EncryptionType = (EncryptionType)Enum.Parse(typeof(EncryptionType), _encryption, true);

            Environment.ExitCode = 0;
            actions.BeginInstall(false, _forceSoftware, _debug);
            return Environment.ExitCode;
        }

        private bool ParseCommandLine(string[] commandline)
        {
            foreach (string arg in commandline)
            {
                string s = arg.ToLowerInvariant();
                if (s.StartsWith(ResourceNoLocalization.CommandLine_host_))
                    _host = arg.Substring(ResourceNoLocalization.CommandLine_host_.Length);
                else if (s.StartsWith(ResourceNoLocalization.CommandLine_enterprise_))
                    _enterprise = arg.Substring(ResourceNoLocalization.CommandLine_enterprise_.Length);
                else if (s.StartsWith(ResourceNoLocalization.CommandLine_username_))
                    _username = arg.Substring(ResourceNoLocalization.CommandLine_username_.Length);
                else if (s.StartsWith(ResourceNoLocalization.CommandLine_password_))
                    _password = arg.Substring(ResourceNoLocalization.CommandLine_password_.Length);
                else if (s.StartsWith(ResourceNoLocalization.CommandLine_applicationindex))
                    _appIndex = arg.Substring(ResourceNoLocalization.CommandLine_applicationindex.Length);
                else if (s.StartsWith(ResourceNoLocalization.CommandLine_numlock_))
                    _numlock = arg.Substring(ResourceNoLocalization.CommandLine_numlock_.Length);
                else if (s.StartsWith(ResourceNoLocalization.CommandLine_enablefips_))
                    _enableFips = arg.Substring(ResourceNoLocalization.CommandLine_enablefips_.Length);
                else if (s.StartsWith(ResourceNoLocalization.CommandLine_encryption_))
                {
                    _encryption = arg.Substring(ResourceNoLocalization.CommandLine_encryption_.Length);
                    if (!string.IsNullOrEmpty(_encryption))
                    {
                        try
                        {
                            Enum.Parse(typeof(EncryptionType), _encryption, true);
                        }
                        catch (Exception)
                        {
                            Emit.LogError("Unknown encryption type: " + arg);
                            return false;
                        }
                    }
                }
                else if (s.StartsWith(ResourceNoLocalization.CommandLine_debug_))
                    _debug = s.Substring(ResourceNoLocalization.CommandLine_debug_.Length) == ResourceNoLocalization.CommandLine_true;
                else if (s.StartsWith(ResourceNoLocalization.CommandLine_shortcut_))
                    _shortcut = s.Substring(ResourceNoLocalization.CommandLine_shortcut_.Length) == ResourceNoLocalization.CommandLine_true;
                else if (s.StartsWith(ResourceNoLocalization.CommandLine_msioncontrolpanel_))
                    _msiOnControlPanel = s.Substring(ResourceNoLocalization.CommandLine_msioncontrolpanel_.Length) == ResourceNoLocalization.CommandLine_true;
                else if (s == ResourceNoLocalization.CommandLine_forcesoftware)
                    _forceSoftware = true;
                else if (s == ResourceNoLocalization.CommandLine_skipprecheck)
                    _skipPreCheck = true;
                else if (s.StartsWith(ResourceNoLocalization.CommandLine_stopifinstalled_) || s == Resources.CommandLine_quiet.ToLowerInvariant())
                    continue;
                else
                {
                    Emit.LogError("Unknown switch: " + arg);
                    return false;
                }
            }

            return !string.IsNullOrEmpty(_host) && !string.IsNullOrEmpty(_enterprise) && !string.IsNullOrEmpty(_username) && _password != null;
        }

        private FDEExitCode PrecheckExitCode(string reason)
        {
            if (reason == Resources.PreinstallCheck_DriverIsRunning)
                return FDEExitCode.DriverIsRunning_NeedReboot;
            if (reason == Resources.Upgrader_Error_Drivetrust_is_not_supported_in_this_version)
                return FDEExitCode.Install_DriveTrustDiskIsNotSupportedInFDE6;
            if (reason == Resources.PreinstallCheck_Invalid_Starting_Sector)
                return FDEExitCode.Invalid_Starting_Sector;
            if (reason == Resources.PreinstallCheck_Unsupport_Device_path_type)
                return FDEExitCode.Install_BBSdevicePathNotSupported;
            if (reason == Resources.PreinstallCheck_UEFI_Boot_Exist)
                return FDEExitCode.UEFI_Boot_FILE_Exist;
            return FDEExitCode.PrecheckChecksOrPreparationsFailed;
        }

        /// <summary>
        /// Writes the MSI, the preboot images and the tools to the folder the install actions read them from.
        /// </summary>
        private bool Unpack(string tempDir)
        {
            try
            {
                Directory.CreateDirectory(tempDir);
            }
            catch (Exception ex)
            {
                Emit.LogError(ex);
                return false;
            }

            string msi = Detect64bit.Windows64Bit ? ResourceNoLocalization.Abstraction_Unpack_LanraLioSetup__x64__msi : ResourceNoLocalization.Abstraction_Unpack_LanraLioSetup_msi;
            if (!ResourceAccess.WriteResourceFile(msi, tempDir + msi, true))
                return false;

            // the install actions read the preboot images as TempDir + "\name", the tools as TempDir + name
            foreach (string file in _payload)
            {
                if (!ResourceAccess.WriteResourceFile(file, tempDir + @"\" + file, true))
                    return false;
            }
            foreach (string file in _tools)
            {
                if (!ResourceAccess.WriteResourceFile(file, tempDir + file, true))
                    return false;
            }
            return true;
        }

        private void Report(string message)
        {
            Emit.LogEvent(message);
            if (_ui)
                MessageBox.Show(message, Resources.Abstraction_DetectAlreadyInstalled_LanraLio_);
            else
                Console.WriteLine(message);
        }
    }
}
