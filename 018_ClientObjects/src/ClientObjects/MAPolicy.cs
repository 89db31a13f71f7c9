using System;
using System.Collections;
using System.Data;
using System.Text;
using System.IO;

namespace CydaNia
{
	/// <summary>
	/// This object is used to manage the retrieval of policy.
	/// </summary>
	public class MAPolicy
	{
		/// <summary>
		/// Every method here makes one named embedded method call through maClient and returns null
		/// on any failure, leaving the reason in errorStr.
		/// </summary>
		private MAClient maClient;
		/// <summary>
		/// This is only written on failure and never cleared on success, so after a good call it
		/// can still hold an earlier error.
		/// </summary>
		private string errorStr;

		



		#region Constructor and finalizer

		/// <summary>
		/// The default constructor.  This simply initializes the internal 
		/// members to their default values.
		/// </summary>
		public MAPolicy(MAClient maClient)
		{
			this.maClient = maClient;
			errorStr = string.Empty;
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
		/// This method is called to retrieve the policy for an application.
		/// This call can only be made by a user that has AppPolicy privilege.
		/// </summary>
		/// <param name="applicationName">Application name like "Sample_App". To retrieve 
		/// a full list of applications use the GetApplicationList() method in the MAAppInfo class.</param>
		/// <param name="userID">The user id whose policy is desired.</param>
		/// <param name="deviceID">The device on which the request was generated. A user may use multiple devices
		/// to access the CydaNia.</param>
		/// <returns>Returns policy file as a DataSet on success, null on failure. </returns>
		public DataSet GetApplicationPolicyFile(string applicationName, string userID, string deviceID)
		{
			// A fresh DataSet is built on each call, so no rows carry over from an earlier
			// request.
			DataSet policyDS = new DataSet();

			try
			{
				// Prepare the arguments for embedded method call.
				//
					
				Hashtable ht = new Hashtable(4);
				// Hashtable.Add throws on a duplicate key, so each argument name is added once.
				// Such an exception would land in the catch below.
				ht.Add("Category", "Policy");
				ht.Add("ApplicationName", applicationName);
				ht.Add("UserID", userID);
				ht.Add("DeviceID", deviceID);

				// The caller is always identified by maClient.UserID. The "UserID" entry above
				// names the user whose policy is wanted, which may be a different user.
				byte[] bytePolicyFile = maClient.EmbeddedMethod("GetApplicationPolicyFile", maClient.UserID, ht);
				// A null reply returns null without setting errorStr, so ErrorStr may be empty or
				// stale on this path.
				if(bytePolicyFile != null)
				{
					// The reply bytes are decoded as UTF-16 little-endian text holding DataSet
					// XML. A reply in another encoding fails in ReadXml and ends in the catch.
					StringReader sr = new StringReader(UnicodeEncoding.Unicode.GetString(bytePolicyFile));

					// Load the DataSet
					//
					policyDS.ReadXml(sr);
					return policyDS;
				}	

			}
			catch (Exception exc)
			{
				// The full exception text is kept, not a short code like "DeviceIDArgumentError".
				errorStr = exc.ToString();
			}

			// Failure
			return null;
		}

		// Overload
		public DataSet GetApplicationPolicyFile(string applicationName, int groupIndex)
		{
			DataSet policyDS = new DataSet();

			try
			{
				// Prepare the arguments for embedded method call.
				//
					
				Hashtable ht = new Hashtable(3);
				ht.Add("Category", "Policy");
				ht.Add("ApplicationName", applicationName);
				// Numeric arguments are sent as decimal strings, e.g. groupIndex 3 becomes "3".
				ht.Add("GroupIndex", groupIndex.ToString());

				byte[] bytePolicyFile = maClient.EmbeddedMethod("GetApplicationPolicyFile", maClient.UserID, ht);
				if(bytePolicyFile != null)
				{
					StringReader sr = new StringReader(UnicodeEncoding.Unicode.GetString(bytePolicyFile));

					// Load the DataSet
					//
					policyDS.ReadXml(sr);
					return policyDS;
				}	

			}
			catch (Exception exc)
			{
				errorStr = exc.ToString();
			}

			// Failure
			return null;
		}

		// Overload
		public DataSet GetApplicationPolicyFile(int applicationIndex, int groupIndex)
		{
			DataSet policyDS = new DataSet();

			try
			{
				// Prepare the arguments for embedded method call.
				//
					
				Hashtable ht = new Hashtable(3);
				ht.Add("Category", "Policy");
				ht.Add("ApplicationIndex", applicationIndex.ToString());
				ht.Add("GroupIndex", groupIndex.ToString());

				byte[] bytePolicyFile = maClient.EmbeddedMethod("GetApplicationPolicyFile", maClient.UserID, ht);
				if(bytePolicyFile != null)
				{
					StringReader sr = new StringReader(UnicodeEncoding.Unicode.GetString(bytePolicyFile));

					// Load the DataSet
					//
					policyDS.ReadXml(sr);
					return policyDS;
				}	

			}
			catch (Exception exc)
			{
				errorStr = exc.ToString();
			}

			// Failure
			return null;
		}

		public DataSet GetEnterpriseApplicationPolicyFile(int applicationIndex)
		{
			DataSet policyDS = new DataSet();

			try
			{
				// Prepare the arguments for embedded method call.
				//
					
				Hashtable ht = new Hashtable(2);
				ht.Add("Category", "Policy");
				ht.Add("ApplicationIndex", applicationIndex.ToString());
					
				// The argument shape matches the index overloads, but the embedded method name
				// differs, so the enterprise policy is requested instead.
				byte[] bytePolicyFile = maClient.EmbeddedMethod("GetEnterpriseApplicationPolicyFile", maClient.UserID, ht);
				if(bytePolicyFile != null)
				{
					StringReader sr = new StringReader(UnicodeEncoding.Unicode.GetString(bytePolicyFile));

					// Load the DataSet
					//
					policyDS.ReadXml(sr);
					return policyDS;
				}	

			}
			catch (Exception exc)
			{
				errorStr = exc.ToString();
			}

			// Failure
			return null;
		}


		public DataSet GetApplicationPolicyFile(int applicationIndex, string deviceID)
		{
			// The device ID must be 1 to 255 characters. It is checked before any server call, and
			// a rejected ID returns null with "DeviceIDArgumentError".
			DataSet policyDS = new DataSet();

			// Validate arguments
			//
			if( deviceID == null || 
				deviceID.Length == 0 || deviceID.Length > 255 
				)

			{
				errorStr = "DeviceIDArgumentError";
				return null;
			}

			try
			{
				// Prepare the arguments for embedded method call.
				//
					
				Hashtable ht = new Hashtable(3);
				ht.Add("Category", "Policy");
				ht.Add("ApplicationIndex", applicationIndex.ToString());
				ht.Add("DeviceID", deviceID);
					
					



				byte[] bytePolicyFile = maClient.EmbeddedMethod("GetApplicationPolicyFile", maClient.UserID, ht);
				if(bytePolicyFile != null)
				{
					StringReader sr = new StringReader(UnicodeEncoding.Unicode.GetString(bytePolicyFile));

					// Load the DataSet
					//
					policyDS.ReadXml(sr);
					return policyDS;
				}	

			}
			catch (Exception exc)
			{
				errorStr = exc.ToString();
			}

			// Failure
			return null;
		}

		/// <summary>
		/// This method is called to retrieve the overall enterprise policy that applies to
		/// a user with AppPolicy privilege. Only users with AppPolicy can 
		/// make this call. After the successful return of the call, the caller inspects the policy
		/// in the object instantiation of CydaNia.PolicyFile.
		/// </summary>
		/// <returns>Returns CydaNia.PolicyFile object on success.</returns>
		public PolicyFile GetEnterprisePolicyFile()
		{
			try
			{
				// Prepare the arguments for embedded method call.
				//

				Hashtable ht = new Hashtable(1);
				// Only the category is sent, and the caller is identified solely by
				// maClient.UserID.
				ht.Add("Category", "Policy");
					
				byte[] bytePolicyFile = maClient.EmbeddedMethod("GetEnterprisePolicyFile", maClient.UserID, ht);
				if(bytePolicyFile != null)
				{
					// Unlike the DataSet overloads, the XML is loaded into a PolicyFile, which the
					// caller inspects directly.
					StringReader sr = new StringReader(UnicodeEncoding.Unicode.GetString(bytePolicyFile));

					// Load the PolicyFile object
					//
					PolicyFile policyFile = new PolicyFile();
					policyFile.ReadXml(sr);
					return policyFile;
				}
					
			}
			catch (Exception exc)
			{
				errorStr = exc.ToString();
			}

			// Failure
			return null;
		}

		/// <summary>
		/// This method is called to retrieve the policy that applies to a group for
		/// special policy consideration. This call can only be made by a user with
		/// AppPolicy privilege. After the successful return of the call, 
		/// the caller inspects the policy in the object instantiation of 
		/// CydaNia.PolicyFile.
		/// </summary>
		/// <param name="groupIndex">The group index.</param>
		/// <returns>Returns CydaNia.PolicyFile object on success.</returns>
		public PolicyFile GetPolicyFileEx(int groupIndex)
		{
			try
			{
				// Prepare the arguments for embedded method call.
				//
					
				Hashtable ht = new Hashtable(2);
				ht.Add("Category", "Policy");
				ht.Add("GroupIndex", groupIndex.ToString());
					
				byte[] bytePolicyFile = maClient.EmbeddedMethod("GetPolicyFileEx", maClient.UserID, ht);
				if(bytePolicyFile != null)
				{
					StringReader sr = new StringReader(UnicodeEncoding.Unicode.GetString(bytePolicyFile));

					// Load the PolicyFile object
					//
					PolicyFile policyFile = new PolicyFile();
					policyFile.ReadXml(sr);
					return policyFile;
				}
					
			}
			catch (Exception exc)
			{
				errorStr = exc.ToString();
			}

			// Failure
			return null;

		}

		/// <summary>
		/// This method is called to retrieve policy for the currently logged in user.
		/// </summary>
		/// <param name="groupIndex">The group index to which the user belongs.</param>
		/// <returns>Returns CydaNia.PolicyFile object on success.</returns>
		public PolicyFile GetPolicyFile(int groupIndex)
		{
			try
			{
				// Prepare the arguments for embedded method call.
				//

				Hashtable ht = new Hashtable(2);
				ht.Add("Category", "Policy");
				ht.Add("GroupIndex", groupIndex.ToString());
				
				byte[] bytePolicyFile = maClient.EmbeddedMethod("GetPolicyFile", maClient.UserID, ht);
				if(bytePolicyFile != null)
				{

					StringReader sr = new StringReader(UnicodeEncoding.Unicode.GetString(bytePolicyFile));

					// Load the PolicyFile object
					//
					PolicyFile policyFile = new PolicyFile();
					policyFile.ReadXml(sr);
					return policyFile;
				}
					
			}
			catch (Exception exc)
			{
				errorStr = exc.ToString();
			}

			// Failure
			return null;

		}

		/// <summary>
		/// This method is called to retrieve policy for the currently logged in user.
		/// </summary>
		/// <param name="deviceID">The device where the user is logged in.</param>
		/// <returns>Returns CydaNia.PolicyFile object on success.</returns>
		public PolicyFile GetPolicyFile(string deviceID)
		{
			// Validate arguments
			//
			if( deviceID == null || 
				deviceID.Length == 0 || deviceID.Length > 255
				)

			{
				errorStr = "DeviceIDArgumentError";
				return null;
			}

			try
			{
				// Prepare the arguments for embedded method call.
				//

				Hashtable ht = new Hashtable(2);
				ht.Add("Category", "Policy");
				ht.Add("DeviceID", deviceID);

				byte[] bytePolicyFile = maClient.EmbeddedMethod("GetPolicyFile", maClient.UserID, ht);
				if(bytePolicyFile != null)
				{

					StringReader sr = new StringReader(UnicodeEncoding.Unicode.GetString(bytePolicyFile));

					// Load the PolicyFile object
					//
					PolicyFile policyFile = new PolicyFile();
					policyFile.ReadXml(sr);
					return policyFile;
				}
					
			}
			catch (Exception exc)
			{
				errorStr = exc.ToString();
			}

			// Failure
			return null;

		}
		#endregion
	}
}
