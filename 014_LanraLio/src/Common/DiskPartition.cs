/*
 * Names the two partition-table layouts: MBR as 0, GPT as 1.
 */
namespace LanraLio
{
    public enum DiskFormat
    {
        MBR = 0,
        GPT = 1
    }
}
