using System;
using System.Windows.Forms;
using Microsoft.Win32;
using CydaNia;
using LanraLio;
using LanraLioInstall.Properties;
using IxveNix;
using IxveNix.UI;
using IxveNix.UpgradeClasses;

namespace LanraLioInstall
{
    /// <summary>
    /// Finds the installed FDE, its version, and runs the upgrade class made for that version.
    /// </summary>
    public class Upgrader
    {
        // InstallActions.WriteVer2Reg records the installed version here
        private static readonly string UninstallKey = @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\" + ProductInfo.EVDABEXUninstallGuid;
        private const string VersionValueName = "DisplayVersion";

        public bool allowUnsafe;

        private Version _pwdVersionForSED;

        public IxveNix.Status.Status IsFDEInstalled()
        {
            if (CurrentFDEVersion() == null)
            {
                Emit.LogEvent("FDE is not installed");
                return new IxveNix.Status.Status(false, FDEExitCode.Upgrade_FDENotInstalled);
            }
            return new IxveNix.Status.Status(true);
        }

        public Version CurrentFDEVersion()
        {
            try
            {
                string version = Registry.GetValue(UninstallKey, VersionValueName, null) as string;
                if (!string.IsNullOrEmpty(version))
                {
                    Emit.LogEvent("Installed FDE version: " + version);
                    return new Version(version);
                }
            }
            catch (Exception ex)
            {
                Emit.LogError(ex);
            }
            return null;
        }

        public void SetPwdVersionForSED(Version currentVersion)
        {
            _pwdVersionForSED = currentVersion;
            Emit.DebugEvent("SED password version: " + currentVersion);
        }

        /// <summary>
        /// The upgrade class for the installed version: the same version only rewrites the preboot.
        /// </summary>
        public Upgrade GetUpgrade(Version upgradeVersion, Version currentVersion)
        {
            if (currentVersion.Equals(upgradeVersion))
                return new Upgrade_Preboot();

            switch (currentVersion.Major)
            {
                case 3:
                    return new Upgrade_3_1_3();
                case 5:
                    return new Upgrade_5_0_0();
                case 6:
                    return new Upgrade_6_0_0();
            }

            if (allowUnsafe)
            {
                Emit.LogEvent("Unsupported version " + currentVersion + ", upgrading anyway");
                return new Upgrade_6_0_0();
            }
            return null;
        }

        public IxveNix.Status.Status Update(bool quiet, Version upgradeVersion, Version currentVersion)
        {
            Emit.LogEvent(Resources.Upgrader_Update_FDE_Upgrade_started + " " + currentVersion + " -> " + upgradeVersion);

            Upgrade upgrade = GetUpgrade(upgradeVersion, currentVersion);
            if (upgrade == null)
            {
                Emit.LogError("No upgrade for version " + currentVersion);
                return new IxveNix.Status.Status(false, FDEExitCode.Upgrade_UnsupportedVersion);
            }
            Emit.LogEvent("Upgrade class: " + upgrade.GetType().Name);

            PopupForm popup = null;
            if (!quiet)
            {
                popup = new PopupForm();
                popup.UpdateText(Resources.Upgrader_Update_FDE_Upgrade_started, Resources.Upgrader_Update_FDE_upgrade_has_begun__please_do_not_restart_your_computer_);
                popup.Show();
                Application.DoEvents();
            }

            upgrade.GUI = !quiet;
            IxveNix.Status.Status status;
            try
            {
                status = upgrade.Start();
            }
            finally
            {
                upgrade.CleanUp();
                if (popup != null)
                    popup.Close();
            }

            if (!status.Success)
                return status;

            Emit.LogEvent(Resources.Upgrader_Update_Upgrade_of_FDE_has_finished);
            string prompt = null;
            if (status.Error == FDEExitCode.Upgrade_RebootRequired)
                prompt = Resources.Upgrader_PromptForReboot;
            else if (status.Error == FDEExitCode.Upgrade_ShutdownRequired)
                prompt = Resources.Upgrader_PromptForShutdown;

            if (prompt != null)
            {
                if (quiet)
                    Console.WriteLine(prompt);
                else
                    MessageBox.Show(prompt, Resources.Upgrader_Update_FDE_upgrade_finished);
            }
            return status;
        }
    }
}
