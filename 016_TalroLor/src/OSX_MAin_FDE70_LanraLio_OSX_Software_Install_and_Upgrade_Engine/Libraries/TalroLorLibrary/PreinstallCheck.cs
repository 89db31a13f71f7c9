/*
 * Decides whether the FDE software may be installed on this machine and returns an InstallStatus
 * object describing the outcome. CanInstall first copies the native helper libraries from embedded
 * resources into the system folder. It then runs its checks in a fixed order: driver state, the
 * PreInstallCheck test suite, excluded DriveTrust disks, the UEFI device path and disk start
 * sectors, an existing preboot file, third-party installs and finally the DriveTrust drive count.
 * The first blocking condition returns. The extern declarations reach those native libraries, and
 * the other static helpers query WMI, read command-line values and test the Windows version.
 */
using Microsoft.Win32;
using System;
using System.Collections;
using System.Management;
using System.IO;
using System.Security.Cryptography;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using CydaNia;
using CydaNia.LanraLio;
using LanraLioInstall;
using System.Windows.Forms;
using PreInstallCheck;
using PreInstallCheck.Checks;

namespace LanraLioInstall
{
	public class PreinstallCheck
	{
		private const string FDEInstallLib = "FDEInstall";    // the C++ library that does the FDE SW installation

                /// <summary>
                /// Its mere presence makes CanInstall return InstallFDEAlreadyInstalled; the file's
                /// contents are not read here.
                /// </summary>
                private static readonly String MAKernelFile = @"C:\MAkernel";

                #region DLLImport
                [DllImport("drsp.dll")] public static extern int IsDriveTrust();
                /// <summary>
                /// The serial is marshalled as an ANSI string using the cdecl convention.
                /// isSystemDrive treats a return of exactly 1 as a match and any other value as no
                /// match.
                /// </summary>
                [DllImport("DRDTL.dll", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)] public static extern int IsDriveASED(string serial);
                [DllImport("DRDTL.dll", CharSet = CharSet.Ansi)] public static extern int NumberOfFDE6ExcludedDriveTrustDisk();
                [DllImport("DRDTL.dll", CharSet = CharSet.Ansi)] public static extern int NumberOf3rdPartyInstalledDisks();
                [DllImport("DRDTL.dll", CharSet = CharSet.Ansi)]
                [return: MarshalAs(UnmanagedType.I1)]
                public static extern bool IsHardwareSupported(int diskIndex);
                /// <summary>
                /// Index that CanInstall passes to IsDriverRunning and that isSystemDrive uses to
                /// build the PHYSICALDRIVE device ID for its WMI query.
                /// </summary>
                [DllImport(FDEInstallLib)]
                protected static extern int SystemPhysicalDrive();
                #endregion

                #region Exported function
                /// <summary>
                /// A nonzero return for a disk index makes IsValidStartLba report the start sector
                /// as invalid.
                /// </summary>
                [DllImport(FDEInstallLib, CharSet = CharSet.Unicode)]
                private static extern int CheckStartLBA(int diskIdx);

                [DllImport(FDEInstallLib, CharSet = CharSet.Unicode)]
                public static extern int IsUEFISystem();

                [DllImport(FDEInstallLib, CharSet = CharSet.Unicode)]
                public static extern int CheckDevPathType();

                [DllImport("drsp.dll")]
                public static extern int IsDriverRunning(int disk); //0: not running, 1: running
                #endregion

