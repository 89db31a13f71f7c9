/*
 * Runs a setup program that either upgrades an existing installation or performs a fresh install,
 * and reports a numeric exit code throughout. Main registers an assembly resolver for embedded
 * libraries, marks the install as started through PlsIntegrate, runs RealMain, and then records
 * the result. The exitCode property copies each assignment into that same PlsIntegrate object.
 * RealMain first blocks a second running instance with a named mutex, then picks one of three
 * paths: an upgrade when FDEMBCheck fails, a console install when any command-line argument is
 * given, and a GUI install otherwise. A successful install ends with a reboot prompt or by
 * starting the service and tray program.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Resources;
using System.ServiceProcess;
using System.Threading;
using System.Windows.Forms;
using VELNENOR;
using FDESetup.PreInstall;
using CydaNia;
using FDESetup;
using FDESetup.Properties;
using FDEForBitlocker;
using FDEForBitlocker.Install;
using LanraLioInstall;
using System.Runtime.InteropServices;

namespace FDESetup
{
    static class Program
    {
        const string ManufacturerName = @"\AlmeZo\";
        const string ProductFolder = @"\TMFDE Encryption Management\";
        const string TrayName = @"\TMFDEForBitLocker.exe";

        const int ATTACH_PARENT_PROCESS = -1;
        /// <summary>
        /// Set only when C:\nocheck.txt exists; when true, both the console and GUI paths bypass
        /// PreInstallCheck.CanInstall.
        /// </summary>
        static bool skipPrecheck = false;
        /// <summary>
        /// Backing store for the exitCode property; it starts as NoError.
        /// </summary>
        static volatile int _exitCode=(int)FDEForBitlocker.FDEExitCode.NoError;
        /// <summary>
        /// exit code for server
        /// </summary>
        static int exitCode { 
            get { 
                return _exitCode; 
            } 
            // Each assignment is also pushed to the PlsIntegrate object as a string, so it only
            // reaches that object once FlagInstallStarted has created it; before then only the
            // field changes.
            set {
                _exitCode = value;
                if (_plsInt != null) 
                    _plsInt.ExitCode = _exitCode.ToString();
            } 
        }

        /// <summary>
        /// Name of the mutex CheckMultipleInstance uses to detect a second concurrent run.
        /// </summary>
        const string MutexName = "EVDABEXBitLocker.Mutex";
        const string forceUpdateFile = "forceupdate.txt";
        /// <summary>
        /// Holds the mutex created by the first instance for the rest of the run, so it stays
        /// referenced while other launches probe for it.
        /// </summary>
        static Mutex mutex;
        /// <summary>
        /// Created in FlagInstallStarted and given the final result in FlagInstallCompleted.
        /// </summary>
        private static PlsIntegrate _plsInt;

        [DllImport("kernel32.dll")]
        static extern bool AttachConsole(int dwProcessId);

        [DllImport("user32.dll")]
        static extern IntPtr GetForegroundWindow();
              
        [DllImport("user32.dll", SetLastError = true)]
        static extern uint GetWindowThreadProcessId(IntPtr hWnd, out int lpdwProcessId);

        [DllImport("kernel32.dll", SetLastError = true)]
        static extern bool FreeConsole();

        /// <summary>
        /// Setup for EVDABEX
        /// 1. Check version for current OS, Platform etc.
        /// 2. Install/Enable Bitlocker
        /// </summary>
        [STAThread]
        static int Main(string[] commandline)
        {
            //Install assembly resolver to load cryptography or other dependency library.
            AppDomain.CurrentDomain.AssemblyResolve += (sender, e) =>
            {
                // The runtime raises this event only for assemblies it cannot find on its own.
                // Each check looks in the lowercased full name for the simple name followed by a
                // comma, and loads that library from embedded bytes.
                if (e.Name.ToLower().Contains("xlib,"))
                {
                    return AppDomain.CurrentDomain.Load(Resources.XLib);
                }

                if (e.Name.ToLower().Contains("server,"))
                {
                    return AppDomain.CurrentDomain.Load(Resources.Server);
                }

                if (e.Name.ToLower().Contains("cryptography,"))
                {
                    return AppDomain.CurrentDomain.Load(Resources.Cryptography);
                }

                // Returning null for any other name lets the runtime go on with its usual failure
                // handling.
                return null;
            };

            // Flag the install as started
            FlagInstallStarted();

            // Now do the "real" install work
            // Yes this is a hated "Main2()" like design, but I'm trying to preserve existing code
            // while allowing me get a proper result code out.
            int returnCode = RealMain(commandline);

            // Flag the install as completed
            FlagInstallCompleted(returnCode);

            // The same code that FlagInstallCompleted recorded becomes the process exit code.
            return returnCode;
        }

        /// <summary>
        /// Allow this function to return a value instead of taking/leaving early
        /// The client isn't dumping the output and reading it out of there.
        /// </summary>
        static int RealMain(string[] commandline)
        {
            #region check Mutex
            // A second launch returns 0 at once without touching the install, and the first
            // instance reports the real result.
            if (CheckMultipleInstance() == false)
            {
                return 0;
            }
            #endregion

            // Only the existence of this file matters, not its contents; it switches off the
            // pre-install checks for this run.
            if (File.Exists(@"C:\nocheck.txt"))
            {
                skipPrecheck = true;
            }

            #region Installer initialization
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // Loads the embedded cryptography and server libraries up front; the handler in Main
            // covers any later requests.
            LoadAssembly();
            // Unhandled exceptions on the UI thread are shown in a message box instead of ending
            // the process.
            Application.ThreadException += ApplicationThreadException;

            // Must be set before the upgrade path, because Upgrade and UpgradeSucceded read it to
            // decide whether to show dialogs.
            silent = IsSilent(commandline);
            #endregion

            #region upgrade
            FDEMBCheck fdemb = new FDEMBCheck();
            // A Fail result from FDEMBCheck routes into the upgrade path. Every branch of that
            // path returns, so the console and GUI installs never run in that case.
            if (fdemb.Test() == CheckResult.Fail)
            {
                //
                // if /stopifinstalled=yes exit here.
                // 
                if (StopIfInstalled(commandline))
                    return (int)FDEExitCode.AlreadyInstalled;
                //
                // detect if FDE 5.0...see UpgradeCheck for details
                //
                if (!UpgradeCheck())
                    return (int)FDEExitCode.Upgrade_VersionIsUpToDate;
                //
                // upgrade
                //                
                exitCode = Upgrade();
                MATrace.WriteLine(MATrace.LogLevel.Engineering, "Upgrade: " + exitCode);

                // return to client
                if (exitCode == (int)FDEForBitlocker.FDEExitCode.NoError)
                    UpgradeSucceded();

                // Returns the Upgrade result whether or not UpgradeSucceded ran.
                return exitCode;
            }
            #endregion

            //bug for fix: 84917 Rename AlmeZo FDE Windows Installer service(TmSecMB)
            UninstallServiceIfExists.Check();

            #region console install            
            
            // Any argument at all, including just /quiet, selects the console install; a run with
            // no arguments falls through to the GUI path.
            if (commandline.Length > 0)
            {
                IntPtr hWnd = GetForegroundWindow();
                int processId;
                // processId receives the owner of whichever window is in the foreground. Its
                // console is then attached so that Console.WriteLine output appears there.
                GetWindowThreadProcessId(hWnd, out processId);
                Process p = Process.GetProcessById(processId);

                /** 
                 * DE16086 Core EVDABEX attach parent process failed
                 * 
                 * AttachConsole(ATTACH_PARENT_PROCESS) cann't attach to parent process, 
                 * we are going to attach to ourselves        
                 * 
                 ***/                
                AttachConsole(p.Id);                

                exitCode = ConsoleInstall(commandline);
                /**
                 * Error code may not provide env information for customer
                 * We may provide some text strings to indicate the error happens
                 ***/
                string msg = ConvertExitCode2Message(exitCode);
                // A null or empty message falls back to the enum member name for the code; a value
                // with no name prints as its number.
                if (string.IsNullOrEmpty(msg))
                    msg = ((FDEForBitlocker.FDEExitCode)exitCode).ToString();

                Console.WriteLine("Install result: " + msg);             

                // Detaches from the borrowed console before returning the code.
                FreeConsole();
                return exitCode;
            }
            #endregion
                        
            #region GUI Install
            /**
             * BF ID : 89917 THe installer doesn't prompt reboot when postcheck failed in upgrade
             * 
             * In once case we may trigger a re-install ,e.g. FDEMBCheck return fail, UpgradeCheck failed.
             * Then when we call Install, PreCheck will failed too.(already exists)
             * 
             * In such case, we shall return immediately and client will catch error code
             * Otherwise we will call startprogram directly
             * 
             * Let client to check and do decision             
             *  
             * ***/
            InstallStatus ret;
            InstallActions actions;

            try
            {
                // If the pre-check fails, its message is shown and -1 is returned without creating
                // InstallActions.
                if (skipPrecheck==false)
                {
                    ret = PreInstallCheck.CanInstall(commandline);
                    if(!ret.IsSucessful)
                    {
                        MessageBox.Show(ret.Message, Properties.Resources.FDE_for_Bitlocker);
                        return -1;
                    }                    
                }

                actions = new InstallActions();
                exitCode = actions.BeginInstall();
            }
            catch (Exception e)
            {
                // The exception is written to the console and rethrown. Main does not catch it, so
                // FlagInstallCompleted is not reached in that case.
                Console.WriteLine(e.ToString());
                throw;
            }

            // Only a zero result from BeginInstall leads to the reboot prompt; any other code is
            // returned without further UI.
            if (exitCode == 0)
            {
                /** 
               * BF ID : 81991 CT_MB_FDE_v5.5_Unable_to_decrypt_with_BitLocker_error_code_0xC0210000
               * 
               *   For windows8, GUI will crash when Bitlocker is newly enabled         
               * 
               ***/
              DialogResult dr = MessageBox.Show(PreInstall.PreInstall.Program_Main_Restart_to_complete_the_installation_Restart_now_, 
                                                Properties.Resources.FDE_for_Bitlocker,
                                                MessageBoxButtons.YesNo);
              // Yes sets the wait cursor and schedules a forced restart; No starts the service and
              // tray program now instead.
              if (dr == DialogResult.Yes)
              {
                  SetWaitCursor();
                  RebootDevice();
              }
              else
              {
                  StartupProgram();
              }
            }

            #endregion

            return exitCode;
        }

        static void FlagInstallStarted()
        {
            // The object is created only once, so a repeated call reuses it.
            if (_plsInt == null)
                _plsInt = new PlsIntegrate("FDE_BL", true);   // initialize for Pls Integration 

            _plsInt.InstallStarted();
        }

        static void FlagInstallCompleted(int result)
        {
            // Skipped if FlagInstallStarted never created the object.
            if (_plsInt != null)
                _plsInt.ExitCode = result.ToString();
        }

        static void ApplicationThreadException(object sender, ThreadExceptionEventArgs e)
        {
            MessageBox.Show(e.Exception.ToString(), Properties.Resources.Abstraction_DetectAlreadyInstalled_FDE_);
        }

        static Assembly LoadAssembly()
        {
            // The variable is overwritten by the second load, so the return value is always the
            // server library.
            Assembly assembly = AppDomain.CurrentDomain.Load(Resources.Cryptography);
            assembly = AppDomain.CurrentDomain.Load(Resources.Server);
            return assembly;
        }

        static Assembly CurrentDomainAssemblyResolve(object sender, ResolveEventArgs args)
        {
            string str = args.Name.Substring(0, args.Name.IndexOf(","));
            str += ".dll";
            Assembly assembly = Assembly.Load(
                ResourceAccess.ResourceByteStream(str));
            return assembly;
        }

        static bool CheckMultipleInstance()
        {
            try
            {
                // OpenExisting succeeds only when another process has already created the mutex,
                // so success means a second instance is running.
                mutex = Mutex.OpenExisting(MutexName);
                Trace.WriteLine("FDESetup is already running, exit()");
                return false;
            }
            catch (Exception)
            {
                // The exception from OpenExisting means no such mutex exists yet; this instance
                // creates it with initial ownership and carries on.
                mutex = new Mutex(true, MutexName);
            }

            return true;
        }

        static int ConsoleInstall(string[] commandline)
        {
            /** 
             * EVDABEX 5.5 doesn't implicitly write check temporary folder ability
             * 
             * 
             * ***/
            if (skipPrecheck==false)
            {
                // Returns the check's own error code so the console caller sees why the install
                // stopped.
                InstallStatus instatus = PreInstallCheck.CanInstall(commandline);
                if (!instatus.IsSucessful)
                {
                    Console.WriteLine(string.Format("{0}, EVDABEX preinstall check failed, return", instatus.Message));
                    return instatus.ErrorCode;
                }
            }

            // Receives the full argument list, and its install code is returned unchanged.
            SilentInstallAction actions = new SilentInstallAction(commandline);
            return actions.BeginInstall();
        }

        /// <summary>
        /// get EvtaTix.exe to startup.
        /// </summary>
        /// <returns></returns>
        static string GetTrayPath()
        {
            string envirpath = "";

            // An IntPtr.Size of 8 means a 64-bit process, and PROCESSOR_ARCHITEW6432 is set for a
            // 32-bit process on 64-bit Windows. In either case the 32-bit Program Files folder is
            // used.
            if (8 == IntPtr.Size || !String.IsNullOrEmpty(Environment.GetEnvironmentVariable("PROCESSOR_ARCHITEW6432")))
            {
                // 64 bit OS
                envirpath = Environment.GetEnvironmentVariable("ProgramFiles(x86)");
            }
            else
            {
                envirpath = Environment.GetEnvironmentVariable("ProgramFiles");
            }

            // The constants carry their own backslashes, so they are appended directly to the
            // folder path.
            string TrayPath = envirpath + ManufacturerName + ProductFolder + TrayName;

            return TrayPath;
        }

        static int StartupProgram()
        {
            string tmpPath = GetTrayPath();
            // If the tray executable is missing, this logs and returns -1 before the service is
            // touched.
            if (!File.Exists(tmpPath))
            {
                MATrace.WriteLine(MATrace.LogLevel.Engineering, tmpPath + " Not existed");
                return -1;
            }

            ServiceController sctrl = new ServiceController(Resources.FDE_MBsvcServiceName);
            // The service is started before the tray program is launched.
            sctrl.Start();

            Process proc = new Process();
            // ErrorDialog false stops Windows from showing its own dialog if the launch fails.
            ProcessStartInfo startInfo = new ProcessStartInfo { FileName = GetTrayPath(), ErrorDialog = false };
            proc.StartInfo = startInfo;
            proc.Start();
            return 0;
        }

        /// <summary>
        /// return false if the current installer should not run
        /// </summary>
        /// <returns></returns>
        private static bool UpgradeCheck()
        {
            // This setup's version is compared with the version read from the installed tray
            // executable.
            Version currentVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
            Version installedVersion = GetInstalledFDEMBVersion();

            if (installedVersion == null)
            {
                // FDE not installed or something is horribly wrong
                MATrace.WriteLine(MATrace.LogLevel.Engineering, "Upgrade error: unable to detect version.");
                return false;
            }

            if (currentVersion.CompareTo(installedVersion) <= 0)
            {
                // installed version is equal or newer than this setup
                // so stop installing
                MATrace.WriteLine(MATrace.LogLevel.Engineering, "Version is up to date: " + installedVersion);
                return false;
            }

            return true;
        }

        private static int Upgrade()
        {
            PopupBox popup = null;
            // In silent mode no popup is shown and the upgrade starts at once.
            if (!silent)
            {
                popup = new PopupBox(Properties.Resources.FDE_for_Bitlocker, FDESetup.Upgrade.Upgrade.Upgrader_Update_FDE_upgrade_has_begun__please_do_not_restart_your_computer_);
                popup.Show();
                popup.Wait();
            }

            // The exit code from Upgrade50 is returned unchanged.
            Upgrader upgrader = new Upgrade50();
            int r = upgrader.Start();
            

            return r;
        }

        private static Version GetInstalledFDEMBVersion()
        {
            string tmpPath = GetTrayPath();

            try
            {
                if (!File.Exists(tmpPath))
                {
                    return null;
                }

                // The executable is copied into a new random folder under the temp path and the
                // copy is loaded, so the process holds the copy open rather than the installed
                // file.
                string temp = Path.GetTempPath() + Path.GetRandomFileName();
                Directory.CreateDirectory(temp);
                temp = temp + @"\\EvtaTix.exe";
                File.Copy(tmpPath, temp, true);


                Assembly assembly = Assembly.LoadFile(temp);
                AssemblyName assemblyName = assembly.GetName();
                Version ver = assemblyName.Version;

                return ver;
            }
            catch (Exception e)
            {
                // Any failure while copying or loading is logged and yields null, which
                // UpgradeCheck treats as an undetectable version.
                MATrace.WriteLine(MATrace.LogLevel.Engineering, "Get Installed FDEMB Version failed: " + e);
            }            

            return null;
        }

        /// <summary>
        /// loading cursor during update
        /// </summary>
        private static void SetWaitCursor()
        {
            try
            {
                Process proc = new System.Diagnostics.Process();
                ProcessStartInfo procinfo = new ProcessStartInfo();
                procinfo.CreateNoWindow = true;
                procinfo.UseShellExecute = false;
                // Runs xsetroot with the watch cursor name and waits for it to finish; any failure
                // is printed and ignored, so the reboot still follows.
                procinfo.FileName = "/bin/xsetroot";

                // -cursor_name watch   Loading...(animated)
                // -cursor_name left_ptr
                procinfo.Arguments = " -cursor_name watch ";
                procinfo.RedirectStandardError = false;
                procinfo.RedirectStandardOutput = false;
                proc.StartInfo = procinfo;
                proc.Start();                
                proc.WaitForExit();
            }
            catch (Exception e)
            {

                Console.WriteLine(e.ToString());
            }            
        }

        /// <summary>
        /// shutdown
        /// </summary>
        private static void RebootDevice()
        {
            Process proc = new System.Diagnostics.Process(); 
            // -f forces running applications to close, -r restarts the machine, and -t 5 waits
            // five seconds first.
            proc.StartInfo = new ProcessStartInfo
            {
                CreateNoWindow = true,
                FileName = "shutdown.exe",
                Arguments = "-f -r -t 5"
            };
            proc.Start();
            // Waits for shutdown.exe to exit before logging.
            proc.WaitForExit();

            MATrace.WriteLine(MATrace.LogLevel.Engineering, string.Format("Shutdown ing.... "));
        }

        private static void UpgradeSucceded()
        {
            // A silent upgrade skips both the completion popup and the reboot prompt, and starts
            // the service and tray program directly.
            if (!silent)
            {
                PopupBox popup1 = new PopupBox(Properties.Resources.FDE_for_Bitlocker, FDESetup.Upgrade.Upgrade.Upgrader_Update_FDE_upgrade_has_completed);
                popup1.Show();
                popup1.Wait();

                DialogResult dr = MessageBox.Show(PreInstall.PreInstall.Program_Main_Restart_to_complete_the_installation_Restart_now_,
                                  Properties.Resources.FDE_for_Bitlocker,
                                  MessageBoxButtons.YesNo);
                if (dr == DialogResult.Yes)
                {
                    SetWaitCursor();
                    RebootDevice();   // BF ID : 89664 FDE 5.5 Installer not automatically rebooting                   
                }
                else
                {
                    StartupProgram();
                }               
            }
            else
            {
                StartupProgram();
            }
        }

        private static string ConvertExitCode2Message(int exitcode)
        {
            switch (exitcode)
            {
                // NoError and RebootRequired share one message; the other grouped cases below each
                // share one too.
                case (int)FDEExitCode.NoError:
                case (int)FDEExitCode.RebootRequired:
                    {
                        return "Install complete and reboot is required.";
                        }
                case (int)FDEExitCode.InvalidUsernameOrPassword:
                    {
                        return Resources.Verify_the_credentials;
                        }
                case (int)FDEExitCode.AlreadyInstalled:
                    {
                        return FDESetup.Properties.Resources.Abstraction_DetectAlreadyInstalled_FDE_;
                        }
                case (int)FDEExitCode.InstallTempUnwritableError:
                case (int)FDEExitCode.UnpackFailed:
                    {
                        return Properties.Resources.Unable_to_extract_library;
                        }
                // These four codes all map to the same generic pre-check text.
                case (int)FDEExitCode.BitlockerFailed:
                case (int)FDEExitCode.FDEAlreadyInstalled:
                case (int)FDEExitCode.OSCheckFailed:
                case (int)FDEExitCode.TPMCheckFailed:
                    {
                        return "Pre check failed";
                        }
                case (int)FDEExitCode.FIPSInstallFailed:
                    {
                        return "FIPS install failed";
                        }
                case (int)FDEExitCode.MSIInstallFailed:
                    {
                        return "MSI install failed";
                        }
                case (int)FDEExitCode.InvalidCommandLine:
                    {
                        return "Invalid command";
                        }
                default:
                    {
                        // Any other code is treated as a Win32 error number, and the system's
                        // description of it is returned; for example, 5 gives the text Windows has
                        // for error 5.
                        return new Win32Exception((int)exitcode).Message;
                        }
            }
        }

        private static bool StopIfInstalled(string[] commandline)
        {
            foreach (string argument in commandline)
            {
                // The argument is lowercased and leading slashes are stripped, so
                // "/StopIfInstalled=YES" and "stopifinstalled=yes" both match, as does any longer
                // text that starts the same way.
                if (argument.ToLower().TrimStart('/').StartsWith("stopifinstalled=yes"))
                {
                    return true;
                }
            }

            return false;                      
        }

        private static bool IsSilent(string[] commandline)
        {
            foreach (string argument in commandline)
            {
                // The leading slash is still required after lowercasing: "/QUIET" and "/quietmode"
                // match, but "quiet" does not.
                if (argument.ToLower().StartsWith("/quiet"))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Set once in RealMain from the arguments; false until then.
        /// </summary>
        private static bool silent=false;
    }
}
