using System;
using System.IO;
using System.Management;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using CydaNia;
using FDEForBitlocker;
using FDEForBitlocker.Install;
using FDESetup.PreInstall;

namespace FDESetup
{
    /// <summary>
    /// The checks before an install of FDE for BitLocker. A failed check gives its FDEExitCode; a check that cannot
    /// be made (Warn) does not stop the install.
    /// </summary>
    static class PreInstallCheck
    {
        // the FDE installer records its version here (LanraLio InstallActions.WriteVer2Reg)
        const string FDEUninstallKey = @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\";
        const byte VER_NT_WORKSTATION = 1;

        public static InstallStatus CanInstall(string[] commandline)
        {
            if (TempFolder() == CheckResult.Fail)
                return new InstallFailed("Unable to write to the temporary folder " + Path.GetTempPath(), (int)FDEExitCode.InstallTempUnwritableError);

            if (OS() == CheckResult.Fail)
                return new InstallFailed("BitLocker needs Windows Vista or later, workstation", (int)FDEExitCode.OSCheckFailed);

            if (FDE() == CheckResult.Fail)
                return new InstallFailed("Full Disk Encryption is installed", (int)FDEExitCode.FDEAlreadyInstalled);

            if (Tpm() == CheckResult.Fail)
                return new InstallFailed("No enabled TPM", (int)FDEExitCode.TPMCheckFailed);

            if (BitLocker() == CheckResult.Fail)
                return new InstallFailed("BitLocker cannot encrypt the system drive", (int)FDEExitCode.BitlockerFailed);

            return new InstallSucessful(true);
        }

        static CheckResult TempFolder()
        {
            try
            {
                string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
                File.WriteAllText(file, "FDESetup");
                File.Delete(file);
                return CheckResult.Pass;
            }
            catch (Exception e)
            {
                MATrace.WriteLine(MATrace.LogLevel.Engineering, "Temp folder: " + e.Message);
            }
            return CheckResult.Fail;
        }

        static CheckResult OS()
        {
            OSVERSIONINFOEX OSVer = new OSVERSIONINFOEX();
            OSVer.dwOSVersionInfoSize = Marshal.SizeOf(OSVer);
            if (!GetVersionEx(ref OSVer))
            {
                MATrace.WriteLine(MATrace.LogLevel.Engineering, "GetVersionEx failed: " + Marshal.GetLastWin32Error());
                return CheckResult.Fail;
            }

            MATrace.WriteLine(MATrace.LogLevel.Engineering, string.Format("OS {0}.{1} product type {2}", OSVer.dwMajorVersion, OSVer.dwMinorVersion, OSVer.wProductType));
            if (OSVer.dwMajorVersion < 6 || OSVer.wProductType != VER_NT_WORKSTATION)
                return CheckResult.Fail;
            return CheckResult.Pass;
        }

        static CheckResult FDE()
        {
            foreach (string productCode in new string[] { ProductInfo.EVDABEXUninstallGuid, ProductInfo.LanraLioUninstallGuid })
            {
                if (Registry.GetValue(FDEUninstallKey + productCode, "DisplayVersion", null) != null)
                {
                    MATrace.WriteLine(MATrace.LogLevel.Engineering, "FDE is installed: " + productCode);
                    return CheckResult.Fail;
                }
            }
            return CheckResult.Pass;
        }

        static CheckResult Tpm()
        {
            try
            {
                ManagementObjectSearcher searcher = new ManagementObjectSearcher(@"root\CIMV2\Security\MicrosoftTpm", "SELECT * FROM Win32_Tpm");
                foreach (ManagementObject tpm in searcher.Get())
                {
                    if (tpm["IsEnabled_InitialValue"] != null && (bool)tpm["IsEnabled_InitialValue"])
                        return CheckResult.Pass;
                }
                return CheckResult.Fail;
            }
            catch (Exception e)
            {
                MATrace.WriteLine(MATrace.LogLevel.Engineering, "TPM check: " + e.Message);
            }
            return CheckResult.Warn;
        }

        static CheckResult BitLocker()
        {
            try
            {
                // the system drive is the operating-system volume (VolumeType 0)
                ManagementObjectSearcher searcher = new ManagementObjectSearcher(@"root\CIMV2\Security\MicrosoftVolumeEncryption", "SELECT * FROM Win32_EncryptableVolume WHERE VolumeType = 0");
                if (searcher.Get().Count > 0)
                    return CheckResult.Pass;
                return CheckResult.Fail;
            }
            catch (Exception e)
            {
                MATrace.WriteLine(MATrace.LogLevel.Engineering, "BitLocker check: " + e.Message);
            }
            return CheckResult.Warn;
        }

        struct OSVERSIONINFOEX
        {
            public int dwOSVersionInfoSize;
            public int dwMajorVersion;
            public int dwMinorVersion;
            public int dwBuildNumber;
            public int dwPlatformId;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string szCSDVersion;
            public Int16 wServicePackMajor;
            public Int16 wServicePackMinor;
            public Int16 wSuiteMask;
            public byte wProductType;
            public byte wReserved;
        }

        [DllImport("kernel32.dll", SetLastError = true)]
        static extern bool GetVersionEx(ref OSVERSIONINFOEX lpVersionInfo);
    }
}
