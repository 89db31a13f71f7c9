using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Reflection;
using Microsoft.Win32;

namespace CydaNia.Security.Cryptography
{
    /// <summary>
    /// Provides access to a FIPS 140-2 certified cryptographic engine with
    /// underlying mathematical algorithms. All operations return raw binary data. 
    /// </summary>
    internal static class Fips
    {
        /// <summary>
        /// The length of memory used by a cryptographic context.
        /// </summary>
        public const int ContextLength = 1024;

        /// <summary>
        /// The name of the FIPS module resource.
        /// </summary>
        private const string ResourceBase = "CydaNia.Security.Cryptography.Resource.";

        /// <summary>
        /// The name of the FIPS module DLL.
        /// </summary>
        private const string FileName = "MAFips.dll";
        /// <summary>
        /// The helper module exports the same entry point names. The UseNewFips flag chooses which
        /// module every wrapper calls.
        /// </summary>
        private const string FileNameHelper = "MAFipsHelper.dll";

        /// <summary>
        /// The length of each combined read from FIPS module resource.
        /// </summary>
        private const int ResourceReadBufferLength = 4096;

        /// <summary>
        /// Read on every wrapper call. Changing it at run time switches the module used by all
        /// later native calls.
        /// </summary>
        public static bool UseNewFips = true;

        /// <summary>
        /// Runs before the first use of Fips. Every failure, including an absent key or a missing
        /// or non-integer OldFIPS value, is swallowed and leaves UseNewFips at true.
        /// </summary>
        static Fips()
        {
            try
            {
                RegistryKey maRegistry;
                int oldFipsReg = 0;
                maRegistry = Registry.LocalMachine.OpenSubKey(@"Software\CydaNia");

                if (maRegistry != null)
                {
                    // The boxed value is cast straight to int, so it must be stored as a DWORD to
                    // have any effect.
                    oldFipsReg = (int)maRegistry.GetValue("OldFIPS");

                    // Only the exact value 1 selects the helper module. Every other value keeps
                    // the default.
                    if (oldFipsReg == 1)
                    {
                        UseNewFips = false;
                    }
                }
                maRegistry.Close();
            }
            catch
            { }
        }

        /// <summary>
        /// The location of the .dll
        /// (.DLL's cannot be accessed from the current ExcecutingAssembly
        /// since they are not Managed code and stored elsewhere)
        /// so this is the stream redirection to the location in the same source folder
        /// as the calling EXE/MANAGED dll.
        /// </summary>
        private static string _DllFilePath;


        /* FIPS method wrappers. */

        #region RNG

        /* CryptGenRand - Fips Compliant */
        [DllImport("MAFips.dll", EntryPoint = "CryptGenRand")]
        private static extern uint _CryptGenRand(IntPtr randomPointer, uint randomLength, IntPtr seedPointer, int seedLength);

        /// <summary>
        /// DllImport loads the library at the first call. A missing DLL or entry point surfaces as
        /// an exception inside the wrapper's catch, not at startup.
        /// </summary>
        [DllImport("MAFipsHelper.dll", EntryPoint = "CryptGenRand")]
        private static extern uint __CryptGenRand(IntPtr randomPointer, uint randomLength, IntPtr seedPointer, int seedLength);

        /// <summary>
        /// Generates random bytes.
        /// </summary>
        /// <param name="randomPointer">Pointer to memory.</param>
        /// <param name="randomLength">The length of random bytes to generate.</param>
        /// <param name="seedPointer">Pointer to seed memory.</param>
        /// <param name="seedLength">The length of the seed.</param>
        /// <returns>The length of random bytes generated.</returns>
        public static uint CryptGenRand(IntPtr randomPointer, uint randomLength, IntPtr seedPointer, int seedLength)
        {
            // The return value is the number of bytes the module reports generated, which callers
            // use as the output length.
            try
            {
                if (UseNewFips)
                    return _CryptGenRand(randomPointer, randomLength, seedPointer, seedLength);
                else
                    return __CryptGenRand(randomPointer, randomLength, seedPointer, seedLength);
            }
            catch (Exception exception)
            {
                // File.Exists returns false for a null or empty path. FrameworkVersionException is
                // raised only when _DllFilePath names an existing file; otherwise the error is
                // wrapped in CryptographyException.
                if (File.Exists(_DllFilePath))
                    throw new FrameworkVersionException(exception);
                else
                    throw new CryptographyException(exception);
            }
        }

