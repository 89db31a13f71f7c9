using System;
using System.Collections;
using System.Data;
using System.Text;
using Service = global::MAClient.MAWebService.Service;

namespace CydaNia
{
	/// <summary>
	/// The CydaNia class describes attributes that are specific to this CydaNia product 
	/// that uses the CydaNiaCrypto class contained within this assembly.
	/// 
	/// This attribute must be defined on the class that generates CydaNiaCrypto objects.
	/// </summary>
	[ AttributeUsage( AttributeTargets.Class ) ] 
	public sealed class CydaNiaAttribute : Attribute
	{
		private string  guid;
		private string  url;

		public CydaNiaAttribute(string guid, string url)
		{
			this.guid = guid;
			this.url = url;
		}

		public string MAGuid
		{
			get
			{
				return guid;
			}
		}

		public string MAURL
		{
			get
			{
				return url;
			}
		}
	}

    /// <summary>
    /// MAClient consumes and communicates with CydaNia web services.
    /// </summary>
    [CydaNiaAttribute( "{BA758DCA-C533-4f0e-B163-A549D839EAB2}", "http://www.product-vendor.example" )]
	[CydaNiaEncryption( "{EB23321C-0E99-482f-9E5E-35468ADF7522}", "http://www.product-vendor.example" )]
    public class MAClient
    {
        /// <summary>
        /// Timeout value used in issuing PING command to test the connection with the server
        /// </summary>
        private static int sTimeout = 5 * 1000; // Giving server 5 seconds to respond...

        /// <summary>
        /// Timeout value to use for all other calls to the server (Data Exchange, Establish Connection).
        /// </summary>
        private static int deTimeout = 60 * 1000; // Giving server 1 minute to respond...

        /// <summary>
        /// The handle which serves as the Web Service base
        /// </summary>
        private Service		s = null;

        /// <summary>
        /// The URL string which points to the CydaNia Service Point.
        /// </summary>
        private string		url = null;

        /// <summary>
        /// The GUID that represents the CydaNia agent (MAClient)
        /// </summary>
        private Guid		g;
		
        // Cached device name
        private string		deviceName;

        // Connected enterpriseName to the set of devices.
        private string		enterpriseName;

        /// <summary>
        /// Provides access to the error string captured within the module.
        /// </summary>
        private static string error_str;

        /// <summary>
        /// userID designating the identity of a user
        /// </summary>
		private string		userid;

        // The communication key between the agent and the Service Point
		private byte[]		commKey;

        // Thread index used to identify a thread (multi-threaded environment)
		private int			threadIndex;

        /// <summary>
        /// Connection status indicator - true if connected, false if disconnected.
        /// </summary>
        private bool		connected;

        /// <summary>
        /// Set if a fire-and-forget call should be made 
        /// </summary>
		private bool		fireAndForget;

        // Encryption attribute GUID
        private Guid		eAttr;

        // Contains the timestamp information sent by the module along with the GUID
		private Hashtable	sentInfo;

        // Data packets
        private byte[]		data1;
		private byte[]		data2;

        /// <summary>
        /// Every constructor goes through InitComponent, which creates the service proxy and runs
        /// the key exchange at once, so constructing an instance makes network calls.
        /// </summary>
        public MAClient( string url, string userid, string deviceID, string deviceName, object callingClass )
        {
            this.userid = userid;
            InitComponent( url, deviceID, deviceName, null, callingClass, String.Empty );
        }

        public MAClient( string url, string deviceID, string deviceName, object callingClass )
        {
            this.userid = String.Empty;
            InitComponent( url, deviceID, deviceName, null, callingClass, String.Empty );
        }

        public MAClient( string deviceID, string deviceName, object callingClass )
        {
            this.userid = String.Empty;
            InitComponent( "http://localhost/MAWebService2/Service.asmx", deviceID, deviceName, null, callingClass, String.Empty );
        }

        public MAClient( string url, string userid, string deviceID, string deviceName, byte[] DEK, object callingClass )
        {
            this.userid = userid;
            InitComponent( url, deviceID, deviceName, DEK, callingClass, String.Empty );
        }

        /// <summary>
        /// Set when a reply's data2 sequence GUID is not among the sent ones; nothing in this class
        /// clears it.
        /// </summary>
        public bool GUID2MisMatch = false;

