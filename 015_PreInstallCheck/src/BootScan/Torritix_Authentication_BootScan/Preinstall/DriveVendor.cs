/*
 * Vendor codes run from -1 (NotDetect) upward; End takes value 5.
 */
namespace PreInstallCheck
{
    public enum DriveVendor
        {
            NotDetect = -1,
            NotSupport,
            Seagate,
            SanDisk,
            Toshiba,
            Intel,
            End
        }
}
