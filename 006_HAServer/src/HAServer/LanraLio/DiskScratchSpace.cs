namespace CydaNia.LanraLio
{
    /// <summary>
    /// Scratch space a disk carries (DiskProperty.ScratchSpace): the full one of a system disk, the short one of a data disk.
    /// </summary>
    public enum DiskScratchSpace
    {
        None,
        Full,
        Short
    }
}
