using System.Resources;

namespace LanraLio
{
    /// <summary>
    /// Members carry explicit numbers, so reordering lines is harmless but renumbering changes what
    /// callers receive. Only NoError is zero; every other value is negative.
    /// </summary>
    public enum FDEExitCode : int
    {
        NoError = 0,
        GeneralErrorOrException = -1,
        UserNotAllowedToUnintall = -2,
        InvalidUsernameOrPassword = -3,
        InvalidCommandLine = -4,
        AlreadyInstalled = -5,
        MSIInstallFailed = -6,
        FailedToInstallPreboot = -7,
        UnpackFailed = -8,
        InstallTempUnwritableError = -9,
        DecryptionRequired = -10, /* This is returned when a tempering with PBA is detected */
        FIPSInstallFailed = -11,  /* Install failed because of fips policy issue such as RSA key is not in FIPS mode */
        UserCancel = -12,  /* User cancel the install */
        PrecheckChecksOrPreparationsFailed = -13,
        DiskInfoIsUnknown = -14, /* The disk type cannot be detected. This could cause some internal errors in setting disk key / password */
        /// <summary>
        /// The upgrade path reports this same condition as -25.
        /// </summary>
        Install_DriveTrustDiskIsNotSupportedInFDE6 = -15, /* denotes that installation of FDE6.0 is not supported when DriveTrust Disk is present */
        Invalid_Starting_Sector = -16, /* Invalid value or absence of value registry entry "HKEY_LOCAL_MACHINE\\SYSTEM\\CurrentControlSet\\Services\\LanraLio\\StartingSector" */
        Install_SystemSedWithUEFIIsNotSupported = -17,
        Install_BBSdevicePathNotSupported = -18,
        DriverIsRunning_NeedReboot = -19, /* needs reboot: trying to upgrade but old driver is still loaded in memory of kernel; */
        UEFI_Boot_FILE_Exist = -20, /* FDE install is failed because the uefi boot located at /efi/BOOT is already inuse. */
        /// <summary>
        /// WipeSED codes start at -64, below the install codes (-1 to -20) and the upgrade codes
        /// (-25 to -61), so no two members share a value.
        /// </summary>
        WipeSED_FailedPleaseSpecifyAPSID = -64,
        WipeSED_PSIDMustBe32Characters = -65,
        WipeSED_PlatformNotSupported = -66,
        WipeSED_IncorrectPSID = -67,
        /// <summary>
        /// Although named NoError, this value is negative and sits inside the WipeSED range, so a
        /// check for zero alone counts it as a failure.
        /// </summary>
        SEDNoErrorShutdownRequired = -68,
        WipeSED_FailedPleaseSpecifyADisk = -69,
        WipeSED_IncorrectDisk = -70,

        /* denote upgrade error codes, MUST BE KEPT IN-SYNC */
        Upgrade_Exception = -32,
        Upgrade_FDENotInstalled = -33,
        Upgrade_UnableToDetectVersion = -34,
        Upgrade_UnsupportedVersion = -35,
        Upgrade_UnableToStopService = -36,
        Upgrade_UnableToStopProcess = -37,
        Upgrade_UnableToWritetoSystem32 = -38,
        Upgrade_UnableToReleaseKernel = -39,
        Upgrade_UnableToAccessDRSPInstall = -40,
        Upgrade_UnableToWriteProgramfilesFile = -41,
        Upgrade_UnableToWriteSystem32File = -42,
        Upgrade_UnableToUpgradeCurrentXML = -43,
        Upgrade_UnableToWritetoBootImage = -44,
        Upgrade_UnableToWritetoMAloader = -45,
        Upgrade_UnableToWritetoMAPreloader = -46,
        Upgrade_UnableToUpgradePreboot = -47,
        Upgrade_RebootRequired = -48,
        Upgrade_ShutdownRequired = -49,
        Upgrade_UnableToWriteToTempFolder = -50,
        Upgrade_UnableToInstallNewMSI = -51,
        Upgrade_FailedToUninstallMSI = -52,
        Upgrade_ScratchSpaceNotFound = -53,
        Upgrade_UnableToWriteToUEFIBoot = -54,
        Upgrade_UnableToWriteToUEFIPartition = -55,
        /// <summary>
        /// Values -57, -62 and -63 have no member.
        /// </summary>
        Upgrade_UnableToGetDeviceId = -56,
        /* SEDs - D - disk - driveTrust disk install: Not Supported in FDE6 */
        Upgrade_DriveTrustDiskIsNotSupportedInFDE6 = -25,

        /* SEDs - H - Host password -Begin*/
        Upgrade_UnableToChangeCredForSEDSystemDisk_ = -58,
        Upgrade_UnableToChangeCredForSEDDataDisk_ = -59,
        Upgrade_UnableToConnectService_ = -60,
        Upgrade_UnableToGetKnownDiskList_ = -61,
        /* SEDs - H - Host password -End*/
    };
}
