/*
 * Upgrades the preboot of an installed disk-encryption product and reports the outcome as a Status
 * carrying an exit code. Start checks that the product folder exists, stops the service and the
 * tray process, and on software-encrypted machines asks the driver to release the preboot. It then
 * extracts boot images from resources into the temp folder and passes them to a native upgrade
 * function chosen by hardware or software mode. Afterwards it deletes the temp files and records
 * the mode in the registry. A failed step returns a Status with success false and an exit code for
 * that step, and a full run ends with a reboot-required status.
 */
using System;
using System.Linq;
using System.Text;
using System.Management;
using System.Windows.Forms;
using System.IO;
using System.ServiceProcess;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.Diagnostics.Tracing;
using System.Security.Cryptography;

namespace IxveNix.UpgradeClasses
{
    using Status = IxveNix.Status.Status;

    class Upgrade_Preboot : Upgrade
    {
        //const along with needed filed names
        private const string ServiceName = "DrAService";
        private const string TrayAppName = "EVDABEX";
        private const string InstallDLLName = "DRInstall.dll";
        private string MSIName = "EVDABEX.msi";

        //private properties
        private bool is64Bit;
        /// <summary>
        /// Start sets this from IsHardware. It chooses between the software path, which uses three
        /// images, and the hardware path, which uses one.
        /// </summary>
        private bool isHardware;
        private string FDEProgramFilesDir;
        private string WindowsSystem32Dir;

        //DLL calls
        [DllImport("FDEUpgrade.dll", CharSet = CharSet.Unicode)]
        public static extern int DriverReleaseKernel();

        //DLL calls
        [DllImport("FDEUpgrade.dll", CharSet = CharSet.Unicode)]
        public static extern int UpgradeFDE_312(
            [MarshalAs(UnmanagedType.LPWStr)]string PrebootImage,
            [MarshalAs(UnmanagedType.LPWStr)]string Stage2Image,
            [MarshalAs(UnmanagedType.LPWStr)]string MBRImage,
            [MarshalAs(UnmanagedType.LPWStr)]string CurrentPrebootFile, byte[] devId, byte[] bootOption, int LengthOfBootOption);

        /// <summary>
        /// Unlike UpgradeFDE_312, which takes wide strings, this entry point receives its single
        /// image path marshalled as an ANSI string.
        /// </summary>
        [DllImport("FDEUpgrade.dll", CharSet = CharSet.Ansi)]
        public static extern int UpgradeFDE_SYSTEM_SED(
           [MarshalAs(UnmanagedType.LPStr)]string PrebootImage);