        /// <summary>
        /// A key created as part of the Diffie-Hellman key exchange processs. The key is used to 
        /// encrypt all communication between the module (MAClient) and Service Point.
        /// </summary>
		public byte [] CommKey
		{
			get 
			{ 
				return commKey; 
			}
		}

        /// <summary>
        /// This flag is set if the agent is currently connected to the Service Point.
        /// </summary>
        public bool Connected
        {
            get
            {
                return connected;
            }
        }

        /// <summary>
        /// The GUID assigned to the module (agent). Used when making requests to the Service Point.
        /// </summary>
        public string DeviceID
        {
            get
            {
                return g.ToString();
            }
            set
            {
                // A string that is not a GUID throws FormatException here.
                g = new Guid( value );
            }
        }

        /// <summary>
        /// Device name of the computer the module is installed. Used when making requests to
        /// the Service Point.
        /// </summary>
        public string DeviceName
        {
            get
            {
                return deviceName;
            }
        }

        /// <summary>
        /// The URL to the CydaNia web service.
        /// </summary>
        public string Url
        {
            set
            {
                // The proxy is updated before the cached URL, so if the proxy was never created
                // this throws and the cached URL is left unchanged.
                s.Url = value;
                url = value;
            }
            get
            {
                return url;
            }
        }

        /// <summary>
        /// userID used to associate module interaction with a user
        /// </summary>
        public string UserID
        {
            get
            {
                return userid;
            }
            set
            {
                // Accepts 1 to 255 characters; a null value throws NullReferenceException from the
                // Length check, not ArgumentException.
                if( value.Length > 0 && value.Length < 256 )
                    userid = value;
                else
                    throw new ArgumentException( "UserIDLengthError" );
            }
        }

        /// <summary>
        /// Get the error string
        /// 
        /// Note: This parameter is a static and shared across all instances of the MAClient class.
        /// </summary>
        public static string ErrorStr
        {
            get
            {
                return error_str;
            }
        }

        /// <summary>
        /// Sets the short timeout for use when issuing PING commands. This is a static and shared 
        /// across all instances of the MAClient class.
        /// </summary>
        public static int STimeout
        {
            set
            {
                // Values outside 501 to 99999 ms are ignored without error, leaving the old
                // timeout.
                if( value > 500 && value < 100000 )
                    sTimeout = value;
            }
            get
            {
                return sTimeout;
            }
        }

        /// <summary>
        /// Sets the data exchange timeout for use when making all calls other than PING. This is a 
        /// static and shared across all instances of the MAClient class.
        /// </summary>
        public static int DETimeout
        {
            set
            {
                // Same accepted range as STimeout; out-of-range values are ignored.
                if( value > 500 && value < 100000 )
                    deTimeout = value;
            }
            get
            {
                return deTimeout;
            }
        }

        /// <summary>
        /// Indicating whether Service Point is ready to accept new commands
        /// </summary>
        public bool IsConnected()
        {
            // Starts false so the result reflects this check only; a failed ping falls back to a
            // full Reconnect, which also redoes the key exchange.
            connected = false;
            try
            {
                // Set the ping timeout
                s.Timeout = sTimeout;
                s.DAPing( );
                // Restores the long timeout so later calls do not inherit the ping limit.
                s.Timeout = deTimeout;
                connected = true;
            }
            catch
            {
                // Test to see if connection with the service has been lost
                return Reconnect();
            }
            return connected;
        }

        /// <summary>
        /// Sets the fire-and-forget directive. This is a special call used in the situations where the 
        /// calling client does not have time to wait for a return. It can be due an application needing 
        /// to close fast in order to download a patches.
        /// </summary>
        public bool FireAndForget
        {
            set
            {
                // One-shot: CallDataExchange clears it after the next send.
                fireAndForget = value;
            }
        }

        /// <summary>
        /// Checks to see if the URL passed in points to a valid Service Point within a given timeout.
        /// </summary>
        public static bool Ping( string url, int timeout )
        {
            try
            {
                // error_str is static, so this clears the error seen by every instance.
                error_str = string.Empty;
                Service verService = new Service( );
                verService.Url = url;
                verService.Timeout = timeout;
                verService.DAPing( );
                return true;
            }
            catch ( Exception e )
            {
                error_str = e.ToString( );
                return false;
            }
        }

