/*
 * Wraps user-related requests to the policy server behind argument checks and response decoding.
 * Each public method validates its inputs, fills a Hashtable of string parameters whose Category
 * is "USER", and calls EmbeddedMethod on the shared MAClient with a server method name and the
 * client's UserID. The reply bytes are read as UTF-16 text and loaded into a DataSet through XML,
 * decoded from base64, returned raw, or only checked for null as a success flag. Failures return
 * null or false and leave a description in errorStr, which a later success does not clear.
 */
using System;
using System.Xml;
using System.Data;
using System.IO;
using System.Collections;
using CydaNia;
using System.Text;

namespace CydaNia
{  
	public class MAUser
	{        
		/// <summary>
		/// The client that carries every request; its UserID is sent with each call and its
		/// DeviceID is exposed through the DeviceID property.
		/// </summary>
		private  MAClient maClient;
		/// <summary>
		/// Holds either an argument error code such as "UserIDArgumentError" or the full exception
		/// text; after construction only failure paths write it, so check the return value before
		/// reading it.
		/// </summary>
		private  string   errorStr;

		public MAUser(MAClient maClient)
		{
			this.maClient=maClient;
			errorStr=String.Empty;
		}

		/// <summary>
		///  Returns an error description of the most recent error.
		/// </summary>
		public string ErrorStr
		{
			get{return errorStr;}
		}

        /// <summary>
        /// Gets the Device ID for the current MAClient object.
        /// </summary>
        public string DeviceID
        {
            // Reads through to the MAClient on each access, so it matches the client's device ID
            // at that moment.
            get { return maClient.DeviceID; }
        }
			
		/// <summary>
		/// Looks up responses by numeric indexes; an index of zero or below is rejected before any
		/// server call, so GetUserGroupResponses(5, 0) returns null with "ArgumentError".
		/// </summary>
		public DataSet GetUserGroupResponses(int userIndex, int groupIndex)
		{
			if (userIndex <= 0 || groupIndex <= 0)
			{
				errorStr="ArgumentError";
				return null;
			}
			try
			{
				Hashtable ht=new Hashtable(3);
				ht.Add("Category","USER");
				ht.Add("UserIndex",userIndex.ToString());
				ht.Add("GroupIndex",groupIndex.ToString());

				byte[] bytes=maClient.EmbeddedMethod("GetUserGroupResponses",maClient.UserID,ht);
				if (bytes!=null)
				{
					StringReader sr=
						new StringReader(Encoding.Unicode.GetString(bytes));
					XmlTextReader xr=new XmlTextReader(sr);
					// A null resolver keeps the XML reader from fetching external resources named
					// in the server's reply.
					xr.XmlResolver=null;

					DataSet ds=new DataSet("User");
					// ReadXml infers tables and columns from the returned XML, so the DataSet's
					// shape is set by the server.
					ds.ReadXml(xr);

					return ds;
				}
			}
			catch (Exception e)
			{
				errorStr=e.ToString();
			}

			return null;
		}

		/// <summary>
		/// Calls the same server method as the index overload but selects by UserID and DeviceID;
		/// each string must be 1 to 255 characters, and userID is checked first, so two bad
		/// arguments report "UserIDArgumentError".
		/// </summary>
		public DataSet GetUserGroupResponses(string userID,string deviceID)
		{
			if (userID == null || userID.Length == 0 || userID.Length>255)
			{
				errorStr="UserIDArgumentError";
				return null;
			}

			if (deviceID == null || deviceID.Length == 0 || deviceID.Length>255)
			{
				errorStr="DeviceIDArgumentError";
				return null;
			}

			try
			{
				Hashtable ht=new Hashtable(3);
				ht.Add("Category","USER");
				ht.Add("UserID",userID);
				ht.Add("DeviceID",deviceID);

				byte[] bytes=maClient.EmbeddedMethod("GetUserGroupResponses",maClient.UserID,ht);
				if (bytes!=null)
				{
					StringReader sr=
						new StringReader(Encoding.Unicode.GetString(bytes));
					XmlTextReader xr=new XmlTextReader(sr);
					xr.XmlResolver=null;

					DataSet ds=new DataSet("User");
					ds.ReadXml(xr);

					return ds;
				}
			}
			catch (Exception e)
			{
				errorStr=e.ToString();
			}

			return null;
		}

