using System;
using CydaNia.Security.Cryptography;

namespace CydaNia.Cryptography
{
    /// <summary>
    /// Hashing, AES encryption and random bytes, carried out by the FIPS engine
    /// (CydaNia.Security.Cryptography).
    /// </summary>
    public static class Cryptography
    {
        /// <summary>
        /// Hashes a value using SHA-256.
        /// </summary>
        /// <param name="valueBuffer">Buffer to hash.</param>
        /// <returns>Hashed value buffer.</returns>
        public static byte[] Sha256(byte[] valueBuffer)
        {
            return AesCryptoProvider.Hash(valueBuffer);
        }

        /// <summary>
        /// Hashes a value using SHA-256 into a given buffer (as many bytes of the hash as it holds).
        /// </summary>
        /// <param name="valueBuffer">Buffer to hash.</param>
        /// <param name="hashBuffer">Buffer that receives the hash; may be the value buffer.</param>
        public static void Sha256(byte[] valueBuffer, byte[] hashBuffer)
        {
            byte[] hash = AesCryptoProvider.Hash(valueBuffer);
            Array.Copy(hash, hashBuffer, Math.Min(hash.Length, hashBuffer.Length));
        }

        /// <summary>
        /// Encrypts a buffer using a given AES key.
        /// </summary>
        /// <param name="plainTextBuffer">Buffer to encrypt.</param>
        /// <param name="key">Key to encrypt with.</param>
        /// <returns>Encrypted buffer.</returns>
        public static byte[] AesEncryptPadded(byte[] plainTextBuffer, AesKey key)
        {
            return AesCryptoProvider.Encrypt(plainTextBuffer, key.Key);
        }

        /// <summary>
        /// Decrypts a buffer using a given AES key.
        /// </summary>
        /// <param name="encryptedBuffer">Buffer to decrypt.</param>
        /// <param name="key">Key to decrypt with.</param>
        /// <returns>Unencrypted buffer.</returns>
        public static byte[] AesDecryptPadded(byte[] encryptedBuffer, AesKey key)
        {
            return AesCryptoProvider.Decrypt(encryptedBuffer, key.Key);
        }

        /// <summary>
        /// Generates random bytes.
        /// </summary>
        /// <param name="length">The length of random bytes to generate.</param>
        /// <returns>Random bytes.</returns>
        public static byte[] Random(int length)
        {
            return GenericCryptoProvider.GenerateRandomBytes((uint)length);
        }
    }
}
