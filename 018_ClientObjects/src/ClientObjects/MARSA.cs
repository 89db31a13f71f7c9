using System;
using System.Collections;
using System.IO;
using System.Data;
using System.Xml;
using System.Text;

namespace CydaNia
{
	/// <summary>
	/// This object is used for managing RSA related operations.
	/// </summary>
	public class MARSA
	{
		/// <summary>
		/// Wraps an RSA session identified by a handle from the server. RSAOpen must succeed first,
		/// and each later call sends the handle back.
		/// </summary>
		private MAClient maClient;
		private string errorStr;
		/// <summary>
		/// -1 means no session is open. Every call except RSAOpen rejects -1 with "RSANotOpenError"
		/// before contacting the server.
		/// </summary>
		private int rsaHandle;

		#region Constructor and finalizer

		/// <summary>
		/// The default constructor.
		/// </summary>
		public MARSA(MAClient maClient)
		{
			this.maClient = maClient;
			this.errorStr = string.Empty;

			rsaHandle = -1;
		}

		#endregion
		#region Private properties

		/// <summary>
		/// Returns the handle to be used in subsequent embedded method calls.
		/// </summary>
		public int GetRSAHandle
		{
			get
			{
				return rsaHandle;
			}
		}


		#endregion
		#region Public properties

		/// <summary>
		/// Returns the last error encountered by the object.
		/// </summary>
		public string ErrorStr
		{
			get
			{
				return this.errorStr;
			}
		}

