using System;
using System.Security.Cryptography;

namespace CydaNia.Security.Cryptography
{
    /// <summary>
    /// Provides services for the core AES cryptographic algorithm used by CydaNia.
    /// </summary>
    public class CompatibleCryptoProvider
    {
        // Key size in bytes.
        public const int KeyLength = 32;
        // Block size in bytes.
        public const int BlockSize = 16;

        /// <summary>
        /// Padding used for encryption. This is here for support purposes when encrypting unpadded 
        /// blocks. This stands for legacy roots that used their own NoPadding/Encryption 
        /// implementation.
        /// </summary>
        private static Byte[] PaddingBuffer = {   (byte)BlockSize , (byte)BlockSize , (byte)BlockSize , (byte)BlockSize
                                                , (byte)BlockSize , (byte)BlockSize , (byte)BlockSize , (byte)BlockSize
                                                , (byte)BlockSize , (byte)BlockSize , (byte)BlockSize , (byte)BlockSize
                                                , (byte)BlockSize , (byte)BlockSize , (byte)BlockSize , (byte)BlockSize };

        /// <summary>
        /// Hashes a value using SHA-256.
        /// </summary>
        /// <param name="valueBuffer">Buffer to hash.</param>
        /// <returns>Hashed value buffer.</returns>
        public static byte[] Hash(byte[] valueBuffer)
        {
            // Delegates directly, so the null-input behaviour and the 32-byte result are the same
            // as in AesCryptoProvider.Hash.
            return AesCryptoProvider.Hash(valueBuffer);
        }

        /// <summary>
        /// Encrypts a buffer using a given AES key.
        /// </summary>
        /// <param name="plainTextBuffer">Buffer to encrypt.</param>
        /// <param name="keyBuffer">Key to encrypt with.</param>
        /// <returns>Encrypted buffer.</returns>
        public static byte[] Encrypt(byte[] plainTextBuffer, byte[] keyBuffer)
        {
            // Pad buffer if previously unpadded.
            byte[] paddedPlainText = plainTextBuffer;
            // When the length is a multiple of 16, including 0, a full block of sixteen 0x10 bytes
            // is appended before the padded encryption. For example, 32 bytes become 48. A null
            // plaintext throws here.
            if (plainTextBuffer.Length % BlockSize == 0)
            {
                paddedPlainText = new byte[plainTextBuffer.Length + PaddingBuffer.Length];
                Array.Copy(plainTextBuffer, paddedPlainText, plainTextBuffer.Length);
                Array.Copy(PaddingBuffer, 0, paddedPlainText, plainTextBuffer.Length, PaddingBuffer.Length);
            }

            // Encrypt.
            byte[] paddedEncryptedText = AesCryptoProvider.Encrypt(paddedPlainText, keyBuffer);
            // The last byte of the native output is always dropped, so the result is one byte
            // shorter than AesCryptoProvider.Encrypt returns. A null result, from a null key,
            // throws here.
            byte[] encryptedText = new byte[paddedEncryptedText.Length - 1];
            Array.Copy(paddedEncryptedText, encryptedText, encryptedText.Length);

            return encryptedText;
        }

        /// <summary>
        /// Decrypts a buffer using a given AES key.
        /// </summary>
        /// <param name="encryptedBuffer">Buffer to decrypt.</param>
        /// <param name="keyBuffer">Key to decrypt with.</param>
        /// <returns>Unencrypted buffer.</returns>
        public static byte[] Decrypt(byte[] encryptedBuffer, byte[] keyBuffer)
        {
            // Passes straight through. The extra block and the dropped byte added in Encrypt are
            // not handled on this side.
            return AesCryptoProvider.Decrypt(encryptedBuffer, keyBuffer);
        }
    }
}
