using System;

namespace CydaNia.Cryptography
{
    /// <summary>
    /// A symmetric key held as raw bytes.
    /// </summary>
    public class EncryptionKey
    {
        private byte[] keyBuffer;

        protected EncryptionKey(byte[] keyBuffer)
        {
            this.keyBuffer = keyBuffer;
        }

        /// <summary>
        /// The key bytes.
        /// </summary>
        public byte[] Key
        {
            get { return this.keyBuffer; }
        }
    }
}
