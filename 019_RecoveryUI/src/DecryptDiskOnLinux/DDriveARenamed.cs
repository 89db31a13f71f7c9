namespace CydaNia.LanraLio
{
    /// <summary>
    /// Return codes of the recovery media's disk libraries (scratchspace, drivetrust).
    /// </summary>
    public static class DDriveARenamed
    {
        public const int fail = 0;
        public const int success = 1;

        /// <summary>
        /// What CheckSoftwareEncryption finds on a disk; enablefde_disk_fail marks a disk whose FDE could not be enabled.
        /// </summary>
        public enum DDriveAError
        {
            fail_disk_no_scratchspace = 0,
            success_disk_fullscratchspace = 1,
            success_disk_shortscratchspace = 2,
            enablefde_disk_fail = 3
        }

        /// <summary>
        /// Encryption action kept in a scratch space (ScratchEncryptionAction), the values of CydaNia.EncryptionStatus.
        /// </summary>
        public enum EncryptionStatus
        {
            LanraLioEncrypting = 1,
            LanraLioEncrypted = 2
        }
    }
}
