namespace CydaNia.Disk
{
    /// <summary>
    /// Disk settings of the recovery media.
    /// </summary>
    public static class DiskUtils
    {
        /// <summary>
        /// FIPS flag of a disk's scratch space (IsFIPSForced returns 1 when FIPS is forced).
        /// </summary>
        public enum EnabledFips
        {
            NotEnableFIPS = 0
        }
    }
}