        //public method called by updater
        public override Status Start()
        {
            UI.Emit.LogEvent("Starting 5.0.0 upgrade");

            //osversion
            is64Bit = IsWindows64;
            if (is64Bit)
                UI.Emit.LogEvent("This is seen as a 64bit OS");
            else
                UI.Emit.LogEvent("This is seen as a 32bit OS");

            //#1 Determine if upgradeable
            string ProgramFilesFolder = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
            // The product folder is two levels below Program Files. If it is absent, there is
            // nothing to upgrade, and Start returns before touching the service.
            string FDEFolder = System.IO.Path.Combine(System.IO.Path.Combine(ProgramFilesFolder, "AlmeZo"), "Full Disk Encryption");

            //check for FDE directory
            if (System.IO.Directory.Exists(FDEFolder))
                FDEProgramFilesDir = FDEFolder;
            else
                return new Status(false, LanraLio.FDEExitCode.Upgrade_FDENotInstalled);

            UI.Emit.LogEvent("Located programs as: " + FDEProgramFilesDir);

            //we know it's upgradable here, stop the service
            if (StopService(ServiceName) == false)
                return new Status(false, LanraLio.FDEExitCode.Upgrade_UnableToStopService);

            //we know it's upgradable here, kill the process
            if (EndProcess(TrayAppName) == false)
            {
                // The service was already stopped by this point. It is restarted before reporting
                // the failure, so the product is left running as it was.
                StartService(ServiceName);
                return new Status(false, LanraLio.FDEExitCode.Upgrade_UnableToStopProcess);
            }

            WindowsSystem32Dir = Environment.GetFolderPath(Environment.SpecialFolder.System);
            UI.Emit.LogEvent("Located system32 dir as: " + WindowsSystem32Dir);

            //determine itf hardware
            isHardware = IsHardware;
            if (isHardware)
                UI.Emit.LogEvent("This device is using hardware.");
            else
                UI.Emit.LogEvent("This device is using software.");

            int apiRet;
            if (isHardware == false)
            {
                try
                {
                    //ask the driver to release the preboot
                    UI.Emit.LogEvent("Requesting the driver release the preboot");
                    // A negative result means the driver did not release the preboot. Zero or any
                    // positive value is treated as released.
                    apiRet = DriverReleaseKernel();
                    if (apiRet < 0)
                    {
                        UI.Emit.LogError("Driver did not release the preboot.");
                        StartService(ServiceName);
                        return new Status(false, LanraLio.FDEExitCode.Upgrade_UnableToReleaseKernel);
                    }
                    else
                        UI.Emit.LogEvent("Driver has released the preboot");
                }
                catch (Exception ex)
                {
                    UI.Emit.LogError(ex);
                    StartService(ServiceName);
                    // An exception here, such as the native library failing to load, gets a
                    // different exit code from a negative return value.
                    return new Status(false, LanraLio.FDEExitCode.Upgrade_UnableToAccessDRSPInstall);
                }
            }

            // The three images go to fixed names in the temp folder. Only the preboot image is
            // extracted and used on the hardware path.
            string path = Path.GetTempPath();
            string truePrebootBootPath = Path.Combine(path, "preboot");
            string trueStage2BootPath = Path.Combine(path, "stage2");
            string trueStage1BootPath = Path.Combine(path, "stage1");

            //try to write the preboot image
            if (!WriteFileFromResource(truePrebootBootPath, "BootImage"))
            {
                return new Status(false, LanraLio.FDEExitCode.Upgrade_UnableToWritetoBootImage);
            }

            if (isHardware == false)
            {
                //try to write the Stage 2 Image
                if (!WriteFileFromResource(trueStage2BootPath, "MAloader"))
                {
                    // When a later write fails, the images already extracted are deleted so no
                    // boot images are left behind in temp.
                    if (File.Exists(truePrebootBootPath))
                        File.Delete(truePrebootBootPath);

                    return new Status(false, LanraLio.FDEExitCode.Upgrade_UnableToWritetoMAloader);
                }

                //try to write the Stage 1 image
                if (!WriteFileFromResource(trueStage1BootPath, "MAPreLoader"))
                {
                    if (File.Exists(truePrebootBootPath))
                        File.Delete(truePrebootBootPath);

                    if (File.Exists(trueStage2BootPath))
                        File.Delete(trueStage2BootPath);

                    return new Status(false, LanraLio.FDEExitCode.Upgrade_UnableToWritetoMAPreloader);
                }

                //Get boot options string from LanraLio.BootOption for the MBR disk format
                UI.Emit.LogEvent("Calling preboot upgrade.");
                // The boot option string becomes ASCII bytes with no terminator, so its length is
                // passed separately. The device id argument is null.
                string bootOption = LanraLio.BootOption.GetBootOptionByDiskFormat(LanraLio.DiskFormat.MBR);
                byte[] bOptionsAsBytes = System.Text.Encoding.ASCII.GetBytes(bootOption);
                // MAKernelFile is passed as the current preboot file. A return value of 0 means
                // success.
                apiRet = UpgradeFDE_312(truePrebootBootPath, trueStage2BootPath, trueStage1BootPath, MAKernelFile, null, bOptionsAsBytes, (int)bOptionsAsBytes.Length);

                //kill the temp files....
                if (File.Exists(truePrebootBootPath))
                    File.Delete(truePrebootBootPath);
                if (File.Exists(trueStage2BootPath))
                    File.Delete(trueStage2BootPath);
                if (File.Exists(trueStage1BootPath))
                    File.Delete(trueStage1BootPath);

                if (apiRet != 0)
                {
                    UI.Emit.LogError("Preboot upgrade failed with " + apiRet);
                    return new Status(false, LanraLio.FDEExitCode.Upgrade_UnableToUpgradePreboot);
                }
                else
                    UI.Emit.LogEvent("Preboot upgrade complete.");

                // This is reached only after a successful software upgrade, so the registry stays
                // unchanged when the native call fails.
                setIsHardwareRegistry(0); //software encryption
            }
            else
            {
                UI.Emit.LogEvent("Calling hardware preboot upgrade.");
                apiRet = UpgradeFDE_SYSTEM_SED(truePrebootBootPath);

                //kill the temp files....
                if (File.Exists(truePrebootBootPath))
                    File.Delete(truePrebootBootPath);

                // This entry point reports success with 1, unlike UpgradeFDE_312, which uses 0.
                if (apiRet != 1)
                {
                    UI.Emit.LogError("Hardware Preboot upgrade failed with " + apiRet);
                    return new Status(false, LanraLio.FDEExitCode.Upgrade_UnableToUpgradePreboot);
                }
                else
                    UI.Emit.LogEvent("Preboot upgrade complete.");

                setIsHardwareRegistry(1); //hardware encryption
            }

            //reboot here is required.  we don't have to kill the EVDABEX start process
            //because it will start after the reboot
            return new Status(true, LanraLio.FDEExitCode.Upgrade_RebootRequired);

        }//end function
    }
}