        #endregion

        #region SHA 256
        /* _sha256 - Fips Compliant */
        [DllImport("MAFips.dll", EntryPoint = "sha256")]
        public static extern void _Sha256(IntPtr valuePointer, int valueLength, IntPtr hashPointer);

        /// <summary>
        /// Same entry point name as _Sha256. Both write 32 bytes to hashPointer, which callers must
        /// allocate.
        /// </summary>
        [DllImport("MAFipsHelper.dll", EntryPoint = "sha256")]
        public static extern void __Sha256(IntPtr valuePointer, int valueLength, IntPtr hashPointer);

        /// <summary>
        /// SHA_256
        /// </summary>
        /// <param name="valuePointer">Pointer to set of bytes.</param>
        /// <param name="valueLength">The length of set of bytes.</param>
        /// <param name="hashPointer">Pointer to hashed bytes.</param>
        public static void Sha256(IntPtr valuePointer, int valueLength, IntPtr hashPointer)
        {
            // The same selection and exception wrapping as CryptGenRand. Any native failure
            // reaches callers as a CryptographyException or a FrameworkVersionException.
            try
            {
                if (UseNewFips)
                    _Sha256(valuePointer, valueLength, hashPointer);
                else
                    __Sha256(valuePointer, valueLength, hashPointer);
            }
            catch (Exception exception)
            {
                if (File.Exists(_DllFilePath))
                    throw new FrameworkVersionException(exception);
                else
                    throw new CryptographyException(exception);
            }
        }

        #endregion

        #region AES
        /* AES - Fips Compliant */
        [DllImport("MAFips.dll", EntryPoint = "aes_set_key")]
        public static extern int _Aes_Set_Key(IntPtr contextPointer, byte[] keyBuffer, uint keyLength);

        /* AES - Fips Compliant */
        [DllImport("MAFips.dll", EntryPoint = "aes_encrypt_padded")]
        public static extern void _Aes_Encrypt_Padded(IntPtr contextPointer, IntPtr plainTextPointer, int plainTextLength, IntPtr encryptedPointer, IntPtr encryptedLengthPointer);

        /// <summary>
        /// The decrypted length is written through decryptedLengthPointer as a 32-bit int, which
        /// callers read with Marshal.ReadInt32.
        /// </summary>
        [DllImport("MAFips.dll", EntryPoint = "aes_decrypt_padded")]
        public static extern void _Aes_Decrypt_Padded(IntPtr contextPointer, IntPtr encryptedPointer, int encryptedLength, IntPtr decryptedPointer, IntPtr decryptedLengthPointer);


        /// <summary>
        /// The return value of this import is ignored by Aes_Set_Key below.
        /// </summary>
        [DllImport("MAFipsHelper.dll", EntryPoint = "aes_set_key")]
        public static extern int __Aes_Set_Key(IntPtr contextPointer, byte[] keyBuffer, uint keyLength);

        /* AES - Fips Compliant */
        [DllImport("MAFipsHelper.dll", EntryPoint = "aes_encrypt_padded")]
        public static extern void __Aes_Encrypt_Padded(IntPtr contextPointer, IntPtr plainTextPointer, int plainTextLength, IntPtr encryptedPointer, IntPtr encryptedLengthPointer);

        [DllImport("MAFipsHelper.dll", EntryPoint = "aes_decrypt_padded")]
        public static extern void __Aes_Decrypt_Padded(IntPtr contextPointer, IntPtr encryptedPointer, int encryptedLength, IntPtr decryptedPointer, IntPtr decryptedLengthPointer);

