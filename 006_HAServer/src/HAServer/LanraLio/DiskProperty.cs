using System;

namespace CydaNia.LanraLio
{
    /// <summary>
    /// One disk of the disk tables (detected and known disks) that the service, the installer
    /// and the recovery console keep and pass to each other over IPC.
    /// </summary>
    [Serializable]
    public class DiskProperty
    {
        public string DiskIndex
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

        public string SerialNumber
        {
            get;
            set;
        }

        public string Model
        {
            get;
            set;
        }

        public string DiskID
        {
            get;
            set;
        }

        public DiskRole Role
        {
            get;
            set;
        }

        public DiskModel Type
        {
            get;
            set;
        }

        public DiskEncryption Encryption
        {
            get;
            set;
        }

        public DiskScratchSpace ScratchSpace
        {
            get;
            set;
        }

        public Int32 ErrorCode
        {
            get;
            set;
        }

        public void SetValue(DiskProperty source)
        {
            DiskIndex = source.DiskIndex;
            DiskName = source.DiskName;
            Caption = source.Caption;
            SerialNumber = source.SerialNumber;
            Model = source.Model;
            DiskID = source.DiskID;
            Role = source.Role;
            Type = source.Type;
            Encryption = source.Encryption;
            ScratchSpace = source.ScratchSpace;
            ErrorCode = source.ErrorCode;
        }

        public override string ToString()
        {
            return "DiskIndex=" + DiskIndex +
                   ", DiskName=" + DiskName +
                   ", Caption=" + Caption +
                   ", SerialNumber=" + SerialNumber +
                   ", Model=" + Model +
                   ", DiskID=" + DiskID +
                   ", Role=" + Role +
                   ", Type=" + Type +
                   ", Encryption=" + Encryption +
                   ", ScratchSpace=" + ScratchSpace +
                   ", ErrorCode=" + ErrorCode;
        }
    }
}
