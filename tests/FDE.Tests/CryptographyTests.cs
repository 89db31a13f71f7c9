using System;
using System.Text;
using CydaNia.Cryptography;
using CydaNia.Security.Cryptography;
using Xunit;

namespace FDE.Tests
{
    // The CydaNia.Cryptography API over 012's engine and the FIPS module (libMAFips.so beside Cryptography.dll).
    public class CryptographyTests
    {
        [Fact]
        public void AesPaddedRoundTripNeedsTheSameKey()
        {
            byte[] plain = Encoding.UTF8.GetBytes("disk encryption key 0123456789");
            AesKey key = new AesKey(AES_KEY_SIZE.BITS256);
            AesKey otherKey = new AesKey(AES_KEY_SIZE.BITS256);

            byte[] encrypted = CydaNia.Cryptography.Cryptography.AesEncryptPadded(plain, key);

            Assert.NotEqual(plain, encrypted);
            Assert.Equal(plain, CydaNia.Cryptography.Cryptography.AesDecryptPadded(encrypted, key));
            Assert.NotEqual(plain, CydaNia.Cryptography.Cryptography.AesDecryptPadded(encrypted, otherKey));
        }

        [Fact]
        public void Sha256OfKnownVector()
        {
            byte[] hash = new byte[32];
            CydaNia.Cryptography.Cryptography.Sha256(Encoding.ASCII.GetBytes("abc"), hash);

            Assert.Equal("BA7816BF8F01CFEA414140DE5DAE2223B00361A396177A9CB410FF61F20015AD", BitConverter.ToString(hash).Replace("-", ""));
        }

        [Fact]
        public void X9Dot9ResponseAuthenticatesOnlyWithTheSameKey()
        {
            byte[] desKey = { 0x01, 0x23, 0x45, 0x67, 0x89, 0xAB, 0xCD, 0xEF };
            byte[] challenge = X9Dot9.GenerateChallenge();
            X9Dot9 issued = new X9Dot9(desKey, challenge);

            Assert.True(new X9Dot9(desKey, challenge).IsAuthenticated(issued.Response));
            Assert.False(new X9Dot9(new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 }, challenge).IsAuthenticated(issued.Response));
            Assert.Equal("88888888", new X9Dot9(desKey, Encoding.ASCII.GetBytes("88888888")).DisplayChallenge);
        }
    }
}
