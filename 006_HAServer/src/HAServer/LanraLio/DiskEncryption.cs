namespace CydaNia.LanraLio
{
    /// <summary>
    /// How a disk is encrypted (DiskProperty.Encryption).
    /// </summary>
    public enum DiskEncryption
    {
        None,
        Software,
        Hardware
    }
}
