using System;

namespace CydaNia.Cryptography
{
    /// <summary>
    /// Sizes of generated AES keys, in bits.
    /// </summary>
    public enum AES_KEY_SIZE
    {
        BITS256 = 256
    }
}
