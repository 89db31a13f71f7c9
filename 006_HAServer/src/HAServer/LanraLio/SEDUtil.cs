using System;
using System.Collections.Generic;
using System.Text;

namespace CydaNia.LanraLio
{
    /// <summary>
    /// Serial numbers of the self-encrypting drives the DriveTrust library sees (all of them, or only those whose
    /// locking is enabled). The library fills the buffer with the serial numbers, each ended by a NUL byte.
    /// </summary>
    public static class SEDUtil
    {
        private const int SERIAL_NUMBERS_BUFFER_SIZE = 4096;

        public static List<String> SerialNumberOfSEDs()
        {
            byte[] buffer = new byte[SERIAL_NUMBERS_BUFFER_SIZE];
            int byteUsed = 0;
            int ret = global::LanraLio.Util.SerialNumberOfDriveTrustDrives(buffer, buffer.Length, ref byteUsed);
            CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Message, "SerialNumberOfDriveTrustDrives() returns " + ret + ", byteUsed = " + byteUsed);
            return SplitSerialNumbers(ret, buffer, byteUsed);
        }

        public static List<String> SerialNumberOfEnabledSEDs()
        {
            byte[] buffer = new byte[SERIAL_NUMBERS_BUFFER_SIZE];
            int byteUsed = 0;
            int ret = global::LanraLio.Util.SerialNumberOfEnabledDriveTrustDrives(buffer, buffer.Length, ref byteUsed);
            CydaNia.MATrace.WriteLine(CydaNia.MATrace.LogLevel.Message, "SerialNumberOfEnabledDriveTrustDrives() returns " + ret + ", byteUsed = " + byteUsed);
            return SplitSerialNumbers(ret, buffer, byteUsed);
        }

        private static List<String> SplitSerialNumbers(int ret, byte[] buffer, int byteUsed)
        {
            List<String> serialNumbers = new List<String>();
            if (ret != 0 || byteUsed <= 0)
            {
                return serialNumbers;
            }

            string all = Encoding.ASCII.GetString(buffer, 0, Math.Min(byteUsed, buffer.Length));
            foreach (string sn in all.Split(new char[] { '\0' }, StringSplitOptions.RemoveEmptyEntries))
            {
                serialNumbers.Add(sn.Trim());
            }
            return serialNumbers;
        }
    }
}