		/// <summary>
		/// Returns the ID of the device that is currently connected to CydaNia.
		/// </summary>
		public string DeviceID
		{
			get
			{
				return maClient.DeviceID;
			}
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Open an RSA session.
		/// </summary>
		/// <returns>Returns true on success.</returns>
		public bool RSAOpen(string userID)
		{
			bool rbool = false;

			// This is cleared first so ErrorStr reflects only this call.
			this.errorStr = string.Empty;

			// Validate arguments
			//
			if( userID == null || 
				userID.Length == 0 || userID.Length > 255
				)
			{
				errorStr = "UserIDArgumentError";
				return false;
			}

			try
			{
				// Prepare the arguments for embedded method call.
				//
				Hashtable ht = new Hashtable(2);
				ht.Add("Category", "RSA");
				ht.Add("UserID", userID);
				
				byte[] obj = maClient.EmbeddedMethod("RSAOpen", maClient.UserID, ht);
				if(obj != null)
				{
					// The reply is either "Error" or the handle as decimal text, e.g. "12" becomes
					// handle 12. Any other text makes Convert.ToInt32 throw into the catch.
					string err = UnicodeEncoding.Unicode.GetString(obj);
					if(err != "Error")
					{
						int handle = Convert.ToInt32(err);

						// Save the RSA handle that is used in subsequent API calls.
						//
						rsaHandle = handle;
						if(rsaHandle < 0)
						{
							errorStr = "RSANotOpenError";
						}
						else
						{
							rbool = true;
						}
					}
					else
					{
						errorStr = "RSANotOpenError";
					}
				}

			}
			catch (Exception exc)
			{
				errorStr =exc.ToString();
			}

			return rbool;

		}

		/// <summary>
		/// Close the RSA session.
		/// </summary>
		/// <returns>Returns true on success.</returns>
		public bool RSAClose(string userID)
		{
			this.errorStr = string.Empty;

			// Validate arguments
			//
			if( userID == null || 
				userID.Length == 0 || userID.Length > 255
				)
			{
				errorStr = "UserIDArgumentError";
				return false;
			}
			
			if(rsaHandle == -1)
			{
				errorStr = "RSANotOpenError";
				return false;
			}

			try
			{
				// Prepare the arguments for embedded method call.
				//
				Hashtable ht = new Hashtable(3);
				ht.Add("Category", "RSA");
				ht.Add("UserID", userID);
				ht.Add("RSAHandle", rsaHandle.ToString());
				
				byte[] obj = maClient.EmbeddedMethod("RSAClose", maClient.UserID, ht);
				if(obj != null)
				{
					string err = UnicodeEncoding.Unicode.GetString(obj);
					// Only the exact reply "Success" resets the handle to -1. Any other reply
					// keeps the handle, so RSAClose can be called again, and returns false with
					// errorStr empty.
					if(err == "Success")
					{
						rsaHandle = -1;
						return true;
					}
				}

			}
			catch (Exception exc)
			{
				errorStr =exc.ToString();
			}

			return false;
		}

		/// <summary>
		/// This method is used to assign a new PIN.
		/// </summary>
		/// <returns>Returns true on success.</returns>
		public bool RSAAssignPin(string userID, string pin)
		{
			this.errorStr = string.Empty;

			// Validate arguments
			//
			if( userID == null || 
				userID.Length == 0 || userID.Length > 255
				)
			{
				errorStr = "UserIDArgumentError";
				return false;
			}
			
			if(rsaHandle == -1)
			{
				errorStr = "RSANotOpenError";
				return false;
			}

			try
			{
				// Prepare the arguments for embedded method call.
				//
				Hashtable ht = new Hashtable(4);
				ht.Add("Category", "RSA");
				ht.Add("UserID", userID);
				ht.Add("Pin", pin);
				ht.Add("RSAHandle", rsaHandle.ToString());
				
				byte[] obj = maClient.EmbeddedMethod("RSAAssignPin", maClient.UserID, ht);
				if(obj != null)
				{
					string err = UnicodeEncoding.Unicode.GetString(obj);
					// Only the first seven characters are compared, so "Success" followed by extra
					// text counts as success. Any other reply is stored whole in errorStr.
					if(err.Substring(0,7) == "Success")
					{
						return true;
					}
					else
					{
						errorStr = err;
					}

				}

			}
			catch (Exception exc)
			{
				errorStr =exc.ToString();
			}

			return false;
		}

		/// <summary>
		/// Called to cancel a PIN operation.
		/// </summary>
		/// <param name="userID"></param>
		/// <returns></returns>
		public bool RSACancelPin(string userID)
		{
			this.errorStr = string.Empty;

			// Validate arguments
			//
			if( userID == null || 
				userID.Length == 0 || userID.Length > 255
				)
			{
				errorStr = "UserIDArgumentError";
				return false;
			}
			
			if(rsaHandle == -1)
			{
				errorStr = "RSANotOpenError";
				return false;
			}

			try
			{
				// Prepare the arguments for embedded method call.
				//
				Hashtable ht = new Hashtable(3);
				ht.Add("Category", "RSA");
				ht.Add("UserID", userID);
				ht.Add("RSAHandle", rsaHandle.ToString());
				
				byte[] obj = maClient.EmbeddedMethod("RSACancelPin", maClient.UserID, ht);
				if(obj != null)
				{
					string err = UnicodeEncoding.Unicode.GetString(obj);
					if(err.Substring(0,7) == "Success")
					{
						return true;
					}
					else
					{
						errorStr = err;
					}

				}

			}
			catch (Exception exc)
			{
				errorStr =exc.ToString();
			}

			return false;
		}


		/// <summary>
		/// This method is called if it is required that the user type the next number from their
		/// token without entering their passcode.
		/// </summary>
		/// <returns>Returns a DEK if on success else returns null. The caller
		/// should always call GetErrorStr in the case of a failure.</returns>
		public byte[] RSANextCode(string userID, string nextPasscode, MAPAF paf)
		{
			PAF pafDS = null;

			this.errorStr = string.Empty;

			// Validate arguments
			//
			if( userID == null || 
				userID.Length == 0 || userID.Length > 255
				)
			{
				errorStr = "UserIDArgumentError";
				return null;
			}
			// The next passcode must be 4 to 16 characters.
			if( nextPasscode.Length<4 || nextPasscode.Length> 16)
			{
				errorStr = "PasscodeArgumentError";
				return null;
			}
			if( paf == null)
			{
				errorStr = "PAFArgumentError";
				return null;
			}
			if(rsaHandle == -1)
			{
				errorStr = "RSANotOpenError";
				return null;
			}

			try
			{
				// Prepare the arguments for embedded method call.
				//
				Hashtable ht = new Hashtable(4);
				ht.Add("Category", "RSA");
				ht.Add("UserID", userID);
				ht.Add("Passcode", nextPasscode );
				ht.Add("RSAHandle", rsaHandle.ToString());

				byte[] pafBuf = maClient.EmbeddedMethod("RSANextCode", maClient.UserID, ht);
				if(pafBuf != null)
				{
					string sRet = UnicodeEncoding.Unicode.GetString(pafBuf);
					if(sRet.Substring(0,7) == "Success")
					{
						string xmlString = UnicodeEncoding.Unicode.GetString(pafBuf);
					
						// Load the PAF object
						//
						StringReader sr = new StringReader(xmlString.Substring(25));
						XmlTextReader xr = new XmlTextReader(sr);

						pafDS = new PAF();
						pafDS.ReadXml( xr ) ;
				
						// retrieve the DEK from this PAF record
						byte[] dek = paf.RetrieveDEKFromPAF(userID, 
							Convert.ToBase64String(maClient.CommKey),
							pafDS.Tables[0].Rows[0] );
				
						// Failure
						// 
						if( dek == null )
						{
							// The DEK is read before the PAF is touched, so when the DEK is null
							// the local PAF stays as it was.
							return null;
						}

						// Update old entry in the PAF table with this PAF entry
						//
						paf.UpdateGroupPAFEntry(maClient.DeviceID, userID, pafDS.Tables[0].Rows[0] );
				
						// Removing and then adding replaces the user's local record with the row
						// just received, leaving one record for that user.
						paf.RemoveRecord(userID );
						paf.AddRecord( pafDS.Tables[0].Rows[0] );

						return dek;
					}
					else
					{
						errorStr = sRet;
					}
				}

			}
			catch (Exception exc)
			{
				errorStr =exc.ToString();
			}

			return null;
		}

		/// <summary>
		/// This method is called to authenticate a user. The method first checks if the user exists
		/// in the PAF. If a PAF exists, a check is made with the RSA server to determine if the 
		/// user has an RSA token and has enrolled. If both the conditions are true, then this is an RSA user.
		/// Next the RSA server is contacted to verify the provided passcode. At this time if the 
		/// caller is supposed to supply the next code, the return indicates this need. The caller calls
		/// RSANextCode method to authenticate the user. If the PAF does not exist or if the standard
		/// RSA server check fails, a score is computed and returned. 
		/// </summary>
		/// <param name="userID">Identifies the user</param>
		/// <param name="passcode">The user supplies the password</param>
		/// <param name="paf">A reference to the paf member of application</param>
		/// <returns>Returns a DEK on success else returns null. The caller should always call 
		/// GetErrorStr method in the case of a failure.</returns>
		public byte[] RSAAuthenticateUser(string userID, string passcode, MAPAF paf)
		{
			// Unlike the other methods, errorStr is not cleared at the start, so an earlier
			// message stays until this call overwrites it.
			PAF pafDS = null;

			// Validate arguments
			//
			if( userID == null || 
				userID.Length == 0 || userID.Length > 255
				)
			{
				errorStr = "UserIDArgumentError";
				return null;
			}
			if( passcode.Length<4 || passcode.Length> 16)
			{
				errorStr = "PasscodeArgumentError";
				return null;
			}
			if( paf == null)
			{
				errorStr = "PAFArgumentError";
				return null;
			}
			if(rsaHandle == -1)
			{
				errorStr = "RSANotOpenError";
				return null;
			}

	
			try
			{
				// Prepare the arguments for embedded method call.
				//
				Hashtable ht = new Hashtable(4);
				ht.Add("Category", "RSA");
				ht.Add("UserID", userID);
				ht.Add("Passcode", passcode );
				ht.Add("RSAHandle", rsaHandle.ToString());
				
				byte[] error = maClient.EmbeddedMethod("RSAAuthenticateUser", maClient.UserID, ht);
				if(error != null)
				{
					string response = UnicodeEncoding.Unicode.GetString(error);
					// The prefix is 8 + 16 + 1 = 25 characters. The length test keeps
					// Substring(25) from throwing on a short reply and ensures something follows
					// the prefix.
					if(response.Length > 25 && response.Substring(0,25) == "Success|PASSCODEACCEPTED|")
					{
						// Load the PAF object
						//
						StringReader sr = new StringReader(response.Substring(25));
						XmlTextReader xr = new XmlTextReader(sr);

						pafDS = new PAF();
						pafDS.ReadXml( xr ) ;
				
						// retrieve the DEK from this PAF record
						byte[] dek = paf.RetrieveDEKFromPAF(userID, 
							Convert.ToBase64String(maClient.CommKey),
							pafDS.Tables[0].Rows[0] );
				
						// Failure
						// 
						if( dek == null )
						{
							return null;
						}

						// Update old entry in the PAF table with this PAF entry
						//
						paf.UpdateGroupPAFEntry(maClient.DeviceID, userID, pafDS.Tables[0].Rows[0] );
				
						paf.RemoveRecord(userID );
						paf.AddRecord( pafDS.Tables[0].Rows[0] );

						return dek;
					}
					else
					{
						// Any other reply is kept whole in errorStr. Since the method returns
						// null, this is where a caller sees that RSANextCode is needed.
						this.errorStr = response;
					}
				}
			}
			catch (Exception exc)
			{
				errorStr =exc.ToString();
			}

			return null;

		}


		#endregion
	}
}