        /// <summary>
        /// This method is typically called by a Recovery CD to allow a user who has forgotten his/her 
        /// passphrase to recover access to the machine. This method can also be called by other applications 
        /// directly but such call has to follow a protocol specified by the server programmer.
        /// </summary>
        public byte[] EmbeddedMethod( string command, string userID, Hashtable parameters )
        {
            try
            {
                // Returns the decrypted reply payload on success and null on any failure, with the
                // reason in ErrorStr. A fire-and-forget call also yields null.
                SelvaRa obj = new SelvaRa( userID, null, command );

                // Add parameters
                string key;
                string val;

                if( parameters != null )
                {
                    foreach( string param in parameters.Keys )
                    {
                        key = param;
                        // A non-string value throws InvalidCastException, which is caught and ends
                        // in null.
                        val = (string)parameters[ param ];

                        // Add these parameters into the parameter list for the command
                        obj.AddParameter( key, val );
                    }
                }

                if( CallDataExchange( obj ) == true )
                    return data2;
            }
            catch ( Exception e )
            {
                error_str = e.ToString( );
            }
            return null;
        }

        /// <summary>
        /// Diffie Hellman Algorithm - obtain a session key that will be used to encrypt information
        /// to and from the Service Point
        /// </summary>
        private bool EstablishConnection( Guid eAttr )
        {
            CydaNiaCrypto objCrypto = new CydaNiaCrypto( this );

            try
            {
				// Generate a 32 byte session key
				commKey = CydaNia.Cryptography.Cryptography.Random( 32 );
				// commKey is the 32 random bytes drawn just above; the exchange only delivers it
				// to the server encrypted under the shared DH secret.
				DiffieHellman dh = new DiffieHellman( DiffieHellman.KeyType.Source, "client", this );  
				if ( dh != null )
				{
					// Get client public key
					DataSet ds = new DataSet();
					ds.Tables.Add( "DHStuff" );
					ds.Tables[ 0 ].Columns.Add( new DataColumn( "DeviceID", System.Type.GetType( "System.String" ), null, MappingType.Element ) );
					ds.Tables[ 0 ].Columns.Add( new DataColumn( "ClientPublicKey", System.Type.GetType( "System.Byte[]" ), null, MappingType.Element ) );
					ds.Tables[ 0 ].Columns.Add( new DataColumn( "PValue", System.Type.GetType( "System.Byte[]" ), null, MappingType.Element ) );
					ds.Tables[ 0 ].Columns.Add( new DataColumn( "GValue", System.Type.GetType( "System.Byte[]" ), null, MappingType.Element ) );
					ds.Tables[ 0 ].Columns.Add( new DataColumn( "ModTimestamp", System.Type.GetType( "System.DateTime" ), null, MappingType.Element ) );
					ds.Tables[ 0 ].Columns.Add( new DataColumn( "Version", System.Type.GetType( "System.String" ), null, MappingType.Element ) );

					DataRow row = ds.Tables[ "DHStuff" ].NewRow( );
					row[ "Version" ] = "4.1.2.9830";
					row[ "ClientPublicKey" ] = dh.GetPublicKey( );
					row[ "PValue" ] = dh.GetPValue( );
					row[ "GValue" ] = dh.GetGValue( );
					row[ "DeviceID" ] = g.ToString( );
					row[ "ModTimestamp" ] = DateTime.Now;

				    ds.Tables[ 0 ].Rows.Add( row );
					ds.AcceptChanges( );

                    // Give the WS ample time to establish a connection!
                    s.Timeout = sTimeout;

					// Get the server public key by using the client public key
                    objCrypto.Data = Encoding.ASCII.GetBytes( ds.GetXml( ) );
					byte[] tmp = new byte[32];
					// The 16 bytes of eAttr are written twice, at offsets 0 and 16, to fill 32
					// bytes before hashing; the server must derive the same key to read this
					// request.
					Array.Copy( eAttr.ToByteArray( ), 0, tmp, 0, 16 );
					Array.Copy( eAttr.ToByteArray( ), 0, tmp, 16, 16 );
					objCrypto.Key = objCrypto.Hash32( tmp );

                    // Reset the timeout to the orginal data exchange timeout
                    s.Timeout = deTimeout;

					// Timeout is deTimeout for this call; the sTimeout set above is replaced
					// before any request is made.
					byte[] retv = s.GetServerPublicKeyEx2( objCrypto.Encrypt( ) );
					// A 4-byte reply means the server refused the key exchange.
					if ( retv.Length == 4 )
					{
                        error_str = "GetServerPublicKeyError";
						throw new Exception( "InternalError" );
					}

					// Reply layout is a 12-byte hash followed by the server public key; for
					// example a 140-byte reply gives a 128-byte key.
					byte[] hash = new byte[ 12 ];
					Array.Copy( retv, 0, hash, 0, 12 );
					byte[] pubkey = new byte[ retv.Length - 12 ];
					Array.Copy( retv, 12, pubkey, 0, retv.Length - 12 );
					// Create the session key!
					dh.SetSourceKey( pubkey );

					// encrypt the key with the Server Public Key for use during communication
					byte[] commkey_encrypted = dh.Encrypt( commKey );

                    // CreateMessage reads data1 and data2 from the fields, so they must be set
                    // before it is called.
                    data1 = commkey_encrypted;
                    data2 = hash;
					string outgoing = s.AssignClientCommKeyEx2( CreateMessage() );
					// Reply framing: 6-digit length plus base64 hash, 6-digit length plus base64
					// block 1, 6-digit length plus base64 hash, then an 8-digit length plus base64
					// block 2. With a first length of 28 the next length field starts at offset
					// 34. No device ID prefix, unlike the outgoing message.
					int firstBlock = Int32.Parse( outgoing.Substring( 0, 6 ) );
					byte[] hashFirstBlock = Convert.FromBase64String( outgoing.Substring( 6, firstBlock ) );
					int firstBlock2 = Int32.Parse( outgoing.Substring( 6 + firstBlock, 6 ) );
					string firstBlock3 = outgoing.Substring( 12 + firstBlock, firstBlock2 );
					int secondBlock = Int32.Parse( outgoing.Substring( 12 + firstBlock + firstBlock2, 6 ) );
					byte[] secondBlock2 = Convert.FromBase64String( outgoing.Substring( 18 + firstBlock + firstBlock2, secondBlock ) );
					int secondBlock3 = Int32.Parse( outgoing.Substring( 18 + firstBlock + firstBlock2 + secondBlock, 8 ) );
					string secondBlock4 = outgoing.Substring( 26 + firstBlock + firstBlock2 + secondBlock, secondBlock3 );

					data1 = Convert.FromBase64String( firstBlock3 );
					data2 = Convert.FromBase64String( secondBlock4 );

					string returnedIncomingString = Encoding.ASCII.GetString( data1 );
					// Block 1 holding "Fail" in ASCII means the server rejected the key.
					if ( returnedIncomingString == "Fail" )
					{
						error_str = Encoding.ASCII.GetString( data1 );
						return false;
					}
					else
					{
						threadIndex = -1;
    
					   // parse enterprise name and thread index
					   char[] deli = {'|'};
                       // Block 2 is UTF-16 "enterprise|threadIndex"; a missing '|' or a
                       // non-numeric index throws and surfaces as the "InternalError" exception.
                       string returnedData = Encoding.Unicode.GetString( data2 );
					   string[] seg = returnedData.Split( deli );
					   enterpriseName = seg[ 0 ];
					    threadIndex = Int32.Parse( seg[ 1 ] );
                            
					    // The literal "<empty>" is treated the same as no enterprise.
					    if ( enterpriseName.Length == 0 || enterpriseName == "<empty>" )
						    enterpriseName = String.Empty;
                    }
                    return true;
				}
				error_str = "Diffie-Hellman failed";
				throw new Exception("InternalError");
			}
			catch ( System.Net.WebException e )
			{
				// Web failures return false without throwing; any other exception is rethrown as
				// "InternalError" with details in ErrorStr.
				s.Timeout = deTimeout;
				error_str = e.ToString( );
				connected = false;
                return false; // if web service is currently not available!
			}
			catch (System.Exception e)
			{
				error_str = e.ToString( );
				throw new Exception( "InternalError" );
			}
		}

