/*
 * Installer component picked up by the setup runtime through RunInstaller(true); its constructor
 * attaches handlers for the install and uninstall phases. After install it shows InstallMenu
 * modally, and if UserAborted is set or anything throws, it runs Uninstall.BeforeInstall and then
 * ForceInstallerExit, which kills matching msiexec processes and this process. Before install and
 * before uninstall it stops the service and kills running product processes. Before uninstall it
 * also starts LogServer.exe and stops with an InstallException when the precheck reports
 * decryption is required. UserAborted is static, so one flag is shared across instances.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using System.ComponentModel;
using System.Configuration.Install;
using System.Diagnostics;
using System.ServiceProcess;
using System.Runtime.InteropServices;
using System.Reflection;
using System.IO;

using LanraLio.Properties;
using CydaNia;

namespace LanraLio
{

    [RunInstaller(true)]
    public class Install : Installer
    {

        #region Win32 API imports
        private const uint STANDARD_RIGHTS_REQUIRED = 0x000f0000;
        private const uint SYNCHRONIZE = 0x00100000;
        /// <summary>
        /// Works out to (0xF0000 | 0x100000 | 0x3) &amp; ~0xF0000 = 0x100003, that is SYNCHRONIZE
        /// plus the low two bits, with the standard required rights masked back out.
        /// </summary>
        private const uint EVENT_ALL_ACCESS = ((uint)((STANDARD_RIGHTS_REQUIRED | SYNCHRONIZE | 0x3) & ~STANDARD_RIGHTS_REQUIRED));
        private const uint EVENT_MODIFY_STATE = 0x00000002;
        /// <summary>
        /// Compared against the handle returned by OpenEvent, along with zero, before the event is
        /// used.
        /// </summary>
        private const long INVALID_HANDLE_VALUE = -1;

        [DllImport("Kernel32.dll", EntryPoint = "OpenEvent", SetLastError = true)]
        private static extern IntPtr OpenEvent(uint dwDesiredAccess, bool bInheritHandle, string lpName);
        [DllImport("kernel32.dll", EntryPoint = "SetEvent")]
        private static extern bool SetEvent(IntPtr hEvent);
        [DllImport("kernel32.dll", EntryPoint = "CloseHandle")]
        private static extern bool CloseHandle(IntPtr hEvent);
        #endregion

        #region Variables
        public string scratchspace;
        public static bool UserAborted = false;

        //Thread to run the UI when scratchspace is not created
        private Thread UI;
        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public Install()
        {
            try
            {
                this.BeforeInstall += new InstallEventHandler(LanraLioBeforeInstall);
                this.AfterInstall += new InstallEventHandler(LanraLioAfterInstall);
                this.AfterUninstall += new InstallEventHandler(LanraLioAfterUnInstall);
                this.BeforeUninstall += new InstallEventHandler(LanraLioBeforeUnInstall);
                this.Committed += new InstallEventHandler(LanraLioCommitted);
                this.BeforeRollback += new InstallEventHandler(LanraLioBeforeRollBack);
            }
            catch (System.Exception ex)
            {
                // A failure here is only shown in a message box; construction still completes,
                // with whatever handlers were attached before it.
                MessageBox.Show(ex.ToString(), Resources.InstallMenu_LanraLio);
            }

        }

        private void InstallUI()
        {
            InstallMenu installMenu = new InstallMenu();
            // Application.Run blocks this installer thread until the menu closes, and only then is
            // scratchspace copied from the form.
            Application.Run(installMenu);
            scratchspace = installMenu.scratchspace;
        }

        /// <summary>
        /// This event is triggered by the installer, directly after the install finishes.
        /// </summary>
        /// <param name="sender">sender of this event</param>
        /// <param name="e">arguments of the event</param>
        public void LanraLioAfterInstall(object sender, InstallEventArgs e)
        {
            try
            {
                // get the boot image file name for LanraLio
                string LanraLioFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ProgramFiles) +
                          ResourceNoLocalization.InstallActions_StartPrograms__CydaNia_LanraLio_;
                // FileInfo only builds the path; the boot image file need not exist, and only its
                // full name is shown below.
                FileInfo lanraLioBootFile = new FileInfo(System.IO.Path.Combine(LanraLioFolder, "BootImage"));

                InstallUI();

                // ForceInstallerExit kills this process, so code after it normally does not run;
                // if killing fails, execution falls through to the message box and UserAborted is
                // checked again after it.
                if (UserAborted)
                {
                    LanraLio.Uninstall.BeforeInstall(null, null);
                    ForceInstallerExit(Resources.Install_LanraLioAfterInstall_User_aborted_install);
                }

                MessageBox.Show("Installing with bootimage " + lanraLioBootFile.FullName, Resources.InstallMenu_LanraLio);

                if (UserAborted)
                {
                    LanraLio.Uninstall.BeforeInstall(null, null);
                    ForceInstallerExit(Resources.Install_LanraLioAfterInstall_User_aborted_install);
                }

            }
            catch (System.Exception ex)
            {
                // Any failure during the after-install step rolls back through
                // Uninstall.BeforeInstall and then force-exits with the exception text as the
                // message.
                LanraLio.Uninstall.BeforeInstall(null,null);
                ForceInstallerExit(ex.ToString());
            }

        }

        /// <summary>
        /// This event is triggered by the installer, directly before the install starts.
        /// </summary>
        /// <param name="sender">sender of this event</param>
        /// <param name="e">arguments of the event</param>
        public void LanraLioBeforeInstall(object sender, InstallEventArgs e)
        {
            try
            {
                // stop services 
                try
                {
                    ServiceController sc = new ServiceController(ResourceNoLocalization.Uninstall_StopAllServices_DrAService);
                    // Stop failures, for example a missing or already stopped service, are
                    // swallowed so the process sweep still runs.
                    sc.Stop();
                }
                catch (System.Exception)
                {

                }
                Process[] pl = System.Diagnostics.Process.GetProcesses();

                foreach (Process pr in pl)
                {
                    // Process names are upper-cased before comparison, so the resource value must
                    // be upper case to match; each matching process is killed.
                    if (pr.ProcessName.ToUpperInvariant() == Resources.Install_LanraLioBeforeInstall_LANRALIO)
                    {
                        pr.Kill();
                    }
                }

            }
            catch (System.Exception ex)
            {
                // An exception outside the service stop, such as from enumerating or killing
                // processes, ends the installer.
                ForceInstallerExit(ex.ToString());
            }
        }



        /// <summary>
        /// This event is triggered by the installer, after the account has been done being uninstalled.
        /// </summary>
        /// <param name="sender">sender of this event</param>
        /// <param name="e">arguments of the event</param>
        private void LanraLioAfterUnInstall(object sender, InstallEventArgs e)
        {
            try
            {
                // Exceptions are only logged, so the uninstall still finishes when this cleanup
                // fails.
                LanraLio.Uninstall.AfterInstall(sender, e);
            }
            catch (System.Exception ex)
            {
                MATrace.WriteLine(MATrace.LogLevel.Assert, "AfterInstall failed with exception: " + ex.ToString());
            }



        }

        /// <summary>
        /// This event is triggered by the installer, before the account has been uninstalled.
        /// </summary>
        /// <param name="sender">sender of this event</param>
        /// <param name="e">arguments of the event</param>
        private void LanraLioBeforeUnInstall(object sender, InstallEventArgs e)
        {
            // Starts the log server before the precheck and outside any try, so a failure to
            // launch it propagates to the installer.
            LunchLogServer();
            Uninstall un = new Uninstall();

            Uninstall.UninstallErrors errror = un.DoUninstallPrecheck(true);

            // Only DecryptionRequired blocks the uninstall; throwing InstallException from
            // BeforeUninstall makes the installer stop the uninstall, and other precheck results
            // fall through.
            if (errror == LanraLio.Uninstall.UninstallErrors.DecryptionRequired)
            {
                throw new System.Configuration.Install.InstallException(Resources.UninstallPrecheck_Decryption_required_);
            }
            try
            {
                // stop service first
                try
                {
                    ServiceController sc = new ServiceController(ResourceNoLocalization.Uninstall_StopAllServices_DrAService);
                    sc.Stop();
                }
                catch (System.Exception)
                {

                }
                Process[] pl = System.Diagnostics.Process.GetProcesses();

                foreach (Process pr in pl)
                {
                    if (pr.ProcessName.ToUpperInvariant() == Resources.Install_LanraLioBeforeInstall_LANRALIO)
                    {
                        pr.Kill();
                    }
                    // Besides the main application, the service's own process is killed by name,
                    // covering the case where the Stop call above failed or has not yet finished.
                    if (pr.ProcessName.ToUpperInvariant() == "DRASERVICE")
                    {
                        pr.Kill();
                    }
                }

            }
            catch (System.Exception)
            {

            }
            try
            {
                // Its failure is shown, logged and then ends the installer through
                // ForceInstallerExit.
                LanraLio.Uninstall.BeforeInstall(sender, e);
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.ToString(), Resources.InstallMenu_LanraLio);
                MATrace.WriteLine(MATrace.LogLevel.Assert, "BeforeInstall failed with exception: " + ex.ToString());
                ForceInstallerExit(ex.ToString());
            }
        }

        public void LanraLioCommitted(object sender, InstallEventArgs e)
        {
        }

        private void LanraLioBeforeRollBack(object sender, InstallEventArgs e)
        {
        }

        public static void ForceInstallerExit(string msg)
        {

            try {
                GC.Collect();

                // Kills every msiexec process whose main window title equals
                // Resources.Install_LanraLio, then the current process; a failure to kill is
                // logged at Assert level and the method returns.
                Process[] process_list=Process.GetProcesses();
                foreach (Process proc in process_list)
                {
                    // ProcessName has no extension and the comparison is case-sensitive, so only a
                    // process named exactly msiexec matches.
                    if (proc.ProcessName == "msiexec" && proc.MainWindowTitle == Resources.Install_LanraLio)
                    {
                        proc.Kill(); 
                    }
                }

                Process currentProcess = Process.GetCurrentProcess();
                currentProcess.Kill();
            } catch (System.Exception e) {
                MATrace.WriteLine(MATrace.LogLevel.Assert, "Failed to kill the install process with exception: " + e.ToString());
            }
        }

        private void LunchLogServer()
        {
            // Get the location of our dll.
            // The installer doesn't work properly by deault since the 'current directory' is sys32
            Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();
            string assemblyLocation = assembly.Location;
            string ExeFolder = Path.GetDirectoryName(assemblyLocation);
            string Exe = Path.Combine(ExeFolder, "LogServer.exe");
            //START logserver and pass process id to it.
            Process log = new Process();
            System.Diagnostics.ProcessStartInfo start = new System.Diagnostics.ProcessStartInfo();
            start.FileName = Exe;
            start.WindowStyle = ProcessWindowStyle.Hidden;
            start.CreateNoWindow = true;
            // UseShellExecute false is needed for CreateNoWindow to take effect; the log server
            // gets this process's id as its sole argument.
            start.UseShellExecute = false;
            start.Arguments = System.Diagnostics.Process.GetCurrentProcess().Id.ToString();
            log.StartInfo = start;
            log.Start();
            // Waits one second after launch before the uninstall precheck continues.
            System.Threading.Thread.Sleep(1000);
        }

        private void StopLogServer()
        {
            IntPtr rst = OpenEvent(EVENT_ALL_ACCESS, false, "Global\\TMFDELOG_FetchCmdThreadStop");
            long val = rst.ToInt64();
            // OpenEvent returns zero when the named event does not exist, so the event is
            // signalled and its handle closed only when it was opened.
            if (val != 0 && val != INVALID_HANDLE_VALUE)
            {
                SetEvent(rst);
                CloseHandle(rst);
            }

        }

    }
}
