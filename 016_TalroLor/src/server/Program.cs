/*
 * Runs either a fresh install or an upgrade, depending on whether an existing FDE install is
 * found. Main sets up UI, crash and assembly-resolve handlers, reports the start to a PlsIntegrate
 * object, and asks Upgrader whether FDE is installed. If it is not, control goes to
 * Abstraction.Main; if it is, control goes to GoUpgrade. GoUpgrade extracts and loads native
 * libraries into a random temp folder, reads switches into static fields, runs pre-upgrade checks,
 * then calls Upgrader.Update with this executable's version and the installed one. Failures become
 * negative codes or FDEExitCode values, which Main records and returns.
 */
using LanraLio;
using LanraLioInstall.Properties;
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Security.Principal;
using System.ServiceProcess;
using System.Threading;
using System.Windows.Forms;
using VELNENOR;
using IxveNix;
using IxveNix.Status;

namespace LanraLioInstall
{
    public static class Program
    {
        /// <summary>
        /// Set only by ParseCommandLine when the stop-if-installed switch carries the value "yes";
        /// GoUpgrade then returns -5 before detecting versions or running checks.
        /// </summary>
        private static bool _stopIfInstalled = false;
        /// <summary>
        /// Win32 value meaning "attach to the console of the parent process".
        /// </summary>
        private const int ATTACH_PARENT_PROCESS = -1;
        /// <summary>
        /// Reset to false by GoUpgrade before parsing. When true, messages go to the console
        /// instead of dialogs.
        /// </summary>
        public static bool quietUpgrade;
        /// <summary>
        /// Copied into Upgrader.allowUnsafe by GoUpgrade; only ever set to true here.
        /// </summary>
        public static bool AllowUnsafeUpgrades;
        /// <summary>
        /// Holds this executable's assembly version. GoUpgrade assigns it just before
        /// Upgrader.Update, so it has no value until the pre-upgrade checks pass.
        /// </summary>
        public static Version UpgradeVersion;

        [DllImport("kernel32.dll")]
        public static extern bool FreeConsole();

        [DllImport("kernel32.dll")]
        private static extern bool AttachConsole(int dwProcessId);

        public static string OldProductName
        {
            get
            {
                return "DataArmor";
            }
        }

        private static Assembly CurrentDomainAssemblyResolve(object sender, ResolveEventArgs args)
        {
            // extracting the library name until the start char ','
            var libName = args.Name.Substring(0, args.Name.IndexOf(','));

            // adding the extension for the library, works only with .dll in this case
            libName += ".dll";

            // extracting and loading the required library
            byte[] rawAssembly = LanraLioInstall.ResourceAccess.ResourceByteStream(libName);
            // A null resource means the library is not embedded; returning null lets the runtime
            // carry on with its normal resolution failure.
            if (rawAssembly == null)
                return null;
            Assembly uxTheme = Assembly.Load(rawAssembly);

            // returning the library to let .net know that we loaded the required libary
            return uxTheme;
        }
        /// <summary>
        /// The constructor writes the four native libraries into a fresh temp folder and loads them
        /// into the process before the upgrade runs. GoUpgrade holds one instance in a using block
        /// for the whole upgrade.
        /// </summary>
        private class HandleRequiredCppAssemblies : IDisposable
        {
            #region Constants, Structs, Enums (P/Invoke)
            /// <summary>
            /// Each name is both extracted and loaded, in this order. Every name must exist as a
            /// resource for the current bitness, or ExtractLibs throws.
            /// </summary>
            private static string[] CppAssemblies =
            { 
                "FDEInstall.dll",
                "DRDTL.dll",
                "drsp.dll",
                "FDEUpgrade.dll"
            };

            /// <summary>
            /// Win32 MoveFileEx flag values; only MOVEFILE_DELAY_UNTIL_REBOOT is used here.
            /// </summary>
            [Flags]
            private enum MoveFileFlags
            {
                MOVEFILE_REPLACE_EXISTING = 0x00000001,
                MOVEFILE_COPY_ALLOWED = 0x00000002,
                MOVEFILE_DELAY_UNTIL_REBOOT = 0x00000004,
                MOVEFILE_WRITE_THROUGH = 0x00000008,
                MOVEFILE_CREATE_HARDLINK = 0x00000010,
                MOVEFILE_FAIL_IF_NOT_TRACKABLE = 0x00000020
            }
            #endregion

