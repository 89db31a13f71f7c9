/*
 * Serializable snapshot of one disk's encryption state: sizes, progress, times, mode, hardware or
 * software origin and an error code. The constructor sets EncryptionMode to Unknown, so a record
 * that no probe fills still reports an explicit mode. Every other member keeps its type default
 * until a builder sets it.
 */
using System;

namespace CydaNia.LanraLio
{
    [Serializable]
    public class DiskEncryptionStatus
    {
        public DiskEncryptionStatus()
        {
            EncryptionMode = EncryptionType.Unknown;
        }
        public DateTime StartTime
        {
            get;
            set;
        }
        public UInt64 DiskSize
        {
            get;
            set;
        }

        /// <summary>
        /// Byte count already encrypted. The builders set it equal to DiskSize for self-encrypting
        /// disks and to zero for plain ones.
        /// </summary>
        public UInt64 EncryptedSize
        {
            get;
            set;
        }

        public UInt64 PrebootStart
        {
            get;
            set;
        }

        public UInt64 PrebootLength
        {
            get;
            set;
        }

        public DateTime ReportTime
        {
            get;
            set;
        }

        public TimeSpan InstantTime
        {
            get;
            set;
        }

        public string DiskName
        {
            get;
            set;
        }

        public string Caption
        {
            get;
            set;
        }

        /// <summary>
        /// Builders copy EncryptedSize here at the moment the status is taken.
        /// </summary>
        public UInt64 StartingEncryptState
        {
            get;
            set;
        }

        public EncryptionStatus Encrypting
        {
            get;
            set;
        }

        /// <summary>
        /// Builders store a one-element array whose entry joins the disk's partition names.
        /// </summary>
        public Drive[] DriveInfomation
        {
            get;
            set;
        }

        public bool FIPSEnabled
        {
            get;
            set;
        }

        public EncryptionType EncryptionMode
        {
            get;
            set;
        }

        public bool IsHardware
        {
            get;
            set;
        }

        public bool IsSystemDrive
        {
            get;
            set;
        }

        public Int32 ErrorCode
        {
            get;
            set;
        }

    }
}
