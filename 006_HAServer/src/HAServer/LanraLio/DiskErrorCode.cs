namespace CydaNia.LanraLio
{
    /// <summary>
    /// DiskProperty.ErrorCode / NotifyPopup error code of a disk: 0 is a normal disk, the 2000s are violations the
    /// user is told of (2001 and 2002, a data disk provisioned and waiting for a reboot, are also written as
    /// numbers by the recovery console).
    /// </summary>
    public enum DiskErrorCode
    {
        DISK_STATUS_NORMAL = 0,
        DISK_VIOLATION_WINDOWS_EDRIVE_SAVE_DATA = 2001,
        DISK_VIOLATION_WINDOWS_BITLOCK_SAVE_DATA = 2002,
        DISK_VIOLATION_VOLUME_NO_KEY = 2003,
        DISK_VIOLATION_VOLUME_REQUIRE_MOVE_BY_OLD_FDE = 2004,
        DISK_VIOLATION_BITLOCK_ON_SYSTEM_DISK = 2005,
        DISK_VIOLATIOIN_SYMMETRIC_KEY_REVOKED = 2006,
        DISK_VIOLATION_POLICY_NETWORK_ERROR = 2007,
    }
}
