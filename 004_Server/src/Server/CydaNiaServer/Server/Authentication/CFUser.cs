using System;
using System.Collections.Generic;
using System.Data;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using LanraLio;
using CydaNia.Cryptography;
using CydaNia.Security.Cryptography;

namespace CydaNia.Credentials
{
	/// <summary>
	/// Represents a user from the User database.  Thread safe (all DataSet Row access is synchronized)
	/// </summary>
	public class User
	{

		#region members
		private string _username;
		private DataSet paf;
		private readonly bool _forcePasswordChange;
		private string _domain;


		#region constructors

		/// <summary>
		/// Constructor for a User.
		/// </summary>
		/// <param name="username"></param>
		/// <param name="domain"></param>
		/// <param name="PAF"></param>
		public User(string username, string domain, DataSet PAF)
		{
			paf = PAF;
			_forcePasswordChange = false;
			_username = username;
			_domain = domain;
		}

		/// <summary>
		/// Constructor for a User.
		/// </summary>
		/// <param name="userIdObj"></param>
		/// <param name="PAF"></param>
		public User(UserIdentity userIdObj, DataSet PAF)
		{
			paf = PAF;
			_forcePasswordChange = false;
			_username = userIdObj.UserId;
			_domain = userIdObj.UserDomain;
		}

		/// <summary>
		/// constructor for users with forced password changes
		/// </summary>
		/// <param name="username"></param>
		/// <param name="domain"></param>
		/// <param name="PAF"></param>
		/// <param name="ForceChangePassword"></param>
		public User(string username, string domain, DataSet PAF, bool ForceChangePassword)
		{
			paf = PAF;
			_forcePasswordChange = ForceChangePassword;
			_username = username;
			_domain = domain;
		}

		#endregion

		public bool PasswordChangeRequired()
		{
			if (_forcePasswordChange)
			{
				return true;
			}
			//Check if the password is expired.
			if (PasswordExpired)
				return true;

			// Default to false.
			return false;
		}

		/// <summary>
		/// Username
		/// </summary>
		public string UserID
		{
			get
			{
				// Every row access locks the shared DataSet, the same object AddUser and
				// RemoveUser lock. This serializes access from all User instances built on one
				// DataSet.
				lock (paf)
					return (string)PafRow["UserID"];
			}
		}

		public string Domain
		{
			get
			{
				lock (paf)
				{
					if (PafRow.Table.Columns.Contains("Domain") && !DBNull.Value.Equals(PafRow["Domain"]))
						return (string)PafRow["Domain"];
					else
						return string.Empty;
				}
			}
		}
		
		/// <summary>
		/// Encrypted DEK
		/// </summary>
		public byte[] EncryptedDEK
		{
			get { lock (paf) return Convert.FromBase64String((string)PafRow["EDSecretKey"]); }
			// AcceptChanges commits the edit for the whole DataSet at once, so every setter leaves
			// rows Unchanged.
			set { lock (paf) { PafRow["EDSecretKey"] = Convert.ToBase64String(value); paf.AcceptChanges(); } }
		}

		/// <summary>
		/// Reset DES key
		/// </summary>
		public byte[] ResetDESKey
		{
			get { lock (paf) return Convert.FromBase64String((string) PafRow["ResetDESKey"]); }
			set { lock (paf) { PafRow["ResetDESKey"] = Convert.ToBase64String(value); paf.AcceptChanges(); } }
		}

		/// <summary>
		/// reset challenge
		/// </summary>
		public string ResetChallenge
		{
			get { lock (paf) { object resetChallenge = PafRow["ResetChallenge"]; return resetChallenge == null ? null : resetChallenge.ToString(); } }
			set { lock (paf) { PafRow["ResetChallenge"] = value; paf.AcceptChanges(); } }
		}

		/// <summary>
		/// Encrypted Reset Key
		/// </summary>
		public byte[] EncryptedResetKey
		{
			get { lock (paf) return Convert.FromBase64String((string)PafRow["EDResetKey"]); }
			set { lock (paf) { PafRow["EDResetKey"] = Convert.ToBase64String(value); paf.AcceptChanges(); } }
		}

		/// <summary>
		/// Is Administrator?
		/// </summary>
		public bool Administrator
		{
			get
			{
				return GetUserType() == UserType.Administrator;
			}
		}