        /// <summary>
        /// Get server's timestamp
        /// </summary>
        private string GetServerTimeStamp()
        {
			string retVal = null;
			error_str = "";

			// Rebuilds the proxy and key when it is missing.
			if ( s == null ) Reconnect();
			CydaNiaCrypto objCrypto;
			try
			{
                // Adjust the timeout for the ping
                s.Timeout = sTimeout;
				// sTimeout stays on the proxy after this; CallDataExchange sets deTimeout again
				// before its own call.
				objCrypto = new CydaNiaCrypto( this );
				objCrypto.Key = objCrypto.Hash( Encoding.ASCII.GetBytes( "<server-time-key>" ) );
				// Payload is "deviceGUID|threadIndex|randomGUID|"; the fresh GUID makes each
				// request distinct.
				objCrypto.Data = Encoding.ASCII.GetBytes( g.ToString() + "|" + threadIndex.ToString() + "|" + Guid.NewGuid().ToString( ) + "|" );
				retVal = s.GetServerTime( Convert.ToBase64String( objCrypto.Encrypt( ) ) );

				MATrace.WriteLine( MATrace.LogLevel.Engineering, "GetServerTime: Return: " + retVal );

				// "Failed" triggers exactly one reconnect and one retry with a new random GUID; a
				// second failure or null gives null.
				if ( retVal == "Failed" )
				{
					MATrace.WriteLine( MATrace.LogLevel.Engineering, "GetServerTime: attempting to reconnect" );
					Reconnect();

					objCrypto.Data = Encoding.ASCII.GetBytes( g.ToString() + "|" + threadIndex.ToString() + "|" + Guid.NewGuid().ToString( ) + "|" );
					retVal = s.GetServerTime( Convert.ToBase64String( objCrypto.Encrypt( ) ) );

					MATrace.WriteLine( MATrace.LogLevel.Engineering, "GetServerTime: Second Try: Return: " + retVal );

					if ( retVal == null || retVal == "Failed")
					{
						return null;
					}
				}
				else if ( retVal == null )
				{
					return null;
				}

				// Only a usable timestamp marks the client connected.
				connected = true;
				return retVal;
			}
			catch (Exception e) 
			{
                e.ToString( );
				// Exceptions are only traced; the caller sees null.
				MATrace.WriteLine( MATrace.LogLevel.Engineering, e.ToString() );
			}
			return null;
        }

