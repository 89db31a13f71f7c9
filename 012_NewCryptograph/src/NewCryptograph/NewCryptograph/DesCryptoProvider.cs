using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;

namespace CydaNia.Security.Cryptography
{
    /// <summary>
    /// Provides services for the DES cryptographic algorithm used by CydaNia.
    /// </summary>
    public class DesCryptoProvider
    {
        #region Crypto Methods

        /// <summary>
        /// Encrypts a buffer using a given DES key.
        /// </summary>
        /// <param name="plainTextBuffer">Buffer to encrypt.</param>
        /// <param name="keyBuffer">Key to encrypt with.</param>
        /// <returns>Encrypted buffer.</returns>
        public static byte[] Encrypt(byte[] plainTextBuffer, byte[] keyBuffer)
        {
            // There are no null checks. A null key or plaintext throws after the context
            // allocation, and the finally block still frees it.
            byte[] encryptedBuffer = null;
            IntPtr contextPointer = IntPtr.Zero;
            IntPtr plainTextPointer = IntPtr.Zero;
            IntPtr encryptedPointer = IntPtr.Zero;

            try
            {
                // Allocate memory first so that operation doesn't return from encryption in the event
                // an exception is encountered.

                // Allocate memory for encryption context.
                contextPointer = Marshal.AllocHGlobal(Fips.ContextLength);
                // Initialize encryption key.
                Fips.Des_Set_Key(contextPointer, keyBuffer, (uint)keyBuffer.Length);

                // Allocate memory for plain text.
                int paddedLength = (plainTextBuffer.Length + 7) / 8 * 8;
                // Zero padding up to a multiple of 8: 13 bytes become 16, with the last 3 bytes
                // zero. Empty input gives an empty result with no native calls.
                byte[] paddedBuffer = new byte[paddedLength];
                Array.Copy(plainTextBuffer, paddedBuffer, plainTextBuffer.Length);
                plainTextPointer = Marshal.AllocHGlobal(paddedLength);
                Marshal.Copy(paddedBuffer, 0, plainTextPointer, paddedLength);

                // Allocate memory for encrypted text.
                encryptedPointer = Marshal.AllocHGlobal(paddedLength); 
                // Generate encrypted text, one 8-byte block at a time.
                for (int offset = 0; offset < paddedLength; offset += 8)
                    Fips.Des_Encrypt(contextPointer, new IntPtr(plainTextPointer.ToInt64() + offset), new IntPtr(encryptedPointer.ToInt64() + offset));
                // Each 8-byte block is encrypted independently with the same context. The output
                // length always equals the padded length.
                encryptedBuffer = new byte[paddedLength];
                Marshal.Copy(encryptedPointer, encryptedBuffer, 0, encryptedBuffer.Length);
            }
            catch (KeySetException exception)
            {
                throw exception;
            }
            finally
            {
                // Release unmanged memory.
                if (contextPointer != IntPtr.Zero)
                    Marshal.FreeHGlobal(contextPointer);
                if (plainTextPointer != IntPtr.Zero)
                    Marshal.FreeHGlobal(plainTextPointer);
                if (encryptedPointer != IntPtr.Zero)
                    Marshal.FreeHGlobal(encryptedPointer);
            }

            return encryptedBuffer;
        }
        
        #endregion

        /// <summary>
        /// Generates a random 64-bit key.
        /// </summary>
        /// <returns>64-bit key.</returns>
        public static byte[] GenerateKey()
        {
            // DESCryptoServiceProvider creates an 8-byte key. Key is read before Clear releases
            // the algorithm's state.
            DES generateKey = new DESCryptoServiceProvider();

            generateKey.GenerateKey();
            byte[] key = generateKey.Key;
            generateKey.Clear();

            return key;
        }
    }
}
