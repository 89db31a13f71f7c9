namespace LanraLio
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using Microsoft.Win32;

    /// <summary>
    /// Power settings FDE changes on a device with a self-encrypting drive: standby (S3) would leave the drive
    /// locked on resume, so standby is turned off with powercfg; the power scheme in use before is exported first
    /// (PowerSetting.pow beside the program, its path kept in the registry value SavePowerSettingWhenInstall)
    /// so that uninstall can import it again.
    /// </summary>
    public static class PowerSettings
    {
        private const string SavedPowerSchemeFile = "PowerSetting.pow";

        public static void DisableStandby()
        {
            RunPowerCfg("/change standby-timeout-ac 0");
            RunPowerCfg("/change standby-timeout-dc 0");
        }

        public static void SavePowerSetting()
        {
            string savedScheme = Path.Combine(
                Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), SavedPowerSchemeFile);
            if (File.Exists(savedScheme))
            {
                File.Delete(savedScheme);
            }
            RunPowerCfg("/export \"" + savedScheme + "\" SCHEME_CURRENT");

            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(CydaNia.ProductInfo.VELNENOR_REG_SUB_KEY_ROOT))
            {
                key.SetValue(CydaNia.ProductInfo.VELNENOR_REG_SAVE_POWERSETTING_WHEN_INSTALL, savedScheme);
            }
        }

        private static int RunPowerCfg(string arguments)
        {
            ProcessStartInfo psi = new ProcessStartInfo();
            psi.FileName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System), "powercfg.exe");
            psi.Arguments = arguments;
            psi.UseShellExecute = false;
            psi.CreateNoWindow = true;
            using (Process p = Process.Start(psi))
            {
                p.WaitForExit();
                CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Info, "powercfg " + arguments + " returned " + p.ExitCode);
                return p.ExitCode;
            }
        }
    }
}
