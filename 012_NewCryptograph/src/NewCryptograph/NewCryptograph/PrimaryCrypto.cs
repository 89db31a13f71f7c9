using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using Microsoft.Win32;


namespace CydaNia.Security.Cryptography
{
    /// <summary>
    /// Provides services for generic cryptographic algorithms.
    /// </summary>
    public class GenericCryptoProvider
    {
        /// <summary>
        /// Generates random bytes.
        /// </summary>
        /// <param name="length">The length of random bytes to generate.</param>
        /// <returns>Random bytes.</returns>
        public static byte[] GenerateRandomBytes(uint length)
        {
            // length must not exceed int.MaxValue. Larger values wrap to negative in the unchecked
            // int cast passed to AllocHGlobal.
            byte[] randomBytes = null;
            IntPtr randomPointer = IntPtr.Zero;
            IntPtr seedPointer = IntPtr.Zero;

            try
            {
                // Allocate memory first so that operation doesn't return from CryptGenRand in the event
                // an exception is encountered.

                // Allocate memory for random bytes.
                randomPointer = Marshal.AllocHGlobal((int)length);

                // Allocate memory for the seed.
                long seed = (Environment.TickCount & DateTime.Now.Ticks);
                // The seed is TickCount AND Ticks, bitwise. A non-negative TickCount keeps the
                // seed within 32 bits: 0xF0 & 0x3C gives 0x30. The seed is passed as 8 bytes.
                seedPointer = Marshal.AllocHGlobal(Marshal.SizeOf(seed.GetType()));
                Marshal.WriteInt64(seedPointer, seed);

                // Generate random bytes.
                uint randomLength = Fips.CryptGenRand(randomPointer, length, seedPointer, Marshal.SizeOf(seed.GetType()));
                // Sized by the count the module reports, not the requested length. Only that many
                // bytes are copied out.
                randomBytes = new byte[randomLength];
                Marshal.Copy(randomPointer, randomBytes, 0, randomBytes.Length);
            }
            finally
            {
                // Release unmanged memory.
                if (randomPointer != IntPtr.Zero)
                    Marshal.FreeHGlobal(randomPointer);
                if (seedPointer != IntPtr.Zero)
                    Marshal.FreeHGlobal(seedPointer);
            }

            return randomBytes;
        }

        /// <summary>
        /// Generates a new identifier.
        /// </summary>
        /// <returns>Identifier.</returns>
        public static string GenerateUID()
        {
            // Generate new (random) key using DES.
            byte[] guid = DesCryptoProvider.GenerateKey();

            // Eight random key bytes become 16 uppercase hex characters. "X2" keeps leading zeros,
            // so 0x0A becomes "0A".
            StringBuilder builder = new StringBuilder(guid.Length * 2);
            for (int i = 0; i < guid.Length; i++)
                builder.Append(guid[i].ToString("X2"));

            return builder.ToString();
        }   
    }
}
