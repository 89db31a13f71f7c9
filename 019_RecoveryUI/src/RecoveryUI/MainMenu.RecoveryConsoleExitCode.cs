namespace RecoveryUI
{
    partial class MainMenu
    {
        /// <summary>
        /// Error codes of the console's disk provisioning (kept in DiskProperty.ErrorCode and shown to the user).
        /// </summary>
        public enum RecoveryConsoleExitCode
        {
            ERROR_DUPLICATE_NAME = 73,
            ERROR_SERVER_NOT_SUPPORT = 1001,
            ERROR_UNABLE_TO_ENABLE_FDE = 1003,
            ERROR_DISK_SUPPORT = 1006,
            ERROR_GET_DISK_KEY_FAIL = 1007,
            ERROR_DISK_ALREADY_PROVISION_WITH_DUPLICATED_SN_MODEL = 1009,
            ERROR_DISK_IS_UNALLOCATED = 1010,
            ERROR_DRIVE_TRUST_NOT_SUPPORTED_IN_FDE6 = 1011,
            ERROR_CANNOT_PROVISION_SOFTWARE_DISK_WITH_HARDWARE_SYS_DISK = 1013,
            ERROR_COMMUNICATE_SERVER_FAIL = 1014,
            ERROR_FDE_UNABLE_PASS_FIPS = 1015
        }
    }
}
