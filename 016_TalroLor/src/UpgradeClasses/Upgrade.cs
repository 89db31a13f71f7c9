/*
 * Provides the shared toolkit that concrete upgrade steps build on: subclasses implement Start and
 * call the protected helpers to stop and start services, kill processes, run msiexec to remove old
 * packages and install new ones, and patch registry filter lists. Native calls into the bundled
 * upgrade and disk libraries decide whether hardware encryption is present and move driver files
 * into place. Embedded resources are written to disk through WriteFileFromResource and then placed
 * under System32, Program Files or the temp folder. Most helpers catch their own exceptions, log
 * them, and report failure as false or as a failed Status carrying an exit code.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Data;
using System.ServiceProcess;
using System.Threading;
using System.Runtime.InteropServices;
using System.Runtime.Serialization.Formatters.Binary;
using System.Net.NetworkInformation;
using Microsoft.Win32;
using LanraLio;
using LanraLioInstall.Properties;
using IxveNix.Status;
using IxveNix.UI;
using XLib.IO;
using CydaNia;


namespace IxveNix.UpgradeClasses
{
    /// <summary>
    /// Base class for one upgrade path. It holds no per-upgrade state apart from the two public
    /// flags, so the helpers below can be called in any order that a subclass's Start needs.
    /// </summary>
    public abstract class Upgrade
    {
        /// <summary>
        /// Used as the library name in the DllImport attribute below, which is why it must be a
        /// compile-time const.
        /// </summary>
        private const string SCRATCHSPACEDLL = "drsp.dll";
        private const string DRDTLDLL = "DRDTL.dll";

        public bool IsCydaNia;
        public bool GUI;

        /// <summary>
        /// Used only by IsWindows64 to tell a 64-bit OS from a 32-bit one.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern int GetSystemWow64Directory([In][Out] char[] lpBuffer, [MarshalAs(UnmanagedType.U4)] uint size);

        [DllImport(SCRATCHSPACEDLL, CharSet = CharSet.Ansi)]
        public static extern int setIsHardwareRegistry(int isHardware);

        [DllImport("FDEUpgrade.dll")]
        public static extern int IsLanraLioInstalled();

        [DllImport("FDEUpgrade.dll")]
        public static extern int GetEncryptionType(int disk);

        [DllImport("FDEUpgrade.dll", CharSet = CharSet.Unicode)]
        public static extern int PreUpgradeCheck(string CurrentPrebootFile);

        /// <summary>
        /// Bound to the ExMoveFile entry point of the upgrade library rather than to kernel32.
        /// InstallHibDumpFilter treats a return of 0 as success and logs any other value as the
        /// error.
        /// </summary>
        [DllImport("FDEUpgrade.dll", EntryPoint = "ExMoveFile", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern int MoveFileEx(string lpExistingFileName, string lpNewFileName, MoveFileFlags dwFlags);

        [DllImport(DRDTLDLL, CharSet = CharSet.Ansi)]
        public static extern int IsFDE6ExcludedDriveTrustDisk(int diskIndex);

        [DllImport(DRDTLDLL, CharSet = CharSet.Ansi)]
        public static extern int NumberOfFDE6ExcludedDriveTrustDisk();

        
        /// <summary>
        /// Bit flags that are combined with | and passed to MoveFileEx, for example ReplaceExisting
        /// | DelayUntilReboot, which is 1 | 4 = 5.
        /// </summary>
        [Flags]
        public enum MoveFileFlags {
             None=0,
             ReplaceExisting=1,
             CopyAllowed=2,
             DelayUntilReboot=4, 
             WriteThrough=8,
             CreateHardlink=16,
             FailIfNotTrackable=32
        }    

        // FDEUpgrade!GetEncryptionType of the boot disk: 1 and 0 are the legacy AES-CBC (Upgrade_6_0_0 tests 1 || 0)
        public enum EncryptionType
        {
            AES_CBC_OLD = 0,
            AES_CBC = 1
        }

        // FDEUpgrade!PreUpgradeCheck result: 0 is OK
        public enum UpgradeCheckStatus
        {
            kUG_OK = 0
        }


        /// <summary>
        /// Registry path and value that InstallHibDumpFilterRegKey reads and writes through the
        /// static Registry.GetValue and SetValue, which take the full hive-qualified path.
        /// </summary>
        private static readonly string CrashControlKey = @"HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Control\CrashControl";
        private static readonly string DumpFilterValueName = "DumpFilters";
        /// <summary>
        /// File name that FindHibDumpFilter compares case-insensitively against each existing
        /// DumpFilters entry, and the entry that is appended when none matches.
        /// </summary>
        private static readonly string HibDumpFilter = "HibDumpFilter.sys";

        /// <summary>
        /// While this file exists, IsHardware reports false without asking the native library at
        /// all.
        /// </summary>
        public static readonly string MAKernelFile = @"C:\MAkernel";

        //List of driver files that has to be installed in FDE installation folder
        private List<string> driversName = new List<string>(new string[] {  "hibdumpfilter.cat", 
                                                                            "HibDumpFilter.inf", 
                                                                            "HibDumpFilter.sys", 
                                                                            "HibDumpFilter64.sys", 
                                                                            "mawhdd.cat", 
                                                                            "mawhdd.inf", 
                                                                            "MAWHDD.sys", 
                                                                            "MAWHDD64.sys" });

        /// <summary>
        /// Each concrete upgrade runs its whole sequence here and reports success or an FDEExitCode
        /// through the returned Status.
        /// </summary>
        public abstract Status.Status Start();

        /// <summary>
        /// Returns true only when the marker file is absent and the native IsLanraLioInstalled call
        /// returns exactly 1. Any exception, including a failure to load the library, is logged and
        /// yields false.
        /// </summary>
        protected bool IsHardware
        {
            get
            {
                try
                {
                    if (File.Exists(MAKernelFile))
                        return false;

                    return (IsLanraLioInstalled() == 1);
                }
                catch (Exception ex)
                {
                    Emit.LogError(ex);
                }

                return false;
            }
        }

        /// <summary>
        /// GetSystemWow64Directory returns 0 on 32-bit Windows, where there is no WOW64 directory,
        /// so a nonzero length means a 64-bit OS. Any exception is swallowed and the property
        /// reports false, the same as 32-bit.
        /// </summary>
        protected bool IsWindows64
        {
            get
            {
                try
                {
                    char[] buffer = new char[256];

                    return (GetSystemWow64Directory(buffer, (uint)(buffer.Length)) != 0);
                }
                catch (Exception)
                {

                }

                return false;
            }
        }

       
        /// <summary>
        /// Returns true only when the service reaches Running within one minute. A timeout from
        /// WaitForStatus or any other exception is logged and gives false.
        /// </summary>
        protected bool StartService(string serviceName)
        {
            try
            {
                Emit.LogEvent("starting service: " + serviceName);
                ServiceController service = new ServiceController(serviceName);

                //attempt to start the service
                if (service.Status != ServiceControllerStatus.Running)
                    service.Start();

                //hang out here until the service has started
                service.WaitForStatus(ServiceControllerStatus.Running, new TimeSpan(0, 0, 1, 0));  //60 seconds
                                
                // Checked again after the wait so that a non-throwing return without reaching
                // Running is still logged as a failure.
                if (service.Status != ServiceControllerStatus.Running)
                {
                    Emit.LogError("Failed to start service: " + serviceName);
                }
                else
                {
                    Emit.LogEvent("Service has been started: " + serviceName);
                    return true;
                }
            }
            catch (Exception e)
            {
                Emit.LogError(e);
            }

            return false;
        }

        /// <summary>
        /// Stops a service.  
        /// </summary>
        /// <param name="serviceName">
        /// The Name of the service.  
        /// </param>
        protected bool StopService(string serviceName)
        {
            // Only the Stopped and Running states are handled. Any other state, such as a pending
            // or paused service, falls through the switch and the method returns false without
            // acting.
            try
            {
                Emit.LogEvent("Stopping service: " + serviceName);
                ServiceController service = new ServiceController(serviceName);

                //only attempt to stop the service if it is running
                switch (service.Status)
                {
                    case ServiceControllerStatus.Stopped:
                        Emit.LogEvent("Service was already stopped stopped: " + serviceName);
                        return true;
                    case ServiceControllerStatus.Running:
                        service.Stop();

                        //hang out here until the service has stopped
                        service.WaitForStatus(ServiceControllerStatus.Stopped, new TimeSpan(0, 0, 3, 0));//3 minutes

                        if (service.Status != ServiceControllerStatus.Stopped)
                        {
                            Emit.LogError("Failed to stop service: " + serviceName);
                        }
                        else
                        {
                            // After the service reports Stopped, a one-second pause precedes
                            // EndProcess, which kills any process whose name equals the service
                            // name. EndProcess's result is ignored, so true is returned even if
                            // such a process survives.
                            Thread.Sleep(1000);
                            EndProcess(serviceName);
                            Emit.LogEvent("Service has been stopped: " + serviceName);
                            return true;
                        }
                        break;
                }                
            }
            catch (Exception e)
            {
                Emit.LogError(e);
            }

            return false;
        }

        /// <summary>
        /// Starts the given file with the default ProcessStartInfo settings and does not wait for
        /// it. Only a failure to launch returns false.
        /// </summary>
        protected bool StartProcess(string process)
        {
            try
            {
                Emit.LogEvent("Starting process: " + process);
                new System.Diagnostics.Process() { StartInfo = { FileName = process } }.Start();
            }
            catch (Exception e)
            {
                Emit.LogError(e);
                return false;
            }

            return true;
        }

        /// <summary>
        /// The name is passed to GetProcessesByName, which expects the process name without an
        /// extension. With no matching process the loop does nothing and true is returned.
        /// </summary>
        protected bool EndProcess(string process)
        {
            Emit.LogEvent("Ending process: " + process);

            System.Diagnostics.Process[] procs = System.Diagnostics.Process.GetProcessesByName(process);

            for (int i = 0; i < procs.Length; i++)
            {
                // Up to three attempts are made per process, each waiting up to 10 seconds for
                // exit and then sleeping 1 second unless the process has exited. The attempt
                // counter in the trace text is zero-based.
                for (int x = 0; x < 3; x++)
                {
                    try
                    {
                        //kill the process, best effort
                        procs[i].Kill();
                        procs[i].WaitForExit(10000);

                        if (procs[i].HasExited == false)
                        {
                            MATrace.WriteLine(MATrace.LogLevel.Engineering, "Unable to kill process: " + process + " " + x + "times");
                        }
                        else
                        {
                            MATrace.WriteLine(MATrace.LogLevel.Engineering, "Kill process success: " + process + " " + x + "times");
                            break;
                        }
                    }
                    catch
                    {
                        MATrace.WriteLine(MATrace.LogLevel.Support, "Exception to kill process: " + process + " " + x + "times");
                    }

                    Thread.Sleep(1000);
                }

                // The first process still alive after its attempts makes the method return false
                // immediately, and later processes in the array are not touched.
                if (procs[i].HasExited == false)
                {
                    return false;
                }
            }

            Emit.LogEvent("process has ended: " + process);
            return true;
        }

        /// <summary>
        /// Logs the step and forces a garbage collection. Nothing else is released here.
        /// </summary>
        public void CleanUp()
        {
            Emit.LogEvent("Cleaning up");
            GC.Collect();
        }

        /// <summary>
        /// Writes a file from a resource, renaming it in the process
        /// </summary>
        /// <param name="targetFileName"></param>
        /// <param name="resourceName"></param>
        /// <returns></returns>
        protected bool WriteFileFromResource(string targetFileName, string resourceName)
        {
            // The resource name and the target path are passed in the reverse order to the
            // ResourceAccess call, so the file on disk can have a different name from its
            // resource.
            return LanraLioInstall.ResourceAccess.WriteResourceFile(resourceName, targetFileName, true);
        }

        public DataSet GetScratchDataSet(string starttag, string xml)
        {
            /*
             * An input xml and a starttag typically like this.
             * Given a xml string, which contains an elemnet with a starttag,
             *	<DEVICE>
             *		<USERS>
             *		  <USER>
             *			<USERNAME>PCAdmin</USERNAME>
             *			<ISREMOVABLE>0</ISREMOVABLE>
             *		  </USER>
             *		  </USERS>
             *	<HARDWARE_INFO>
             *	    ...
             *	</HARDWARE_INFO>
             *	<DEV_INFO>
             *	    ...
             *	</DEV_INFO>
             *	</DEVICE>
             * Retrieve the whole element corresonding to the starttag.
             * Convert the element to a data set.
             * The main logic is
             * Locate the element towards the start and
             * relocate the element towards the end.
             * Create and import a Dataset with the element.
             */

            try
            {
                // A missing tag makes IndexOf return -1 and Substring throw, which is caught below
                // and gives null. Only the first occurrence of the opening and closing tag is
                // used.
                int iStart = xml.IndexOf("<" + starttag);
                int iEnd = xml.IndexOf("</" + starttag);
                // The extra length of starttag.Length + 3 covers the closing tag "</" + tag + ">".
                // For example, with tag USERS and xml "<USERS><USER/></USERS>", iStart is 0 and
                // iEnd is 14, so the length is 14 - 0 + 5 + 3 = 22, ending exactly after
                // "</USERS>".
                string strSubset = string.Copy(xml.Substring(iStart, (iEnd - iStart + starttag.Length + 3)));
                // The DataSet is named after the tag, and ReadXml infers its tables from the
                // extracted fragment. AcceptChanges leaves every loaded row in the Unchanged
                // state.
                DataSet ds = new DataSet(starttag);
                ds.ReadXml( new StringReader( strSubset ) );
                ds.AcceptChanges();
                ds.GetXml(); 
                return ds;
            }
            catch (Exception e)
            {
                MATrace.WriteLine(MATrace.LogLevel.Support, "GetScratchDataSet failed with exception: " + e.ToString());
            }
            return null;
        }


        /// <summary>
        /// Serializes with BinaryFormatter using the simple assembly style, which records assembly
        /// names without version details. Any serialization error is rethrown as an
        /// ApplicationException that wraps the original.
        /// </summary>
        protected byte[] ConvertToByteArray(ServerCommunicationsData data)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                BinaryFormatter bf = new BinaryFormatter();

                try
                {
                    bf.AssemblyFormat = System.Runtime.Serialization.Formatters.FormatterAssemblyStyle.Simple;
                    bf.Serialize(ms, data);
                    byte[] rtnBytes = ms.ToArray();
                    return rtnBytes;
                }
                catch (Exception e)
                {
                    throw new ApplicationException("ServerCommunicationsData failed to serialize.", e);
                }
            }
        }

        /// <summary>
        /// An embedded resource is first written to temp under the caller's file name, then copied
        /// over the file of that name in the program folder. Only after that is msiexec run to
        /// remove the product by its uninstall GUID.
        /// </summary>
        protected Status.Status UninstallOldMSI(string programFilesLocation, string MSICustomActionDLL)
        {
            string res_CustomActionDLL = "DummyCustomAction.dll";

            string _tempPath = System.IO.Path.GetTempPath();

            if (WriteFileFromResource(Path.Combine(_tempPath, MSICustomActionDLL), res_CustomActionDLL) == false)
            {
                Emit.LogError("Failed to write file: " + res_CustomActionDLL + " as target: " + MSICustomActionDLL);
                return new Status.Status(false, FDEExitCode.Upgrade_UnableToWriteProgramfilesFile);
            }

            // File.Delete does not throw when the file is absent, and the copy overwrites in any
            // case. Other IO errors here are not caught and propagate to the caller.
            File.Delete(Path.Combine(programFilesLocation, MSICustomActionDLL));
            File.Copy(Path.Combine(_tempPath, MSICustomActionDLL), Path.Combine(programFilesLocation, MSICustomActionDLL), true);

            // The working directory is moved to temp before msiexec runs, and it stays changed for
            // the rest of the process.
            Directory.SetCurrentDirectory(Path.GetTempPath());
            System.Diagnostics.Process process = new System.Diagnostics.Process()
            {
                StartInfo = new System.Diagnostics.ProcessStartInfo
                ("msiexec", " /norestart /qn /x " + '"' + ProductInfo.EVDABEXUninstallGuid + '"' + " /l*v " + '"' + Path.Combine(GetUpgradeLogPath(), "EVDABEX.uninstall.log") + '"')
            };

            process.Start();
            process.WaitForExit();

            Emit.LogEvent("MSIEXEC exited with the exit code: " + process.ExitCode);

            // 0 and 3010 are both accepted as success, since 3010 is msiexec's success code for
            // when a reboot is still required.
            if (process.ExitCode == 0 || process.ExitCode == 3010)
            {
                return new Status.Status(true);
            }

            return new Status.Status(false, FDEExitCode.Upgrade_FailedToUninstallMSI);
        }

        /// <summary>
        /// Runs a quiet install of the given package with a verbose log named after the package
        /// file. Success is exit code 0, 3010 or 1638. Exit code 110 leads to up to three more
        /// runs, two seconds apart.
        /// </summary>
        protected Status.Status InstallMSI(string PathtoMsiFile)
        {

            Emit.LogEvent("InstallMSI: " + PathtoMsiFile );

            string systemDirectory = Environment.GetFolderPath(Environment.SpecialFolder.System);

            System.Diagnostics.Process process = new System.Diagnostics.Process();
            System.Diagnostics.ProcessStartInfo processStartInfo = new System.Diagnostics.ProcessStartInfo();

            processStartInfo.Arguments = @"/i " + "\"" + PathtoMsiFile + "\"" + " /norestart /quiet /qn /l*v " + "\"" + Path.Combine(GetUpgradeLogPath(), Path.GetFileName(PathtoMsiFile) + ".log") + "\""; ;
            processStartInfo.CreateNoWindow = true;
            processStartInfo.FileName = Path.Combine(systemDirectory, "msiexec.exe");
            processStartInfo.ErrorDialog = false;
            process.StartInfo = processStartInfo;
            process.Start();
            process.WaitForExit();

            Emit.LogEvent("MSIEXEC exited with the exit code: " + process.ExitCode);

            if (process.ExitCode == 110)
            {
                Emit.LogEvent("MSIEXEC exited with the exit code 110: retry 3 times if the exit code is still 110." );
                for (int _retryId = 0; _retryId < 3; _retryId++)
                {
                    Emit.LogEvent("MSIEXEC exited with the exit code 110: retry (" + _retryId + " /3) times");
                    Thread.Sleep(2000);
                    // The same Process object is started again with its unchanged StartInfo, so
                    // each retry repeats the identical command line and overwrites the same log
                    // file.
                    process.Start();
                    process.WaitForExit();
                    Emit.LogEvent("MSIEXEC exited with the exit code 110: retry (" + _retryId + " /3) times, with the exit code" + process.ExitCode );
                    if (0 == process.ExitCode || 3010 == process.ExitCode || 1638 == process.ExitCode)
                    {
                        Emit.LogEvent("MSIEXEC exited with the exit code 110: retry (" + _retryId + " /3) times, succeed, return" );
                        return new Status.Status(true);
                    }
                    else
                    {
                        if (110 == process.ExitCode)
                        {
                            Emit.LogEvent("MSIEXEC exited with the exit code 110: retry (" + _retryId + " /3) times, still 110 locked, continue retrying" );
                            continue;
                        }
                        else
                        {
                            Emit.LogEvent("MSIEXEC exited with the exit code 110: retry (" + _retryId + " /3) times, with other error, return fail" );
                            return new Status.Status(false, FDEExitCode.Upgrade_UnableToInstallNewMSI);
                        }
                    }
                }

            }
            // Also reached when all three retries still returned 110. In that case the exit code
            // is neither 0, 3010 nor 1638, so the result is a failed status.
            if (0 != process.ExitCode && 3010 != process.ExitCode && 1638 != process.ExitCode)
            {
                return new Status.Status(false, FDEExitCode.Upgrade_UnableToInstallNewMSI);
            }

            return new Status.Status(true);
        }
        /// <summary>
        /// The flag chooses the 64-bit or 32-bit registry view of the Uninstall list. The first
        /// entry whose Publisher and Comments values match the fixed strings is taken, and its
        /// subkey name is passed to msiexec /x as the product to remove. When nothing matches, the
        /// method reports success without doing anything.
        /// </summary>
        protected Status.Status UninstallOldDALRERIO(bool b64Bit)
        {
            bool bHasTMFIPS = false;
            string TMFIPSUninstallString = "";
            RegistryKey uninstallRegKey;
            if (b64Bit)
                uninstallRegKey = NativeRegistry.NativeOpenSubKey(Registry.LocalMachine, "Software\\Microsoft\\Windows\\CurrentVersion\\Uninstall", NativeRegistry.RegWow64Options.KeyWow6464Key, NativeRegistry.RegOption.NonVolatile);
            else
                uninstallRegKey = NativeRegistry.NativeOpenSubKey(Registry.LocalMachine, "Software\\Microsoft\\Windows\\CurrentVersion\\Uninstall", NativeRegistry.RegWow64Options.KeyWow6432Key, NativeRegistry.RegOption.NonVolatile);

            string[] subKeyNames = uninstallRegKey.GetSubKeyNames();

            foreach (string subKey in subKeyNames)
            {
                // This is overwritten on every iteration, so after the loop it only means
                // something when the match flag was set and the loop broke on that entry.
                TMFIPSUninstallString = subKey.ToString();

                RegistryKey subKeyApp = uninstallRegKey.OpenSubKey(subKey);
                if (subKeyApp != null)
                {
                    // Convert.ToString turns a missing value (null) into an empty string, so
                    // entries without Publisher or Comments simply fail the comparison instead of
                    // throwing.
                    string publisherString = Convert.ToString(subKeyApp.GetValue("Publisher"));

                    if (publisherString.Equals("AlmeZo", System.StringComparison.OrdinalIgnoreCase))
                    {
                        string commentsString = Convert.ToString(subKeyApp.GetValue("Comments"));
                        if (commentsString.Equals("AlmeZo FIPS", System.StringComparison.OrdinalIgnoreCase))
                        {
                            bHasTMFIPS = true;
                            break;
                        }
                    }
                }
            }

            if (!bHasTMFIPS)
            {
                Emit.LogEvent("Can not find TMFIPS uninstall string, so skip it");
                return new Status.Status(true);
            }

            Emit.LogEvent( "TMFIPS uninstall string: " + TMFIPSUninstallString );
            System.Diagnostics.Process process = new System.Diagnostics.Process()
            {
                StartInfo = new System.Diagnostics.ProcessStartInfo
                ("msiexec", " /norestart /qn /x " + '"' + TMFIPSUninstallString + '"' + " /l*v " + '"' + Path.Combine(GetUpgradeLogPath(), "TMFIPSSetup.uninstall.log") + '"')
            };

            process.Start();
            process.WaitForExit();

            Emit.LogEvent("MSIEXEC exited with the exit code: " + process.ExitCode);

            if (process.ExitCode == 0 || process.ExitCode == 3010)
            {
                return new Status.Status(true);
            }

            return new Status.Status(false, FDEExitCode.Upgrade_FailedToUninstallMSI);
        }

        /// <summary>
        /// Deletes the two cached tray icon stream values for the current user, trying the newer
        /// key location first and the older one as a fallback. This runs only when the OS version
        /// compares greater than 6.1. Exceptions are traced and logged and give
        /// GeneralErrorOrException.
        /// </summary>
        protected Status.Status ClearTrayIcon()
        {
            try
            {

                if (Environment.OSVersion.Version.CompareTo(new Version(6, 1)) >= 1)
                {
                    //doesn't actually remove the application from the list, but does clear out the icons to 
                    //show a deleted icon, e.g. show "upgrading" even after a complete uninstall
                    var tray = Registry.CurrentUser.OpenSubKey(@"Software\Classes\Local Settings\Software\Microsoft\Windows\CurrentVersion\TrayNotify", true);
                    tray = tray ?? Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Explorer\TrayNotify", true);
                    if (tray != null)
                    {
                        // Passing false makes DeleteValue skip a missing value instead of
                        // throwing.
                        tray.DeleteValue("PastIconsStream", false);
                        tray.DeleteValue("IconStreams", false);
                    }
                }
                return new Status.Status(true);
            }
            catch (Exception ex)
            {
                MATrace.WriteLine(MATrace.LogLevel.Engineering, "Error removing icon cache " + ex);
                Emit.LogEvent("Error removing icon cache " + ex);
                return new Status.Status(false, FDEExitCode.GeneralErrorOrException);
            }
        }

        /// <summary>
        /// Rewrites the UpperFilters multi-string of the device class key so that MAWHDD is the
        /// first entry and appears exactly once. Any exception, including a missing key or value,
        /// is traced and gives GeneralErrorOrException.
        /// </summary>
        protected Status.Status FixUpRegistry()
        {
            try
            {
                Emit.LogEvent("entering FixUpRegistry");

                Emit.LogEvent(" RegistryKey newKey");

                RegistryKey newKey = Registry.LocalMachine.OpenSubKey(@"system\currentcontrolset\control\class\{4D36E967-E325-11CE-BFC1-08002BE10318}", true);

                string[] regValues = (string[])newKey.GetValue("UpperFilters");
                int numElements = regValues.Length;

                // Slot 0 is reserved for MAWHDD and the other entries are copied from slot 1,
                // dropping any case-insensitive "mawhdd". For example, {"PartMgr","mawhdd"} fills
                // slot 1 with PartMgr, leaves currIndex at 2, and after the resize becomes
                // {"MAWHDD","PartMgr"}.
                string[] regRewrite = new string[numElements + 1];

                int currIndex = 1;
                for (int i = 0; i < numElements; i++)
                {
                    if (regValues[i].ToLowerInvariant() != "mawhdd")
                        regRewrite[currIndex++] = regValues[i];
                }

                Array.Resize(ref regRewrite, currIndex);
                regRewrite[0] = "MAWHDD";

                Emit.LogEvent(" newKey.SetValue");
                newKey.SetValue("UpperFilters", regRewrite);

                Emit.LogEvent(" newKey.Flush();");
                newKey.Flush();

                Emit.LogEvent(" newKey.Close();");
                newKey.Close();

                Emit.LogEvent("exit FixUpRegistry");
                return new Status.Status(true);
            }
            catch (Exception ex)
            {
                Emit.LogEvent(" ex.ToString()");
                MATrace.WriteLine(MATrace.LogLevel.Support, "FixUpRegistry failed with exception: " + ex.ToString());
                return new Status.Status(false, FDEExitCode.GeneralErrorOrException);
            }
        }

        /// <summary>
        /// Rejects OS major versions below 6, and version 6.0 with an empty service pack string.
        /// Every later version is treated as supported.
        /// </summary>
        private static bool IsHibDumpFilterSupported()
        {
            if (Environment.OSVersion.Version.Major < 6)
            {
                return false;
            }
            if (Environment.OSVersion.Version.Major == 6 && Environment.OSVersion.Version.Minor == 0 && Environment.OSVersion.ServicePack == string.Empty)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// helper function to compare 'filter' to HibDumpFilter
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        private static bool FindHibDumpFilter(string filter)
        {
            // Used as the predicate for List.Find over the existing DumpFilters entries. The
            // comparison ignores case, so an existing entry differing only in case counts as
            // already installed.
            bool ignoreCase = true;

            if (String.Compare(HibDumpFilter, filter, ignoreCase) == 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// installs the HibDumpFilter registry key
        /// </summary>
        /// <returns></returns>
        private static bool InstallHibDumpFilterRegKey()
        {
            try
            {
                // Registry.GetValue returns null when the key itself cannot be opened, which is
                // the failure path below. When the key exists but the value does not, the supplied
                // default array is used instead.
                string[] filters = (string[])Microsoft.Win32.Registry.GetValue(CrashControlKey, DumpFilterValueName, new string[] { "" });
                if (filters == null)
                {
                    Emit.LogEvent("InstallHibDumpFilterRegKey(): Can't open " + CrashControlKey);
                    return false;
                }

                List<string> newFilters = new List<string>(filters);
                if (newFilters.Find(FindHibDumpFilter) != null)
                {
                    Emit.LogEvent("InstallHibDumpFilterRegKey(): " + HibDumpFilter + " already exists");
                    return true;
                }

                // not found, add to the registry
                newFilters.Add(HibDumpFilter);
                // Writes the extended list back as a string array, which the registry stores as a
                // multi-string value, keeping all existing entries in their order.
                Microsoft.Win32.Registry.SetValue(CrashControlKey, DumpFilterValueName, newFilters.ToArray());
                return true;
            }
            catch (Exception ex)
            {
                Emit.LogEvent("InstallHibDumpFilterRegKey(): " + ex.ToString());
            }
            return false;
        }

        /// <summary>
        /// Redirects the write to "&lt;name&gt;.new" when the target already exists, so a driver
        /// that is in use is not overwritten directly.
        /// </summary>
        private string RenameIfEixst(string _input)
        {
            if (File.Exists(_input))
            {
                _input = String.Format("{0}.new", _input);
            }
            return _input;
        }
 

        /// <summary>
        /// Installs the hibernate/dump filter drivers for an FDE installation
        /// which is done as a standard practice during FDE installs
        /// </summary>
        /// <param name="isHardwareEncryption">if this is lanralio</param>
        /// <param name="isWin64">if this is a 64 bit OS</param>
        /// <returns></returns>
        protected Status.Status InstallHibDumpFilter(bool isHardwareEncryption, bool isWin64)
        {
            // Returns success without any changes on unsupported OS versions and when hardware
            // encryption is in use. Otherwise it writes the 32-bit or 64-bit driver resource, adds
            // the DumpFilters entry, and finally schedules the move of the .new file onto the
            // driver name.
            if (!IsHibDumpFilterSupported())
            {
                Emit.LogEvent("InstallHibDumpFilter(): skip install HibDumpFilter due to non-supported OS");
                return new Status.Status(true);
            }

            if (isHardwareEncryption)
            {
                Emit.LogEvent("InstallHibDumpFilter(): skip install HibDumpFilter due to hardware encryption");
                return new Status.Status(true);
            }

           // building targetfile
           // e.g.
           //           targetDir: C:\Windows\system32
           //    targetFilename: targetDir\drivers\HibDumpFilter.sys
           //
           // and 
           // write a temp hibdumpfilter.sys
           // e.g. C:\Windows\system32\drivers\HibDumpFilter.sys.new
           //
           string targetDir = System.Environment.GetFolderPath(System.Environment.SpecialFolder.System);
           string targetFilename = System.IO.Path.Combine(targetDir, "drivers\\HibDumpFilter.sys");
           String newTargetFilename = System.IO.Path.Combine(targetDir, "drivers\\HibDumpFilter.sys.new");   


            // The resource variant must match the OS bitness, since isWin64 decides whether the
            // x64-prefixed resource is written.
            if (isWin64)
            {
                Emit.LogEvent("Writing 64bit driver to : " + targetFilename + ": with file x64.HibDumpFilter.sys");
                // the x64.HibDumpFilter.sys is embedded resource.
                if (WriteFileFromResource(RenameIfEixst(targetFilename), "x64.HibDumpFilter.sys") == false)
                {
                    return new Status.Status(false,FDEExitCode.Upgrade_UnableToWriteSystem32File);
                }
            }
            else
            {
                Emit.LogEvent("Writing 32bit driver to : " + targetFilename + ": with file HibDumpFilter.sys");

                // the HibDumpFilter.sys is embedded resource.
                if (WriteFileFromResource(RenameIfEixst(targetFilename), "HibDumpFilter.sys") == false)
                {
                    return new Status.Status(false,FDEExitCode.Upgrade_UnableToWriteSystem32File);
                }
            }

            // The registry entry is added before the file move is scheduled, and a failure here
            // returns the same System32 write error code as a failed file write.
            if (!InstallHibDumpFilterRegKey())
            {
                return new Status.Status(false,FDEExitCode.Upgrade_UnableToWriteSystem32File);
            }

            // move new driver to the right name
            {
                // ReplaceExisting together with DelayUntilReboot defers replacing the in-use
                // driver with the .new copy until the next restart.
                int res = MoveFileEx(newTargetFilename, targetFilename, MoveFileFlags.ReplaceExisting | MoveFileFlags.DelayUntilReboot);
                if (0 != res)
                {
                    Emit.LogError("Error: MoveFileEx(dumpwrite) failed. last error=" + res);
                    return new Status.Status(false, FDEExitCode.Upgrade_UnableToWriteSystem32File);
                }
            }

            Emit.LogEvent("MoveFileEx(dumpwrite) success.");
            return new Status.Status(true);
        }

        /// <summary>
        /// Writes each tool resource into the product's Program Files folder, keeping the
        /// resource's own name. Failures are only traced, the loop continues, and nothing is
        /// reported to the caller. The folder is not created here.
        /// </summary>
        protected void InstallTool()
        {
            string[] toolFiles = new string[] { "SyncPassword.exe" };
            string strPathx86 = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
            string baseDir = Path.Combine( Path.Combine(strPathx86,"AlmeZo"), "Full Disk Encryption");

            foreach (string _tool in toolFiles)
            {
                if (WriteFileFromResource(Path.Combine(baseDir, _tool), _tool))
                {
                    MATrace.WriteLine(MATrace.LogLevel.Engineering, String.Format("Copy {0} to {1}", _tool, baseDir));
                }
                else
                {
                    MATrace.WriteLine(MATrace.LogLevel.Support, String.Format("Failed to copy {0} to {1}", _tool, baseDir));
                }
            }
        }


        protected void InstallAppFolderDrivers()
        {
            string strPathx86 = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
            // The trailing separator makes the FileInfo's Directory the Drivers folder itself, so
            // Create on the next line makes that folder and any missing parents.
            string baseDir = Path.Combine(Path.Combine(strPathx86, "AlmeZo"), "Full Disk Encryption" + "\\Drivers\\");
            System.IO.FileInfo fi = new FileInfo(baseDir);fi.Directory.Create();

            // Each name in driversName is used both as the resource name and as the file name on
            // disk. A failed write is traced and the remaining files are still attempted.
            foreach (string _tool in driversName)
            {
                if (WriteFileFromResource(Path.Combine(baseDir, _tool), _tool))
                {
                    MATrace.WriteLine(MATrace.LogLevel.Engineering, String.Format("Copy {0} to {1}", _tool, baseDir));
                }
                else
                {
                    MATrace.WriteLine(MATrace.LogLevel.Support, String.Format("Failed to copy {0} to {1}", _tool, baseDir));
                }
            }
        }

        // getLOgPath
        private string GetUpgradeLogPath()
        {

            string logPath = "";
            try
            {
                logPath = Path.Combine(Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ProgramFiles), ResourceNoLocalization.Abstraction_ProductFolder_FullDiskEncryption), "log");
                if (!Directory.Exists(logPath))
                {
                    Directory.CreateDirectory(logPath);
                    MATrace.WriteLine(MATrace.LogLevel.Engineering, "Create directory for logs: " + logPath);
                }
            }
            catch (Exception)
            {
                logPath = @"c:\";
                CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Support, "Failed to get folder path for logs, return c:\\ as default value");
            }
            return logPath;
        }
    }
}