            #region P/Invoke

            /// <summary>
            /// Returns a zero handle on failure. No handle is kept or freed here, so the libraries
            /// stay loaded for the life of the process.
            /// </summary>
            [DllImport("kernel32", SetLastError = true, CharSet = CharSet.Unicode)]
            static extern IntPtr LoadLibrary(string lpFileName);

            [DllImport("kernel32", SetLastError = true, CharSet = CharSet.Unicode)]
            static extern bool MoveFileEx(string lpExistingFileName, string lpNewFileName, MoveFileFlags dwFlags);

            #endregion

            #region Private vars

            private string _tmpPath;

            #endregion

            #region Class methods

            public HandleRequiredCppAssemblies()
            {
                // GetTempPath ends with a separator, so appending a random 8.3-style name gives a
                // new subfolder path; the value is fixed for the object's lifetime.
                _tmpPath = Path.GetTempPath() + Path.GetRandomFileName(); // random name as temporary folder name
                // Extraction must come first, because LoadLibs loads the files from _tmpPath.
                ExtractLibs();
                LoadLibs();
            }

            // clean up code
            ~HandleRequiredCppAssemblies()
            {
                // The finalizer runs whenever the garbage collector decides, not at the end of the
                // using block. The delay flag only records the folder for deletion at the next
                // restart.
                try
                {
                    // delete the temporary folder at MoveFileFlags.MOVEFILE_DELAY_UNTIL_REBOOT
                    // means after the upgrader getting killed because of a required reboot
                    MoveFileEx(_tmpPath, string.Empty, MoveFileFlags.MOVEFILE_DELAY_UNTIL_REBOOT);
                }
                catch (Exception ex)
                {
                    IxveNix.UI.Emit.LogEvent(ex.ToString());
                }
            }

            /// <summary>
            /// Empty, so the using block in GoUpgrade releases nothing; cleanup rests entirely on
            /// the finalizer.
            /// </summary>
            public void Dispose()
            {
            }

            // Gets the requested libs from the resouces and writes to disk.
            // Depending on the processor arch this is 32 or 64.
            protected void ExtractLibs()
            {
                // check if temp dir exits, if not create it
                if (!Directory.Exists(_tmpPath))
                {
                    // CreateDirectory also creates any missing parent folders.
                    Directory.CreateDirectory(_tmpPath);
                }

                // get resource files depending processor architektur
                bool _bIs64Bit = (IntPtr.Size == 8);
                // IntPtr.Size is 8 in a 64-bit process and 4 in a 32-bit one, so the choice
                // follows the process bitness. A 32-bit run on 64-bit Windows extracts the 32-bit
                // libraries.
                IxveNix.UI.Emit.DebugEvent("_bIs64Bit=" + _bIs64Bit.ToString());

                // The first failed write throws with the file and folder names; files already
                // written stay on disk.
                foreach (string strResFileName in CppAssemblies)
                {
                    if (!ResourceAccess.WriteResourceFile(strResFileName, _bIs64Bit, false, _tmpPath))
                        throw new Exception(string.Format(Resources.Upgrader_Error_Unable_to_extract_library, strResFileName, _tmpPath));
                }
            }

            protected void LoadLibs()
            {
                // add the path of the folder where libs extracted in PATH
                // This is necessary because the libs needs to know where 
                // they can find the other libs
                string strPathValue = Environment.GetEnvironmentVariable("PATH");
                IxveNix.UI.Emit.DebugEvent("strPathValue=" + strPathValue);
                // The temp folder is prepended so it is searched before every other PATH entry.
                // For example, "C:\Windows;C:\Tools" becomes "<tmp>;C:\Windows;C:\Tools".
                strPathValue = _tmpPath + ";" + strPathValue;
                IxveNix.UI.Emit.DebugEvent("new strPathValue=" + strPathValue);
                // Changes the environment of this process only.
                Environment.SetEnvironmentVariable("PATH", strPathValue);

                String strFileAllManifestRes;

                IntPtr dllHandle;
                // now load the libs. If there is an issue to load a dll, make it fail
                foreach (string strResFileName in CppAssemblies)
                {   
                    strFileAllManifestRes = Path.Combine(_tmpPath, strResFileName);
                    // Loads by full path; each library's own dependencies are then looked up
                    // through the search path, including the prepended folder.
                    dllHandle = LoadLibrary(strFileAllManifestRes);
                    // Throwing here leaves the constructor. Because the instance is created
                    // outside GoUpgrade's try, the exception reaches Main's catch and yields -1.
                    if (dllHandle == IntPtr.Zero)
                    {
                        throw new Exception(string.Format(Resources.Upgrader_Error_Unable_to_load_library, strFileAllManifestRes));
                    }// if (dllHandle == IntPtr.Zero)...
                }
            }
            #endregion
        }