		/// <summary>
		/// Returns true whenever the server sends any non-null reply; the reply's content is not
		/// inspected.
		/// </summary>
		public bool UpdateUserGroupResponse(int memberIndex,int valueIndex,string response)
		{
			if (memberIndex <=0 || valueIndex <=0 || 
				response == null || response.Length == 0)
			{
				errorStr="ArgumentError";
				return false;
			}
			try
			{
				Hashtable ht=new Hashtable(4);
				ht.Add("Category","USER");
				ht.Add("MemberIndex",memberIndex.ToString());
				ht.Add("ValueIndex",valueIndex.ToString());
				ht.Add("Response",response);

				byte[] bytes=maClient.EmbeddedMethod("UpdateUserGroupResponse",maClient.UserID,ht);
				if (bytes!=null)
				{
					return true;
				}
			}
			catch (Exception e)
			{
				errorStr=e.ToString();
			}

			return false;
		}

		public byte[] GetSelfHelpResetResponse(string deviceID,string challenge)
		{
			if (deviceID == null || deviceID.Length == 0 || deviceID.Length>255)
			{
				errorStr="DeviceIDArgumentError";
				return null;
			}

			if (challenge == null || challenge.Length == 0)
			{
				errorStr="ChallengeArgumentError";
				return null;
			}
			try
			{
				Hashtable ht=new Hashtable(3);
				ht.Add("Category","USER");
				ht.Add("DeviceID",deviceID);
				ht.Add("Challenge",challenge);

				byte[] bytes=maClient.EmbeddedMethod("GetSelfHelpResetResponse",maClient.UserID,ht);
				if (bytes!=null)
				{
					// The reply is base64 text in UTF-16; it is decoded back to raw bytes, and
					// malformed base64 throws into the catch, giving null with the exception text.
					string base64=Encoding.Unicode.GetString(bytes);
					return Convert.FromBase64String(base64);
				}
			}
			catch (Exception e)
			{
				errorStr=e.ToString();
			}

			return null;
		}

		/// <summary>
		/// Checks the five arguments in parameter order and reports the first that fails; challenge
		/// has no upper length limit, while the others allow at most 255 characters.
		/// </summary>
		public bool EmailSelfHelpResetResponse(string deviceID,
			string challenge,string toUserID,
			string fromUserID,string smtpServer)
		{
			if (deviceID == null || deviceID.Length == 0 || deviceID.Length>255)
			{
				errorStr="DeviceIDArgumentError";
				return false;
			}

			if (challenge == null || challenge.Length == 0)
			{
				errorStr="ChallengeArgumentError";
				return false;
			}

			if (toUserID == null || toUserID.Length == 0 || toUserID.Length>255)
			{
				errorStr="ToUserIDArgumentError";
				return false;
			}

			if (fromUserID == null || fromUserID.Length == 0 || fromUserID.Length>255)
			{
				errorStr="FromUserIDArgumentError";
				return false;
			}

			if (smtpServer == null || smtpServer.Length == 0 || smtpServer.Length>255)
			{
				errorStr="SMTPArgumentError";
				return false;
			}

			try
			{
				Hashtable ht=new Hashtable(6);
				ht.Add("Category","USER");
				ht.Add("DeviceID",deviceID);
				ht.Add("Challenge",challenge);
				ht.Add("ToUserID",toUserID);
				ht.Add("FromUserID",fromUserID);
				ht.Add("SmtpServer",smtpServer);

				byte[] bytes=maClient.EmbeddedMethod("EmailSelfHelpResetResponse",maClient.UserID,ht);
				if (bytes!=null)
				{
					return true;
				}
			}
			catch (Exception e)
			{
				errorStr=e.ToString();
			}

			return false;
		}