		/// <summary>
		/// Has the password expired?
		/// </summary>
		public bool PasswordExpired
		{
			get
			{
				// Zero also covers a timeout less than one day in the past, since the day count
				// truncates toward zero.
				return (GetPasswordExpirationDays() <= 0);
			}
		}

		/// <summary>
		/// Password Timeout Time (in UTC)
		/// </summary>
		public DateTime PasswordTimeout
		{
			get
			{
				// Convert.ToDateTime turns the stored UTC XML string into local time, so it is
				// converted back to UTC here.
				lock (paf)
					return Convert.ToDateTime(PafRow["PasswordTimeout"]).ToUniversalTime();
			}
			set
			{
				lock (paf)
				{
					// Changing the timeout also stamps ModTimeStamp in the same locked update.
					PafRow["PasswordTimeout"] = XmlConvert.ToString(value, XmlDateTimeSerializationMode.Utc);
					PafRow["ModTimeStamp"] = XmlConvert.ToString(DateTime.UtcNow, XmlDateTimeSerializationMode.Utc);
					paf.AcceptChanges();
				}
			}
		}

		/// <summary>
		/// Returns the number of days remaining until the users password expires (param:PasswordTimeout).
		/// </summary>
		/// <returns>
		/// A number representing the days left before the password expires.  Can't be less than 0 at this point
		/// because the password would necessarily be expired.
		/// </returns>
		public int GetPasswordExpirationDays()
		{
			DateTime timeout = PasswordTimeout;
			TimeSpan interval = timeout - DateTime.UtcNow;
			double doubleDays = (double)interval.TotalDays;
			// A positive fraction of a day rounds up to 1, so it is not truncated to 0 and
			// reported as expired. Otherwise the cast truncates toward zero: 2.9 days gives 2, and
			// -2.7 days gives -2.
			if ((doubleDays < 1) && (doubleDays > 0))
			{
				return 1;
			}
			return (int)doubleDays;
		}
		public UserType GetUserType()
		{
			lock (paf)
			{
				object type = PafRow["UserType"];
				// Accepts both the numeric code written by SetUserType and the enum names. DBNull
				// converts to an empty string and, like any other unlisted value, throws.
				switch (Convert.ToString(type))
				{
					case "0":
					case "CommonUser":
					case "User":
						return UserType.User;
					case "1":
					case "Administrator":
						return UserType.Administrator;
					case "2":
					case "Device":
						return UserType.Device;
					case "3":
					case "Authenticator":
						return UserType.Authenticator;
					case "4":
					case "Domain":
						return UserType.Domain;
					default:
						throw new ApplicationException("User Credentials Invalid User Type.");
				}
			}
		}
		public void SetUserType(UserType userType)
		{
			lock (paf)
			{
				PafRow["UserType"] = (int)userType;
				paf.AcceptChanges();
			}
		}

		/// <summary>
		/// Last Login time (in UTC)
		/// </summary>
		public DateTime LastLogin
		{
			get
			{
				lock (paf)
					return Convert.ToDateTime(PafRow["LoginTimeStamp"]);
			}
			set
			{
				lock (paf)
				{
					PafRow["LoginTimeStamp"] = XmlConvert.ToString(value, XmlDateTimeSerializationMode.Utc);
					paf.AcceptChanges();
				}
			}
		}


		/// <summary>
		/// Last Modified time (in UTC)
		/// </summary>
		public DateTime ModTimeStamp
		{
			get
			{
				lock (paf)
					return Convert.ToDateTime(PafRow["ModTimeStamp"]);
			}
			set
			{
				lock (paf)
				{
					PafRow["ModTimeStamp"] = XmlConvert.ToString(value, XmlDateTimeSerializationMode.Utc);
					paf.AcceptChanges();
				}
			}
		}

		/// <summary>
		/// Next self-help challenge
		/// </summary>
		public string SelfHelpChallenge
		{
			get
			{
				lock (paf)
					return Convert.ToString(PafRow["NextX9Dot9Challenge"]).Trim();
			}
		}

