using System;
using System.Configuration.Install;
using System.IO;
using System.Text;
using Microsoft.Win32;

using LanraLio.Properties;
using CydaNia;

namespace LanraLio
{
    /// <summary>
    /// Uninstall steps of the custom action: the check that no disk still holds encrypted data, then the removal of
    /// the preboot, the drive locking and the drivers, then the clean-up.
    /// </summary>
    public class Uninstall
    {
        public enum UninstallErrors
        {
            None,
            DecryptionRequired
        }

        /// <summary>
        /// Whether FDE may be uninstalled: a disk with the FDE scratch space and encrypted data must be decrypted first.
        /// </summary>
        public UninstallErrors DoUninstallPrecheck(bool quiet)
        {
            int disks = Native.FindNumberOfDisks();
            for (int disk = 0; disk < disks; disk++)
            {
                if (Native.GetFDEDiksType(disk) >= 0 && Native.CurrentDiskBFSC(disk) > 0)
                {
                    MATrace.WriteLine(MATrace.LogLevel.Info, "Disk " + disk + ": " + Resources.Uninstall_PreformUninstall_One_or_more_disks_require_decryption_);
                    if (!quiet)
                    {
                        Console.WriteLine(Resources.UninstallPrecheck_Decryption_required_);
                    }
                    return UninstallErrors.DecryptionRequired;
                }
            }
            return UninstallErrors.None;
        }

        /// <summary>
        /// Removes the preboot, the locking of the self-encrypting drives and the drivers.
        /// </summary>
        public static void BeforeInstall(object sender, InstallEventArgs e)
        {
            MATrace.WriteLine(MATrace.LogLevel.Info, "Uninstall: removing the preboot");
            int disks = Native.FindNumberOfDisks();
            for (int disk = 0; disk < disks; disk++)
            {
                if (Native.IsHardwareEnabled(disk) && !Native.Is3rdPartyInstalledOnDisk(disk))
                {
                    MATrace.WriteLine(MATrace.LogLevel.Info, "Uninstall: DTLUnInstallByID(" + disk + ") = " + Native.DTLUnInstallByID(disk));
                }
            }

            if (Native.IsUEFISystem() == 1)
            {
                MATrace.WriteLine(MATrace.LogLevel.Info, "Uninstall: UninstallUEFIBoot = " + Native.UninstallUEFIBoot());
            }
            MATrace.WriteLine(MATrace.LogLevel.Info, "Uninstall: UnInstallPreboot = " + Native.UnInstallPreboot(Encoding.ASCII.GetBytes("{FB9E6139-C86E-4e87-A1A8-649692A46B54}")));

            DriverInstall.UninstallDriver();
            DriverInstall.UninstallHibDumpFilter();
        }

        /// <summary>
        /// Removes what the install left beside the MSI: the driver copies and the recorded version.
        /// </summary>
        public static void AfterInstall(object sender, InstallEventArgs e)
        {
            string drivers = Path.Combine(Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), "AlmeZo"), "Full Disk Encryption"), "Drivers");
            if (Directory.Exists(drivers))
            {
                Directory.Delete(drivers, true);
            }

            Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\" + ProductInfo.EVDABEXUninstallGuid, false);
            MATrace.WriteLine(MATrace.LogLevel.Info, "Uninstall: cleaned up");
        }
    }
}