                /// <summary>
                /// Returns at the first blocking condition, so the order of the checks matters. The
                /// native libraries must be on disk before any extern below is first called,
                /// because P/Invoke loads a DLL on its first call. A non-empty appIndex overrides
                /// the value read from commandLine. An exception from the excluded-disk count fails
                /// the install. Exceptions in the test suite, the start-sector block, the
                /// preboot-file test and the third-party count are caught, and the checks go on.
                /// </summary>
                public static InstallStatus CanInstall(string[] commandLine, string appIndex)
                {
                    String sysFolder = Environment.GetFolderPath(Environment.SpecialFolder.System);
                    // The x64 or x86 builds of the same three libraries go into the same system
                    // folder. A false from WriteResourceFile is reported as missing rights to that
                    // folder.
                    if (Detect64bit.Windows64Bit)
                    {
                        if (!ResourceAccess.WriteResourceFile("x64.drsp.dll", sysFolder, false))
                        {
                            return new InstallFailed(Properties.Resources.PreinstallCheck_CanInstall_User_does_not_have_rights_to_system_folder);
                        }
                        if (!ResourceAccess.WriteResourceFile("x64.drdtl.dll", sysFolder, false))
                        {
                            return new InstallFailed(Properties.Resources.PreinstallCheck_CanInstall_User_does_not_have_rights_to_system_folder);
                        }
                        if (!ResourceAccess.WriteResourceFile("x64.FDEInstall.dll", sysFolder, false))
                        {
                            return new InstallFailed(Properties.Resources.PreinstallCheck_CanInstall_User_does_not_have_rights_to_system_folder);
                        }
                    }
                    else
                    {
                        if (!ResourceAccess.WriteResourceFile("drsp.dll", sysFolder, false))
                        {
                            return new InstallFailed(Properties.Resources.PreinstallCheck_CanInstall_User_does_not_have_rights_to_system_folder);
                        }
                        if (!ResourceAccess.WriteResourceFile("DRDTL.dll", sysFolder, false))
                        {
                            return new InstallFailed(Properties.Resources.PreinstallCheck_CanInstall_User_does_not_have_rights_to_system_folder);
                        }
                        if (!ResourceAccess.WriteResourceFile("FDEInstall.dll", sysFolder, false))
                        {
                            return new InstallFailed(Properties.Resources.PreinstallCheck_CanInstall_User_does_not_have_rights_to_system_folder);
                        }
                    }
                    // Only a return of 1 blocks the install. Per the declaration's comment, 0
                    // means not running, and any other value also lets the checks continue.
                    int driveRunning = IsDriverRunning(SystemPhysicalDrive());
                    MATrace.WriteLine(MATrace.LogLevel.Engineering, "IsDriverRunning = " + driveRunning.ToString());
                    if (driveRunning == 1)
                    {
                        return new InstallFailed(Properties.Resources.PreinstallCheck_DriverIsRunning);
                    }
                    try
                    {
                        // When the pre-check is skipped the whole suite is bypassed, and the UEFI
                        // boot check further down runs on its own instead.
                        if (!Abstraction._skipPreCheck)
                        {
                            string appval = string.Empty;
                            if (!string.IsNullOrEmpty(appIndex))
                            {
                                appval = appIndex;
                            }
                            else
                            {
                                appval = getValFromCmd(commandLine, Properties.ResourceNoLocalization.CommandLine_applicationindex);
                            }
                            
                            string preInstallReportPath = Properties.ResourceNoLocalization.PreInstallCheckReportFileName;

                          
                            PreInstallCheck.PreinstallCheck p = new PreInstallCheck.PreinstallCheck();
                            p.setAppIndex(appval);
                            PreInstallCheck.Check[] results = p.RunAllTests();
                            foreach (PreInstallCheck.Check result in results)
                            {
                                
                                // Pass and Skip never block. A Warn is tolerated only from the
                                // SCSI, Keyboard and NetworkAdapter checks, or from SED while
                                // Abstraction._forceSoftware is set. Any Fail, and any other Warn,
                                // publishes the report and stops. For example, Keyboard returning
                                // Warn is ignored, Keyboard returning Fail aborts, and SED
                                // returning Warn aborts unless _forceSoftware is set.
                                if (result.Result != PreInstallCheck.CheckResult.Pass && result.Result != PreInstallCheck.CheckResult.Skip)
                                {
                                    if (result.Result != CheckResult.Warn || (!(result is PreInstallCheck.Checks.SCSI) && !(result is PreInstallCheck.Checks.Keyboard) && !(result is PreInstallCheck.Checks.NetworkAdapter)
                                        && !(Abstraction._forceSoftware && result is PreInstallCheck.Checks.SED)))
                                    {
                                        PreInstallCheck.PreinstallCheck.PublishResults(results, preInstallReportPath);
                                        // The failing test's name and the report path fill the two
                                        // placeholders of the joined message. UI mode shows a
                                        // message box; otherwise the text goes to the console.
                                        if (Abstraction._ui)
                                        {
                                            MessageBox.Show(string.Format(Properties.Resources.ErrMsg_Precheck_failed_1 + "\n" + Properties.Resources.ErrMsg_Precheck_failed_2, result.TestName, preInstallReportPath), Properties.Resources.Abstraction_DetectAlreadyInstalled_LanraLio_);
                                        }
                                        else
                                        {
                                            Console.WriteLine(string.Format(Properties.Resources.ErrMsg_Precheck_failed_1 + "\n" + Properties.Resources.ErrMsg_Precheck_failed_2, result.TestName, preInstallReportPath));
                                        }
                                        return new InstallFailed(Properties.Resources.PreinstallChecksFailed);
                                    }
                                    
                                }

                            }
                            // The report is also written when every result passes, so it exists
                            // whether or not the suite blocked.
                            PreInstallCheck.PreinstallCheck.PublishResults(results, preInstallReportPath);
                        }

                    }
                    catch (Exception ex)
                    {
                        // An exception thrown inside the suite is shown only in UI mode and does
                        // not stop the remaining checks.
                        if (Abstraction._ui)
                        {
                            MessageBox.Show(ex.ToString(), Properties.Resources.Abstraction_DetectAlreadyInstalled_LanraLio_);
                        }
                    }

                    try
                    {
                        // FDE 6.0 doesn't support DriveTrust
                        if (0 < NumberOfFDE6ExcludedDriveTrustDisk())
                        {
                            MATrace.WriteLine(MATrace.LogLevel.Engineering, "There is one or more DriveTrust Disks which FDE 6 does not support. Skip upgrade. Errorcode = " + LanraLio.FDEExitCode.Install_DriveTrustDiskIsNotSupportedInFDE6);
                            return new InstallFailed(Properties.Resources.Upgrader_Error_Drivetrust_is_not_supported_in_this_version);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any exception here, for example a native library that cannot be loaded,
                        // ends the install with the DLL-access message rather than continuing.
                        MATrace.WriteLine(MATrace.LogLevel.Customer, "[NumberOfFDE6ExcludedDriveTrustDisk] " + ex.ToString());
                        return new InstallFailed(Properties.Resources.DisplayError_Unable_to_access_required_DLLs_);
                    }

                    try
                    {
                        // On UEFI systems a device-path type of 0 stops the install; any other
                        // value passes this step.
                        if (IsUEFISystem() == 1)
                        {
                            MATrace.WriteLine(MATrace.LogLevel.Engineering, "Don't check starting sector when system is UEFI.");
                            int devPathType = CheckDevPathType();
                            if (devPathType == 0)
                            {

                                MATrace.WriteLine(MATrace.LogLevel.Customer, "Unexpected device path type, stop install.");
                                return new InstallFailed(Properties.Resources.PreinstallCheck_Unsupport_Device_path_type);
                            }
                            
                            // This runs only when the suite above was skipped. A Fail returns the
                            // check's own Reason text.
                            if (Abstraction._skipPreCheck)
                            {
                                var check = new PreInstallCheck.Checks.CheckUEFIBoot();
                                if (CheckResult.Fail == check.RunTest())
                                {
                                    MATrace.WriteLine(MATrace.LogLevel.Customer, "Existing FDE UEFI Boot files");
                                    return new InstallFailed(check.Reason);
                                }
                            }
                        }
                        // This check runs on UEFI and non-UEFI systems alike. It gives false when
                        // any fixed disk has a bad start sector or when IsValidStartLba hits an
                        // exception.
                        if (!IsValidStartLba())
                        {
                            MATrace.WriteLine(MATrace.LogLevel.Customer, "Cannot install because of invalid starting sector");
                            return new InstallFailed(Properties.Resources.PreinstallCheck_Invalid_Starting_Sector);
                        }
                    }
                    catch (Exception ex)
                    {
                        MATrace.WriteLine(MATrace.LogLevel.Support, "Check starting sector ex: " + ex.ToString());
                        // do nothing. this is only for warning user.
                    }
                    try
                    {
                        if (File.Exists(MAKernelFile))
                        {
                            MATrace.WriteLine(MATrace.LogLevel.Support, "Cannot install because of FDE Preboot File exists.  Manually remove Preboot file.");
                            // A preboot file and third-party installs are reported as their own
                            // status types, not as InstallFailed.
                            return new InstallFDEAlreadyInstalled();
                        }
                    }
                    catch (Exception ex)
                    {
                        MATrace.WriteLine(MATrace.LogLevel.Support, "Check old Full Disk Encryption Preboot File ex: " + ex.ToString());
                    }

                    try
                    {
                        // If the native call throws, the empty catch below lets the checks go on
                        // as if no third-party disks were found.
                        int n3rdPartyInstalledDisks = NumberOf3rdPartyInstalledDisks();
                        if (n3rdPartyInstalledDisks > 0)
                        {
                            return new Install3rdPartyInstalled();
                        }
                    }
                    catch
                    {

                    }

                    // The result depends on the drive count. A count of 0 gives
                    // InstallSucessful(true), and -1 means no disk access, so the install fails.
                    // Any other count defers to IsDriveTrust. For example, with 2 drives and
                    // IsDriveTrust returning 1 the result is InstallSucessful(false); if it
                    // returns 0 the result is InstallSucessful(true).
                    int nDrives = PreInstallCheck.DRDTL.GetNumberOfDriveTrustDrives();
                    if (nDrives == 0) // no drivetrust drives - normal FDE install
                        return new InstallSucessful(true);
                    else if (nDrives == -1) // - no privelages to access disk drive - fails
                    {
                        return new InstallFailed(Properties.Resources.PreinstallCheck_CanInstall_User_does_not_have_rights_to_access_disk_drive);
                    }
                    else if (IsDriveTrust() > 0)
                        return new InstallSucessful(false);
                    else
                        return new InstallSucessful(true);
                }

                /// <summary>
                /// Get WMI information from the specified query string
                /// </summary>
                /// <param name="queryObject">Object to query</param>
                /// <param name="whereClause">Query criteria</param>
                /// <returns>Collection being returned by WMI</returns>
                protected static ArrayList GetWmiInfo(string queryObject, string whereClause)
                {
                    int i = 0;
                    ArrayList collection = new ArrayList();

                    try
                    {
                        // The WQL text is a plain concatenation, so whereClause must carry its own
                        // WHERE keyword. For example, Win32_DiskDrive plus " where DeviceID=..."
                        // yields SELECT * FROM Win32_DiskDrive  where DeviceID=....
                        ManagementObjectSearcher mgmtObjSrch = new ManagementObjectSearcher("SELECT * FROM " + queryObject + " " + whereClause);
                        foreach (ManagementObject mo in mgmtObjSrch.Get())
                        {
                            i++;

                            //publish each object's propertys/values
                            PropertyDataCollection properties = mo.Properties;
                            foreach (PropertyData propData in properties)
                            {
                                // Properties of every matching object go into one flat list, so
                                // callers cannot tell which object a given property came from.
                                collection.Add(propData);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // On a WMI error, the list collected so far is returned; it may be empty
                        // but is never null.
                        MATrace.WriteLine(MATrace.LogLevel.Support, "GetWmiInfo failed with exception: " + ex.ToString());
                    }

                    return collection;
                }

                /// <summary>
                /// Checks if the system drive is a self-encrypting drive
                /// </summary>
                /// <returns>false, if the system drive is found and is not a self-encrypting drive; otherwise true.</returns>
                public static bool isSystemDrive()
                {
                    try
                    {
                        //get drive's serial number
                        string whereClause = string.Format(" where DeviceID=\"\\\\\\\\.\\\\PHYSICALDRIVE{0}\"", SystemPhysicalDrive());
                        // The literal doubles each backslash for WQL, so for drive index 0 the
                        // query matches a DeviceID of \\.\PHYSICALDRIVE0.
                        ArrayList listSerialNo = GetWmiInfo("Win32_DiskDrive", whereClause);

                        if (listSerialNo != null && listSerialNo.Count > 0)
                        {
                            foreach (PropertyData propData in listSerialNo)
                            {
                                // Only the first SerialNumber property decides the result. If none
                                // is found, or WMI or the native call throws, the method returns
                                // true.
                                if (propData.Name == "SerialNumber")
                                {
                                    string SerialNumber = (string)propData.Value;
                                    if (1 == IsDriveASED((string)propData.Value))
                                        return true;
                                    else
                                        return false;
                                }
                            }
                        }


                    }
                    catch (Exception ex)
                    {
                        MATrace.WriteLine(MATrace.LogLevel.Support, "isSystemDrive failed with exception: " + ex.ToString());
                        return true;
                    }

                    return true;
                }

                /// <summary>
                /// Returns the rest of the first argument whose lower-cased form starts with
                /// strKey, keeping the value's original case. Only the argument is lower-cased, so
                /// matching ignores case only when strKey is itself lower-case. For example, key
                /// "-k=" and argument "-K=Ab" give "Ab". Null, empty or unmatched input gives an
                /// empty string.
                /// </summary>
                private static string getValFromCmd(string[] commandline, string strKey)
                {
                    if (commandline == null || commandline.Length == 0)
                    {
                        return string.Empty;
                    }
                    foreach (string cmdLineVar in commandline)
                    {
                        string lowerCmdLineVar = cmdLineVar.ToLowerInvariant();
                        if (lowerCmdLineVar.StartsWith(strKey))
                        {
                            return cmdLineVar.Substring(strKey.Length);

                        }
                    }
                    return string.Empty;

                }

                public static bool isWindowsServer2008orUpperPlatform()
                {
                    PreInstallCheck.Checks.OS.OSVERSIONINFOEX osVersionInfo = new PreInstallCheck.Checks.OS.OSVERSIONINFOEX();
                    // GetVersionEx needs the structure size set before the call.
                    osVersionInfo.dwOSVersionInfoSize = Marshal.SizeOf(osVersionInfo);
                    bool bResult = PreInstallCheck.Checks.OS.GetVersionEx(ref osVersionInfo);
                    if (!bResult)
                    {
                        return false;
                    }
                    // The result is true only for a non-workstation product type with major
                    // version 6 or later. For example, a server at major 6 gives true, while a
                    // server at major 5 or any workstation gives false. A failed GetVersionEx also
                    // gives false.
                    bool result = osVersionInfo.wProductType != PreInstallCheck.Checks.OS.VER_NT_WORKSTATION;
                    if (!result || osVersionInfo.dwMajorVersion < 6)
                    {
                        return false;
                    }
                    return true;
                }

                /// <summary>
                /// Every fixed disk is checked even after one fails, so each bad disk is logged.
                /// The result stays true only if CheckStartLBA returns 0 for all disks, and it is
                /// also true when no fixed disks are listed.
                /// </summary>
                public static bool IsValidStartLba()
                {
                    bool result = true;
                    try
                    {
                        List<ManagementObject> lstFixedDisks = LanraLio.Disks.ListFixedDisks();
                        foreach (ManagementObject driveInfo in lstFixedDisks)
                        {
                            int diskIdx = Int32.Parse(driveInfo.Properties["Index"].Value.ToString());
                            MATrace.WriteLine(MATrace.LogLevel.Engineering,
                              string.Format("[IsValidStartLba] index: {0}, Caption: {1}",
                                diskIdx,
                                driveInfo.Properties["Caption"].Value));
                            int iRet = CheckStartLBA(diskIdx);
                            if (iRet != 0)
                            {
                                MATrace.WriteLine(MATrace.LogLevel.Engineering, "CheckStartLBA return " + iRet);
                                result = false;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        MATrace.WriteLine(MATrace.LogLevel.Engineering, "[IsValidStartLba] ex: " + ex);
                        // Any exception, such as a failed disk listing or an unreadable Index
                        // value, counts as an invalid start sector.
                        return false;
                    }


                    return result;
                }
	}


}
