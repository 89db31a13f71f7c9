using System;
using CydaNia.Security.Cryptography;

namespace CydaNia.Cryptography
{
    /// <summary>
    /// An AES key used with Cryptography.AesEncryptPadded and Cryptography.AesDecryptPadded.
    /// </summary>
    public class AesKey : EncryptionKey
    {
        public AesKey()
            : base(new byte[0])
        {
        }

        public AesKey(byte[] keyBuffer)
            : base(keyBuffer)
        {
        }

        /// <summary>
        /// Generates a new random key of the given size.
        /// </summary>
        public AesKey(AES_KEY_SIZE keySize)
            : base(GenericCryptoProvider.GenerateRandomBytes((uint)keySize / 8))
        {
        }
    }
}
