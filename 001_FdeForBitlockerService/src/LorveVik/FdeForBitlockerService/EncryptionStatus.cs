using System;

namespace FDEForBitlocker
{
    [Serializable]
    public class EncryptionStatus
    {
        private readonly ConversionStatus _status;
        private readonly uint _encryptionPercentage;
        private readonly bool _dataOnlyEncryption;
        private readonly bool _onDemandWipe;
        private readonly bool _synchronous;
        private readonly WipeStatus _wipeStatus;
        private readonly uint _wipePercentage;
        public ConversionStatus Status { get { return _status; } }
        public uint EncryptionPercentage { get { return _encryptionPercentage; } }
        public bool DataOnlyEncryptionMode { get { return _dataOnlyEncryption; } }
        public bool OnDemandWipe { get { return _onDemandWipe; } }
        public bool Synchronous { get { return _synchronous; } }
        public WipeStatus WipeStatus { get { return _wipeStatus; } }
        public uint WipePercentage { get { return _wipePercentage; } }
        public long VolumeSize { get; set; }
        public string DriveLetter { get; set; }

        public EncryptionStatus(uint istatus, uint encryptionPercentage, uint encryptionFlags, uint iwipeStatus, uint wipePercentage)
        {
            _status = (ConversionStatus)istatus;
            _encryptionPercentage = encryptionPercentage;
            if ((encryptionFlags & 0x00000001) > 0)
            {
                _dataOnlyEncryption = true;
            }
            if((encryptionFlags & 0x00000002) > 1)
            {
                _onDemandWipe = true;
            }
            if ((encryptionFlags & 0x00010000) > 1)
            {
                _synchronous = true;
            }
            _wipeStatus = (WipeStatus)iwipeStatus;
            _wipePercentage = wipePercentage;
        }
    }
}