		/// <summary>
		/// EncryptDecrypt the highest-level file and folder key for this user (the User-level key for legacy users, and the highest-level shared folder key for others)
		/// </summary>
		/// <param name="dek"></param>
		/// <returns>The highest-level file and folder key for this user (the User-level key for legacy users, and the highest-level shared folder key for others), in original byte[] format.</returns>
		public AesKey GetLegacyUserFileFolderKey(AesKey dek)
		{
			lock (paf)
			{
				byte[] protectedKey = Convert.FromBase64String((string) PafRow["UserFileFolderKey"]);
				byte[] key = Cryptography.Cryptography.AesDecryptPadded(protectedKey, dek);
				// A 32-byte key written as base64 text is 44 characters long. A 44-byte result is
				// therefore read as that text and decoded back to the 32 raw bytes. Unlike the
				// group and enterprise getters, any decode or decrypt failure here is not caught
				// and reaches the caller.
				if (key.Length == 44)
				{
					key = Convert.FromBase64String(Encoding.UTF8.GetString(key)); // we fixed this for later PAF that had already previously been corrupted with the enterprise bug
				}
				AesKey ret = new AesKey(key);
				return ret;
			}
		}

		public AesKey GetLegacyGroupOrEnterpriseFileFolderKey(AesKey dek)
		{
			lock (paf)
			{
				// Any failure to decode, decrypt or build the key returns null instead of
				// throwing. This includes the one-byte placeholder AddUser stores when no group
				// key is given.
				try
				{
					byte[] protectedKey = Convert.FromBase64String((string) PafRow["GroupFileFolderKey"]);
					byte[] key = Cryptography.Cryptography.AesDecryptPadded(protectedKey, dek);
					if (key.Length == 44)
					{
						key = Convert.FromBase64String(Encoding.UTF8.GetString(key)); // we fixed this for later PAF that had already previously been corrupted with the enterprise bug
					}
					AesKey ret = new AesKey(key);
					return ret;
				}
				catch { } // errors mean that we don't have a group key
				return null;
			}
		}

		public AesKey GetLegacyGroupFileFolderKey(AesKey dek)
		{
			lock (paf)
			{
				// As above, any failure returns null, including the one-byte placeholder for users
				// created without a group key.
				try
				{
					byte[] protectedKey = Convert.FromBase64String((string) PafRow["GroupFileFolderKey"]);
					byte[] key = Cryptography.Cryptography.AesDecryptPadded(protectedKey, dek);
					if (key.Length == 44)
					{
						key = Convert.FromBase64String(Encoding.UTF8.GetString(key)); // we fixed this for later PAF that had already previously been corrupted with the enterprise bug
					}
					AesKey ret = new AesKey(key);
					return ret;
				}
				catch { } // errors mean that we don't have a group key
				return null;
			}
		}

		public AesKey GetEnterpriseFileFolderKey(AesKey dek)
		{
			lock (paf)
			{
				// Any failure to decode, decrypt or build the key returns null.
				try
				{
					byte[] protectedKey = Convert.FromBase64String((string) PafRow["EnterpriseFileFolderKey"]);
					byte[] key = Cryptography.Cryptography.AesDecryptPadded(protectedKey, dek);
					if (key.Length == 44)
					{
						key = Convert.FromBase64String(Encoding.UTF8.GetString(key)); // we fixed this for later PAF that had already previously been corrupted with the enterprise bug
					}
					AesKey ret = new AesKey(key);
					return ret;
				}
				catch { } // errors mean that we don't have a enterprise key
				return null;
			}
		}

		public bool CheckTableSpecialValue(AesKey dek)
		{
			lock (paf)
			{
				try
				{
					byte[] protectedKey = Convert.FromBase64String((string)PafRow["TableSpecialValue"]);
					byte[] testHash = Cryptography.Cryptography.AesDecryptPadded(protectedKey, dek);

					if (testHash.Length == 0)
						return false;

					byte[] hash = new byte[32];
					Cryptography.Cryptography.Sha256(Encoding.ASCII.GetBytes("Success"), hash);

					// Each decrypted byte is compared with the SHA-256 of "Success" that AddUser
					// stores encrypted under the DEK; this is how a DEK is tested against the row.
					// More than 32 bytes overruns hash and, like any decode or decrypt error,
					// yields false.
					int i = 0;
					foreach (byte b in testHash)
					{
						if (hash[i] != b)
							return false;
						i++;
					}

					return true;
				}
				catch { } // something not right
				return false;
			}
		}
		#endregion

