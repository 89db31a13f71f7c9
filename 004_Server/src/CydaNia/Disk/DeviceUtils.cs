using System;
using System.Text;
using CydaNia.Cryptography;

namespace CydaNia.Disk
{
    /// <summary>
    /// Keys of a device. The disk keys the policy server hands to a device are kept encrypted with the device's
    /// hashed DEK: SHA-256 over the device DEK followed by the device ID (UTF-8).
    /// </summary>
    public static class DeviceUtils
    {
        public static AesKey GetHashedDeviceDEK(byte[] deviceDEK, string deviceID)
        {
            byte[] id = Encoding.UTF8.GetBytes(deviceID ?? String.Empty);
            byte[] buffer = new byte[deviceDEK.Length + id.Length];
            Buffer.BlockCopy(deviceDEK, 0, buffer, 0, deviceDEK.Length);
            Buffer.BlockCopy(id, 0, buffer, deviceDEK.Length, id.Length);
            return new AesKey(Cryptography.Cryptography.Sha256(buffer));
        }
    }
}
