using System;
using System.Windows.Forms;
using System.Resources;
using System.ServiceProcess;
using Microsoft.Win32;
using System.Runtime.Remoting;
using LanraLio;
using Console = System.Console;
using System.Management;


namespace LanraLio
{
  /// <summary>
  /// These values are used as the process exit code, so renumbering a member changes what callers
  /// of the installer see. Only the number matters, not the order of declaration. Failures are
  /// negative, so an unsigned reader sees -1 as 4294967295 (0xFFFFFFFF). C# accepts two members
  /// with the same value without complaint, so check a new value against every block before adding
  /// it.
  /// </summary>
  public enum FDEExitCode
  {
    /// <summary>
    /// Only this member is zero; every other member is negative.
    /// </summary>
    NoError = 0,                        // Success exit code
    GeneralErrorOrException = -1,       // Some general unexpected error or an exception was thrown
    UserNotAllowedToUnintall = -2,      // User is not allowed to uninstall the app for some reason
    InvalidUsernameOrPassword = -3,     // The username or password credentials are invalid
    InvalidCommandLine = -4,            // Invalid command line specified in a silent install
    AlreadyInstalled = -5,              // Installing failed because the app is already installed
    MSIInstallFailed = -6,              // The MSI failed to install on the workstation
    FailedToInstallPreboot = -7,        // The preboot failed to install
    UnpackFailed = -8,                  // Failed to unpack needed components out of the setup file
    InstallTempUnwritableError = -9,    // The Windows temp directory isn't writable (can't unpack components)
    DecryptionRequired = -10,           // Can't uninstall because the disk needs to be decrypted first
    FIPSInstallFailed = -11,            // FIPS was detected and forcing us to exit.  Can't legally install at that point.
    UserCancel = -12,                   // User cancelled from the install dialog
    PrecheckChecksOrPreparationsFailed = -13, // A prechecks such as "CanSED" failed   or preparation could not be done, such as "PackMsi" failed.
    DiskInfoIsUnknown = -14,            // Disk info is unknown. Could not get FDE properties, then try to get from known disk list.
    Install_DriveTrustDiskIsNotSupportedInFDE6 = -15,    // PBA upgrade fails because it contains DriveTrust disk, which is not supported in FDE 6.0.
    Invalid_Starting_Sector = -16,      // Disk is unefficiently utilized / unsupported disk, has invalid starting sector.
    Install_SystemSedWithUEFIIsNotSupported = -17, // PBA upgrade fails because it contains System disk, and currently system disk and UEFI firmware is not allowed in FDE 6.0.
    Install_BBSdevicePathNotSupported = -18, // PBA upgrade fails because it contains BBS device path which is not supported in FDE 6.0.
    DriverIsRunning_NeedReboot = -19,   // Fail to install because Windows driver fails to unload. It is required to reboot to finish the installation.
    UEFI_Boot_FILE_Exist = -20,         // UEFI boot file already exist, FDE does not allow to exist in default location.
    /// <summary>
    /// WipeSED codes take -64 to -70, below the upgrade block, so the two blocks do not overlap.
    /// </summary>
    WipeSED_FailedPleaseSpecifyAPSID = -64,   // Did not give a PSID to the command line during a WipeSED operation
    WipeSED_PSIDMustBe32Characters = -65,   // PSID Was not the correct size during a WipeSED operation
    WipeSED_PlatformNotSupported = -66,   // WipeSED not supported on this platform
    WipeSED_IncorrectPSID = -67,   // PSID is incorrect
    /// <summary>
    /// Despite the name, this is negative like the failures, so a test for equality with NoError
    /// treats it as a failure.
    /// </summary>
    SEDNoErrorShutdownRequired = -68,   // Initial check passed, but we must shutdown before doing the WipeSED operation
	WipeSED_FailedPleaseSpecifyADisk = -69,   // Did not give a disk to the command line during a WipeSED operation
    WipeSED_IncorrectDisk = -70,   // Incorrect disk to the command line during a WipeSED operation


    /// <summary>
    /// Upgrade codes run from -32 to -61. They are listed after the WipeSED block although they sit
    /// numerically above it.
    /// </summary>
    Upgrade_Exception = -32,                                   // An exception was thrown during the upgrade
    Upgrade_FDENotInstalled = -33,                             // The application trying to upgrade isn't installed
    Upgrade_UnableToDetectVersion = -34,                       // Can't detect the currently installed version of the app
    Upgrade_UnsupportedVersion = -35,                          // The upgrade does not support this version of the app
    Upgrade_UnableToStopService = -36,                         // Can't stop the resident service
    Upgrade_UnableToStopProcess = -37,                         // Can't stop the running process
    Upgrade_UnableToWritetoSystem32 = -38,                     // Can't write new DLLs to the System32 folder
    Upgrade_UnableToReleaseKernel = -39,                       // Can't install the correct kernel
    Upgrade_UnableToAccessDRSPInstall = -40,                   // Can't access the DriveSecPrep installation executable
    Upgrade_UnableToWriteProgramfilesFile = -41,               // Can't access the Program Files directory for some reason
    Upgrade_UnableToWriteSystem32File = -42,                   // Can't write new files to the System32 folder
    Upgrade_UnableToUpgradeCurrentXML = -43,                   // Can't write new version of xml file to the Program Files folder
    Upgrade_UnableToWritetoBootImage = -44,                    // Can't write to the BootImage partition on the hard disk
    Upgrade_UnableToWritetoMAloader = -45,                     // Can't write the loader image to the boot sector of the hard disk
    Upgrade_UnableToWritetoMAPreloader = -46,                  // Can't write the preloader image to the boot sector of the hard disk
    Upgrade_UnableToUpgradePreboot = -47,                      // Upgrading the preboot failed
    Upgrade_RebootRequired = -48,                              // This upgrade requires a reboot
    Upgrade_ShutdownRequired = -49,                            // This upgrade requires a shutdown
    Upgrade_UnableToWriteToTempFolder = -50,                   // Can't unpack file to temporary location
    Upgrade_UnableToInstallNewMSI = -51,                       // Failed to install replacement FDE MSI
    Upgrade_FailedToUninstallMSI = -52,                        // Unable to uninstall current FDE MSI
    Upgrade_ScratchSpaceNotFound = -53,                        // Can't get the bootimage scratchspace
    Upgrade_UnableToWriteToUEFIBoot = -54,                     // Can't write to the UEFI EfiBoot partition on a UEFI hard disk
    Upgrade_UnableToWriteToUEFIPartition = -55,                // Can't write to the UEFI partition on a UEFI hard disk
    Upgrade_UnableToGetDeviceId = -56,                         // Can't get the device id
    /// <summary>
    /// Its value falls between the install block and the upgrade block, so a range test over -32 to
    /// -61 does not include it.
    /// </summary>
    Upgrade_DriveTrustDiskIsNotSupportedInFDE6 = -25,        // PBA upgrade fails because it contains DriveTrust disk, which is not supported in FDE any more.
    Upgrade_UnableToChangeCredForSEDSystemDisk_ = -58,      // Unable to change credentials for SED System disk.
    Upgrade_UnableToChangeCredForSEDDataDisk_	= -59,      // Unable to change credentials for SED Data disk.
    Upgrade_UnableToConnectService_ = -60,                  //Unable to connect service
    /// <summary>
    /// No member uses -57, and none uses -21 to -31 other than -25.
    /// </summary>
    Upgrade_UnableToGetKnownDiskList_ = -61,                //Unable to get known disk list
  }

}