		#region public static methods
		/// <summary>
		/// Last Authentication Type
		/// </summary>
		public AuthTypes LastAuthType
		{
			get
			{
				// Only the stored length is inspected: more than 44 bytes means SmartCard, 44 or
				// fewer means FixedPassword.
				if (EncryptedDEK.Length > 44)  // AES (32) + base64 encoding of that (16)
					return AuthTypes.SmartCard;
				else
					return AuthTypes.FixedPassword;
			}
		}

		internal static void RemoveUser(User user, DataTable userTable)
		{
			lock (user.paf)
			{
				DataRow pafRow = user.PafRow;
				userTable.Rows.Remove(pafRow);
			}
		}

		/// <summary>
		/// Get an up-to-date copy of the PAF db user row
		/// </summary>
		public DataRow PafRow
		{
			// The row is looked up again on every access, so the user follows the dataset as it is
			// now instead of holding a DataRow. When no row matches, the first two branches throw
			// IndexOutOfRangeException and the last one returns null.
			get
			{				
				if (!paf.Tables[0].Columns.Contains("Domain"))
				{
					return paf.Tables[0].Select(GetSearchString(_username))[0];
				}
				else if (!string.IsNullOrEmpty(_domain))
				{
					return paf.Tables[0].Select(GetSearchString(_username, _domain))[0];
				}
				else
				{
					// we don't know the domain, but the table has domains, so get the first one back
					DataRow[] rows = paf.Tables[0].Select(GetSearchString(_username));
					if (1 == rows.Length)
					{
						return rows[0];
					}
					else if (rows.Length > 1)
					{
						// _domain is null or empty here, so this prefers a row whose Domain equals
						// the empty string and falls back to the first match.
						DataRow[] local = paf.Tables[0].Select(GetSearchString(_username, _domain));
						return local.Length > 0 ? local[0] : rows[0];
					}

					return null;
				}
			}
		}


		/// <summary>
		/// Build the search string, sanitizing the username if apostrophes are there.
		/// </summary>
		private static string GetSearchString(string username, string domain)
		{
			if (domain == null)
				domain = string.Empty;

			// Doubling apostrophes escapes them inside DataTable.Select string literals, e.g.
			// O'Neil becomes 'O''Neil'.
			return string.Format("UserID = '{0}' AND Domain = '{1}'", username.Replace("'", "''"), domain.Replace("'", "''"));
		}

		private static string GetSearchString(string username)
		{
			return string.Format("UserID = '{0}'", username.Replace("'", "''"));
		}

