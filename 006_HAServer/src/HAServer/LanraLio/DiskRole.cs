namespace CydaNia.LanraLio
{
    /// <summary>
    /// What a disk holds (DiskProperty.Role).
    /// </summary>
    public enum DiskRole
    {
        System,
        Data,
        TPMOpalLegacy
    }
}
