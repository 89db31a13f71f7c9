using System.IO;
using CydaNia;
using FDESetup.PreInstall;

namespace FDESetup
{
    /// <summary>
    /// Checks whether FDE for BitLocker is installed: its tray program is in the product folder. Fail when it is.
    /// </summary>
    class FDEMBCheck
    {
        public CheckResult Test()
        {
            string tray = InstallActions.InstallFolder + InstallActions.TrayName;
            if (File.Exists(tray))
            {
                MATrace.WriteLine(MATrace.LogLevel.Engineering, "FDE for BitLocker is installed: " + tray);
                return CheckResult.Fail;
            }
            return CheckResult.Pass;
        }
    }
}