		/// <summary>
		/// Adds a user to the PAF dataset.
		/// </summary>
		/// <remarks></remarks>
		public static User AddUser(UserIdentity userIdObj, string password, DateTime passwordExperation, UserType type, AesKey GroupKey, AesKey DEK, DataSet paf)
		{
			// create a 8 byte DES key
			DESCryptoServiceProvider m1 = new DESCryptoServiceProvider();
			m1.GenerateKey();
			byte[] desKeyBytes = m1.Key; //get the bytes for this key.. it will be 8 bytes

			//Create user folder key
			byte[] userFileFolderKeyBytes = Cryptography.Cryptography.Random(32);

			// Show the user a challenge
			byte[] challenge = X9Dot9.GenerateChallenge();
			X9Dot9 challengeResponse = new X9Dot9(desKeyBytes, challenge);

			//Generate a reset key
			byte[] resetKey = new byte[32];
			byte[] keyHash = new byte[32];
			byte[] specialValue = new byte[32];
			// The reset key is derived from the user ID and the response to the challenge stored
			// in ResetChallenge.
			Cryptography.Cryptography.Sha256(Encoding.UTF8.GetBytes(userIdObj.UserId + challengeResponse.DisplayResponse), resetKey);
			Cryptography.Cryptography.Sha256(Encoding.UTF8.GetBytes(userIdObj.UserId + password), keyHash);
			Cryptography.Cryptography.Sha256(Encoding.ASCII.GetBytes("Success"), specialValue);

			//Create User in PAF
			lock (paf)
			{
				DataRow newUser = paf.Tables["Password"].NewRow();
				AesKey passwordKey = new AesKey(keyHash);
				// The DEK is stored wrapped under SHA-256(UserId + password), so it can only be
				// unwrapped from that user ID and password pair.
				newUser["EDSecretKey"] = Convert.ToBase64String(Cryptography.Cryptography.AesEncryptPadded(DEK.Key, passwordKey));
				newUser["UserFileFolderKey"] = Convert.ToBase64String(Cryptography.Cryptography.AesEncryptPadded(userFileFolderKeyBytes, DEK));
				// Without a group key, a single zero byte is stored in place of ciphertext.
				newUser["GroupFileFolderKey"] = Convert.ToBase64String(GroupKey == null ? new byte[] { 0 } : Cryptography.Cryptography.AesEncryptPadded(GroupKey.Key, DEK));
				newUser["UserID"] = userIdObj.UserId;
				// Without a Domain column the domain is only logged, and PafRow then finds the
				// user by UserID alone.
				if (newUser.Table.Columns.Contains("Domain"))
				{
					newUser["Domain"] = userIdObj.UserDomain;
				}
				else
				{
					MATrace.WriteLine(MATrace.LogLevel.Engineering, string.Format("CF:AddUser() cannot add domain {0} to paf.Tables[Password] because the table has no domain column", userIdObj.UserDomain));
				}
				newUser["PasswordTimeout"] = XmlConvert.ToString(passwordExperation, XmlDateTimeSerializationMode.Utc);
				newUser["TableSpecialValue"] = Convert.ToBase64String(Cryptography.Cryptography.AesEncryptPadded(specialValue, DEK));
				newUser["LoginTimeStamp"] = XmlConvert.ToString(DateTime.UtcNow.AddYears(-30), XmlDateTimeSerializationMode.Utc);
				newUser["UserType"] = (int)type;
				newUser["EX9dot9DESKey"] = Convert.ToBase64String(new byte[1]);
				newUser["NextX9Dot9Challenge"] = string.Empty;
				newUser["ResetChallenge"] = challengeResponse.DisplayChallenge;
				newUser["EDResetKey"] = Convert.ToBase64String(Cryptography.Cryptography.AesEncryptPadded(resetKey, DEK));
				newUser["ResetDESKey"] = Convert.ToBase64String(Cryptography.Cryptography.AesEncryptPadded(desKeyBytes, DEK));
				newUser["ModTimeStamp"] = XmlConvert.ToString(DateTime.UtcNow, XmlDateTimeSerializationMode.Utc);

				paf.Tables["Password"].Rows.Add(newUser);
				paf.AcceptChanges();
			}

			// The returned User locates its row by UserId and UserDomain through PafRow.
			return new User(userIdObj, paf);
		}

		/// <summary>
		/// split a UserId containing a domain into a username and domain
		/// </summary>
		/// <param name="originalUserId">the original userid to split</param>
		/// <returns>userIdObj to return to the client</returns>
		public static UserIdentity SplitUserIdDomain(string originalUserId)
		{
			string username = string.Empty;
			string domain = string.Empty;
			if (string.IsNullOrEmpty(originalUserId))
			{
				username = string.Empty;
				domain = string.Empty;
			}
			try
			{
				// "CORP\alice" gives alice in CORP, "CORP/alice" gives alice with no domain,
				// "alice/" gives an empty user, and in "a\b\c" the c part is dropped.
				string[] strUserDomains = originalUserId.Split('\\');
				if (strUserDomains.Length == 0)
				{
					username = string.Empty;
					domain = string.Empty;
				}
				else if (strUserDomains.Length == 1)
				{
					// see if they entered domain/user
					// just get rid of the domain
					int atindex = strUserDomains[0].IndexOf('/');
					if (atindex >= 0)
					{
						if (atindex == strUserDomains[0].Length - 1)
						{
							username = string.Empty;
						}
						else
						{
							username = strUserDomains[0].Substring(atindex + 1);
						}
					}
					else
					{
						username = strUserDomains[0];
					}
					domain = string.Empty;
				}
				else
				{
					username = strUserDomains[1]; // last bit after domain
					domain = strUserDomains[0];
				}
			}
			catch (Exception e)
			{
				// A null input fails in Split and ends here with an empty user and domain.
				username = string.Empty;
				domain = string.Empty;
				MATrace.WriteLine(MATrace.LogLevel.Engineering, "SplitUserIdDomain() exception: " + e.ToString());
			}
			return new UserIdentity(username, domain);
		}

		#endregion

	}

}
