namespace CydaNia.LanraLio
{
    /// <summary>
    /// Encryption found on a disk (DiskInfo.Type); FullSoftware and ShortSoftware are the values
    /// 1 and 2 that the scratch-space library's CheckSoftwareEncryption returns for them.
    /// </summary>
    public enum DiskType
    {
        Others = 0,
        FullSoftware = 1,
        ShortSoftware = 2,
        Hardware = 3
    }
}