        /// <summary>
        /// AES Key Schedule
        /// </summary>
        /// <param name="contextPointer">Allocated memory to be initialized with key.</param>
        /// <param name="keyBuffer">Key value. </param>
        /// <param name="keyLength">Key value size.</param>
        /// <returns>0, if successful.</returns>
        public static int Aes_Set_Key(IntPtr contextPointer, byte[] keyBuffer, uint keyLength)
        {
            // The context memory must be at least ContextLength bytes. It is allocated by the
            // caller and must stay alive until encryption or decryption finishes.
            try
            {
                if (UseNewFips)
                    return _Aes_Set_Key(contextPointer, keyBuffer, keyLength);
                else
                {
                    // The helper module's result is discarded and 0 is always returned, so callers
                    // never see a key failure from this path.
                    __Aes_Set_Key(contextPointer, keyBuffer, keyLength);
                    return 0;
                }
            }
            catch (Exception exception)
            {
                // Same mapping as the other wrappers. The type of exception depends only on
                // whether _DllFilePath exists, not on the kind of native failure.
                if (File.Exists(_DllFilePath))
                    throw new FrameworkVersionException(exception);
                else
                    throw new CryptographyException(exception);
            }
        }

        /// <summary>
        /// AES Encryption
        /// </summary>
        /// <param name="contextPointer">Allocated memory initialized with key.</param>
        /// <param name="plainTextPointer">PlainText value pointer to set of bytes to be encrypted.</param>
        /// <param name="plainTextLength">Length of plaintext.</param>
        /// <param name="encryptedPointer">Pointer to the set of encrypted bytes.</param>
        /// <param name="encryptedLengthPointer">Pointer to the length of the set of encrypted bytes.</param>
        public static void Aes_Encrypt_Padded(IntPtr contextPointer, IntPtr plainTextPointer, int plainTextLength, IntPtr encryptedPointer, IntPtr encryptedLengthPointer)
        {
            // The caller's output area must hold the padded result. AesCryptoProvider allocates
            // plaintext length + 17 bytes.
            try
            {
                if (UseNewFips)
                    _Aes_Encrypt_Padded(contextPointer, plainTextPointer, plainTextLength, encryptedPointer, encryptedLengthPointer);
                else
                    __Aes_Encrypt_Padded(contextPointer, plainTextPointer, plainTextLength, encryptedPointer, encryptedLengthPointer);
            }
            catch (Exception exception)
            {
                if (File.Exists(_DllFilePath))
                    throw new FrameworkVersionException(exception);
                else
                    throw new CryptographyException(exception);
            }
        }
        
        /// <summary>
        /// AES Decryption
        /// </summary>
        /// <param name="contextPointer">Allocated memory initialized with key.</param>
        /// <param name="encryptedPointer">Encrypted value pointer to a set of bytes to be decrypted.</param>
        /// <param name="encryptedLength">Length of encrypted bytes.</param>
        /// <param name="decryptedPointer">Pointer to the set of decrypted bytes.</param>
        /// <param name="decryptedLengthPointer">Pointer to the length of the set of decrypted bytes.</param>
        public static void Aes_Decrypt_Padded(IntPtr contextPointer, IntPtr encryptedPointer, int encryptedLength, IntPtr decryptedPointer, IntPtr decryptedLengthPointer)
        {
            // The caller's output area must hold the decrypted result. AesCryptoProvider allocates
            // ciphertext length + 17 bytes.
            try
            {
                if (UseNewFips)
                    _Aes_Decrypt_Padded(contextPointer, encryptedPointer, encryptedLength, decryptedPointer, decryptedLengthPointer);
                else
                    __Aes_Decrypt_Padded(contextPointer, encryptedPointer, encryptedLength, decryptedPointer, decryptedLengthPointer);
            }
            catch (Exception exception)
            {
                if (File.Exists(_DllFilePath))
                    throw new FrameworkVersionException(exception);
                else
                    throw new CryptographyException(exception);
            }
        }

        #endregion

        #region DES
        /* DES - Fips Compliant */
        [DllImport("MAFips.dll", EntryPoint = "des_set_key")]
        public static extern void _Des_Set_Key(IntPtr contextPointer, byte[] keyBuffer, uint keyLength);

        /* DES - Fips Compliant */
        [DllImport("MAFips.dll", EntryPoint = "des_encrypt")]
        public static extern void _Des_Encrypt(IntPtr contextPointer, IntPtr plainTextPointer, IntPtr encryptedPointer);