		public byte[] GetUserFileFolderKey(string userID,string password)
		{
			if (userID == null || userID.Length == 0 || userID.Length>255)
			{
				errorStr="UserIDArgumentError";
				return null;
			}

			if (password == null || password.Length == 0 || password.Length>255)
			{
				errorStr="PasswordArgumentError";
				return null;
			}

			try
			{
				Hashtable ht=new Hashtable(3);
				ht.Add("Category","USER");
				ht.Add("UserID",userID);
				ht.Add("Password",password);

				// Unlike the other lookups, the reply bytes are returned exactly as received, with
				// no text or base64 decoding.
				byte[] bytes=maClient.EmbeddedMethod("GetUserFileFolderKey",maClient.UserID,ht);
				if (bytes!=null)
				{
					return bytes;
				}
			}
			catch (Exception e)
			{
				errorStr=e.ToString();
			}

			return null;
		}

		/// <summary>
		/// Performs no argument checks, so any userIndex and userType values are sent to the server
		/// as given.
		/// </summary>
		public DataSet GetUserHighestGroup(int userIndex,int userType)
		{
			try
			{
				Hashtable ht=new Hashtable(3);
				ht.Add("Category","USER");
				ht.Add("UserIndex",userIndex.ToString());
				ht.Add("UserType",userType.ToString());

				byte[] bytes=maClient.EmbeddedMethod("GetUserHighestGroup",maClient.UserID,ht);
				if (bytes!=null)
				{
					StringReader sr=
						new StringReader(Encoding.Unicode.GetString(bytes));
					XmlTextReader xr=new XmlTextReader(sr);
					xr.XmlResolver=null;

					DataSet ds=new DataSet("User");
					ds.ReadXml(xr);
					// AcceptChanges marks the loaded rows as Unchanged, so a caller that tracks
					// RowState does not see them as newly added.
					ds.AcceptChanges();
					return ds;
				}
			}
			catch (Exception e)
			{
				errorStr=e.ToString();
			}

			return null;
		}
        //
        // returns null on error and the dataset on success
        //
        public DataSet GetUser(string userID)
        {
            // A null, empty or over-255-character user ID fails with "UserIDArgumentError" before
            // any server call.
            if (userID == null || userID.Length == 0 || userID.Length > 255)
            {
                errorStr = "UserIDArgumentError";
                return null;
            }

            try
            {
                Hashtable ht = new Hashtable(2);
                ht.Add("Category", "USER");
                ht.Add("UserID", userID);

                byte[] bytes = maClient.EmbeddedMethod("GetUser", maClient.UserID, ht);
                if (bytes != null)
                {
                    StringReader sr =
                        new StringReader(Encoding.Unicode.GetString(bytes));
                    XmlTextReader xr = new XmlTextReader(sr);
                    xr.XmlResolver = null;

                    DataSet ds = new DataSet("User");
                    ds.ReadXml(xr);

                    return ds;
                }
            }
            catch (Exception e)
            {
                errorStr = e.ToString();
            }

            return null;
        }

		/// <summary>
		/// Both IDs pass the same 1-to-255 length checks as the other string lookups, with userID
		/// checked first; the resulting DataSet is accepted like GetUserHighestGroup's.
		/// </summary>
		public DataSet GetUserDeviceHighestGroup(string userID,string deviceID)
		{
			if (userID == null || userID.Length == 0 || userID.Length>255)
			{
				errorStr="UserIDArgumentError";
				return null;
			}

			if (deviceID == null || deviceID.Length == 0 || deviceID.Length>255)
			{
				errorStr="DeviceIDArgumentError";
				return null;
			}

			try
			{
				// The capacity of 2 is only an initial size; the Hashtable grows to hold the three
				// entries added below.
				Hashtable ht=new Hashtable(2);
				ht.Add("Category","USER");
				ht.Add("UserID",userID);
				ht.Add("DeviceID",deviceID);

				byte[] bytes=maClient.EmbeddedMethod("GetUserDeviceHighestGroup",maClient.UserID,ht);
				if (bytes!=null)
				{
					StringReader sr=
						new StringReader(Encoding.Unicode.GetString(bytes));
					XmlTextReader xr=new XmlTextReader(sr);
					xr.XmlResolver=null;

					DataSet ds=new DataSet("User");
                    ds.ReadXml(xr);
					ds.AcceptChanges();
					return ds;
				}
			}
			catch (Exception e)
			{
				errorStr=e.ToString();
			}

			return null;
		}
	}
}
