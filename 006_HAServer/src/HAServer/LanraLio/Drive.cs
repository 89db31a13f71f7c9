using System;

namespace CydaNia.LanraLio
{
    /// <summary>
    /// A partition of a disk (DiskEncryptionStatus.DriveInfomation).
    /// </summary>
    [Serializable]
    public struct Drive
    {
        public string disk;
        public string PartitionDriveLetter;
        public UInt64 Start;
        public UInt64 End;
    }
}