        /* DES - Fips Compliant */
        [DllImport("MAFips.dll", EntryPoint = "des_decrypt")]
        public static extern void _Des_Decrypt(IntPtr contextPointer, IntPtr encryptedPointer, IntPtr decryptedPointer);

        /// <summary>
        /// Same entry point names as the main module's DES imports. The choice between them is made
        /// per call by UseNewFips.
        /// </summary>
        [DllImport("MAFipsHelper.dll", EntryPoint = "des_set_key")]
        public static extern void __Des_Set_Key(IntPtr contextPointer, byte[] keyBuffer, uint keyLength);

        /* DES - Fips Compliant */
        [DllImport("MAFipsHelper.dll", EntryPoint = "des_encrypt")]
        public static extern void __Des_Encrypt(IntPtr contextPointer, IntPtr plainTextPointer, IntPtr encryptedPointer);

        /* DES - Fips Compliant */
        [DllImport("MAFipsHelper.dll", EntryPoint = "des_decrypt")]
        public static extern void __Des_Decrypt(IntPtr contextPointer, IntPtr encryptedPointer, IntPtr decryptedPointer);


        /// <summary>
        /// Initializes an existing context with key and allocates two subkeys as the 
        /// exact same string.
        /// </summary>
        /// <param name="contextPointer">Allocated memory to be initialized with key.</param>
        /// <param name="keyBuffer">Key value.</param>
        /// <param name="keyLength">Key value size.</param>
        public static void Des_Set_Key(IntPtr contextPointer, byte[] keyBuffer, uint keyLength)
        {
            // No status is returned, so an invalid key is not reported to DesCryptoProvider.
            try
            {
                if (UseNewFips)
                    _Des_Set_Key(contextPointer, keyBuffer, keyLength);
                else
                    __Des_Set_Key(contextPointer, keyBuffer, keyLength);
            }
            catch (Exception exception)
            {
                if (File.Exists(_DllFilePath))
                    throw new FrameworkVersionException(exception);
                else
                    throw new CryptographyException(exception);
            }
        }

        /// <summary>
        /// Processes exactly one 8-byte block per call. Callers step the pointers through a padded
        /// buffer.
        /// </summary>
        public static void Des_Encrypt(IntPtr contextPointer, IntPtr plainTextPointer, IntPtr encryptedPointer)
        {
            try
            {
                if (UseNewFips)
                    _Des_Encrypt(contextPointer, plainTextPointer, encryptedPointer);
                else
                    __Des_Encrypt(contextPointer, plainTextPointer, encryptedPointer);
            }
            catch (Exception exception)
            {
                if (File.Exists(_DllFilePath))
                    throw new FrameworkVersionException(exception);
                else
                    throw new CryptographyException(exception);
            }
        }

        /// <summary>
        /// Also processes one 8-byte block per call.
        /// </summary>
        public static void Des_Decrypt(IntPtr contextPointer, IntPtr encryptedPointer, IntPtr decryptedPointer)
        {
            try
            {
                if (UseNewFips)
                    _Des_Decrypt(contextPointer, encryptedPointer, decryptedPointer);
                else
                    __Des_Decrypt(contextPointer, encryptedPointer, decryptedPointer);
            }
            catch (Exception exception)
            {
                if (File.Exists(_DllFilePath))
                    throw new FrameworkVersionException(exception);
                else
                    throw new CryptographyException(exception);
            }
        }
        #endregion

        #region Resource Management

