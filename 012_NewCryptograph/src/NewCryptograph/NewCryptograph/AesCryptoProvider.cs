using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;

namespace CydaNia.Security.Cryptography
{
    /// <summary>
    /// Provides services for the core AES cryptographic algorithm used by CydaNia.
    /// </summary>
    public class AesCryptoProvider
    {
        // Key size in bytes.
        public const int KeyLength = 32;
        // Block size in bytes.
        public const int BlockSize = 16;

        /// <summary>
        /// Hashes a value using SHA-256.
        /// </summary>
        /// <param name="valueBuffer">Buffer to hash.</param>
        /// <returns>Hashed value buffer.</returns>
        public static byte[] Hash(byte[] valueBuffer)
        {
            // Sized to KeyLength (32), which matches the SHA-256 output length. A null input
            // returns 32 zero bytes rather than null.
            byte[] hashBuffer = new byte[KeyLength];

            IntPtr valuePointer = IntPtr.Zero;
            IntPtr hashPointer = IntPtr.Zero;

            try
            {
                if (valueBuffer != null)
                {
                    // Allocate memory for value.
                    valuePointer = Marshal.AllocHGlobal(valueBuffer.Length);
                    // The native entry points take raw pointers, so managed data is copied into
                    // unmanaged memory first.
                    Marshal.Copy(valueBuffer, 0, valuePointer, valueBuffer.Length);

                    // Allocate memory for hash.
                    hashPointer = Marshal.AllocHGlobal(hashBuffer.Length);
                    // Generate hashed bytes.
                    Fips.Sha256(valuePointer, valueBuffer.Length, hashPointer);
                    Marshal.Copy(hashPointer, hashBuffer, 0, hashBuffer.Length);
                }
            }
            finally
            {
                // Release unmanged memory.
                if (valuePointer != IntPtr.Zero)
                    Marshal.FreeHGlobal(valuePointer);
                // Each free is guarded by IntPtr.Zero. If an earlier allocation or the native call
                // fails, only what was actually allocated is released.
                if (hashPointer != IntPtr.Zero)
                    Marshal.FreeHGlobal(hashPointer);
            }

            return hashBuffer;
        }
        
        /// <summary>
        /// Encrypts a buffer using a given AES key.
        /// </summary>
        /// <param name="plainTextBuffer">Buffer to encrypt.</param>
        /// <param name="keyBuffer">Key to encrypt with.</param>
        /// <returns>Encrypted buffer.</returns>
        public static byte[] Encrypt(byte[] plainTextBuffer, byte[] keyBuffer)
        {
            // Stays null when either the plaintext or the key is null. Callers get null, not an
            // exception.
            byte[] encryptedBuffer = null;
            IntPtr contextPointer = IntPtr.Zero;
            IntPtr plainTextPointer = IntPtr.Zero;
            IntPtr encryptedPointer = IntPtr.Zero;
            IntPtr encryptedLengthPointer = IntPtr.Zero;

            try
            {
                if (plainTextBuffer != null && keyBuffer != null)
                {
                    // Allocate memory first so that operation doesn't return from encryption in the event
                    // an exception is encountered.

                    // Allocate memory for encryption context.
                    contextPointer = Marshal.AllocHGlobal(Fips.ContextLength);
                    // Initialize encryption key.
                    if (Fips.Aes_Set_Key(contextPointer, keyBuffer, (uint)keyBuffer.Length) != 0)
                        throw new KeySetException();

                    // Allocate memory for plain text.
                    plainTextPointer = Marshal.AllocHGlobal(plainTextBuffer.Length);
                    Marshal.Copy(plainTextBuffer, 0, plainTextPointer, plainTextBuffer.Length);

                    // Allocate memory for encrypted text.
                    encryptedPointer = Marshal.AllocHGlobal(plainTextBuffer.Length + BlockSize + 1);
                    // Allocate memory for length of encrypted text.
                    encryptedLengthPointer = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(int)));

                    // Generate encrypted text.
                    Fips.Aes_Encrypt_Padded(contextPointer, plainTextPointer, plainTextBuffer.Length, encryptedPointer, encryptedLengthPointer);
                    // The output area was sized as plaintext length + BlockSize + 1, for example
                    // 53 bytes for 20 bytes of input, so a padding block fits. The native call
                    // writes the real ciphertext length as an Int32 here.
                    int encryptedLength = Marshal.ReadInt32(encryptedLengthPointer);
                    encryptedBuffer = new byte[encryptedLength];
                    // Only the reported length is copied, so the extra bytes of the over-sized
                    // output area never reach the caller.
                    Marshal.Copy(encryptedPointer, encryptedBuffer, 0, encryptedLength);
                }
            }
            catch (KeySetException exception)
            {
                // Only KeySetException is caught here. Every other exception passes through
                // unchanged, and the finally block frees memory in both cases.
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
                if (encryptedLengthPointer != IntPtr.Zero)
                    Marshal.FreeHGlobal(encryptedLengthPointer);
            }

