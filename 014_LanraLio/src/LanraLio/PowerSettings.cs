namespace LanraLio
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Text.RegularExpressions;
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
        private const string FastStartupKey = @"SYSTEM\CurrentControlSet\Control\Session Manager\Power";
        private const string FastStartupValue = "HiberbootEnabled";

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

        /// <summary>
        /// Turns off Windows fast startup (a hybrid shutdown would skip the preboot); true when it was on.
        /// </summary>
        public static bool DisableFastStartup()
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(FastStartupKey, true))
            {
                if (key == null || Convert.ToInt32(key.GetValue(FastStartupValue, 0)) == 0)
                {
                    return false;
                }
                key.SetValue(FastStartupValue, 0, RegistryValueKind.DWord);
                CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Info, "Fast startup disabled");
                return true;
            }
        }

        /// <summary>
        /// Gives back the standby that SavePowerSetting/DisableStandby took: imports the saved power scheme and makes it active.
        /// </summary>
        public static void DelSleepStopper()
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(CydaNia.ProductInfo.VELNENOR_REG_SUB_KEY_ROOT, true))
            {
                string savedScheme = key == null ? null : key.GetValue(CydaNia.ProductInfo.VELNENOR_REG_SAVE_POWERSETTING_WHEN_INSTALL) as string;
                if (string.IsNullOrEmpty(savedScheme))
                {
                    return;
                }
                if (File.Exists(savedScheme))
                {
                    Match importedScheme = Regex.Match(RunPowerCfg("/import \"" + savedScheme + "\"") ?? string.Empty, @"[0-9a-fA-F]{8}-(?:[0-9a-fA-F]{4}-){3}[0-9a-fA-F]{12}");
                    if (importedScheme.Success)
                    {
                        RunPowerCfg("/setactive " + importedScheme.Value);
                    }
                }
                key.DeleteValue(CydaNia.ProductInfo.VELNENOR_REG_SAVE_POWERSETTING_WHEN_INSTALL, false);
            }
        }

        /// <summary>
        /// Runs powercfg; gives back what it printed, or null when it failed.
        /// </summary>
        private static string RunPowerCfg(string arguments)
        {
            ProcessStartInfo psi = new ProcessStartInfo();
            psi.FileName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System), "powercfg.exe");
            psi.Arguments = arguments;
            psi.UseShellExecute = false;
            psi.CreateNoWindow = true;
            psi.RedirectStandardOutput = true;
            using (Process p = Process.Start(psi))
            {
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Info, "powercfg " + arguments + " returned " + p.ExitCode);
                return p.ExitCode == 0 ? output : null;
            }
        }
    }
}