        /// <summary>
        /// Reads resource into memory stream and write memory stream to target file path.
        /// </summary>
        /// <param name="dllFileName">The target file path.</param>
        public static void SaveResourceToFile(string dllFileName)
        {
            // Copies only the embedded main module, ResourceBase + FileName, to dllFileName and
            // overwrites any existing file. A missing or empty resource writes nothing and throws
            // nothing.
            Stream inputStream = null;
            MemoryStream outputStream = null;

            try
            {
                // Initialize input stream.
                inputStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(ResourceBase + FileName);

                // Initialize output stream.
                outputStream = new MemoryStream();

                // Read into byte buffer.
                byte[] resourceBuffer = new byte[ResourceReadBufferLength];
                // Stays 0 when the resource is missing. The loop is then skipped and Read is never
                // called on a null stream.
                int resourceBytesRead = 0;

                // Copy from input to output stream.
                if (inputStream != null)
                    resourceBytesRead = inputStream.Read(resourceBuffer, 0, resourceBuffer.Length);
                // Reads in 4096-byte chunks until Read returns 0. Partial reads are handled by
                // writing only resourceBytesRead bytes.
                while (resourceBytesRead > 0)
                {
                    outputStream.Write(resourceBuffer, 0, resourceBytesRead);
                    resourceBytesRead = inputStream.Read(resourceBuffer, 0, resourceBuffer.Length);
                }

                // Copy stream to file.
                if (outputStream.Length > 0)
                    File.WriteAllBytes(dllFileName, outputStream.ToArray());
            }
            catch (Exception exception)
            {
                // Cleanup.
                if (outputStream != null)
                {
                    outputStream.Close();
                    outputStream.Dispose();
                }
                if (inputStream != null)
                {
                    inputStream.Close();
                    inputStream.Dispose();
                }

                // Any failure, including a file write error, is wrapped in FipsLoadException. The
                // streams are disposed both here and in finally; calling Dispose twice is harmless
                // for streams.
                throw new FipsLoadException(exception);
            }
            finally
            {
                // Cleanup.
                if (outputStream != null)
                {
                    outputStream.Close();
                    outputStream.Dispose();
                }
                if (inputStream != null)
                {
                    inputStream.Close();
                    inputStream.Dispose();
                }
            }
        }

        #endregion
    }

    /// <summary>
    /// Provides services for cryptography.
    /// </summary>
    public class CryptographyException : System.Exception
    {
        /// <summary>
        /// Base type for every exception this library raises, so callers can catch one type for all
        /// native and key failures.
        /// </summary>
        private const string MessageText = "Exception during cryptographic operations.";

        public CryptographyException()
            : base(MessageText)
        {

        }

        public CryptographyException(string message)
            : base(message)
        {

        }

        /// <summary>
        /// Keeps the generic message and attaches the native or interop failure as InnerException.
        /// </summary>
        public CryptographyException(Exception innerException)
            : base(MessageText, innerException)
        {

        }

        public CryptographyException(string message, Exception innerException)
            : base(message, innerException)
        {

        }
    }

    /// <summary>
    /// Provides services for cryptography.
    /// </summary>
    public class FipsLoadException : CryptographyException
    {
        /// <summary>
        /// Raised only by SaveResourceToFile, wrapping whatever stopped the resource copy.
        /// </summary>
        private const string MessageText = "Unable to load FIPS module.";

        public FipsLoadException()
            : base(MessageText)
        {

        }

        public FipsLoadException(Exception innerException)
            : base(MessageText, innerException)
        {

        }
    }

    /// <summary>
    /// Provides services for cryptography.
    /// </summary>
    public class KeySetException : CryptographyException
    {
        /// <summary>
        /// Raised by the AES providers when Aes_Set_Key returns nonzero.
        /// </summary>
        private const string MessageText = "Unable to set cryptographic key.";

        public KeySetException()
            : base(MessageText)
        {

        }

        public KeySetException(Exception innerException)
            : base(MessageText, innerException)
        {

        }
    }

    /// <summary>
    /// Provides services for .NET Framework version check.
    /// </summary>
    public class FrameworkVersionException : CryptographyException
    {
        /// <summary>
        /// Raised by the Fips wrappers when a native call fails and _DllFilePath names an existing
        /// file.
        /// </summary>
        private const string MessageText = "CydaNia cryptographic services require .NET 2.0 SP1 to be installed.\r\nPlease visit http://www.microsoft.com/downloads/details.aspx?FamilyID=79BC3B77-E02C-4AD3-AACF-A7633F706BA5&displaylang=en for download.";

        public FrameworkVersionException()
            : base(MessageText)
        {

        }

        public FrameworkVersionException(Exception innerException)
            : base(MessageText, innerException)
        {

        }
    }
}