        /// <summary>
        /// Main engine behind sending an encrypted data to the server agent using the WS' DataExchange()
        /// method.
		/// 
		/// Data_1 - Timestamp + Device GUID Encrypted
		/// Data_2 - SelvaRa  Encrypted
        /// </summary>
        private bool CallDataExchange( SelvaRa maCmd )
        {
			error_str = string.Empty;
			try
			{
				// Null covers every BuildOutGoing failure, including no server timestamp.
				string sbuffer = BuildOutGoing( maCmd );

				if ( sbuffer == null )
				{
                    error_str = "Input command is null";
					return false;
				}

                s.Timeout = deTimeout;

				// Fire-and-forget sends without reading a reply and returns false, so callers get
				// no data; the flag is cleared to make it one-shot.
				if ( fireAndForget )
				{
					s.FFDataExchangeEx( sbuffer );
					fireAndForget = false;
					return false;
				}

                string returnList = s.DataExchangeEx( sbuffer );
                if ( !BuildInComing( returnList ) )
                    return false;
			}
			catch (System.Net.WebException e)
			{
				error_str = e.ToString();
				// Exactly this timeout message skips the reconnect; every other web error and
				// every other exception reconnects, which replaces commKey and threadIndex.
				if ( e.Message != "The operation has timed-out." )
				{
					Reconnect();
				}
				return false;
			}
			catch ( Exception e )
			{
				error_str = e.ToString( );
				Reconnect( );
				return false;
			}
			return true;
        }

