/*
 * Lists Windows versions as unsigned values, numbered upward from unsupported.
 */
namespace CydaNia
{
    public enum WinOSType : uint
    {
        /// <summary>
        /// Zero, so an uninitialized WinOSType reads as unsupported.
        /// </summary>
        WinOS_Unsupported = 0,
        WinOS_2K = 1,
        WinOS_XP = 2,
        WinOS_XP64 = 3,
        WinOS_Vista = 4,
        WinOS_7 = 5,
        WinOS_8 = 6
    }
}