        /// <summary>
        /// Windows Forms dialogs and Application.Run need a single-threaded apartment.
        /// </summary>
        [STAThread]
        private static int Main(string[] commandline)
        {
            int exitCode = 0;
            try
            {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);

                // With any arguments, the process attaches to the parent's console so
                // Console.WriteLine output reaches the calling shell. Without arguments it stays
                // GUI-only.
                if (commandline.Length != 0)
                {
                    AttachConsole(ATTACH_PARENT_PROCESS);
                }
                
                Application.ThreadException += ApplicationThreadException;
                // Registered before Upgrader, Abstraction and the other imported types are first
                // used, so any assembly that is only embedded can be resolved.
                AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(CurrentDomainAssemblyResolve);

                var _plsIntegration = new VELNENOR.PlsIntegrate("FDE", true);
                _plsIntegration.InstallStarted();

                var upgrade = new Upgrader();
                var isFDEInstalled = upgrade.IsFDEInstalled();
                // A failed IsFDEInstalled status sends the same arguments to the fresh-install
                // path; success means an upgrade.
                if (!isFDEInstalled.Success)
                    exitCode = new Abstraction().Main(commandline);
                else
                    exitCode = GoUpgrade(commandline, upgrade);
            }
            catch (Exception ex)
            {
                // Any exception escaping either path, including from the native-library
                // constructor, is printed, logged and turned into -1.
                Console.WriteLine(ex.ToString());
                IxveNix.UI.Emit.LogEvent(ex.ToString());
                exitCode = -1;
            }

            // A second PlsIntegrate instance records the exit code as text on both the normal and
            // the exception path.
            var _pi = new VELNENOR.PlsIntegrate("FDE", true);
            _pi.ExitCode = exitCode.ToString();
            IxveNix.UI.Emit.LogEvent("ExitCode = " + exitCode);

            return exitCode;
        }

