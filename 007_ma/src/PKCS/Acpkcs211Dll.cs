/*
 * Wraps a PKCS#11 smart-card library loaded as acpkcs211 through P/Invoke. It offers slot and
 * token queries, a card session with PIN login, certificate listing, RSA encryption with a card
 * certificate's public key, and decryption and signing done by the card's private keys. The
 * constructor initializes the library and starts a background thread that waits for slot events
 * and raises card-inserted or card-removed events. Open must come before the certificate,
 * decryption and signing calls, because it stores the session handle and fills the cached
 * certificate list those calls read. Every object search shares one handle array and cursor, so
 * each new search replaces the handles the previous one found.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Threading;

namespace CydaNia
{
	/// <summary>
	/// Construction calls C_Initialize, and any nonzero result, including
	/// CKR_CRYPTOKI_ALREADY_INITIALIZED (401), is thrown out of the constructor. Many public
	/// methods catch every exception, log it when a writer is present, and return null or false
	/// instead of throwing.
	/// </summary>
	sealed class Acpkcs211Dll
	{
	   
      /// <summary>
      /// May be null; every log call checks it first, so logging is optional.
      /// </summary>
      private readonly ILogWriter _logWriter;
      /// <summary>
      /// Background thread that blocks in C_WaitForSlotEvent; as a background thread it does not
      /// keep the process alive.
      /// </summary>
      private readonly Thread _slotThread;
      /// <summary>
      /// Cached PKCSCertificate entries in the order the card's certificate search returned them.
      /// Indexes into this list double as indexes into the private-key handle array in CertDecrypt.
      /// Open and GetCert(int) refill it.
      /// </summary>
      private ArrayList _cardCerts;
      /// <summary>
      /// Object handles from the latest GetFirstCertificatePosition search; every search replaces
      /// them, whether it is for certificates or for private keys.
      /// </summary>
      private int[] _mHObject;
      /// <summary>
      /// Session handle from C_OpenSession; -1 means no session, which the getters test before
      /// reading the cache.
      /// </summary>
      private int _mHSession;
      /// <summary>
      /// Cursor into _mHObject for GetNextCertificate; 0 after a successful search, -1 after a
      /// reset.
      /// </summary>
      private int _position;
      /// <summary>
      /// Index into the certificate list chosen by GetCertKeyEnciphermentCert; -1 until it first
      /// runs, and Close and Open do not reset it.
      /// </summary>
      private int _keyEnciphermentEncryptionCert = -1;
      /// <summary>
      /// Count of handles returned by the last C_FindObjects call; -1 before any search, so
      /// GetNextCertificate returns null until a search succeeds.
      /// </summary>
      private int _mUlObjectCount = -1;
		/// <summary>
		/// Order matters: the library must be initialized before the watcher thread calls
		/// C_WaitForSlotEvent, and if initialization throws, the thread is never created. The
		/// session handle starts at -1, so calls made before Open see no session.
		/// </summary>
		public Acpkcs211Dll( ILogWriter logWriter )
		{
         _logWriter = logWriter;
			_mHSession = -1;
			_cardCerts = new ArrayList();
			PKCSInitialize();
         _slotThread = new Thread( SlotThread );
         _slotThread.IsBackground = true;
         _slotThread.Start();
		}
      #region pkcs interop
		/// <summary>
		/// Mirrors the library information record filled by C_GetInfo; its text fields are
		/// fixed-width ANSI buffers marshalled as strings.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
		public struct CK_INFO 
		{
			public CK_VERSION cryptokiVersion;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
			public string manufacturerID;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 4)]
			public string flags;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
			public string libraryDescription;
			public CK_VERSION libraryVersion;
		}

		/// <summary>
		/// Two-byte major.minor version embedded in the slot, token and library info structures.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
		public struct CK_VERSION 
		{
			public byte major;
			public byte minor;
		}

		/// <summary>
		/// Filled by C_GetSlotInfo. GetSlots uses only whether the call succeeds; the description
		/// and manufacturer getters read the string fields.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
		public struct CK_SLOT_INFO 
		{
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)] 
			public string slotDescription;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
			public string manufacturerID;
			public int flags;
			public CK_VERSION hardwareVersion;
			public CK_VERSION firmwareVersion;
		}

		/// <summary>
		/// Filled by C_GetTokenInfo. The label, serial and manufacturer getters return its string
		/// fields, and the slot thread treats a failed fill as a removed card.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
		public struct CK_TOKEN_INFO 
		{
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] 
			public string label;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
			public string manufacturerID;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
			public string model;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
			public string serialNumber;
			public int flags;
			public int ulMaxSessionCount;
			public int ulSessionCount;
			public int ulMaxRwSessionCount;
			public int ulRwSessionCount;
			public int ulMaxPinLen;
			public int ulMinPinLen;
			public int ulTotalPublicMemory;
			public int ulFreePublicMemory;
			public int ulTotalPrivateMemory;
			public int ulFreePrivateMemory;
			public CK_VERSION hardwareVersion;
			public CK_VERSION firmwareVersion;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
			public string utcTime;
		}

		/// <summary>
		/// Layout for C_GetSessionInfo; state holds one of the SessionStates values.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
		public struct CK_SESSION_INFO
		{
			public int slotID;
			public int state;
			public int flags;
			public int ulDeviceError;
		}

		/// <summary>
		/// Attribute type codes in decimal. Only CKA_CLASS (the search filter) and CKA_VALUE
		/// (certificate DER bytes) are passed to the library here. CKA_EC_PARAMS and
		/// CKA_ECDSA_PARAMS share 384, so converting 384 back to a name can give either.
		/// </summary>
		public enum AttributeTypes
		{
			CKA_AC_ISSUER = 131,
			CKA_ALWAYS_SENSITIVE = 357,
			CKA_APPLICATION = 16,
			CKA_ATTR_TYPES = 133,
			CKA_AUTH_PIN_FLAGS = 513,
			CKA_BASE = 306,
			CKA_CERTIFICATE_TYPE = 128,
			CKA_CLASS = 0,
			CKA_COEFFICIENT = 296,
			CKA_DECRYPT = 261,
			CKA_DERIVE = 268,
			CKA_EC_PARAMS = 384,
			CKA_EC_POINT = 385,
			CKA_ECDSA_PARAMS = 384,
			CKA_ENCRYPT = 260,
			CKA_END_DATE = 273,
			CKA_EXPONENT_1 = 294,
			CKA_EXPONENT_2 = 295,
			CKA_EXTRACTABLE = 354,
			CKA_HAS_RESET = 770,
			CKA_HW_FEATURE_TYPE = 768,
			CKA_ID = 258,
			CKA_ISSUER = 129,
			CKA_KEY_GEN_MECHANISM = 358,
			CKA_KEY_TYPE = 256,
			CKA_LABEL = 3,
			CKA_LOCAL = 355,
			CKA_MODIFIABLE = 368,
			CKA_MODULUS = 288,
			CKA_MODULUS_BITS = 289,
			CKA_NEVER_EXTRACTABLE = 356,
			CKA_OBJECT_ID = 18,
			CKA_OWNER = 132,
			CKA_PRIME = 304,
			CKA_PRIME_1 = 292,
			CKA_PRIME_2 = 293,
			CKA_PRIME_BITS = 307,
			CKA_PRIVATE = 2,
			CKA_PRIVATE_EXPONENT = 291,
			CKA_PUBLIC_EXPONENT = 290,
			CKA_RESET_ON_INIT = 769,
			CKA_SECONDARY_AUTH = 512,
			CKA_SENSITIVE = 259,
			CKA_SERIAL_NUMBER = 130,
			CKA_SIGN = 264,
			CKA_SIGN_RECOVER = 265,
			CKA_START_DATE = 272,
			CKA_SUB_PRIME_BITS = 308,
			CKA_SUBJECT = 257,
			CKA_SUBPRIME = 305,
			CKA_TOKEN = 1,
			CKA_TRUSTED = 134,
			CKA_UNWRAP = 263,
			CKA_VALUE = 17,
			CKA_VALUE_BITS = 352,
			CKA_VALUE_LEN = 353,
			CKA_VENDOR_DEFINED = -2147483648,
			CKA_VERIFY = 266,
			CKA_VERIFY_RECOVER = 267,
			CKA_WRAP = 262,
		}

		/// <summary>
		/// Values follow the bit positions of the X.509 key usage bit string, from digitalSignature
		/// at 0 to decipherOnly at 8.
		/// </summary>
		public enum KeyUsage
		{
			DigitalSignature = 0, 
			NonRepudiation = 1, 
			KeyEncipherment = 2,
			DataEncipherment = 3, 
			KeyAgreement = 4, 
			KeyCertSign = 5,
			CRLSign = 6, 
			EncopherOnly = 7, 
			DecopherOnly = 8
		}

		/// <summary>
		/// CKM_RSA_PKCS is the mechanism for both card decryption and signing: raw PKCS#1 v1.5 RSA
		/// with no parameter block.
		/// </summary>
		public enum MechanismTypes
		{
			CKM_RSA_PKCS_KEY_PAIR_GEN = 0,
			CKM_RSA_PKCS = 1,
		}

		/// <summary>
		/// Return codes in decimal. The methods compare results against 0 and log the raw number,
		/// so this enum translates the logs: for example, "Login: failed:160" is CKR_PIN_INCORRECT,
		/// and error code 224 is CKR_TOKEN_NOT_PRESENT.
		/// </summary>
		public enum PKCSReturnCodes
		{
			CKR_ARGUMENTS_BAD = 7,
			CKR_ATTRIBUTE_READ_ONLY = 16,
			CKR_ATTRIBUTE_SENSITIVE = 17,
			CKR_ATTRIBUTE_TYPE_INVALID = 18,
			CKR_ATTRIBUTE_VALUE_INVALID = 19,
			CKR_BUFFER_TOO_SMALL = 336,
			CKR_CANCEL = 1,
			CKR_CANT_LOCK = 10,
			CKR_CRYPTOKI_ALREADY_INITIALIZED = 401,
			CKR_CRYPTOKI_NOT_INITIALIZED = 400,
			CKR_DATA_INVALID = 32,
			CKR_DATA_LEN_RANGE = 33,
			CKR_DEVICE_ERROR = 48,
			CKR_DEVICE_MEMORY = 49,
			CKR_DEVICE_REMOVED = 50,
			CKR_DOMAIN_PARAMS_INVALID = 304,
			CKR_ENCRYPTED_DATA_INVALID = 64,
			CKR_ENCRYPTED_DATA_LEN_RANGE = 65,
			CKR_FUNCTION_CANCELED = 80,
			CKR_FUNCTION_FAILED = 6,
			CKR_FUNCTION_NOT_PARALLEL = 81,
			CKR_FUNCTION_NOT_SUPPORTED = 84,
			CKR_GENERAL_ERROR = 5,
			CKR_HOST_MEMORY = 2,
			CKR_INFORMATION_SENSITIVE = 368,
			CKR_KEY_CHANGED = 101,
			CKR_KEY_FUNCTION_NOT_PERMITTED = 104,
			CKR_KEY_HANDLE_INVALID = 96,
			CKR_KEY_INDIGESTIBLE = 103,
			CKR_KEY_NEEDED = 102,
			CKR_KEY_NOT_NEEDED = 100,
			CKR_KEY_NOT_WRAPPABLE = 105,
			CKR_KEY_SIZE_RANGE = 98,
			CKR_KEY_TYPE_INCONSISTENT = 99,
			CKR_KEY_UNEXTRACTABLE = 106,
			CKR_MECHANISM_INVALID = 112,
			CKR_MECHANISM_PARAM_INVALID = 113,
			CKR_MUTEX_BAD = 416,
			CKR_MUTEX_NOT_LOCKED = 417,
			CKR_NEED_TO_CREATE_THREADS = 9,
			CKR_NO_EVENT = 8,
			CKR_OBJECT_HANDLE_INVALID = 130,
			CKR_OK = 0,
			CKR_OPERATION_ACTIVE = 144,
			CKR_OPERATION_NOT_INITIALIZED = 145,
			CKR_PIN_EXPIRED = 163,
			CKR_PIN_INCORRECT = 160,
			CKR_PIN_INVALID = 161,
			CKR_PIN_LEN_RANGE = 162,
			CKR_PIN_LOCKED = 164,
			CKR_RANDOM_NO_RNG = 289,
			CKR_RANDOM_SEED_NOT_SUPPORTED = 288,
			CKR_SAVED_STATE_INVALID = 352,
			CKR_SESSION_CLOSED = 176,
			CKR_SESSION_COUNT = 177,
			CKR_SESSION_EXISTS = 182,
			CKR_SESSION_HANDLE_INVALID = 179,
			CKR_SESSION_PARALLEL_NOT_SUPPORTED = 180,
			CKR_SESSION_READ_ONLY = 181,
			CKR_SESSION_READ_ONLY_EXISTS = 183,
			CKR_SESSION_READ_WRITE_SO_EXISTS = 184,
			CKR_SIGNATURE_INVALID = 192,
			CKR_SIGNATURE_LEN_RANGE = 193,
			CKR_SLOT_ID_INVALID = 3,
			CKR_STATE_UNSAVEABLE = 384,
			CKR_TEMPLATE_INCOMPLETE = 208,
			CKR_TEMPLATE_INCONSISTENT = 209,
			CKR_TOKEN_NOT_PRESENT = 224,
			CKR_TOKEN_NOT_RECOGNIZED = 225,
			CKR_TOKEN_WRITE_PROTECTED = 226,
			CKR_UNWRAPPING_KEY_HANDLE_INVALID = 240,
			CKR_UNWRAPPING_KEY_SIZE_RANGE = 241,
			CKR_UNWRAPPING_KEY_TYPE_INCONSISTENT = 242,
			CKR_USER_ALREADY_LOGGED_IN = 256,
			CKR_USER_ANOTHER_ALREADY_LOGGED_IN = 260,
			CKR_USER_NOT_LOGGED_IN = 257,
			CKR_USER_PIN_NOT_INITIALIZED = 258,
			CKR_USER_TOO_MANY_TYPES = 261,
			CKR_USER_TYPE_INVALID = 259,
			CKR_VENDOR_DEFINED = -2147483648,
			CKR_WRAPPED_KEY_INVALID = 272,
			CKR_WRAPPED_KEY_LEN_RANGE = 274,
			CKR_WRAPPING_KEY_HANDLE_INVALID = 275,
			CKR_WRAPPING_KEY_SIZE_RANGE = 276,
			CKR_WRAPPING_KEY_TYPE_INCONSISTENT = 277,
		}

		/// <summary>
		/// Open combines both flags, 4 | 2 = 6, for a read-write session; PKCS#11 requires the
		/// serial flag on every session.
		/// </summary>
		public enum SessionFlags
		{
			CKF_RW_SESSION = 2,
			CKF_SERIAL_SESSION = 4,
		}

		/// <summary>
		/// Search filters for GetFirstCertificatePosition: CKO_CERTIFICATE (1) to list
		/// certificates, and CKO_PRIVATE_KEY (3) before decrypting or signing.
		/// </summary>
		public enum ObjectClasses
		{
			CKO_CERTIFICATE = 1,
			CKO_DATA = 0,
			CKO_DATA_TRINITY = -2147479552,
			CKO_DOMAIN_PARAMETERS = 6,
			CKO_HW_FEATURE = 5,
			CKO_PRIVATE_KEY = 3,
			CKO_PUBLIC_KEY = 2,
			CKO_SECRET_KEY = 4,
			CKO_VENDOR_DEFINED = -2147483648,
		}

		public enum SessionStates
		{
			CKS_RO_PUBLIC_SESSION = 0,
			CKS_RO_USER_FUNCTIONS = 1,
			CKS_RW_PUBLIC_SESSION = 2,
			CKS_RW_USER_FUNCTIONS = 3,
			CKS_RW_SO_FUNCTIONS = 4,
		}

		/// <summary>
		/// Login passes the literal 1, which is CKU_USER.
		/// </summary>
		public enum UserTypes
		{
			CKU_SO = 0,
			CKU_USER = 1,
		}

		/// <summary>
		/// One attribute template entry: a type code, a pointer to a value buffer and the buffer
		/// length. A zero pValue asks C_GetAttributeValue only for the length, which
		/// GetNextCertificate uses before allocating.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
		public struct CK_ATTRIBUTE 
		{
			public int type;
			public IntPtr pValue;
			public int ulValueLen;
		}

		// in acpkcs211.dll
		[DllImport( "acpkcs211", ExactSpelling = true, 
			 CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int C_CloseSession(int hSession);

		// in acpkcs211.dll
		[DllImport( "acpkcs211", ExactSpelling = true, 
			 CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int C_Decrypt(int hSession, 
                                         byte[] pEncryptedData, 
                                         int ulEncryptedDataLen, 
                                         byte[] pData,
                                         ref int pulDataLen);

		// in acpkcs211.dll
		[DllImport( "acpkcs211", ExactSpelling = true, 
			 CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int C_DecryptInit(int hSession, 
                                             ref CK_MECHANISM pTemplate, 
                                             int hKey);

		// in acpkcs211.dll
		[DllImport( "acpkcs211", ExactSpelling = true, 
			 CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int C_Finalize(int pReserved);

		// in acpkcs211.dll
		[DllImport( "acpkcs211", ExactSpelling = true, 
			 CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int C_FindObjects(int hSession, 
                                             int[] phObject, 
                                             int ulMaxObjectCount, 
                                             ref int pulObjectCount);

		// in acpkcs211.dll
		[DllImport( "acpkcs211", ExactSpelling = true, 
			 CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int C_FindObjectsFinal(int hSession);

		// in acpkcs211.dll
		[DllImport( "acpkcs211", ExactSpelling = true, 
			 CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int C_FindObjectsInit(int hSession, 
                                                 ref CK_ATTRIBUTE pTemplate, 
                                                 int ulCount);

		// in acpkcs211.dll
		[DllImport( "acpkcs211", ExactSpelling = true, 
			 CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int C_GetAttributeValue(int hSession, 
                                                   int hObject, 
                                                   ref CK_ATTRIBUTE pTemplate, 
                                                   int ulCount);

		// in acpkcs211.dll
		[DllImport( "acpkcs211", ExactSpelling = true, 
			 CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int C_GetInfo(ref CK_INFO pInfo);

		// in acpkcs211.dll
		[DllImport( "acpkcs211", ExactSpelling = true, 
			 CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int C_GetSessionInfo(int hSession, 
                                                ref CK_SESSION_INFO pInfo);

		// in acpkcs211.dll
		[DllImport( "acpkcs211", ExactSpelling = true, 
			 CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int C_GetSlotInfo(int slotID, 
                                             ref CK_SLOT_INFO pInfo);

		// in acpkcs211.dll
		[DllImport( "acpkcs211", ExactSpelling = true, 
			 CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int C_GetTokenInfo(int slotID, 
                                              ref CK_TOKEN_INFO pInfo);

		// in acpkcs211.dll
		[DllImport( "acpkcs211", ExactSpelling = true, 
			 CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int C_Initialize(int pInitArgs);

		// in acpkcs211.dll
		[DllImport( "acpkcs211", ExactSpelling = true, 
			 CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int C_Login(int hSession, 
                                       int userType, 
                                       [MarshalAs(UnmanagedType.VBByRefStr)] ref string pPin, 
                                       int ulPinLen);

		// in acpkcs211.dll
		[DllImport( "acpkcs211", ExactSpelling = true, 
			 CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int C_Logout(int hSession);

		// in acpkcs211.dll
		[DllImport( "acpkcs211", ExactSpelling = true, 
			 CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int C_OpenSession(int slotID, 
                                             int flags, 
                                             ref int pApplication, 
                                             ref int Notify, 
                                             ref int phSession);

		// in acpkcs211.dll
		[DllImport( "acpkcs211", ExactSpelling = true, 
			 CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int C_WaitForSlotEvent(int flags, 
                                                  ref int pSlotID, 
                                                  IntPtr reserved);

		/// <summary>
		/// Mechanism descriptor for C_DecryptInit and C_SignInit; callers set pParameter and
		/// ulParameterLen to 0 because CKM_RSA_PKCS takes no parameter.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
		public struct CK_MECHANISM 
		{
			public int mechanism;
			public int pParameter;
			public int ulParameterLen;
		}

		// in acpkcs211.dll
		[DllImport( "acpkcs211", ExactSpelling = true, 
			 CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int C_SignInit(int hSession, 
                                          ref CK_MECHANISM pTemplate, 
                                          int privateKey);

		// in acpkcs211.dll
		[DllImport( "acpkcs211", ExactSpelling = true, 
			 CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int C_Sign(int hSession, 
                                      byte[] pEncryptedData, 
                                      int ulEncryptedDataLen, 
                                      byte[] pData,
                                      ref int pulDataLen);
		#endregion
		/// <summary>
		/// Passing 0 gives C_Initialize a null argument pointer, which is the default
		/// initialization. Any nonzero return becomes an exception, so the constructor cannot
		/// complete with the library left uninitialized.
		/// </summary>
		static private void PKCSInitialize()
		{
			int rv = C_Initialize( 0 );
			if( rv != 0 )
			{
				Exception exception = new Exception("C_Initialize failed with error code " + rv );
				throw exception;
			}
		}

		/// <summary>
		/// Returns the slot's manufacturer text, or null after logging when C_GetSlotInfo fails or
		/// throws. Fixed-width fields come back as read, so any blank padding the token supplies is
		/// not trimmed.
		/// </summary>
		public string GetSlotManufacturerID(int slot)
		{
			CK_SLOT_INFO SI = new CK_SLOT_INFO();
			try
			{
				int rv = C_GetSlotInfo( slot, ref SI );
				if( rv != 0 )
				{
					if( _logWriter != null )
						_logWriter.LogMessage( string.Format( "GetSlotManufacturerID: failed with error code {0}", rv ) );
				}
				else
					return SI.manufacturerID;
			}
			catch( Exception ex )
			{
            if (_logWriter != null)
               _logWriter.LogMessage( string.Format( "GetSlotManufacturerID: Exception: {0}", ex ) );
			}
			return null;
		}

		/// <summary>
		/// Same pattern as GetSlotManufacturerID, but returns the slot description.
		/// </summary>
		public string GetSlotDescription(int slot)
		{
			CK_SLOT_INFO SI = new CK_SLOT_INFO();
			try
			{
				int rv = C_GetSlotInfo( slot, ref SI );
				if( rv != 0 )
				{
					if( _logWriter != null )
						_logWriter.LogMessage( string.Format( "GetSlotDescription: failed with error code {0}", rv ) );
				}
				else
					return SI.slotDescription;
			}
			catch( Exception ex )
			{
            if (_logWriter != null)
               _logWriter.LogMessage( string.Format( "GetSlotDescription: Exception: {0}", ex ) );
			}
			return null;
		}

		/// <summary>
		/// Overload with no log writer, so failures during the scan are silent even when _logWriter
		/// is set.
		/// </summary>
		public ArrayList GetSlots()
		{
			return GetSlots( null );
		}

		/// <summary>
		/// Enumerates slot IDs by probing 0, 1, 2, ... with C_GetSlotInfo and stops at the first ID
		/// that fails. It returns null, not an empty list, when slot 0 already fails. Example: IDs
		/// 0 and 1 succeed and 2 fails, giving [0, 1]; a valid ID after a gap is never reached.
		/// Only the logWriter argument is used for logging, not the field.
		/// </summary>
		public ArrayList GetSlots( ILogWriter logWriter )
		{
			ArrayList al = null;
			try
			{
				CK_SLOT_INFO SI = new CK_SLOT_INFO();
				int slot = 0;
				while( true )
				{
					int rv = C_GetSlotInfo(slot, ref SI);
					if( rv != 0 )
						break;
					if( al == null )
						al = new ArrayList();
					al.Add( slot );
					slot++; // next slot id...
				}
			}
			catch( Exception ex )
			{
				if( logWriter != null )
					logWriter.LogMessage( string.Format( "GetSlots: Exception: {0}", ex ) );
			}
			return al;
		}

		/// <summary>
		/// Returns the label of the token in the slot, or null when C_GetTokenInfo fails, which is
		/// also the case when the slot holds no card.
		/// </summary>
		public string GetCardLabel(int slot)
		{
			try
			{
				CK_TOKEN_INFO TI = new CK_TOKEN_INFO();
				int rv = C_GetTokenInfo( slot, ref TI );
				if( rv != 0 )
				{
					if( _logWriter != null )
						_logWriter.LogMessage( "GetCardLabel: failed with error code " + rv );
				}
				else
					return TI.label;
			}
			catch( Exception ex )
			{
				if( _logWriter != null )
					_logWriter.LogMessage( "GetCardLabel: Exception: " + ex );
			}
			return null;
		}

		/// <summary>
		/// Same pattern as GetCardLabel, returning the token serial number text.
		/// </summary>
		public string GetCardSerialNumber(int slot)
		{
			try
			{
				CK_TOKEN_INFO TI = new CK_TOKEN_INFO();
				int rv = C_GetTokenInfo( slot, ref TI );
				if( rv != 0 )
				{
					if( _logWriter != null )
						_logWriter.LogMessage( "GetCardSerialNumber: failed with error code " + rv );
				}
				else
					return TI.serialNumber;
			}
			catch( Exception ex )
			{
				if( _logWriter != null )
					_logWriter.LogMessage( "GetCardSerialNumber: Exception: " + ex );
			}
			return null;
		}

		/// <summary>
		/// Same pattern as GetCardLabel, returning the token manufacturer text.
		/// </summary>
		public string GetCardManufacturerID(int slot)
		{
			try
			{
            var TI = new CK_TOKEN_INFO();
				int rv = C_GetTokenInfo( slot, ref TI );
				if( rv != 0 )
				{
					if( _logWriter != null )
						_logWriter.LogMessage( "GetCardManufacturerID: failed with error code " + rv );
				}
				else
					return TI.manufacturerID;
			}
			catch( Exception ex )
			{
				if( _logWriter != null )
					_logWriter.LogMessage( "GetCardManufacturerID: Exception: " + ex );
			}
			return null;
		}

		/// <summary>
		/// Opens a read-write session on the slot, stores its handle in _mHSession, then reloads
		/// the certificate cache. The result is that of GetAllCardCertificates, so true means the
		/// certificate search ran, even if it found nothing. Application and Notify are passed as
		/// references to zeros.
		/// </summary>
		public bool Open( int slot )
		{
			int Application = 0;
			int Notify = 0;
			try
			{
            var rv = C_OpenSession(slot, (int)(SessionFlags.CKF_SERIAL_SESSION | SessionFlags.CKF_RW_SESSION), ref Application, ref Notify, ref _mHSession);
				if( rv != 0 )
				{
					if( _logWriter != null )
						_logWriter.LogMessage( "Open: failed with error code " + rv );
				}
				else
					return GetAllCardCertificates();
			}
			catch( Exception ex )
			{
				if( _logWriter != null )
					_logWriter.LogMessage( "Open: Exception: " + ex );
			}
			return false;
		}

		/// <summary>
		/// Closes the current session and resets the handle to -1 even when the call fails, so
		/// later getters report no session. The certificate cache is left as it is.
		/// </summary>
		public void Close()
		{
			try
			{
            var rv = C_CloseSession(_mHSession);
				if( rv != 0 && _logWriter != null )
					_logWriter.LogMessage( "Close: failed with error code " + rv );
			}
			catch( Exception ex )
			{
				if( _logWriter != null )
					_logWriter.LogMessage( "Close: Exception: " + ex );
			}
			_mHSession = -1;
		}

		/// <summary>
		/// Logs in as CKU_USER (literal 1) on the open session. The PIN length is its character
		/// count, and the string is marshalled as a by-reference ANSI buffer. Any nonzero code
		/// gives false. A null PIN throws at PIN.Length, which is caught and logged, and also gives
		/// false.
		/// </summary>
		public bool Login( string PIN )
		{
			try
			{
            var rv = C_Login(_mHSession, 1, ref PIN, PIN.Length);
				if( rv != 0 )
				{
					if( _logWriter != null )
						_logWriter.LogMessage( "Login: failed:" + rv );
				}
				else
					return true;
			}
			catch(Exception ex )
			{
				if( _logWriter != null )
					_logWriter.LogMessage( "Login: Exception: " + ex );
			}
			return false;
		}

		/// <summary>
		/// Ends the user login on the session; failures are only logged, and the session stays
		/// open.
		/// </summary>
		public void Logout()
		{
			try
			{
				int rv = C_Logout( _mHSession );
				if( rv != 0 && _logWriter != null)
					_logWriter.LogMessage("Logout: failed with error code " + rv );
			}
			catch( Exception ex )
			{
				if( _logWriter != null )
					_logWriter.LogMessage( "Logout: Exception: " + ex );
			}
		}

		/// <summary>
		/// Copies the cached certificates into an array in list order without touching the card.
		/// Returns null when there is no session or the cache is empty, so callers never receive an
		/// empty array.
		/// </summary>
		public X509Certificate[] GetCerts()
		{
			try
			{
            if (_mHSession == -1 || _cardCerts.Count <= 0) return null;
            var certs = new X509Certificate[_cardCerts.Count];
				int i = 0;
				foreach( PKCSCertificate PC in _cardCerts )
				{
					certs[ i ] = PC.GetCertificate();
					i++;
				}
				return certs;
			}
			catch( Exception ex )
			{
            if (_logWriter != null)
               _logWriter.LogMessage("GetCerts: Exception: " + ex);
			}
			return null;
		}

		/// <summary>
		/// Picks the certificate whose Key Usage extension is exactly KeyEncipherment and records
		/// its index for DecryptKeyEncipherment.
		/// </summary>
		public X509Certificate GetCertKeyEnciphermentCert()
		{
			X509Certificate[] certificates = GetCerts();
            if (certificates == null) return null;
            var col = new X509CertificateCollection(certificates);
            // Converting to X509Certificate2 is what makes the extensions readable. The collection
            // keeps the same order, so an index in cert2Col is also an index in certificates.
            var cert2Col = new X509Certificate2Collection();
            foreach ( X509Certificate cert in col )
                cert2Col.Add(new X509Certificate2(cert));

			foreach (X509Certificate2 cert2 in cert2Col)
			{
                foreach (X509Extension ex8T in cert2.Extensions)
                {
                    // Extensions are matched by friendly name, and the flags must equal
                    // KeyEncipherment alone: a certificate with DigitalSignature | KeyEncipherment
                    // does not match.
                    if (ex8T.Oid.FriendlyName != "Key Usage") continue;
                    var keyUsage = (X509KeyUsageExtension)ex8T;
                    if (keyUsage.KeyUsages != X509KeyUsageFlags.KeyEncipherment) continue;
                    _keyEnciphermentEncryptionCert = cert2Col.IndexOf(cert2);
                    return certificates[_keyEnciphermentEncryptionCert];
                }
			}
			// maybe not contain any Key Usage extension -> just find larger certificate
            int larger = 0;
            // Fallback when no extension matches: the certificate with the longest public key blob
            // wins. Only strictly shorter keys are skipped, so a tie goes to the later
            // certificate; for example, blobs of 270, 270 and 140 bytes choose index 1.
            // certificates is non-empty here because GetCerts returns null for an empty cache.
            X509Certificate larg = certificates[0];
			foreach (X509Certificate cert in certificates)
			{
                if (cert.GetPublicKey().Length < larger) continue;
                larg = cert;
                larger = cert.GetPublicKey().Length;
			}
            // The chosen index is stored so DecryptKeyEncipherment can reuse it without repeating
            // this selection.
            _keyEnciphermentEncryptionCert = Array.IndexOf(certificates, larg);
            return larg;
		}

		/// <summary>
		/// Checks position against the current cache, then re-runs the card's certificate search
		/// before reading the entry, so the returned certificate reflects the card at call time.
		/// </summary>
		public X509Certificate GetCert(int position)
		{
			try
			{                
				if( _mHSession != -1 && _cardCerts.Count > 0 && position >= 0 && position < _cardCerts.Count)
				{
					GetAllCardCertificates();
					var PC = (PKCSCertificate)_cardCerts[position];
					X509Certificate certificate = PC.GetCertificate();
					return certificate;
				}
			}
			catch( Exception ex )
			{
				if( _logWriter != null )
					_logWriter.LogMessage( "GetCert: Exception: " + ex );
			}
			return null;
		}

		/// <summary>
		/// Returns the first cached certificate whose Subject equals name exactly, comparing the
		/// full distinguished-name text ordinally; the card is not accessed.
		/// </summary>
		public X509Certificate GetCert(string name)
		{
			try
			{
				if( _mHSession != -1 && _cardCerts.Count > 0 )
				{
					foreach( PKCSCertificate PC in _cardCerts)
					{
						X509Certificate certificate = PC.GetCertificate();
						if( certificate.Subject == name )
							return certificate;
					}
				}
			}
			catch( Exception ex )
			{
				if( _logWriter != null )
					_logWriter.LogMessage( "GetCert: Exception: " + ex );
			}
			return null;
		}

		/// <summary>
		/// Resets the cursor and clears the cache first, so a failed search leaves an empty list
		/// rather than stale entries. Returns true once the search succeeds, even if it finds no
		/// certificates or reading stops early. Reading ends at the first null from
		/// GetNextCertificate.
		/// </summary>
		private bool GetAllCardCertificates()
		{
			_position = -1;
			_cardCerts.Clear();
			try
			{
				if( GetFirstCertificatePosition( ObjectClasses.CKO_CERTIFICATE ) )
				{
					while(true)
					{
						PKCSCertificate PC = GetNextCertificate();
						if( PC == null )  // no more certificates, break out of loop
							break;
						_cardCerts.Add( PC );
					}
					return true;
				}
			}
			catch( Exception ex )
			{
				if( _logWriter != null )
					_logWriter.LogMessage( string.Format( "GetAllCardCertificates: Exception: {0}", ex ) );
			}
			return false;
		}

		/// <summary>
		/// Runs one complete object search filtered by CKA_CLASS: an init with a one-entry
		/// template, a single C_FindObjects call for up to 10 handles into a fresh 11-slot array,
		/// then the final call. Only this first batch is fetched, so objects beyond the tenth are
		/// never seen. On success the cursor becomes 0; any failure is logged and returns false.
		/// </summary>
		private bool GetFirstCertificatePosition(ObjectClasses objectClasses)
		{
			CK_ATTRIBUTE CKA = new CK_ATTRIBUTE();
			try
			{
				CKA.type = (int) AttributeTypes.CKA_CLASS;
				// The class value must sit in unmanaged memory for the template; the finally block
				// frees it whether or not the search succeeds.
				CKA.pValue = Marshal.AllocHGlobal( Marshal.SizeOf( typeof ( int ) ) );
				// The round trip through IntPtr only yields the enum's int value, which is written
				// as 4 bytes to match ulValueLen.
				var tempPtr = new IntPtr( (int) objectClasses );
				Marshal.WriteInt32(CKA.pValue, 0, tempPtr.ToInt32());
				CKA.ulValueLen = 4;
				int rv = C_FindObjectsInit( _mHSession, ref CKA, 1 );
				if( rv != 0 )
				{
					if( _logWriter != null )
						_logWriter.LogMessage( "GetFirstCertificatethis._position: C_FindObjectsInit failed with error code " + rv );
				}
				else
				{
					_mHObject = new int[11];
					rv = C_FindObjects( _mHSession, _mHObject, 10, ref _mUlObjectCount );
					if( rv != 0 )
					{
						if( _logWriter != null )
							_logWriter.LogMessage( "GetFirstCertificatethis._position: C_FindObjects failed with error code " + rv );
					}
					else
					{
						// The search is finalized before the handles are used, so another search
						// can start afterwards; if the final call fails, the method still returns
						// false.
						rv = C_FindObjectsFinal(_mHSession);
						if( rv != 0 )
						{
							if( _logWriter != null )
								_logWriter.LogMessage( "GetFirstCertificatethis._position: C_FindObjectsFinal failed with error code " + rv );
						}
						else
						{
							_position = 0;
							return true;
						}
					}
				}
			}
			catch( Exception ex )
			{
				if( _logWriter != null )
					_logWriter.LogMessage( "GetFirstCertificatethis._position: Exception: " + ex );
			}
			finally
			{
				Marshal.FreeHGlobal( CKA.pValue );
			}
			return false;
		}

		/// <summary>
		/// Reads the CKA_VALUE of the handle at the cursor in two calls. The first, with a zero
		/// pointer, returns only the length; the second fills an unmanaged buffer of that length.
		/// The bytes are copied into a managed array and parsed as a certificate. The cursor
		/// advances only after a successful parse, so any failure returns null and ends the
		/// enumeration.
		/// </summary>
		private PKCSCertificate GetNextCertificate()
		{
			var CKA = new CK_ATTRIBUTE();
			try
			{
				// Also covers the initial state: with _position and _mUlObjectCount both -1, -1 >=
				// -1 holds, and null is returned.
				if( _position >= _mUlObjectCount )
					return null;
				CKA.type = (int) AttributeTypes.CKA_VALUE;
				int rv = C_GetAttributeValue( _mHSession, _mHObject[ _position ], ref CKA, 1 );
				if( rv != 0 )
				{
					if( _logWriter != null )
						_logWriter.LogMessage( "GetNextCertificate: C_GetAttributeValue failed with error code " + rv );
				}
				else
				{
					CKA.pValue = Marshal.AllocHGlobal( CKA.ulValueLen );
					rv = C_GetAttributeValue( _mHSession, _mHObject[ _position ], ref CKA, 1 );
					if( rv != 0 )
					{
						if( _logWriter != null )
							_logWriter.LogMessage( "GetNextCertificate: C_GetAttributeValue failed with error code " + rv );
					}
					else
					{
						// The length expression equals ulValueLen; for example, a 1200-byte
						// certificate fills indexes 0 to 1199.
						byte[] Data = new byte[CKA.ulValueLen - 1 + 1];
						int iMax = CKA.ulValueLen - 1;
						for( int i = 0; i <= iMax; i++ )
							Data[ i ] = Marshal.ReadByte( CKA.pValue, i );
						var ATC = new X509Certificate( Data );
						_position ++;
						// The handle stored with the certificate is the one just read, hence
						// _position - 1 after the increment.
						return new PKCSCertificate( ATC, _mHObject[ _position - 1 ] );
					}
				}
			}
			catch( Exception ex )
			{
				if( _logWriter != null )
					_logWriter.LogMessage( "GetNextCertificate: Exception: " + ex );
			}
			finally
			{
				// If the length query failed, pValue is still zero, and FreeHGlobal of a zero
				// pointer does nothing.
				Marshal.FreeHGlobal( CKA.pValue );
			}
			return null;
		}

		/// <summary>
		/// Encrypts in managed code with the public key of the cached certificate whose Subject is
		/// exactly "Encryption Certificate"; the card is not used. Returns null on empty input,
		/// when no such certificate is cached, or when RSAEncrypt fails.
		/// </summary>
		public byte[] Encrypt(byte[] data)
		{
			try
			{
				if( _mHSession == -1 && _cardCerts.Count > 0 )
				{
					if( _logWriter != null )
						_logWriter.LogMessage( "Encrypt: Failed: not connected/login." );
					return null;
				}
				if( data == null || data.Length == 0 )
				{
					if( _logWriter != null )
						_logWriter.LogMessage( "Encrypt: Failed: invalid parameter 'data'" );
					return null;
				}
				X509Certificate certificate = GetCert( "Encryption Certificate" );
				if( certificate != null )
				{
					byte[] CertEncData = RSAEncrypt( certificate, data );
					return CertEncData;
				}
			}
			catch( Exception ex )
			{
				if( _logWriter != null )
					_logWriter.LogMessage( "Encrypt: Exception: " + ex );
			}
			return null;
		}

		/// <summary>
		/// Same as Encrypt(data), but uses the certificate at the given cache index; an
		/// out-of-range index is rejected before the data is checked.
		/// </summary>
		public byte[] Encrypt(int certPosition, byte[] data)
		{
			try
			{
				if( _mHSession == -1 && _cardCerts.Count > 0 )
				{
					if( _logWriter != null )
						_logWriter.LogMessage( "Encrypt: Failed: not connected/login." );
					return null;
				}
				if( certPosition < 0 || certPosition >= _cardCerts.Count )
				{
					if( _logWriter != null )
						_logWriter.LogMessage( "Encrypt: Failed: out of range." );
					return null;
				}
				if( data == null || data.Length == 0 )
				{
					if( _logWriter != null )
						_logWriter.LogMessage( "Encrypt: Failed: invalid parameter 'data'" );
					return null;
				}
				var PC = (PKCSCertificate)_cardCerts[certPosition];
				X509Certificate certificate = PC.GetCertificate();
				if( certificate != null)
				{
					byte[] CertEncData = RSAEncrypt( certificate, data );
					return CertEncData;
				}
			}
			catch( Exception ex )
			{
				if( _logWriter != null )
					_logWriter.LogMessage( "Encrypt: Exception: " + ex );
			}
			return null;
		}

		/// <summary>
		/// Encrypts with the certificate that GetCertKeyEnciphermentCert selects. That call also
		/// records the certificate's index, which DecryptKeyEncipherment later reuses to pick the
		/// matching private key.
		/// </summary>
		public byte[] EncryptKeyEncipherment(byte[] uData)
		{
			if( _mHSession == -1 && _cardCerts.Count > 0 )
			{
				if( _logWriter != null )
					_logWriter.LogMessage( "Decrypt: Failed: not connected/login." );
				return null;
			}
			if( uData == null || uData.Length == 0 )
			{
				if( _logWriter != null)
					_logWriter.LogMessage( "Decrypt: Failed: invalid parameter 'eData'" );
				return null;
			}
			byte[] CertEncData = RSAEncrypt( GetCertKeyEnciphermentCert(), uData );
			return CertEncData;
		}

		/// <summary>
		/// Encrypts with a caller-supplied certificate and does no session or cache check; only the
		/// data is validated.
		/// </summary>
		public byte[] EncryptKeyEncipherment(X509Certificate keyEncipher, byte[] uData)
		{
		    if( uData == null || uData.Length == 0 )
			{
				if( _logWriter != null )
					_logWriter.LogMessage( "Decrypt: Failed: invalid parameter 'eData'" );
				return null;
			}
			byte[] CertEncData = RSAEncrypt( keyEncipher, uData );
			return CertEncData;
		}

		/// <summary>
		/// Like GetCert(string), but returns the cache entry itself, whose position in _cardCerts
		/// CertDecrypt needs in order to find the matching private key.
		/// </summary>
		private PKCSCertificate GetPKCS(string name)
		{
			try
			{
				if( _mHSession != -1 && _cardCerts.Count > 0 )
				{
					foreach( PKCSCertificate PC in _cardCerts )
					{
						X509Certificate certificate = PC.GetCertificate();
						if( certificate.Subject == name )
							return PC;
					}
				}
			}
			catch( Exception ex )
			{
				if( _logWriter != null )
					_logWriter.LogMessage( "GetPKCS: Exception: " + ex );
			}
			return null;
		}

		/// <summary>
		/// Tries each cached certificate's key in list order and returns the first non-null result.
		/// A key that cannot decrypt, through a card error or a framing failure, just moves the
		/// loop to the next one. Each attempt repeats the private-key search. Returns null when
		/// every key fails.
		/// </summary>
		public byte[] Decrypt(byte[] eData)
		{
			try
			{
				if( _mHSession == -1 && _cardCerts.Count > 0 )
				{
					if( _logWriter != null )
						_logWriter.LogMessage( "Decrypt: Failed: not connected/login." );
					return null;
				}
				if( eData == null || eData.Length == 0 )
				{
					if( _logWriter != null )
						_logWriter.LogMessage( "Decrypt: Failed: invalid parameter 'eData'" );
					return null;
				}
				foreach( PKCSCertificate PC in _cardCerts )
				{
					if( PC != null)
					{
						byte[] decryptedData = CertDecrypt( PC, eData );
						if( decryptedData != null )
							return decryptedData;
					}
				}
			}
			catch( Exception ex )
			{
				if( _logWriter != null )
					_logWriter.LogMessage( string.Format( "Decrypt: Exception: {0}", ex ) );
			}
			return null;
		}

		/// <summary>
		/// Decrypts with the key paired to the cached certificate at certPosition; the index is
		/// checked before the data.
		/// </summary>
		public byte[] Decrypt(int certPosition, byte[] eData)
		{
			try
			{		
				if( _mHSession == -1 && _cardCerts.Count > 0 )
				{
					if( _logWriter != null )
						_logWriter.LogMessage( "Decrypt: Failed: not connected/login." );
					return null;
				}
				if( certPosition < 0 || certPosition >= _cardCerts.Count )
				{
					if( _logWriter != null )
						_logWriter.LogMessage( "Decrypt: Failed: out of range." );
					return null;
				}
				if( eData == null || eData.Length == 0 )
				{
					if( _logWriter != null )
						_logWriter.LogMessage( "Decrypt: Failed: invalid parameter 'eData'" );
					return null;
				}
				var PC = (PKCSCertificate)_cardCerts[certPosition];
				if( PC != null)
				{
					byte[] decryptedData = CertDecrypt( PC, eData );
					return decryptedData;
				}
			}
			catch( Exception ex )
			{
				if( _logWriter != null )
					_logWriter.LogMessage( string.Format( "Encrypt: Exception: {0}", ex ) );
			}
			return null;
		}

		/// <summary>
		/// Decrypts with the private key at the key-encipherment index, selecting that index first
		/// if GetCertKeyEnciphermentCert has not yet run. A stored index is reused as is, including
		/// one chosen before the latest Open.
		/// </summary>
		public byte[] DecryptKeyEncipherment(byte[] eData)
		{
		    if( eData == null || eData.Length == 0 )
			{
				if( _logWriter != null )
					_logWriter.LogMessage( "Decrypt: Failed: invalid parameter 'eData'" );
				return null;
			}
			if( _mHSession == -1 && _cardCerts.Count > 0 )
			{
				if( _logWriter != null )
					_logWriter.LogMessage( "Encrypt: Failed: not connected/login." );
				return null;
			}
									
			if(_keyEnciphermentEncryptionCert == -1)
				GetCertKeyEnciphermentCert();				

			byte[] decryptedData = KeyEnciphermentCertDecrypt( _keyEnciphermentEncryptionCert, eData );
			if( decryptedData != null )
			{
				// crop data
				var data = new byte[ 0x20 ];
				// Keeps only the first 32 bytes (0x20) of the plaintext, so a successful result is
				// always 32 bytes long. Unlike CertDecrypt, no length prefix is read.
				Array.Copy( decryptedData, data, 0x20 );
				return data;
			}
			else
				return null;
		}
		
		/// <summary>
		/// Decrypts with the key paired to the cached certificate whose Subject equals certName
		/// exactly; a null or empty name is rejected.
		/// </summary>
		public byte[] Decrypt(string certName, byte[] eData)
		{
			try
			{
				if( _mHSession == -1 && _cardCerts.Count > 0 )
				{
					if( _logWriter != null )
						_logWriter.LogMessage( "Decrypt: Failed: not connected/login." );
					return null;
				}
				if( string.IsNullOrEmpty(certName) )
				{
					if( _logWriter != null )
						_logWriter.LogMessage( "Decrypt: Failed: invalid parameter 'certName'" );
					return null;
				}
				if( eData == null || eData.Length == 0 )
				{
					if( _logWriter != null )
						_logWriter.LogMessage( "Decrypt: Failed: invalid parameter 'eData'" );
					return null;
				}
				PKCSCertificate PC = GetPKCS( certName );
				if( PC != null)
				{
					byte[] decryptedData = CertDecrypt( PC, eData );
					return decryptedData;
				}
			}
			catch( Exception ex )
			{
				if( _logWriter != null )
					_logWriter.LogMessage( "Decrypt: Exception: " + ex );
			}
			return null;
		}

		/// <summary>
		/// Finds the card's private keys, then takes the handle at the same index the certificate
		/// has in _cardCerts, so the n-th private key found is treated as the pair of the n-th
		/// certificate. For a certificate not in the list, IndexOf returns -1, the array read
		/// throws, and the catch returns null.
		/// </summary>
		private byte[] CertDecrypt( PKCSCertificate pkcsCertificate, byte[] EncryptedData)
		{
			try
			{
              byte[] Data = null;
				bool bGot = GetFirstCertificatePosition( ObjectClasses.CKO_PRIVATE_KEY );
				if( bGot )
				{
					int HKey = _mHObject[ _cardCerts.IndexOf( pkcsCertificate ) ]; // private key
					int ulPayloadDataLen = 0;
					// CKM_RSA_PKCS Decrypt
					var CKM = new CK_MECHANISM();
					CKM.mechanism = (int) MechanismTypes.CKM_RSA_PKCS;
					CKM.pParameter = 0;
					CKM.ulParameterLen = 0;
					// C_DecryptInit starts a single-part RSA PKCS#1 v1.5 decryption with that key;
					// it must succeed before C_Decrypt can be called.
					int rv = C_DecryptInit(_mHSession, ref CKM, HKey);
					if( rv != 0 )
					{	
						if( _logWriter != null )
							_logWriter.LogMessage( "CertDecrypt: C_DecryptInit failed with error code " + rv );
						return null;
					}
					// Decipher once to find out how big the buffer needs to be
					rv = C_Decrypt(_mHSession, EncryptedData, EncryptedData.Length, Data, ref ulPayloadDataLen);
					if( rv != 0 )
					{
						if( _logWriter != null )
							_logWriter.LogMessage( "CertDecrypt: C_Decrypt failed with error code " + rv );
						return null;
					}
					// Decipher a second time to get the data
					Data = new byte[ulPayloadDataLen - 1 + 1];
					rv = C_Decrypt(_mHSession, EncryptedData, EncryptedData.Length, Data, ref ulPayloadDataLen);
					if( rv != 0 )
					{
						if( _logWriter != null )
							_logWriter.LogMessage( "CertDecrypt: C_Decrypt failed with error code " + rv );
						return null;
					}
					// The plaintext is framed: the first 4 bytes are an Int32 count in the
					// machine's byte order, and the payload follows. Example: plaintext 03 00 00
					// 00 41 42 43 on a little-endian machine gives a count of 3 and returns 41 42
					// 43. Bytes after the counted payload are dropped, and a count larger than the
					// remainder makes Array.Copy throw, which is caught and returns null.
					var ba = new byte[4];
					Array.Copy(Data, ba, 4);
					int count = BitConverter.ToInt32(ba, 0);
					var res = new byte[count];
					Array.Copy(Data, 4, res, 0, count);
					return res;
				}
			}
			catch( Exception ex )
			{
				if( _logWriter != null )
					_logWriter.LogMessage( "Decrypt: Exception: " + ex );
			}
			return null;
		}

		/// <summary>
		/// Same two-call decryption as CertDecrypt, but the key handle is taken directly at
		/// zeroIndexCert in the private-key search results, and the plaintext is returned without
		/// reading a length prefix.
		/// </summary>
		private byte[] KeyEnciphermentCertDecrypt( int zeroIndexCert, byte[] EncryptedData)
		{
			try
			{
              byte[] Data = null;
              var getCert = GetFirstCertificatePosition(ObjectClasses.CKO_PRIVATE_KEY);
				if( getCert )
				{
					// An index of -1, or one at or past the array's 11 slots, throws; the
					// exception is caught and the method returns null.
					int HKey = _mHObject[ zeroIndexCert ];
					int ulPayloadDataLen = 0;
					// CKM_RSA_PKCS Decrypt
					var CKM = new CK_MECHANISM();
					CKM.mechanism = (int) MechanismTypes.CKM_RSA_PKCS;
					CKM.pParameter = 0;
					CKM.ulParameterLen = 0;
					int rv = C_DecryptInit(_mHSession, ref CKM, HKey);
					if( rv != 0 )
					{	
						if( _logWriter != null )
							_logWriter.LogMessage( "CertDecrypt: C_DecryptInit failed with error code " + rv );
						return null;
					}
					// Decipher once to find out how big the buffer needs to be
					rv = C_Decrypt(_mHSession, EncryptedData, EncryptedData.Length, Data, ref ulPayloadDataLen);
					if( rv != 0 )
					{
						if( _logWriter != null )
							_logWriter.LogMessage( "CertDecrypt: C_Decrypt failed with error code " + rv );
						return null;
					}
					// Decipher a second time to get the data
					Data = new byte[ulPayloadDataLen - 1 + 1];
					rv = C_Decrypt(_mHSession, EncryptedData, EncryptedData.Length, Data, ref ulPayloadDataLen);
					if( rv != 0 )
					{
						if( _logWriter != null )
							_logWriter.LogMessage( "CertDecrypt: C_Decrypt failed with error code " + rv );
						return null;
					}
					// The array keeps the size from the length query even if the second call
					// reports fewer bytes, so any extra positions stay zero;
					// DecryptKeyEncipherment reads only the first 32.
					return Data;
				}
			}
			catch( Exception ex )
			{
				if( _logWriter != null )
					_logWriter.LogMessage( "Decrypt: Exception: " + ex );
			}
			return null;
		}

		/// <summary>
		/// Extracts the modulus and exponent by walking the public key blob at fixed offsets. The
		/// byte at index 5 gives a length L, L - 1 modulus bytes are copied from index 7, and iEnd
		/// ends one past them. The exponent length is read at iEnd + 1, and its bytes start at iEnd
		/// + 2. Example: with publicKey[5] = 129, 128 modulus bytes come from indexes 7 to 134,
		/// iEnd is 135, the length is at 136, and the exponent starts at 137. Both fields are
		/// assigned only at the end, so after an exception they stay null.
		/// </summary>
		private RSAParameters GetRSAParametersFromCertificate(X509Certificate Certificate)
		{
			var RSAParam = new RSAParameters();
			try
			{
			    var publicKey = Certificate.GetPublicKey();
				byte[] m_Modulus = new byte[publicKey[5/*=0x02 data len*/] - 2 + 1/*0x0 sign len*/];
				int iMax = publicKey[5/*=0x02 data len*/ ] - 1 - 1/*-0x0 sign len*/;
				int iEnd = 7;
				for( int i = 0; i <= iMax; i++ )
				{
					m_Modulus[ i ] = publicKey[ 7 + i ];
					iEnd = 7 + i + 1;
				}
				byte[] m_Exponent = new byte[publicKey[iEnd + 1] - 1 + 1/*0x0-> sign len*/];
				iMax = publicKey[ iEnd + 1 ] - 1;
				for( int i = 0; i <= iMax; i++ )
					m_Exponent[ i ] = publicKey[ iEnd + 1 + 1 + i ];
				RSAParam.Modulus = m_Modulus;
				RSAParam.Exponent = m_Exponent;
			}
			catch( Exception ex )
			{
				if( _logWriter != null )
					_logWriter.LogMessage( "GetRSAParametersFromCertificate: Exception: " + ex );
			}
			return RSAParam;
		} 

		/// <summary>
		/// Encrypts with the certificate's public key using PKCS#1 v1.5 padding (fOAEP false), so
		/// the input can be at most the modulus length minus 11 bytes: 245 bytes for a 2048-bit
		/// key. Longer input, or a key that is not an RSACryptoServiceProvider, throws; the
		/// exception is logged and null is returned. The padding is random, so the same input gives
		/// different ciphertext on each call.
		/// </summary>
		private byte[] RSAEncrypt( X509Certificate cert, byte[] data )
		{
			try
			{
                var X509Cert = new X509Certificate2(cert);
                var rsa = (RSACryptoServiceProvider) X509Cert.PublicKey.Key; 
               var rez = rsa.Encrypt(data, false);
				return rez;
			}
			catch( Exception ex )
			{
				if( _logWriter != null )
					_logWriter.LogMessage( "RSAEncrypt: Exception: " + ex );
			}
			return null;
		}

		/// <summary>
		/// Signs data with the card's third private key, _mHObject[2], from a fresh private-key
		/// search, using CKM_RSA_PKCS. With this mechanism the token pads and signs the bytes as
		/// given and does not hash them, so callers supply the exact block to be signed. The size
		/// query and fill follow the same two-call pattern as decryption.
		/// </summary>
		public byte[] Sign(byte[] data)
		{
			try
			{
				if( _mHSession == -1 && _cardCerts.Count > 0 )
				{
					if( _logWriter != null )
						_logWriter.LogMessage( "Encrypt: Failed: not connected/login." );
					return null;
				}
				if( data == null || data.Length == 0 )
				{
					if( _logWriter != null )
						_logWriter.LogMessage( "Encrypt: Failed: invalid parameter 'data'" );
					return null;
				}
				bool bGot = GetFirstCertificatePosition( ObjectClasses.CKO_PRIVATE_KEY );
				if(bGot)
				{
					// The handle array always has 11 slots, so this read does not throw; when
					// fewer than three keys were found, the value passed on is 0.
					int HKey = _mHObject[2]; // private key
					int ulPayloadDataLen = 0;
					// CKM_RSA_PKCS
					var CKM = new CK_MECHANISM();
					CKM.mechanism = (int) MechanismTypes.CKM_RSA_PKCS;
					CKM.pParameter = 0;
					CKM.ulParameterLen = 0;
					int rv = C_SignInit(_mHSession, ref CKM, HKey);
					if( rv != 0 )
					{	
						if( _logWriter != null )
							_logWriter.LogMessage( "Sign: C_SignInit failed with error code " + rv );
						return null;
					}
                    // Sign once to determine the size of the output block
                   byte[] outData = null;
					rv = C_Sign(_mHSession, data, data.Length, outData, ref ulPayloadDataLen);
					if( rv != 0 )
					{
						if( _logWriter != null )
							_logWriter.LogMessage( "Sign: C_Sign failed with error code " + rv );
						return null;
					}
					// The buffer is sized from the length query; the second C_Sign call fills it
					// with the signature.
					outData = new byte[ulPayloadDataLen - 1 + 1];
					rv = C_Sign(_mHSession, data, data.Length, outData, ref ulPayloadDataLen);
					if( rv != 0 )
					{
						if( _logWriter != null )
							_logWriter.LogMessage( "CertDecrypt: C_Decrypt failed with error code " + rv );
						return null;
					}
					return outData;
				}
			}
			catch( Exception ex )
			{
				if( _logWriter != null )
					_logWriter.LogMessage( "Decrypt: Exception: " + ex );
			}
			return null;
		}
		#region pkcs slot events
		
      /// <summary>
      /// Invocation list behind OnCardInserted, read by the slot thread.
      /// </summary>
      private CardInsertedEventHandler _cardInserted;
      /// <summary>
      /// These custom accessors update the delegate without a lock. Each pass reads the field,
      /// builds the combined delegate and swaps it in with Interlocked.CompareExchange only if the
      /// field still holds the value read. If another thread changed it in the meantime, the loop
      /// retries with the newer value, so no concurrent subscription is lost.
      /// </summary>
      public event CardInsertedEventHandler OnCardInserted
      {
         add
         {
            CardInsertedEventHandler current = _cardInserted;
            CardInsertedEventHandler onCardInserted;
            do
            {
               onCardInserted = current;
               CardInsertedEventHandler combine = (CardInsertedEventHandler)Delegate.Combine(onCardInserted, value);
               current = Interlocked.CompareExchange(ref _cardInserted, combine, onCardInserted);
            }
            while (current != onCardInserted);
         }
         // Removal uses the same compare-and-swap loop with Delegate.Remove; removing a handler
         // that was never added leaves the list unchanged.
         remove
         {
            CardInsertedEventHandler current = _cardInserted;
            CardInsertedEventHandler cardInserted;
            do
            {
               cardInserted = current;
               CardInsertedEventHandler remove = (CardInsertedEventHandler)Delegate.Remove(cardInserted, value);
               current = Interlocked.CompareExchange(ref _cardInserted, remove, cardInserted);
            }
            while (current != cardInserted);
         }
      }

      /// <summary>
      /// Invocation list behind OnCardRemoved, maintained with the same lock-free loops.
      /// </summary>
      private CardRemovedEventHandler _cardRemoved;
      public event CardRemovedEventHandler OnCardRemoved
      {
         add
         {
            CardRemovedEventHandler current = _cardRemoved;
            CardRemovedEventHandler cardRemoved;
            do
            {
               cardRemoved = current;
               CardRemovedEventHandler combine = (CardRemovedEventHandler)Delegate.Combine(cardRemoved, value);
               current = Interlocked.CompareExchange(ref _cardRemoved, combine, cardRemoved);
            }
            while (current != cardRemoved);
         }
         remove
         {
            CardRemovedEventHandler current = _cardRemoved;
            CardRemovedEventHandler cardRemoved;
            do
            {
               cardRemoved = current;
               CardRemovedEventHandler remove = (CardRemovedEventHandler)Delegate.Remove(cardRemoved, value);
               current = Interlocked.CompareExchange(ref _cardRemoved, remove, cardRemoved);
            }
            while (current != cardRemoved);
         }
      }

		/// <summary>
		/// Both events pass the slot ID reported by C_WaitForSlotEvent; handlers run on the
		/// background slot thread, not on the subscriber's thread.
		/// </summary>
		public delegate void CardInsertedEventHandler( int slotID );
		public delegate void CardRemovedEventHandler( int slotID );


      #endregion
		
      #region private members

      /// <summary>
      /// Loops for the object's lifetime. Flags 0 makes C_WaitForSlotEvent block until a slot
      /// changes; the slot is then classified by whether C_GetTokenInfo succeeds, raising inserted
      /// on success and removed on failure. A nonzero wait result simply waits again. Any
      /// exception, including one thrown by a handler, ends the thread silently, and no further
      /// events are raised after that.
      /// </summary>
      private void SlotThread()
      {
         try
         {
            while( true )
            {
               int flags = 0;
               int slotID = -1;
               IntPtr reserved = IntPtr.Zero;
               // reserved must be a null pointer for this call, which IntPtr.Zero supplies.
               int rv = C_WaitForSlotEvent( flags, ref slotID, reserved );
               if( rv == 0 ) // pokcs succesfull
               {
                  CK_TOKEN_INFO tokenInfo = new CK_TOKEN_INFO();
                  // A slot with a readable token counts as a card arrival; a failed read, as when
                  // the token has been taken out, counts as a removal.
                  rv = C_GetTokenInfo( slotID, ref tokenInfo );
                  if( rv != 0 )  // is token info successfull?
                  {
                     if( _cardRemoved != null )
                        _cardRemoved.Invoke( slotID );
                  }
                  else
                  {
                     if( _cardInserted != null )
                        _cardInserted.Invoke( slotID );
                  }
               }
            }
         }
         catch( Exception )
         {
         }
      }
      #endregion
   }
}