        /// <summary>
        /// Validates the returned stream after communication with the server and extracts the different
        /// blocks of data. It will rehash the encrypted data and check against what was returned by
        /// the server. If the verification fails then the exchange will be terminated and return false.
        /// Values returned will be store in data1 and data2.
        /// </summary>
        private bool BuildInComing( string returnStr )
        {
			CydaNiaCrypto objCrypto;
			string returnStr2;
			byte [] decrypt_battle = null;
			byte [] decrypt_battle2 = null;
			bool hashesMatch = false;
			
			// Validate returnStr output
			try
			{
				// Break out timestamp
				int firstHash = Int32.Parse( returnStr.Substring( 0, 6 ) );
				// Same framing as the key-exchange reply: three 6-digit lengths then an 8-digit
				// length, each followed by that many characters.
				byte [] hash1 = Convert.FromBase64String( returnStr.Substring( 6, firstHash ) );

				int firstEnc = Int32.Parse( returnStr.Substring( 6 + firstHash, 6 ) );
				string enc_battle = returnStr.Substring( 12 + firstHash, firstEnc );

				int secondHash = Int32.Parse( returnStr.Substring( 12 + firstHash + firstEnc, 6 ) );
				byte [] hash2 = Convert.FromBase64String( returnStr.Substring( 18 + firstHash + firstEnc, secondHash ) );

				int secondEnc = Int32.Parse( returnStr.Substring( 18 + firstHash + firstEnc + secondHash, 8 ) );
				string enc_battle2 = returnStr.Substring( 26 + firstHash + firstEnc + secondHash, secondEnc );

				data1 = Convert.FromBase64String( enc_battle );
				data2 = Convert.FromBase64String( enc_battle2 );

				// Starts true and is cleared by either hash comparison failing.
				hashesMatch = true;

				objCrypto = new CydaNiaCrypto( this );
				byte [] firstHashCheck = objCrypto.Hash( data1 );
				int i;
				// Only as many bytes as the received hash holds are compared; a received hash
				// longer than the computed one throws and ends in false.
				for ( i = 0; i < hash1.Length; ++i )
				{
					if ( hash1[ i ] != firstHashCheck[ i ] )
					{
						hashesMatch = false;
						break;
					}
				}

				byte [] secondHashCheck = objCrypto.Hash( data2 );
				for ( i = 0; i < hash2.Length; ++i )
				{
					if ( hash2[ i ] != secondHashCheck[ i ] )
					{
						hashesMatch = false;
						break;
					}
				}
				if ( hashesMatch == false )
				{
					return false;
				}
				try
				{
					// Status words arrive unencrypted in data1, so they are checked before
					// decrypting with commKey.
					returnStr2 = Encoding.ASCII.GetString( data1 );
					if ( returnStr2 == "CommkeyNotFound" || returnStr2 == "DeviceInvalid" || returnStr2 == "FAIL" )
					{
						error_str = returnStr2;
						return false;
					}
				}
				catch {}

                // Decrypt returned message
                decrypt_battle = new CydaNiaCrypto( this ) { Key = commKey, EncryptedData = data1 }.Decrypt();
                if ( decrypt_battle == null || decrypt_battle.Length == 0 )
				{
					error_str = "CallDataExchange:Data1 Decrypt failed";
					return false;
				}
				returnStr2 = Encoding.ASCII.GetString( decrypt_battle );
				// A decrypted data1 starting "Fail" is a server-side error for one of our
				// requests; text shorter than 4 characters throws here and ends in false.
				if ( returnStr2 == null || returnStr2.Substring( 0, 4 ) == "Fail" )
				{
					if ( returnStr2 == null || !sentInfo.ContainsKey( returnStr2.Substring( 4 ) ) )
					{
						error_str = "CallDataExchange:Data1 GUID MisMatch";
						return false;
					}

					objCrypto.Key = commKey;
					objCrypto.EncryptedData = data2;
					decrypt_battle2 = objCrypto.Decrypt();
					if ( decrypt_battle2 == null || decrypt_battle2.Length == 0 )
					{
						error_str = "CallDataExchange:Data2 Decrypt failed";
						return false;
					}

					// Error payload is UTF-16: a 36-character sequence GUID, then the error text
					// that becomes ErrorStr.
					string triple = Encoding.Unicode.GetString( decrypt_battle2 );
					if ( triple == null ||
						 triple.Length < 36 ||
						 !sentInfo.ContainsKey( triple.Substring( 0, 36 ) ) )
					{
						GUID2MisMatch = true;
						error_str = "CallDataExchange:Data2 GUID Mismatch";
						return false;
					}

					error_str = triple.Substring( 36 );
					return false;
				}
				else
				{
					// Success data1 is "timestamp|threadIndex|seqGUID|deviceID|", whose trailing
					// '|' yields exactly 5 fields with the last one empty.
					string[] split = returnStr2.Split( new char[]{'|'} );
					
					if ( split.Length != 5 )
					{
						error_str = "MalformedTimestamp:Data1 Can't find timestamp divider";
						return false;
					}

					// Convert the ServerTimestamp string into a long
                    long returnedTimestamp = Int64.Parse( split [ 0 ] );
					{
					    // Throws for ticks outside the DateTime range, which ends the exchange
					    // with false.
					    DateTime returnedTimestampDT = new System.DateTime( returnedTimestamp );
                    }

                    // The thread index must be the one assigned at the last key exchange.
                    int returnedThreadIndex = Int32.Parse( split[ 1 ] );
					string returnedGUID = split[ 2 ];
					// Entry split[ 3 ] is reserved for DeviceID! (not required to match here though)

					if ( threadIndex != returnedThreadIndex )
					{
						error_str = "MalformedTimestamp:Thread Index mismatch";
						return false;
					}

					if ( !sentInfo.ContainsKey( returnedGUID ) )
					{
						error_str = "MalformedTimestamp: GUID MisMatch";
						return false;
					}

					// The timestamp must equal the one stored for this GUID when the request was
					// built.
					if ( Int64.Parse( sentInfo[ returnedGUID ].ToString() ) != returnedTimestamp )
					{
						error_str = "MalformedTimestamp: Data1 does not contain the same timestamp";
						return false;
					}

					objCrypto.Key = commKey;
					objCrypto.EncryptedData = data2;
					byte [] decrypt_battle3 = objCrypto.Decrypt();

					if ( decrypt_battle3 == null || decrypt_battle3.Length == 0 )
					{
						error_str = "CallDataExchange:Data2 decrypt error";
						return false;
					}

					// See if the sequence ID is in the program thread...this must be done here 
					// because there's no way to tell which thread to resume if the server crashes 
					// before it returns
					returnStr2 = Encoding.Unicode.GetString( decrypt_battle3 );
					// Decrypted data2 starts with the 36-character sequence GUID in UTF-16;
					// shorter text throws and ends in false.
					returnStr2 = returnStr2.Substring( 0, 36 );
					if ( !sentInfo.ContainsKey( returnStr2 ) )
					{
						GUID2MisMatch = true;
						error_str = "CallDataExchange:Data2 GUID mismatch";
						return false;
					}

					// Let's split and put result on data2[]
					data2 = new byte[ decrypt_battle3.Length - 72 ];
					Array.Copy( decrypt_battle3, 72, data2, 0, decrypt_battle3.Length - 72 );
					return true;
				}
			}
			catch (Exception e)
			{
				error_str = e.ToString();
			}
			return false;
        }