            return encryptedBuffer;
        }
        
        /// <summary>
        /// Decrypts a buffer using a given AES key.
        /// </summary>
        /// <param name="encryptedBuffer">Buffer to decrypt.</param>
        /// <param name="keyBuffer">Key to decrypt with.</param>
        /// <returns>Unencrypted buffer.</returns>
        public static byte[] Decrypt(byte[] encryptedBuffer, byte[] keyBuffer)
        {
            // Stays null when either the ciphertext or the key is null.
            byte[] decryptedBuffer = null;
            IntPtr contextPointer = IntPtr.Zero;
            IntPtr encryptedPointer = IntPtr.Zero;
            IntPtr decryptedPointer = IntPtr.Zero;
            IntPtr decryptedLengthPointer = IntPtr.Zero;

            try
            {
                if (encryptedBuffer != null && keyBuffer != null)
                {
                    // Allocate memory first so that operation doesn't return from decryption in the event
                    // an exception is encountered.

                    // Allocate memory for encryption context.
                    contextPointer = Marshal.AllocHGlobal(Fips.ContextLength);
                    // Initialize decryption key.
                    if (Fips.Aes_Set_Key(contextPointer, keyBuffer, (uint)keyBuffer.Length) != 0)
                        throw new KeySetException();

                    // Allocate memory for encrypted text.
                    encryptedPointer = Marshal.AllocHGlobal(encryptedBuffer.Length);
                    // The ciphertext is copied to unmanaged memory whole. Its length is passed to
                    // the native call as-is, with no check for block alignment.
                    Marshal.Copy(encryptedBuffer, 0, encryptedPointer, encryptedBuffer.Length);

                    // Allocate memory for decrypted text.
                    decryptedPointer = Marshal.AllocHGlobal(encryptedBuffer.Length + BlockSize + 1);
                    // Allocate memory for length of decrypted text.
                    decryptedLengthPointer = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(int)));

                    // Generate decrypted text.
                    Fips.Aes_Decrypt_Padded(contextPointer, encryptedPointer, encryptedBuffer.Length, decryptedPointer, decryptedLengthPointer);
                    // The output area is ciphertext length + BlockSize + 1. The native call writes
                    // the unpadded plaintext length as an Int32 here.
                    int decryptedLength = Marshal.ReadInt32(decryptedLengthPointer);
                    decryptedBuffer = new byte[decryptedLength];
                    Marshal.Copy(decryptedPointer, decryptedBuffer, 0, decryptedLength);
                }
            }
            catch (KeySetException exception)
            {
                // Same handling as Encrypt: only key setup failures are rethrown explicitly, and
                // memory is freed in finally.
                throw exception;
            }
            finally
            {
                // Release unmanged memory.
                if (contextPointer != IntPtr.Zero)
                    Marshal.FreeHGlobal(contextPointer);
                if (encryptedPointer != IntPtr.Zero)
                    Marshal.FreeHGlobal(encryptedPointer);
                if (decryptedPointer != IntPtr.Zero)
                    Marshal.FreeHGlobal(decryptedPointer);
                if (decryptedLengthPointer != IntPtr.Zero)
                    Marshal.FreeHGlobal(decryptedLengthPointer);
            }

            return decryptedBuffer;
        }
    }
}
