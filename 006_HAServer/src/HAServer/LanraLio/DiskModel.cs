namespace CydaNia.LanraLio
{
    /// <summary>
    /// Kind of drive (DiskProperty.Type): a plain drive, or a self-encrypting drive the hardware encryption can use.
    /// </summary>
    public enum DiskModel
    {
        Software,
        Hardware
    }
}
