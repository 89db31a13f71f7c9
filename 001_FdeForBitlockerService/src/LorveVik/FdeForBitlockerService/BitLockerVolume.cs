using System;
using System.Management;
using CydaNia;

namespace FDEForBitlocker
{
    /// <summary>
    /// A volume that BitLocker can encrypt: a WMI Win32_EncryptableVolume.
    /// </summary>
    public class BitLockerVolume
    {
        private const uint OperatingSystemVolume = 0;
        private const uint FVE_E_PROTECTOR_EXISTS = 0x80310031;
        private readonly ManagementObject _volume;

        public BitLockerVolume(ManagementObject volume, string driveLetter, long volumeSize)
        {
            _volume = volume;
            DriveLetter = driveLetter;
            VolumeSize = volumeSize;
        }

        public string DriveLetter { get; private set; }

        public long VolumeSize { get; private set; }

        public EncryptionStatus EncryptionStatus
        {
            get
            {
                var status = Invoke("GetConversionStatus", null);
                return new EncryptionStatus((uint)status["ConversionStatus"], (uint)status["EncryptionPercentage"], (uint)status["EncryptionFlags"],
                    (uint)status["WipingStatus"], (uint)status["WipingPercentage"]);
            }
        }

        /// <summary>
        /// Protects the volume key with the TPM (the operating system volume) and with the recovery key, then encrypts.
        /// </summary>
        public void EnableBitlocker(string recoveryKey)
        {
            if (Convert.ToUInt32(_volume["VolumeType"]) == OperatingSystemVolume)
            {
                Invoke("ProtectKeyWithTPM", null, FVE_E_PROTECTOR_EXISTS);
            }
            Invoke("ProtectKeyWithNumericalPassword", parameters => parameters["NumericalPassword"] = recoveryKey);
            Invoke("Encrypt", null);
        }

        public void DisableBitlocker()
        {
            Invoke("Decrypt", null);
        }

        private ManagementBaseObject Invoke(string method, Action<ManagementBaseObject> setParameters, uint accepted = 0)
        {
            var parameters = _volume.GetMethodParameters(method);
            if (setParameters != null)
            {
                setParameters(parameters);
            }
            var result = _volume.InvokeMethod(method, parameters, null);
            var returnValue = (uint)result["ReturnValue"];
            if (returnValue != 0 && returnValue != accepted)
            {
                MATrace.WriteLine(MATrace.LogLevel.Log, string.Format("{0} {1}: 0x{2:X8}", DriveLetter, method, returnValue));
                throw new InvalidOperationException(string.Format("{0} {1}: 0x{2:X8}", DriveLetter, method, returnValue));
            }
            return result;
        }
    }
}
