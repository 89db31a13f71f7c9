using System.IO;
using CydaNia;

namespace FDESetup
{
    /// <summary>
    /// The upgrade of an installed FDE for BitLocker: the old MSI out, the MSI of this setup in. The device stays
    /// registered: its scratch space is not the MSI's and stays in the product folder for the new service.
    /// </summary>
    abstract class Upgrader
    {
        // product code of the FDE for BitLocker MSI (stubs/InstallPayload/FDEForBitlockerSetup.msi carries it)
        protected const string ProductCode = "{13A5DCB1-0B16-4392-BAFF-492ACBE0B7BC}";

        public abstract int Start();

        protected int UninstallOldMSI()
        {
            string log = Path.Combine(Path.GetTempPath(), "FDEForBitlocker.uninstall.log");
            int exitCode = InstallActions.RunMsiexec("/norestart /qn /x " + ProductCode + " /l*v \"" + log + "\"");
            if (exitCode == 0 || exitCode == 3010)
            {
                return (int)FDEForBitlocker.FDEExitCode.NoError;
            }

            MATrace.WriteLine(MATrace.LogLevel.Support, "Unable to uninstall " + ProductCode + ": " + exitCode);
            return (int)FDEForBitlocker.FDEExitCode.Upgrade_FailedToUninstallMSI;
        }

        protected int InstallPassthroughMSI(string msi)
        {
            // msiexec runs in Program Files: the package by its full path
            msi = Path.GetFullPath(msi);
            int exitCode = InstallActions.RunMsiexec("/i \"" + msi + "\" /norestart /quiet /qn /l*v \"" + msi + ".log\"");
            if (exitCode == 0 || exitCode == 3010)
            {
                return (int)FDEForBitlocker.FDEExitCode.NoError;
            }

            MATrace.WriteLine(MATrace.LogLevel.Support, "Unable to install " + msi + ": " + exitCode);
            return (int)FDEForBitlocker.FDEExitCode.Upgrade_UnableToInstallNewMSI;
        }
    }
}