		/// <summary>
		/// Builds data1 and data2 for one request and records its GUID and timestamp in sentInfo; a
		/// reply is accepted only for a GUID recorded there, and nothing in this class removes
		/// entries. Any failure returns null without setting ErrorStr.
		/// </summary>
		private string BuildOutGoing( SelvaRa maCmd )
		{
			CydaNiaCrypto objCrypto;
			string ts, seqID;
			try
			{
                // Contact Server to get timestamp 
                ts = this.GetServerTimeStamp();
                // Each request costs an extra round trip for the server timestamp.
                if ( ts == null )
                    return null;

                // Sequence number - just use a guid to uniquely identify individual transactions.
				Guid gt = Guid.NewGuid();
				// A new GUID per request is the sequence ID the reply must echo.
				seqID = gt.ToString();

				// set GUID
				maCmd.GUID = seqID;

				// Encrypt Server Timestamp + DeviceGUID to generate Data_1
				objCrypto = new CydaNiaCrypto( this );
                objCrypto.Key = commKey;
			    // Same field order that BuildInComing expects in the decrypted reply.
			    objCrypto.Data = Encoding.ASCII.GetBytes( ts + "|" + threadIndex.ToString() + "|" + seqID + "|" + g.ToString() + "|" );
				data1 = objCrypto.Encrypt();
				if ( data1 == null || data1.Length == 0 ) return null;

				// Encrypt AgentCommand to generate Data_2
				objCrypto.Data = Encoding.Unicode.GetBytes( maCmd.GenerateXML( ) );
				data2 = objCrypto.Encrypt();
				if ( data2 == null || data2.Length == 0 ) return null;

				// Add command to sent commands. Include sequence id, server timestamp
				sentInfo.Add( seqID, ts );

				// build up output stream!
				return CreateMessage();
			}
			catch (Exception e)
			{
				e.ToString();
			}
			return null;
		}