        private static int GoUpgrade(string[] commandline, Upgrader upgrade)
        {
            using (var _dummy = new HandleRequiredCppAssemblies())
            {
                try
                {
                    // Cleared on every call, so only a quiet switch in this command line enables
                    // quiet mode.
                    quietUpgrade = false;
                    ParseCommandLine(commandline);

                    // Runs before any version detection, so an upgrade with stop-if-installed=yes
                    // always ends with -5.
                    if (_stopIfInstalled)
                        return -5;
                    else if (quietUpgrade)
                        AttachConsole(ATTACH_PARENT_PROCESS);
                        
                    if (AllowUnsafeUpgrades)
                        upgrade.allowUnsafe = true;

                    //Basic info on FDE install
                    var currentVersion = upgrade.CurrentFDEVersion();

                    // something wrong with current build. I cannot get current build.
                    if (currentVersion == null)
                    {
                        // A null version stops the upgrade with -34 before any checks run.
                        IxveNix.UI.Emit.LogError("Can not detect version.");
                        return -34;
                    }

                    upgrade.SetPwdVersionForSED(currentVersion);

                    //We need to do some checking before we go further.
                    //This list usually indicates problems in the computer that can prevent proper install/upgrade of FDE.    
                    string reportFileName = ResourceNoLocalization.PreUpgradeCheckReportFileName;
                    PreUpgradeCheck.PreUpgradeCheck cvr = new PreUpgradeCheck.PreUpgradeCheck();
                    // The results are published to the report file before they are evaluated, so
                    // the report exists even when the upgrade stops.
                    var results = cvr.RunAllTests();
                    PreInstallCheck.PreinstallCheck.PublishResults(results, reportFileName); // used to generate report

                    foreach (PreInstallCheck.Check test in results)
                    {
                        // A check fails unless its result is the enum's default value or Skip.
                        // Only a Warn from CheckPSVersion is let through; any other result stops
                        // at the first such test. For example, with [Skip, Warn(PS), Fail(X)], X
                        // is reported and -13 is returned.
                        if( (test.Result != default(PreInstallCheck.CheckResult))&&(test.Result !=PreInstallCheck.CheckResult.Skip))
                        {
                            if( (test.Result == PreInstallCheck.CheckResult.Warn)&&(test is PreInstallCheck.Checks.CheckPSVersion)) // continue simply warning from PS version
                            {
                                continue;
                            }
                            else
                            {
                                // The two message resources are joined with a newline; {0}
                                // receives the test name and {1} the report file name.
                                if (quietUpgrade)
                                    Console.WriteLine(string.Format(Resources.ErrMsg_Precheck_failed_1 + "\n" + Resources.ErrMsg_Precheck_failed_2, test.TestName, reportFileName));
                                else
                                    MessageBox.Show(string.Format(Resources.ErrMsg_Precheck_failed_1 + "\n" + Resources.ErrMsg_Precheck_failed_2, test.TestName, reportFileName), Resources.Abstraction_DetectAlreadyInstalled_LanraLio_);
                                return -13;
                            }
                        }
                    }

                    Assembly thisExe = Assembly.GetExecutingAssembly();
                    AssemblyName name = thisExe.GetName();
                    // This executable's own version is the target version passed to Update.
                    Version upgradeVersion = name.Version;
                    UpgradeVersion = upgradeVersion;

                    //Now do the actual upgrade
                    IxveNix.Status.Status upgradeStatus = upgrade.Update(quietUpgrade, upgradeVersion, currentVersion);
                    // Update receives the quiet flag, the target version and the installed
                    // version, in that order.
                    IxveNix.UI.Emit.LogEvent("upgradeStatus.Success = " + upgradeStatus.Success);
                    //If not successful, display message to the user.
                    if (!upgradeStatus.Success)
                    {
                        if (quietUpgrade)
                        {
                            Console.WriteLine(DisplayError(upgradeStatus.Error));
                        }
                        else
                        {
                            IxveNix.Message _msg = new IxveNix.Message();
                            _msg.DisplayError(DisplayError(upgradeStatus.Error));
                            // Application.Run shows the message form and blocks until it is
                            // closed.
                            Application.Run(_msg);
                        }

                        IxveNix.UI.Emit.LogEvent("upgradeStatus.Error = " + (int)upgradeStatus.Error);
                        // The exit code is the numeric value of the FDEExitCode error, so callers
                        // can tell the failure kinds apart.
                        return (int)upgradeStatus.Error;
                    }
                }
                catch (Exception ex)
                {
                    // This handler shows the dialog whether or not quiet mode is set.
                    IxveNix.UI.Emit.LogError(ex);
                    IxveNix.Message _msg = new IxveNix.Message();
                    _msg.DisplayError(ex.ToString());
                    Application.Run(_msg);
                    return -1;
                }
                // Reached only when every check passed and Update reported success.
                return 0;
            }
        }

        /// <summary>
        /// Handles exceptions left unhandled on the Windows Forms UI thread by showing their full
        /// text.
        /// </summary>
        private static void ApplicationThreadException(object sender, System.Threading.ThreadExceptionEventArgs e)
        {
            MessageBox.Show(e.Exception.ToString(), Resources.Abstraction_DetectAlreadyInstalled_LanraLio_);
        }

        /// <summary>
        /// Matches the quiet and allow-unsafe switches exactly, ignoring case. Stop-if-installed is
        /// a prefix followed by a value; with a prefix "/s=", "/S=YES" sets the flag. Unknown
        /// arguments are ignored, and the flags are only ever set, never cleared.
        /// </summary>
        private static void ParseCommandLine(string[] commandline)
        {
            String strQuiet = Resources.CommandLine_quiet;
            String strAllowUnsafe = Resources.CommandLine_allowunsafe;
            String strStopIfInstalledParam = ResourceNoLocalization.CommandLine_stopifinstalled_;

            if (commandline != null && commandline.Length <= 0) return;

            foreach (string s in commandline)
            {
                if (s.ToLower() == strQuiet.ToLower())
                {
                    quietUpgrade = true;
                }
                else if (s.ToLower() == strAllowUnsafe.ToLower())
                {
                    AllowUnsafeUpgrades = true;
                }
                else if (s.ToLower().StartsWith(strStopIfInstalledParam.ToLower())
                    && s.Substring(strStopIfInstalledParam.Length).ToLower() == "yes")
                {
                    _stopIfInstalled = true;
                }
            }
        }

