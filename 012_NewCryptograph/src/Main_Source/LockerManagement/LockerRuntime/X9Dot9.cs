/*
 * Runs a challenge and response check using a shared 8-byte DES key. An 8-digit ASCII challenge is
 * DES-encrypted with the key, and the first four cipher bytes, written as hex text, become the
 * expected response. Each constructor stores the key and challenge arrays as given, then computes
 * the response once. The properties expose both values as raw bytes or ASCII text, and the
 * IsAuthenticated overloads compare a user's answer with the stored response.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace CydaNia.Security.Cryptography
{
    public class X9Dot9
    {
        private const string CHAR_CHALLENGE = "0123456789";
        private const int LENGTH_CHALLENGE = 8;

        byte[] secretKeyBuffer;
        byte[] challengeBuffer;
        byte[] responseBuffer;

        public static byte[] GenerateChallenge()
        {
            byte[] challengeBuffer = new byte[LENGTH_CHALLENGE];

            byte[] randomBuffer = new byte[LENGTH_CHALLENGE];
            using (RandomNumberGenerator rand = RandomNumberGenerator.Create())
            {
                rand.GetBytes(randomBuffer);
            }
            for (int i = 0; i < challengeBuffer.Length; i++)
            {
                // Each random byte modulo 10 picks one digit, stored as its ASCII code; for
                // example, 200 % 10 = 0 gives '0', stored as 0x30.
                challengeBuffer[i] = Convert.ToByte(CHAR_CHALLENGE.ToCharArray()[randomBuffer[i] % CHAR_CHALLENGE.Length]);
            }

            return challengeBuffer;
        }

        private static byte[] GetResponse(byte[] challengeBuffer, byte[] secretKeyBuffer)
        {
            // DesCryptoProvider.Encrypt pads its input to a multiple of 8 bytes, so an 8-byte
            // challenge becomes exactly one cipher block.
            byte[] responseBuffer = DesCryptoProvider.Encrypt(challengeBuffer, secretKeyBuffer);

            string responseString = string.Empty;
            for (int i = 0; i < 4; i++)
            {
                // The "X" format has no fixed width, so 0x0A becomes "A" and 0xF3 becomes "F3".
                // The response is therefore 4 to 8 characters long; for example, 0x0A, 0xF3, 0x00,
                // 0x1B gives "AF301B".
                responseString = responseString + responseBuffer[i].ToString("X");
            }
            return Encoding.ASCII.GetBytes(responseString);
        }

        public X9Dot9(byte[] desKeyBuffer)
        {
            if (desKeyBuffer == null || desKeyBuffer.Length != 8)
            {
                throw new CryptographyException("Invalid key length. DES requires an 8 byte key.");
            }

            this.secretKeyBuffer = desKeyBuffer;

            this.challengeBuffer = GenerateChallenge();
            this.responseBuffer = GetResponse(this.challengeBuffer, this.secretKeyBuffer);
        }

        /// <summary>
        /// The supplied challenge is neither checked nor copied, and any length is padded by the
        /// DES step before its first four cipher bytes are used.
        /// </summary>
        public X9Dot9(byte[] desKeyBuffer, byte[] challengeBuffer)
        {
            if (desKeyBuffer == null || desKeyBuffer.Length != 8)
            {
                throw new CryptographyException("Invalid key length. DES requires an 8 byte key.");
            }

            this.secretKeyBuffer = desKeyBuffer;

            this.challengeBuffer = challengeBuffer;
            this.responseBuffer = GetResponse(this.challengeBuffer, this.secretKeyBuffer);
        }

        public byte[] Challenge
        {
            get { return this.challengeBuffer; }
        }

        public string DisplayChallenge
        {
            get { return Encoding.ASCII.GetString(this.challengeBuffer); }
        }

        public byte[] Response
        {
            get { return this.responseBuffer; }
        }

        public string DisplayResponse
        {
            get { return Encoding.ASCII.GetString(this.responseBuffer); }
        }

        public bool IsAuthenticated(string userResponse)
        {
            // The expected string is built from the ASCII codes of the first four response
            // characters, each written in hex. For example, "AF30" gives 0x41, 0x46, 0x33, 0x30,
            // which becomes "41463330". The comparison is case-sensitive and uses uppercase hex.
            string responseString = string.Empty;
            for (int i = 0; i < 4; i++)
            {
                responseString = responseString + responseBuffer[i].ToString("X");
            }

            if (userResponse == responseString)
                return true;
            else
                return false;
        }

        public bool IsAuthenticated(byte[] userResponseBuffer)
        {
            bool authenticated = true;

            // The lengths must match exactly, and then every byte is compared without stopping at
            // the first mismatch.
            if (userResponseBuffer.Length != responseBuffer.Length)
                return false;

            for (int i = 0; i < (userResponseBuffer.Length); i++)
            {
                authenticated = authenticated && (userResponseBuffer[i] == responseBuffer[i]);
            }

            return authenticated;
        }

        private string GetHexString(byte[] buffer)
        {
            // Each byte is written as two uppercase hex digits, so {0x0A, 0xFF} gives "0AFF".
            System.Text.StringBuilder hexString = new System.Text.StringBuilder(buffer.Length * 2);
            for (int i = 0; i < buffer.Length; i++)
            {
                hexString.Append(buffer[i].ToString("X2"));
            }
            return hexString.ToString();
        }

        private byte[] GetBytes(string hexString)
        {
            byte[] buffer = new byte[(16)];
            for (int i = 0; i < responseBuffer.Length; i = i + 2)
            {
                string hexByte = Encoding.ASCII.GetString(
                    responseBuffer, i, 2);
                buffer[i / 2] = byte.Parse(hexByte,
                    System.Globalization.NumberStyles.AllowHexSpecifier);
            }
            return buffer;
        }

        private string CreateObscurity(string realResponse)
        {
            return realResponse;
        }

        private string RemoveObscurity(string userResponse)
        {
            char[] userResponseBuffer = userResponse.ToCharArray();

            for (int i = 0; i < responseBuffer.Length; i++)
            {
                if (userResponseBuffer[i].ToString().ToUpper() == "H")
                    responseBuffer[i] = Encoding.ASCII.GetBytes("B")[0];
                else if (userResponseBuffer[i].ToString().ToUpper() == "P")
                    responseBuffer[i] = Encoding.ASCII.GetBytes("D")[0];
            }

            return userResponseBuffer.ToString();
        }
    }
}