        /// <summary>
        /// Generates a message that includes the device ID followed by the hashed and
        /// base64-encoded data blocks, each prefixed with its length.
        /// </summary>
        private string CreateMessage()
        {
            try 
				{
				CydaNiaCrypto objCrypto;
				objCrypto = new CydaNiaCrypto( this );

				// Do a little checking to make sure we have everything we need...
				if ( data1 == null || data1.Length == 0 )
					throw new Exception( "Data1 null or empty." );
				if ( data2 == null || data2.Length == 0 )
					throw new Exception( "Data2 null or empty." );

				// Calculate your hashes based on current data...
				byte [] first = objCrypto.Hash( data1 );
				byte [] second = objCrypto.Hash( data2 );

				// Convert your hashes to base64...
				string hash1 = Convert.ToBase64String( first );
				string enc1 = Convert.ToBase64String( data1 );
				string hash2 = Convert.ToBase64String( second );
				string enc2 = Convert.ToBase64String( data2 );

				// Framing is 6-digit length plus device ID, hash1, enc1, hash2, then an 8-digit
				// length plus enc2. A 36-character device ID becomes "000036" + ID. Each 6-digit
				// field must stay below 1,000,000, or the number prints wider and the offsets
				// shift.
				int hlen = hash1.Length;
				int elen = enc1.Length;
				int hlen2 = hash2.Length;
				int elen2 = enc2.Length;
				int dname_len = DeviceID.Length;

				// Create a return string with proper length encoded...
				string retv = dname_len.ToString( "000000" ) + DeviceID +
							  hlen.ToString( "000000" ) + hash1 +
							  elen.ToString( "000000" ) + enc1 +
							  hlen2.ToString( "000000" ) + hash2 +
							  elen2.ToString( "00000000" ) + enc2;
				return retv;
			}
            catch (Exception e)
			{
                e.ToString();
				throw e;
			}
		}

        /// <summary>
        /// Resets the connection. Typically called when the web references become stale.
        /// </summary>
        private bool Reconnect()
        {
			// Any exception, including "InternalError" from the key exchange, ends in false.
			try 
			{
				try
				{
					// A fresh proxy; the ping below must succeed before the key exchange replaces
					// commKey and threadIndex.
					s = new Service();
					s.Url = url;
					connected = true;
				}
				catch
				{
					connected = false;
					return false;
				}
				// Give the WS ample time to establish a connection!
                s.Timeout = sTimeout;
                s.DAPing();

                s.Timeout = deTimeout;
				if ( !this.EstablishConnection( eAttr ) )
				{
					error_str = "WebServiceDisconnected";
					connected = false;
				}
				else 
				{
					connected = true;
				}
			}
			catch
			{
				connected = false;
			}
			return connected;

        }

        /// <summary>
        /// Initializes the MAClient.
        /// </summary>
        private void InitComponent(string url,
                                   string deviceID,
                                   string deviceName,
                                   byte[] DEK,
                                   object callingClass,
                                   string enterpriseName )
        {
            // Encryption GUID - 16 bytes x 2 = 32 bytes
            eAttr = new Guid( "{00000000-0000-0000-0000-000000000000}" );

            // Reset error string
            error_str = String.Empty;

            // Create connection info 
            sentInfo = new Hashtable();

            fireAndForget = false;

            try
            {
                // create and initialize the web service referernce.
                s = new Service();
                s.Url = url;
                this.url = url;
                connected = true;
            }
            catch( Exception e )
            {
                error_str = e.ToString();
                connected = false;
            }

            // Not inside a try, so a malformed device ID throws out of the constructor.
            g = new Guid( deviceID );
            this.deviceName = deviceName;
            // Set before the key exchange, which overwrites it with the enterprise the server
            // returns.
            this.enterpriseName = enterpriseName;

            try
            {	// Establish connection to the server
                // The key exchange runs only if the proxy was created; its failures, thrown or
                // not, leave connected false instead of failing construction.
                if ( connected == true && this.EstablishConnection( eAttr ) == false )
                    connected = false;
            }
            catch
            {
                connected = false;
            }
        }
    }
}