        /// <summary>
        /// Maps an FDEExitCode to localized text. Two codes share the System32 message, and any
        /// code not listed falls back to the generic exception text.
        /// </summary>
        public static string DisplayError(FDEExitCode exitCode)
        {
            switch (exitCode)
            {
                case FDEExitCode.Upgrade_FDENotInstalled:
                    return Resources.DisplayError_AlmeZo_Full_Disk_Encryption_does_not_appear_to_be_installed_;
                case FDEExitCode.Upgrade_UnableToDetectVersion:
                    return Resources.DisplayError_Unable_to_detect_the_current_running_version_of_AlmeZo_Full_Disk_Encryption_;
                case FDEExitCode.Upgrade_UnsupportedVersion:
                    return Resources.DisplayError_This_version_of_AlmeZo_Full_Disk_Encryption_is_not_supported_by_this_upgrade_;
                case FDEExitCode.Upgrade_UnableToStopService:
                    return Resources.DisplayError_Unable_to_stop_the_windows_service_;
                case FDEExitCode.Upgrade_UnableToStopProcess:
                    return Resources.DisplayError_Unable_to_stop_the_tray_process_;
                case FDEExitCode.Upgrade_UnableToWritetoSystem32:
                    return Resources.DisplayError_Unable_to_access_files_in_System32_folder_;
                case FDEExitCode.Upgrade_UnableToReleaseKernel:
                    return Resources.DisplayError_Unable_to_release_kernel_file_;
                case FDEExitCode.Upgrade_UnableToAccessDRSPInstall:
                    return Resources.DisplayError_Unable_to_access_required_DLLs_;
                case FDEExitCode.Upgrade_UnableToWriteProgramfilesFile:
                    return Resources.DisplayError_Unable_to_access_files_in_Program_Files_folder_;
                case FDEExitCode.Upgrade_UnableToWriteSystem32File:
                    return Resources.DisplayError_Unable_to_access_files_in_System32_folder_;
                case FDEExitCode.Upgrade_UnableToUpgradeCurrentXML:
                    return Resources.DisplayError_A_connection_to_the_PolicyServer_is_needed_to_complete_this_upgrade;
                case FDEExitCode.Upgrade_UnableToWritetoBootImage:
                    return Resources.DisplayError_Unable_to_write_preboot_image_;
                case FDEExitCode.Upgrade_UnableToWritetoMAloader:
                    return Resources.DisplayError_Unable_to_write_boot_loader_;
                case FDEExitCode.Upgrade_UnableToWritetoMAPreloader:
                    return Resources.DisplayError_Unable_to_write_MBR_;
                case FDEExitCode.Upgrade_UnableToUpgradePreboot:
                    return Resources.DisplayError_Unable_to_upgrade_preboot_;
                case FDEExitCode.Upgrade_DriveTrustDiskIsNotSupportedInFDE6:
                    return Resources.Upgrader_Error_Drivetrust_is_not_supported_in_this_version;
                case FDEExitCode.Upgrade_UnableToChangeCredForSEDSystemDisk_:
                    return Resources.DisplayError_Unable_to_change_cred_for_SED_system_disk_;
                case FDEExitCode.Upgrade_UnableToChangeCredForSEDDataDisk_:
                    return Resources.DisplayError_Unable_to_change_cred_for_SED_data_disk_;
                case FDEExitCode.Upgrade_UnableToConnectService_:
                    return Resources.DisplayError_Unable_To_Connect_Service_;
                case FDEExitCode.Upgrade_UnableToGetKnownDiskList_:
                    return Resources.DisplayError_Unable_To_Get_Known_Disk_List_;
                default:
                    return Resources.DisplayError_An_exception_has_occurred;
            }
        }
    }
}
