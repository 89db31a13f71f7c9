/*
 * Implements the device side of talks with a policy server. Each public operation packs named
 * values into a Hashtable and sends it through the shared MAClient's EmbeddedMethod call under a
 * method name. It then turns the returned bytes into a bool, Version, DataSet or policy response.
 * Replies arrive either as XML deserialized into response types, as UTF-16 text compared against
 * literals, or as DataSet XML. User records (PAF) travel as PAFEntry arrays and are merged into a
 * local Password table keyed by UserID. Most failures are logged through MATrace and reported as
 * null or false rather than thrown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;

using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Xml;
using System.Xml.Serialization;
using CydaNia;
using CydaNia.Communications;
using CydaNia.Communications.Internal;
using CydaNia.Cryptography;
using CydaNia.Data;
using CydaNia.Data.ClientTypes.Communications;
using CydaNia.Data.DataDefs;

using CydaNia.Data.Types;
using CydaNia.Data.Types.CommonFramework;
using CydaNia.DeviceCommon;
using CydaNia.VELNENORServer.Internal;
using CydaNia.VELNENORServer.Policy;
using MATrace=CydaNia.Trace;
using UserIdentity=LanraLio.UserIdentity;
using User=CydaNia.Credentials.User;



namespace CydaNia.CydaNiaServer
{
    /// <summary>
    /// Every server call goes through MaClient, so the rest of the class only builds attribute
    /// tables and interprets replies.
    /// </summary>
    public class PolicyServer : IServerComm
    {
        /// <summary>
        /// Public and replaceable: GetServerVersion swaps in a fresh client on a GUID2 mismatch,
        /// and the Is*Device checks rebuild it whenever it is null.
        /// </summary>
        public MAClient MaClient;
        /// <summary>
        /// Used for PAFEntry XML in both directions; the typed response envelopes are read instead
        /// through DeserializeFromBytes.
        /// </summary>
        private readonly SerializationHelper _serialize;
        /// <summary>
        /// The device GUID is kept as a Guid so it can be turned into bytes for key derivation;
        /// DeviceId exposes it as a string.
        /// </summary>
        private Guid _deviceId;

        /// <summary>
        /// DeviceName is assigned before the MAClient is built because the client is given that
        /// value together with the server address and device GUID as strings.
        /// </summary>
        public PolicyServer(Uri serverAddress, Guid deviceID, string deviceName, ApplicationIndex application)
        {
            DeviceName = deviceName;
            Application = application;

            _serialize = new SerializationHelper();

            ServerAddress = serverAddress;
            DeviceId = deviceID.ToString();

            MaClient = new MAClient(serverAddress.ToString(), deviceID.ToString(), DeviceName, this);
        }

        #region IServerComm Members

        public string DeviceName { get; set; }
        public string LastUser { get; set; }
        public string Enterprise { get; set; }
        public ApplicationIndex Application { get; set; }

        /// <summary>
        /// The setter parses the string, so a value that is not a GUID throws here instead of
        /// reaching the server; the getter always returns the standard hyphenated form.
        /// </summary>
        public string DeviceId
        {
            get { return _deviceId.ToString(); }
            set { _deviceId = new Guid(value); }
        }

        public Uri ServerAddress { get; set; }

        #endregion

        #region Helper Classes
        /// <summary>
        /// A null reply maps to null. Malformed XML makes the XmlSerializer throw, and callers
        /// catch that and log it.
        /// </summary>
        private PolicyServerResponseCodeValue DeserializeResponseCode(byte[] dataFromEmbeddedMethod)
        {
            if (dataFromEmbeddedMethod == null)
            {
                return null;
            }

            object responseObject = DeserializeFromBytes(dataFromEmbeddedMethod, typeof(PolicyServerResponseCodeValue));
            if (responseObject != null)
            {
                return (PolicyServerResponseCodeValue) responseObject;
            }
            return null;
        }

        private PolicyServerResponse DeserializeResponse(byte[] dataFromEmbeddedMethod)
        {
            if (dataFromEmbeddedMethod == null)
            {
                return null;
            }

            object responseObject = DeserializeFromBytes(dataFromEmbeddedMethod, typeof(PolicyServerResponse));
            if (responseObject != null)
            {
                return (PolicyServerResponse) responseObject;
            }
            return null;
        }

        /// <summary>
        /// Builds a new XmlSerializer for the requested type on each call and reads the whole byte
        /// array as one XML document.
        /// </summary>
        private object DeserializeFromBytes(byte[] xml, Type type)
        {
            XmlSerializer serializer = new XmlSerializer(type);
            MemoryStream xmlStream = new MemoryStream(xml);
            return serializer.Deserialize(xmlStream);
        }

        private PolicyServerVersion DeserializeVersion(byte[] dataFromEmbeddedMethod)
        {
            if (dataFromEmbeddedMethod == null)
            {
                return null;
            }

            object responseObject = DeserializeFromBytes(dataFromEmbeddedMethod, typeof(PolicyServerVersion));
            if (responseObject != null)
            {
                return (PolicyServerVersion) responseObject;
            }
            return null;
        }
        #endregion

        /// <summary>
        /// Returns the server's WindowsServiceVersion, or null when the server cannot be reached or
        /// its reply cannot be parsed.
        /// </summary>
        public Version GetServerVersion()
        {
            try
            {
                MATrace.WriteLine(MATrace.LogLevel.Engineering, "GetServerVersion: Start");

                Hashtable attributes = new Hashtable(3);
                attributes.Add("Category", "PolicyServer");
                attributes.Add("DeviceID", MaClient.DeviceID);

                byte[] dataFromEmbeddedMethod = MaClient.EmbeddedMethod("GetPolicyServerVersion", MaClient.UserID, attributes);
                if (dataFromEmbeddedMethod != null)
                {
                    MATrace.WriteLine(MATrace.LogLevel.Engineering, "GetServerVersion: EmbeddedMethod returned non-null");
                    try
                    {
                        PolicyServerVersion response = DeserializeVersion(dataFromEmbeddedMethod);
                        // A null or unparsable version lands in the inner catch, is logged, and
                        // the method falls through to return null.
                        return new Version(response.WindowsServiceVersion);
                    }
                    catch (Exception e)
                    {
                        MATrace.WriteLine(MATrace.LogLevel.Engineering, e.ToString());
                    }
                }
                else
                {
                    // Only a GUID2 mismatch leads to a retry; any other null reply is just logged.
                    if (MaClient.GUID2MisMatch)
                    {
                        MATrace.WriteLine(MATrace.LogLevel.Engineering, "GetServerVersion: EmbeddedMethod returned null with GUID2Mismatch: " + MAClient.ErrorStr);
                        MaClient = null; // close it.
                        // The new client is built from the stored ServerAddress, DeviceId and
                        // DeviceName. The DeviceID attribute is refreshed from it, so the retry
                        // carries the new client's identifier.
                        MaClient = new MAClient(ServerAddress.ToString(), DeviceId, DeviceName, this);
                        attributes["DeviceID"] = MaClient.DeviceID;
                        dataFromEmbeddedMethod = MaClient.EmbeddedMethod("GetPolicyServerVersion", MaClient.UserID, attributes);
                        if (dataFromEmbeddedMethod != null)
                        {
                            // No inner try covers the retry, so a bad reply here is caught by the
                            // outer handler and still yields null.
                            return new Version(DeserializeVersion(dataFromEmbeddedMethod).WindowsServiceVersion);
                        }
                        return null;
                    }
                    MATrace.WriteLine(MATrace.LogLevel.Engineering, "GetServerVersion: EmbeddedMethod returned null withou GUID2: " + MAClient.ErrorStr);
                }
            }
            catch (Exception )
            {
                
            }
            return null;
        }

        /// <summary>
        /// Availability means a full version round trip succeeded, including the GUID2 retry inside
        /// GetServerVersion.
        /// </summary>
        public bool IsServerAvailable()
        {
            if (GetServerVersion() != null)
            {
                return true;
            }
            else
            {
                MATrace.WriteLine(MATrace.LogLevel.Engineering, "IsServerAvailable: Returning False");
            }
            return false;
        }


        /// <summary>
        /// Creates a fresh 256-bit AES key to serve as the device encryption key and hands it to
        /// SetupClientDeviceOnServer.
        /// </summary>
        public bool InstallClientDeviceOnServer(string deviceName, string enterprise, string userId, TMSecureString password)
        {
            return SetupClientDeviceOnServer(deviceName, enterprise,
                                             new AesKey(AES_KEY_SIZE.BITS256));
        }

        /// <summary>
        /// Derives a 32-byte AES key from the GUID. The 16 GUID bytes are written twice to fill a
        /// 32-byte buffer, and that buffer is hashed with SHA-256 into a 32-byte result.
        /// </summary>
        private byte[] GenerateHashedGuidKey(Guid guid)
        {
            byte[] bHashedKey = new byte[32];
            byte[] bTempKey = guid.ToByteArray();
            byte[] bTempHashKey = new byte[32];
            Array.Copy(bTempKey, 0, bTempHashKey, 0, 16);
            Array.Copy(bTempKey, 0, bTempHashKey, 16, 16);
            Cryptography.Cryptography.Sha256(bTempHashKey, bHashedKey);
            return bHashedKey;
        }


        public bool InstallClientDeviceOnServer(string deviceName, string enterpise, AesKey dek, string userId, TMSecureString password)
        {
            return SetupClientDeviceOnServer(deviceName, enterpise, dek);
        }
        
        /// <summary>
        /// Registers this device by sending one Device row whose communication key and device key
        /// are both AES-encrypted under the hashed-GUID key. Returns true on any non-null reply
        /// without reading it.
        /// </summary>
        public bool SetupClientDeviceOnServer(string deviceName, string enterprise, AesKey Dek)
        {
            // Enterprise is stored before validation, so it keeps the new value even when the
            // checks below throw.
            Enterprise = enterprise;
            DataSet ds = new DeviceTable();

            byte[] bdeviceID = _deviceId.ToByteArray();

            String enterpriseName = Enterprise;

            // Both names are limited to 1–255 characters. A bad device name throws
            // ArgumentException, while a bad enterprise name throws a plain Exception.
            if (String.IsNullOrEmpty(deviceName) || (deviceName.Length > 255))
            {
                throw new ArgumentException("deviceName");
            }

            if (String.IsNullOrEmpty(enterpriseName) || (enterpriseName.Length > 255))
            {
                throw new Exception("Enterprise must be set to a non-null value before this call.");
            }
            
            try
            {
                DataRow drDevice = ds.Tables["Device"].NewRow();

                drDevice["DeviceName"] = deviceName;
                drDevice["EnterpriseName"] = Enterprise;
                drDevice["DeviceID"] = DeviceId;
                drDevice["DeviceType"] = "Client";
                drDevice["DeviceParentID"] = "";


                // The same GUID-derived key wraps both secrets below, so the two ciphertexts
                // depend only on this device GUID and the key material.
                byte[] bHashedKey = GenerateHashedGuidKey(_deviceId);
                Cryptography.Cryptography.Sha256(bdeviceID, bdeviceID);                

                drDevice["CommEncryptionKey"] = Cryptography.Cryptography.AesEncryptPadded(MaClient.CommKey, new AesKey(bHashedKey));

                byte[] bekserver = Dek.Key;

                drDevice["DeviceEncryptionKey"] = Cryptography.Cryptography.AesEncryptPadded(bekserver, new AesKey(bHashedKey));

                drDevice["CanOnlyBeInOneGroup"] = 0;

                // The "u" format gives universal sortable time such as "yyyy-MM-dd HH:mm:ssZ".
                drDevice["ModTimestamp"] = DateTime.UtcNow.ToString("u");

                ds.Tables["Device"].Rows.Add(drDevice);

                Hashtable attributes = new Hashtable(3);
                attributes.Add("Category", "Device");
                attributes.Add("DeviceID", MaClient.DeviceID);
                // The whole DeviceTable DataSet is sent as its XML text, not as a schema-bearing
                // file.
                attributes.Add("XMLData", ds.GetXml());

                byte[] dataFromEmbeddedMethod = MaClient.EmbeddedMethod("SetupClientDevice", MaClient.UserID, attributes);
                if (dataFromEmbeddedMethod != null)
                {
                    return true;
                }
            }
            catch (Exception e)
            {
                MATrace.WriteLine(MATrace.LogLevel.Engineering, e.ToString());
            }
            return false;
        }


        /// <summary>
        /// Fetches the policy file for every application (index -1) changed since lastSyncTime.
        /// Returns null when nothing changed, on a null reply, or on an error.
        /// </summary>
        public DevicePolicyResponse GetDevicePolices(string lastSyncTime)
        {
            if (string.IsNullOrEmpty(DeviceId) || (DeviceId.Length > 255))
            {
                return null;
            }

            // A missing sync time becomes DateTime(1,1,1) in "u" form, "0001-01-01 00:00:00Z",
            // which asks for every policy.
            if (String.IsNullOrEmpty(lastSyncTime))
            {
                DateTime dtmin = new DateTime(1, 1, 1);
                lastSyncTime = dtmin.ToString("u");
            }

            try
            {
                Hashtable attributes = new Hashtable(4);
                attributes.Add("Category", "Policy");
                attributes.Add("ApplicationIndex", "-1");
                attributes.Add("DeviceID", DeviceId);
                attributes.Add("LastPolicySyncDate", lastSyncTime);

                byte[] dataFromEmbeddedMethod = MaClient.EmbeddedMethod("GetApplicationPolicyFile", MaClient.UserID, attributes);

                if (dataFromEmbeddedMethod == null)
                {
                    return null;
                }

                // The reply is UTF-16 text. "No Updates" in any letter case means nothing changed,
                // and any other text is treated as the policy DataSet XML.
                string response = System.Text.Encoding.Unicode.GetString(dataFromEmbeddedMethod);
                if (response.ToLowerInvariant() == "no updates")
                {
                    return null;
                }
                // The stamp is taken after the reply arrives, in the same "u" format the request
                // uses, so it can be passed back as the next lastSyncTime.
                return new DevicePolicyResponse() { DataSetString = response, LastSyncDateTime = DateTime.UtcNow.ToString("u") };
            }
            catch (Exception e)
            {
                MATrace.WriteLine(MATrace.LogLevel.Engineering, e.ToString());
            }
            return null;
        }

        /// <summary>
        /// Sends the log DataSet as XML and returns true if the server replied at all.
        /// </summary>
        public bool WriteEventLog(DataSet logs)
        {
            if (logs == null)
            {
                return false;
            }
            // GetXml runs outside the try, so an exception from it reaches the caller.
            string logsStr = logs.GetXml();
            try
            {
                Hashtable attributes = new Hashtable(2);
                attributes.Add("Category", "Logs");
                attributes.Add("XMLLogs", logsStr);

                byte[] dataFromEmbeddedMethod = MaClient.EmbeddedMethod("WriteEventLogs", MaClient.UserID, attributes);
                if (dataFromEmbeddedMethod != null)
                {
                    return true;
                }
            }
            catch (Exception e)
            {
                MATrace.WriteLine(MATrace.LogLevel.Engineering, e.ToString());
            }
            return false;
        }

        /// <summary>
        /// Doubles single quotes for a DataTable.Select filter, e.g. a'b becomes "UserID = 'a''b'".
        /// </summary>
        private static string GetSearchString(string username)
        {
            return String.Format("UserID = '{0}'", username.Replace("'", "''"));
        }

        /// <summary>
        /// Merges server user entries into the Password table of paf, creating an empty table when
        /// paf is null. It returns the DataSet it filled, never null.
        /// </summary>
        private DataSet ConvertFromServer(PAFEntry[] usersFromServer, DataSet paf)
        {
            // The new table has every column as a string because keys are stored base64 and times
            // as XML UTC strings.
            if (paf == null)
            {
                paf = new DataSet("PAF");
                DataTable dt = new DataTable("Password");

                dt.Columns.Add("UserID", typeof (string));
                dt.Columns.Add("EDSecretKey", typeof (string));
                dt.Columns.Add("NextX9Dot9Challenge", typeof (string));
                dt.Columns.Add("PasswordTimeout", typeof (string));
                dt.Columns.Add("TableSpecialValue", typeof (string));
                dt.Columns.Add("LoginTimeStamp", typeof (string));
                dt.Columns.Add("UserType", typeof (string));
                dt.Columns.Add("EX9Dot9DESKey", typeof (string));
                dt.Columns.Add("ResetChallenge", typeof (string));
                dt.Columns.Add("EDResetKey", typeof (string));
                dt.Columns.Add("ResetDESKey", typeof (string));
                dt.Columns.Add("UserFileFolderKey", typeof (string));
                dt.Columns.Add("GroupFileFolderKey", typeof (string));
                dt.Columns.Add("ModTimeStamp", typeof (string));

                paf.Tables.Add(dt);
            }

            // Each entry is converted on its own. An entry that fails, for example one with a null
            // key array, is logged and skipped, and the rest still merge.
            foreach (PAFEntry user in usersFromServer)
            {
                try
                {
                    DataRow newRow = paf.Tables["Password"].NewRow();

                    newRow["EDSecretKey"] = Convert.ToBase64String(user.EDSecretKey);
                    newRow["UserFileFolderKey"] = Convert.ToBase64String(user.UserFileFolderKey);
                    newRow["GroupFileFolderKey"] = Convert.ToBase64String(user.GroupFileFolderKey);
                    newRow["UserID"] = user.UserId;
                    // XmlConvert with Utc mode writes round-trippable ISO 8601 text ending in Z.
                    newRow["PasswordTimeout"] = XmlConvert.ToString(user.PasswordTimeout, XmlDateTimeSerializationMode.Utc);
                    newRow["TableSpecialValue"] = Convert.ToBase64String(user.TableSpecialValue);
                    newRow["LoginTimeStamp"] = XmlConvert.ToString(user.LoginTimeStamp, XmlDateTimeSerializationMode.Utc);
                    newRow["UserType"] = user.UserType;
                    newRow["EX9dot9DESKey"] = Convert.ToBase64String(user.EX9Dot9DESKey);
                    newRow["NextX9Dot9Challenge"] = user.NextX9Dot9Challenge;
                    newRow["ResetChallenge"] = user.ResetChallenge;
                    newRow["EDResetKey"] = Convert.ToBase64String(user.EDResetKey);
                    newRow["ResetDESKey"] = Convert.ToBase64String(user.ResetDESKey);
                    newRow["ModTimeStamp"] = XmlConvert.ToString(user.ModTimeStamp, XmlDateTimeSerializationMode.Utc);

                    // Remove row if it exits. This is the way the policyserver tracks user.
                    DataRow[] R = paf.Tables[0].Select(GetSearchString(user.UserId));
                    // Only the first row matching the UserID is removed, so a merge replaces an
                    // existing user rather than adding a second row.
                    if (R.Length > 0)
                    {
                        paf.Tables[0].Rows.Remove(R[0]);
                    }

                    paf.Tables["Password"].Rows.Add(newRow);
                    // Committing after each entry leaves the returned DataSet with no pending
                    // changes.
                    paf.AcceptChanges();
                }
                catch (Exception e)
                {
                    MATrace.WriteLine(MATrace.LogLevel.Engineering, e.ToString());
                }
            }
            return paf;
        }


        /// <summary>
        /// Sends the local user list for server checking. On response code 0 it returns a new
        /// DataSet holding only the server's entries; otherwise it returns null.
        /// </summary>
        public DataSet VerifyUsers(DataSet currentPaf)
        {
            try
            {
                // Outgoing entries are serialized to XML and sent as the OldPAF attribute.
                PAFEntry[] users = ServerDataConversion.ConvertUsersToServer(currentPaf);

                string usersStr = _serialize.SerializeToXml(users);

                Hashtable attributes = new Hashtable(3) { { "Category", "PAF" }, { "OldPAF", usersStr }, { "DeviceID", DeviceId } };

                byte[] dataFromEmbeddedMethod = MaClient.EmbeddedMethod("PAFVerify", MaClient.UserID, attributes);
                if (dataFromEmbeddedMethod != null)
                {
                    PolicyServerResponse response = DeserializeResponse(dataFromEmbeddedMethod);
                    // A null deserialized response throws here and is caught, giving null.
                    if (response.ResponseCodeValue.ResponseCode == 0)
                    {
                        string xmlPAFs = response.ResponseValue;
                        PAFEntry[] userList = (PAFEntry[]) _serialize.DeserializeFromXml(xmlPAFs, typeof (PAFEntry[]));
                        // Passing null builds a fresh table, so rows from currentPaf that the
                        // server did not return are dropped.
                        DataSet paf = ConvertFromServer(userList, null);
                        if (paf != null)
                        {
                            return paf;
                        }
                        else
                        {
                            return currentPaf;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                MATrace.WriteLine(MATrace.LogLevel.Engineering, e.ToString());
            }
            return null;
        }

        /// <summary>
        /// Without a current PAF, the result is a new Password table holding only the server's
        /// users.
        /// </summary>
        public DataSet GetAllUsersForDevice()
        {
            return GetAllUsersForDevice(null);
        }

        public DataSet GetAllUsersForDevice(DataSet currentPAF)
        {

            try
            {
                Hashtable attributes = new Hashtable(2) { { "Category", "PAF" }, { "DeviceID", DeviceId } };

                byte[] dataFromEmbeddedMethod = MaClient.EmbeddedMethod("GetAllUsersForDevice", MaClient.UserID, attributes);
                if (dataFromEmbeddedMethod != null)
                {
                    PolicyServerResponse response = DeserializeResponse(dataFromEmbeddedMethod);
                    // Codes 0 and 4 are both accepted as carrying a user list; any other code
                    // gives null.
                    if (response.ResponseCodeValue.ResponseCode == 0 || response.ResponseCodeValue.ResponseCode == 4)
                    {
                        string xmlPAFs = response.ResponseValue;
                        PAFEntry[] userList = (PAFEntry[]) _serialize.DeserializeFromXml(xmlPAFs, typeof (PAFEntry[]));
                        // Server entries replace rows with the same UserID in currentPAF, and
                        // other local rows stay.
                        return ConvertFromServer(userList, currentPAF);
                    }
                }
            }
            catch (Exception e)
            {
                MATrace.WriteLine(MATrace.LogLevel.Engineering, e.ToString());
            }
            return null;
        }

        /// <summary>
        /// Changes a password by value. Success requires a reply that parses as a bare response
        /// code equal to 0.
        /// </summary>
        public bool ChangePassword(string user, TMSecureString oldPassword, TMSecureString newPassword, string domain)
        {
            try
            {
                Hashtable attributes = new Hashtable(4) { { "Category", "PAF" }, { "DeviceID", DeviceId }, { "UserID", user }, { "NewPassword", newPassword }, { "Domain", domain } };
                // OldPassword is sent only when non-empty, so the request can carry just the new
                // password.
                if (!TMSecureString.IsNullOrEmpty(oldPassword))
                {
                    attributes.Add("OldPassword", oldPassword);
                }

                byte[] dataFromEmbeddedMethod = MaClient.EmbeddedMethod("ChangePassword", MaClient.UserID, attributes);
                if (dataFromEmbeddedMethod != null)
                {
                    // This overload reads a PolicyServerResponseCodeValue directly, while the
                    // certificate overload reads the full PolicyServerResponse envelope.
                    PolicyServerResponseCodeValue response = DeserializeResponseCode(dataFromEmbeddedMethod);
                    if (response.ResponseCode == 0)
                    {
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                MATrace.WriteLine(MATrace.LogLevel.Engineering, e.ToString());
            }
            return false;
        }

        public bool ChangePasswordForQuestionAndAnswer(string user, TMSecureString EncryptedDEK, TMSecureString newPassword, string domain)
        {
            return false;
        }

        public bool ChangePasswordForRemoteHelp(string user, TMSecureString EncryptedDEK, TMSecureString newPassword, string domain)
        {
            return false;            
        }

        public bool ChangePassword(string user, TMSecureString oldPassword, X509Certificate2 cert, string domain)
        {
            try
            {
                // The certificate is sent as base64 of its raw encoded bytes. A null cert throws
                // here, which is caught and reported as false.
                Hashtable attributes = new Hashtable(5) {
                    { "Category", "PAF" },
                    { "DeviceID", DeviceId },
                    { "UserID", user },
                    { "OldPassword", oldPassword },
                    { "PublicCert", Convert.ToBase64String(cert.RawData) },
                    { "Domain", domain }
                };

                byte[] dataFromEmbeddedMethod = MaClient.EmbeddedMethod("ChangePassword", MaClient.UserID, attributes);
                if (dataFromEmbeddedMethod != null)
                {
                    PolicyServerResponse response = DeserializeResponse(dataFromEmbeddedMethod);
                    if (response.ResponseCodeValue.ResponseCode == 0)
                    {
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                MATrace.WriteLine(MATrace.LogLevel.Engineering, e.ToString());
            }
            return false;
        }


        /// <summary>
        /// Same as the overload with the code, discarding the response code.
        /// </summary>
        public DataSet AuthenticateUserOnDevice(string userId, TMSecureString password, DataSet paf)
        {
            ResponseCode retCode = ResponseCode.Success;
            return AuthenticateUserOnDevice(userId, password, paf, out retCode);
        }

        /// <summary>
        /// Returns the user's PAF entry merged into paf when the server answers code 0, and null
        /// otherwise. retCode reports why.
        /// </summary>
        public DataSet AuthenticateUserOnDevice(string userId, TMSecureString password, DataSet paf, out ResponseCode retCode)
        {
            // The combined user ID is split so the bare ID and the domain go out as separate
            // attributes.
            UserIdentity userInfo = User.SplitUserIdDomain(userId);

            try
            {
                Hashtable attributes = new Hashtable(5)
                {
                    {"Category", "PAF"},
                    {"DeviceID", _deviceId.ToString()},
                    {"UserID", userInfo.UserId},
                    {"Password", password},
                    {"ApplicationIndex", ((Int32)Application).ToString()},
                    {"Domain", userInfo.UserDomain}
                };

                byte[] dataFromEmbeddedMethod = MaClient.EmbeddedMethod("AuthenticateUserOnDevice", MaClient.UserID, attributes);
                // Set only after the call returns. If EmbeddedMethod throws, the catch sets
                // Exception instead, so every path assigns the out value.
                retCode = ResponseCode.Fail; // Assume failure until success proves otherwise.
                if (dataFromEmbeddedMethod != null)
                {
                    PolicyServerResponse response = DeserializeResponse(dataFromEmbeddedMethod);
                    // The server's numeric code is cast straight to ResponseCode, so its values
                    // must line up with that enum.
                    retCode = (ResponseCode)response.ResponseCodeValue.ResponseCode;

                    if (response.ResponseCodeValue.ResponseCode == 0)
                    {
                        string xmlPAF = response.ResponseValue;
                        PAFEntry pafEntry = (PAFEntry)_serialize.DeserializeFromXml(xmlPAF, typeof(PAFEntry));

                        // The single entry is wrapped in an array so the shared merge replaces any
                        // existing row for this user.
                        PAFEntry[] list = new PAFEntry[1];
                        list[0] = pafEntry;
                        return ConvertFromServer(list, paf);
                    }
                }
            }
            catch (Exception e)
            {
                retCode = ResponseCode.Exception;
                MATrace.WriteLine(MATrace.LogLevel.Engineering, e.ToString());
            }
            return null;
        }

        /// <summary>
        /// Queries devices with a caller-built where clause and paging values. It returns the reply
        /// read into a new DataSet, or null.
        /// </summary>
        private DataSet GetAllFilteredDevices(string whereClause, Int32 startRecord, Int32 maxRecord)
        {
            if (!String.IsNullOrEmpty(whereClause))
            {
                // A clause with a semicolon is refused before any request. A null or empty clause
                // is sent unchanged.
                if (whereClause.IndexOf(";") != -1)
                {
                    return null;
                }
            }
            try
            {
                Hashtable attributes = new Hashtable(5);
                attributes.Add("Category", "Device");
                attributes.Add("WhereClause", whereClause);
                attributes.Add("CountRecords", false.ToString());
                attributes.Add("StartRecord", startRecord.ToString());
                attributes.Add("MaxRecord", maxRecord.ToString());

                byte[] dataFromEmbeddedMethod = MaClient.EmbeddedMethod("GetAllFilteredDevices", MaClient.UserID, attributes);
                if (dataFromEmbeddedMethod != null)
                {
                    // The reply is UTF-16 DataSet XML. Setting XmlResolver to null keeps the
                    // reader from fetching external resources, and ReadXml infers the tables from
                    // the data.
                    StringReader sr = new StringReader(System.Text.Encoding.Unicode.GetString(dataFromEmbeddedMethod));
                    XmlTextReader xml = new XmlTextReader(sr);
                    xml.XmlResolver = null;
                    DataSet ds = new DataSet();
                    ds.ReadXml(xml);
                    return ds;
                }
            }
            catch (Exception e)
            {
                MATrace.WriteLine(MATrace.LogLevel.Engineering, e.ToString());
            }
            return null;
        }

        /// <summary>
        /// Renames this device on the server. This takes two round trips: a device lookup for its
        /// DeviceIndex, then the update keyed by that index.
        /// </summary>
        public bool UpdateDeviceName(string deviceName)
        {
            if (String.IsNullOrEmpty(deviceName))
            {
                throw new ArgumentNullException("deviceName");    
            }
            
            // The GUID string is quoted into the where clause and paging asks for one record from
            // the start.
            DataSet deviceInfo = GetAllFilteredDevices("where DeviceID = '" + _deviceId + "'", 0, 1);
            if (deviceInfo == null || deviceInfo.Tables.Count == 0 || deviceInfo.Tables[0].Rows.Count == 0)
            {
                return false;
            }
            // Parsing runs outside the try, so a missing or non-numeric DeviceIndex throws to the
            // caller.
            Int32 deviceIndex = Int32.Parse(deviceInfo.Tables[0].Rows[0]["DeviceIndex"].ToString());

            try
            {
                Hashtable attributes = new Hashtable(3);
                attributes.Add("Category", "Device");
                attributes.Add("DeviceIndex", deviceIndex.ToString());
                attributes.Add("DeviceName", deviceName);

                byte[] dataFromEmbeddedMethod = MaClient.EmbeddedMethod("UpdateDeviceName", MaClient.UserID, attributes);
                if (dataFromEmbeddedMethod != null)
                {
                    return true;
                }
            }
            catch (Exception e)
            {
                MATrace.WriteLine(MATrace.LogLevel.Engineering, e.ToString());
            }
            return false;
        }

        /// <summary>
        /// Asks whether the server has flagged this device for kill. Only a UTF-16 reply equal to
        /// "true" in any case gives true.
        /// </summary>
        public bool IsKillDevice()
        {
            if (string.IsNullOrEmpty(DeviceId) || (DeviceId.Length > 255))
            {
                return false;
            }
            // Rebuilds the client if it was cleared, for example when construction of a
            // replacement in GetServerVersion failed.
            if (MaClient == null)
            {
                MaClient = new MAClient(ServerAddress.ToString(), DeviceId, DeviceName, this);    
            }

            try
            {
                Hashtable attributes = new Hashtable(2);
                attributes.Add("Category", "Device");
                attributes.Add("DeviceID", DeviceId);

                byte[] dataFromEmbeddedMethod = MaClient.EmbeddedMethod("IsKillDevice", MaClient.UserID, attributes);
                if (dataFromEmbeddedMethod != null)
                {
                    String response = System.Text.Encoding.Unicode.GetString(dataFromEmbeddedMethod);
                    if (response.ToLowerInvariant() == "true")
                    {
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                MATrace.WriteLine(MATrace.LogLevel.Engineering, e.ToString());
            }
            return false;
        }

        /// <summary>
        /// Same flow as IsKillDevice but for the lock flag.
        /// </summary>
        public bool IsLockDevice()
        {
            if (string.IsNullOrEmpty(DeviceId) || (DeviceId.Length > 255))
            {
                return false;
            }
            if (MaClient == null)
            {
                MaClient = new MAClient(ServerAddress.ToString(), DeviceId, DeviceName, this);
            }

            try
            {
                Hashtable attributes = new Hashtable(2);
                attributes.Add("Category", "Device");
                attributes.Add("DeviceID", DeviceId);

                byte[] dataFromEmbeddedMethod = MaClient.EmbeddedMethod("IsLockDevice", MaClient.UserID, attributes);
                if (dataFromEmbeddedMethod != null)
                {
                    String response = System.Text.Encoding.Unicode.GetString(dataFromEmbeddedMethod);
                    if (response.ToLowerInvariant() == "true")
                    {
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                MATrace.WriteLine(MATrace.LogLevel.Engineering, e.ToString());
            }
            return false;
        }

        /// <summary>
        /// Same flow as IsKillDevice but for the soft-reset flag.
        /// </summary>
        public bool IsSoftResetDevice()
        {
            if (string.IsNullOrEmpty(DeviceId) || (DeviceId.Length > 255))
            {
                return false;
            }
            if (MaClient == null)
            {
                MaClient = new MAClient(ServerAddress.ToString(), DeviceId, DeviceName, this);
            }

            try
            {
                Hashtable attributes = new Hashtable(2);
                attributes.Add("Category", "Device");
                attributes.Add("DeviceID", DeviceId);

                byte[] dataFromEmbeddedMethod = MaClient.EmbeddedMethod("IsSoftResetDevice", MaClient.UserID, attributes);
                if (dataFromEmbeddedMethod != null)
                {
                    String response = System.Text.Encoding.Unicode.GetString(dataFromEmbeddedMethod);
                    if (response.ToLowerInvariant() == "true")
                    {
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                MATrace.WriteLine(MATrace.LogLevel.Engineering, e.ToString());
            }
            return false;
        }

        /// <summary>
        /// Stores each dictionary entry as a device attribute row for this device, replacing
        /// earlier values when replaceExisting is true. It returns true only for the reply
        /// "Success".
        /// </summary>
        public bool WriteAttributes(Dictionary<string, string> attributes, bool replaceExisting)
        {
            try
            {
                // An empty dictionary returns false without a request. A null one throws here and
                // is caught, also giving false.
                if (attributes.Count == 0)
                {
                    return false;
                }
                // Each key becomes one row with target "Client", category "DeviceAttributes" and
                // this DeviceId.
                AttributesOld ds = new AttributesOld();

                foreach (string key in attributes.Keys)
                {
                    DataRow drAttribute = ds.Tables[0].NewRow();

                    drAttribute["AttributeTarget"] = "Client";
                    drAttribute["UniqueID"] = DeviceId;
                    drAttribute["AttributeCategory"] = "DeviceAttributes";
                    drAttribute["AttributeName"] = key;
                    drAttribute["AttributeValue"] = attributes[key];
                    
                    ds.Tables[0].Rows.Add(drAttribute);
                    ds.AcceptChanges();    
                }

                Hashtable wattributes = new Hashtable(3);
                wattributes.Add("Category", "Attribute");
                wattributes.Add("ReplaceExisting", replaceExisting.ToString());
                // The XML is encoded as UTF-16 bytes and then base64, so the attribute value is
                // plain ASCII.
                wattributes.Add("XMLAttributes", 
                    Convert.ToBase64String(System.Text.Encoding.Unicode.GetBytes(ds.GetXml())));

                byte[] dataFromEmbeddedMethod = MaClient.EmbeddedMethod("WriteAttributes", MaClient.UserID, wattributes);
                if (dataFromEmbeddedMethod != null)
                {
                    string response = System.Text.Encoding.Unicode.GetString(dataFromEmbeddedMethod);
                    // Unlike the device flag checks, this comparison is case-sensitive.
                    if (response == "Success")
                    {
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                MATrace.WriteLine(MATrace.LogLevel.Engineering, e.ToString());
            }
            return false;
        }
    }
}
