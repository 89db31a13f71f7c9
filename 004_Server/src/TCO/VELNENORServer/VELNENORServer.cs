using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml;
using CydaNia.Communications;
using CydaNia.Cryptography;
using CydaNia.Data.ClientTypes.Communications;
using CydaNia.Data.Types.CommonFramework;
using CydaNia.VELNENORServer.Internal;
using UserIdentity=LanraLio.UserIdentity;
using User=CydaNia.Credentials.User;

namespace CydaNia.VELNENORServer
{
    /// <summary>
    /// Client of the 6.x policy server. Every operation is one HTTP POST to ServerAddress + "/" + operation name:
    /// the body is a ClientRequest (tag = device ID, jsonRequest = the XML of the request contract), the answer a
    /// ServerResponce (Result = ResponseCode, Value = the XML of the response contract, empty when there is none).
    /// </summary>
    public class VELNENORServer : IServerComm
    {
        private const int RequestTimeout = 30000;

        private readonly SerializationHelper _serialize;
        private Guid _deviceId;

        public VELNENORServer(Uri serverAddress, Guid deviceID, string deviceName, ApplicationIndex application)
        {
            DeviceName = deviceName;
            Application = application;

            _serialize = new SerializationHelper();

            ServerAddress = serverAddress;
            DeviceId = deviceID.ToString();
        }

        #region IServerComm Members

        public string DeviceName { get; set; }
        public string Enterprise { get; set; }
        public ApplicationIndex Application { get; set; }

        public string DeviceId
        {
            get { return _deviceId.ToString(); }
            set { _deviceId = new Guid(value); }
        }

        public Uri ServerAddress { get; set; }

        #endregion

        #region Helper Classes
        private ServerResponce Post(string operation, object request)
        {
            ClientRequest clientRequest = new ClientRequest();
            clientRequest.tag = DeviceId;
            clientRequest.jsonRequest = request == null ? string.Empty : _serialize.SerializeToXml(request);
            clientRequest.decompLen = clientRequest.jsonRequest.Length;

            byte[] body = Encoding.Unicode.GetBytes(_serialize.SerializeToXml(clientRequest));

            HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(ServerAddress.AbsoluteUri.TrimEnd('/') + "/" + operation);
            webRequest.Method = "POST";
            webRequest.ContentType = "text/xml; charset=utf-16";
            webRequest.Timeout = RequestTimeout;
            webRequest.ContentLength = body.Length;
            using (Stream requestStream = webRequest.GetRequestStream())
            {
                requestStream.Write(body, 0, body.Length);
            }

            using (HttpWebResponse webResponse = (HttpWebResponse)webRequest.GetResponse())
            using (StreamReader reader = new StreamReader(webResponse.GetResponseStream(), Encoding.Unicode))
            {
                ServerResponce response = (ServerResponce)_serialize.DeserializeFromXml(reader.ReadToEnd(), typeof(ServerResponce));
                if (response.Result != (int)ResponseCode.Success)
                {
                    MATrace.WriteLine(MATrace.LogLevel.Engineering, string.Format("{0}: server returned {1}", operation, (ResponseCode)response.Result));
                }
                return response;
            }
        }

        private object ReadValue(ServerResponce response, Type type)
        {
            if (response == null || response.Result != (int)ResponseCode.Success || String.IsNullOrEmpty(response.Value))
            {
                return null;
            }
            return _serialize.DeserializeFromXml(response.Value, type);
        }

        private static string ToBase64(byte[] value)
        {
            return value == null ? string.Empty : Convert.ToBase64String(value);
        }

        private static string GetSearchString(string username)
        {
            return String.Format("UserID = '{0}'", username.Replace("'", "''"));
        }

        /// <summary>
        /// Puts the user records of the server into a PAF DataSet (table "Password"), replacing the rows of the same users.
        /// </summary>
        internal static DataSet ConvertFromServer(IList<UserRecord> usersFromServer, DataSet paf)
        {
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
                dt.Columns.Add("Domain", typeof (string));

                paf.Tables.Add(dt);
            }

            foreach (UserRecord user in usersFromServer)
            {
                try
                {
                    DataRow newRow = paf.Tables["Password"].NewRow();

                    newRow["EDSecretKey"] = ToBase64(user.EDSecretKey);
                    newRow["UserFileFolderKey"] = ToBase64(user.UserFileFolderKey);
                    newRow["GroupFileFolderKey"] = ToBase64(user.GroupFileFolderKey);
                    newRow["UserID"] = user.UserId;
                    newRow["PasswordTimeout"] = user.PasswordTimeout;
                    newRow["TableSpecialValue"] = ToBase64(user.TableSpecialValue);
                    newRow["LoginTimeStamp"] = user.LoginTimeStamp;
                    newRow["UserType"] = user.UserType.ToString();
                    newRow["EX9dot9DESKey"] = ToBase64(user.EX9Dot9DESKey);
                    newRow["NextX9Dot9Challenge"] = user.NextX9Dot9Challenge;
                    newRow["ResetChallenge"] = user.ResetChallenge;
                    newRow["EDResetKey"] = ToBase64(user.EDResetKey);
                    newRow["ResetDESKey"] = ToBase64(user.ResetDESKey);
                    newRow["ModTimeStamp"] = user.ModTimeStamp;
                    string search = GetSearchString(user.UserId);
                    if (paf.Tables["Password"].Columns.Contains("Domain"))
                    {
                        newRow["Domain"] = user.Domain ?? string.Empty;
                        search += String.Format(" AND Domain = '{0}'", (user.Domain ?? string.Empty).Replace("'", "''"));
                    }

                    // Remove row if it exits. This is the way the policyserver tracks user.
                    DataRow[] R = paf.Tables["Password"].Select(search);
                    if (R.Length > 0)
                    {
                        paf.Tables["Password"].Rows.Remove(R[0]);
                    }

                    paf.Tables["Password"].Rows.Add(newRow);
                    paf.AcceptChanges();
                }
                catch (Exception e)
                {
                    MATrace.WriteLine(MATrace.LogLevel.Engineering, e.ToString());
                }
            }
            return paf;
        }
        #endregion

        private PSVersion GetServerVersion()
        {
            try
            {
                return (PSVersion)ReadValue(Post("GetServerVersion", null), typeof(PSVersion));
            }
            catch (Exception e)
            {
                MATrace.WriteLine(MATrace.LogLevel.Engineering, "GetServerVersion: " + e.Message);
            }
            return null;
        }

        public bool IsServerAvailable()
        {
            if (GetServerVersion() != null)
            {
                return true;
            }
            MATrace.WriteLine(MATrace.LogLevel.Engineering, "IsServerAvailable: Returning False");
            return false;
        }

        /// <summary>
        /// True when each version the server reports is at least the one given under its name
        /// ("WindowsServiceVersion", "CommunicationVersion", "DatabaseVersion").
        /// </summary>
        public bool IsVersionSupported(Dictionary<string, string> versions)
        {
            PSVersion serverVersion = GetServerVersion();
            if (serverVersion == null)
            {
                return false;
            }

            try
            {
                foreach (KeyValuePair<string, string> required in versions)
                {
                    string actual = null;
                    switch (required.Key)
                    {
                        case "WindowsServiceVersion":
                            actual = serverVersion.WindowsServiceVersion;
                            break;
                        case "CommunicationVersion":
                            actual = serverVersion.CommunicationVersion;
                            break;
                        case "DatabaseVersion":
                            actual = serverVersion.DatabaseVersion;
                            break;
                    }
                    if (String.IsNullOrEmpty(actual) || new Version(actual) < new Version(required.Value))
                    {
                        MATrace.WriteLine(MATrace.LogLevel.Engineering, string.Format("IsVersionSupported: server {0} is {1}, {2} needed", required.Key, actual, required.Value));
                        return false;
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                MATrace.WriteLine(MATrace.LogLevel.Engineering, e.ToString());
            }
            return false;
        }

        public DeviceExistStatus CheckDeviceExist()
        {
            try
            {
                ServerResponce response = Post("CheckDeviceExist", new CheckClientExistRequest());
                if (response.Result == (int)ResponseCode.Success)
                {
                    return DeviceExistStatus.VELNENOR_SERVER_DEVICE_EXIST;
                }
                if (response.Result == (int)ResponseCode.DeviceNotFound)
                {
                    return DeviceExistStatus.VELNENOR_SERVER_DEVICE_NOT_EXIST;
                }
            }
            catch (Exception e)
            {
                MATrace.WriteLine(MATrace.LogLevel.Engineering, e.ToString());
            }
            return DeviceExistStatus.VELNENOR_SERVER_ERROR;
        }

        /// <summary>
        /// Registers the device (device.DeviceID, or this device when empty) with the server. DeviceEncryptionKey is the
        /// plain DEK the server builds the users' PAF entries with. Returns null when the server refuses; responseCode
        /// holds its ResponseCode.
        /// </summary>
        public InstallDeviceResult InstallClientDevice(InstallClientDevice device, out int responseCode)
        {
            responseCode = (int)ResponseCode.Fail;
            try
            {
                if (String.IsNullOrEmpty(device.DeviceID))
                {
                    device.DeviceID = DeviceId;
                }
                if (String.IsNullOrEmpty(device.ModTimestamp))
                {
                    device.ModTimestamp = DateTime.UtcNow.ToString("u");
                }
                ServerResponce response = Post("InstallClientDevice", device);
                responseCode = response.Result;
                InstallDeviceResult result = (InstallDeviceResult)ReadValue(response, typeof(InstallDeviceResult));
                if (result != null)
                {
                    DeviceId = result.DeviceID;
                    Enterprise = device.EnterpriseName;
                }
                return result;
            }
            catch (Exception e)
            {
                responseCode = (int)ResponseCode.Exception;
                MATrace.WriteLine(MATrace.LogLevel.Engineering, e.ToString());
            }
            return null;
        }

        /// <summary>
        /// Registers disks of this device. A disk sent without DiskID (or with "system") gets a new one; one sent without
        /// DiskEncryptionKey gets a new plain key from the server, one sent with a key keeps it. The answer has one
        /// DiskIdentity per disk, in order, each with its Response; null when the call failed (see responseCode).
        /// </summary>
        public List<DiskIdentity> InstallDisks(List<DiskIdentity> disks, out int responseCode)
        {
            responseCode = (int)ResponseCode.Fail;
            try
            {
                ServerResponce response = Post("InstallDisks", disks);
                responseCode = response.Result;
                if (String.IsNullOrEmpty(response.Value))
                {
                    return null;
                }
                return (List<DiskIdentity>)_serialize.DeserializeFromXml(response.Value, typeof(List<DiskIdentity>));
            }
            catch (Exception e)
            {
                responseCode = (int)ResponseCode.Exception;
                MATrace.WriteLine(MATrace.LogLevel.Engineering, e.ToString());
            }
            return null;
        }

        public bool UpdateRTReapirResult(List<RTRepairResult> repairResult)
        {
            try
            {
                List<RepairRecord> records = new List<RepairRecord>();
                foreach (RTRepairResult result in repairResult)
                {
                    StringBuilder actions = new StringBuilder();
                    if (result.ActionResult != null)
                    {
                        foreach (KeyValuePair<string, string> action in result.ActionResult)
                        {
                            actions.AppendFormat("{0}={1}\n", action.Key, action.Value);
                        }
                    }
                    records.Add(new RepairRecord() { RepairedTime = result.RepairedTime, DeviceID = result.DeviceID, DiskID = result.DiskID, Result = actions.ToString() });
                }
                return Post("UpdateRTRepairResult", records).Result == (int)ResponseCode.Success;
            }
            catch (Exception e)
            {
                MATrace.WriteLine(MATrace.LogLevel.Engineering, e.ToString());
            }
            return false;
        }

        public bool InstallClientDeviceOnServer(string deviceName, string enterprise, string userId, TMSecureString password)
        {
            return InstallClientDeviceOnServer(deviceName, enterprise, new AesKey(AES_KEY_SIZE.BITS256), userId, password);
        }

        public bool InstallClientDeviceOnServer(string deviceName, string enterpise, AesKey dek, string userId, TMSecureString password)
        {
            int responseCode;
            return InstallClientDevice(NewInstallClientDevice(deviceName, enterpise, DeviceId, dek, userId, password), out responseCode) != null;
        }

        /// <summary>
        /// The request that installs a device (deviceId, with its DEK) in an enterprise for a user (user ID or "domain\user").
        /// </summary>
        internal static InstallClientDevice NewInstallClientDevice(string deviceName, string enterprise, string deviceId, AesKey dek, string userId, TMSecureString password)
        {
            UserIdentity userInfo = User.SplitUserIdDomain(userId);

            InstallClientDevice device = new InstallClientDevice();
            device.DeviceName = deviceName;
            device.EnterpriseName = enterprise;
            device.DeviceID = deviceId;
            device.DeviceEncryptionKey = dek.Key;
            device.UserID = userInfo.UserId;
            device.Domain = userInfo.UserDomain;
            device.Password = password == null ? string.Empty : password.ToString();
            return device;
        }

        public DevicePolicyResponse GetDevicePolices(string lastSyncTime)
        {
            if (string.IsNullOrEmpty(DeviceId) || (DeviceId.Length > 255))
            {
                return null;
            }

            if (String.IsNullOrEmpty(lastSyncTime))
            {
                DateTime dtmin = new DateTime(1, 1, 1);
                lastSyncTime = dtmin.ToString("u");
            }

            try
            {
                // An empty answer means "no updates".
                return (DevicePolicyResponse)ReadValue(Post("GetDevicePolicies", lastSyncTime), typeof(DevicePolicyResponse));
            }
            catch (Exception e)
            {
                MATrace.WriteLine(MATrace.LogLevel.Engineering, e.ToString());
            }
            return null;
        }

        public bool DownloadFileFromServer(int valueIndex, Stream destination)
        {
            try
            {
                byte[] file = (byte[])ReadValue(Post("DownloadFile", valueIndex), typeof(byte[]));
                if (file != null)
                {
                    destination.Write(file, 0, file.Length);
                    return true;
                }
            }
            catch (Exception e)
            {
                MATrace.WriteLine(MATrace.LogLevel.Engineering, e.ToString());
            }
            return false;
        }

        public bool WriteEventLog(DataSet logs)
        {
            if (logs == null)
            {
                return false;
            }
            try
            {
                return Post("WriteEventLog", logs.GetXml()).Result == (int)ResponseCode.Success;
            }
            catch (Exception e)
            {
                MATrace.WriteLine(MATrace.LogLevel.Engineering, e.ToString());
            }
            return false;
        }

        public DataSet VerifyUsers(DataSet currentPaf)
        {
            try
            {
                List<UserRecord> users = new List<UserRecord>();
                foreach (DataRow row in currentPaf.Tables["Password"].Rows)
                {
                    UserRecord user = new UserRecord();
                    user.UserId = (string)row["UserID"];
                    if (row.Table.Columns.Contains("Domain") && !row.IsNull("Domain"))
                    {
                        user.Domain = (string)row["Domain"];
                    }
                    users.Add(user);
                }

                List<UserRecord> userList = (List<UserRecord>)ReadValue(Post("VerifyUsers", users), typeof(List<UserRecord>));
                if (userList != null)
                {
                    return ConvertFromServer(userList, null);
                }
            }
            catch (Exception e)
            {
                MATrace.WriteLine(MATrace.LogLevel.Engineering, e.ToString());
            }
            return null;
        }

        public DataSet GetAllUsersForDevice()
        {
            return GetAllUsersForDevice(null);
        }

        public DataSet GetAllUsersForDevice(DataSet currentPAF)
        {
            try
            {
                List<UserRecord> userList = (List<UserRecord>)ReadValue(Post("GetAllUsers", null), typeof(List<UserRecord>));
                if (userList != null)
                {
                    return ConvertFromServer(userList, currentPAF);
                }
            }
            catch (Exception e)
            {
                MATrace.WriteLine(MATrace.LogLevel.Engineering, e.ToString());
            }
            return null;
        }

        private bool ChangePasscode(ChangePasscodeRequest request)
        {
            try
            {
                ChangePasscodeResponce response = (ChangePasscodeResponce)ReadValue(Post("ChangePassword", request), typeof(ChangePasscodeResponce));
                if (response != null && response.Sucessful)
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

        public bool ChangePassword(string user, TMSecureString oldPassword, TMSecureString newPassword, string domain)
        {
            ChangePasscodeRequest request = new ChangePasscodeRequest();
            request.Username = user;
            request.Domain = domain;
            request.CurrentPasscode = TMSecureString.IsNullOrEmpty(oldPassword) ? null : oldPassword.ToString();
            request.NewPasscode = newPassword.ToString();
            return ChangePasscode(request);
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
            // PasscodeType 1: the evidence is the user's certificate, which replaces the password.
            ChangePasscodeRequest request = new ChangePasscodeRequest();
            request.Username = user;
            request.Domain = domain;
            request.CurrentPasscode = TMSecureString.IsNullOrEmpty(oldPassword) ? null : oldPassword.ToString();
            request.PasscodeType = 1;
            request.Evidance = Convert.ToBase64String(cert.RawData);
            return ChangePasscode(request);
        }

        public DataSet AuthenticateUserOnDevice(string userId, TMSecureString password, DataSet paf)
        {
            ResponseCode retCode = ResponseCode.Success;
            return AuthenticateUserOnDevice(userId, password, paf, out retCode);
        }

        private DataSet AuthenticateUserOnDevice(string operation, AuthenticateUserRequest request, DataSet paf, out ResponseCode retCode)
        {
            try
            {
                request.EnterpriseName = Enterprise;
                request.DeviceID = DeviceId;
                request.DeviceName = DeviceName;
                request.ApplicationIndex = (Int32)Application;

                retCode = ResponseCode.Fail; // Assume failure until success proves otherwise.
                ServerResponce response = Post(operation, request);
                retCode = (ResponseCode)response.Result;

                UserRecord user = (UserRecord)ReadValue(response, typeof(UserRecord));
                if (user != null)
                {
                    return ConvertFromServer(new UserRecord[] { user }, paf);
                }
            }
            catch (Exception e)
            {
                retCode = ResponseCode.Exception;
                MATrace.WriteLine(MATrace.LogLevel.Engineering, e.ToString());
            }
            return null;
        }

        public DataSet AuthenticateUserOnDevice(string userId, TMSecureString password, DataSet paf, out ResponseCode retCode)
        {
            UserIdentity userInfo = User.SplitUserIdDomain(userId);

            AuthenticateUserRequest request = new AuthenticateUserRequest();
            request.Username = userInfo.UserId;
            request.Domain = userInfo.UserDomain;
            request.Passcode = password == null ? string.Empty : password.ToString();
            return AuthenticateUserOnDevice("AuthenticateUser", request, paf, out retCode);
        }

        public DataSet AuthenticateUserOnDevice(string userId, byte[] publicCert, DataSet paf, out ResponseCode retCode)
        {
            UserIdentity userInfo = User.SplitUserIdDomain(userId);

            // The passcode is the certificate; the server answers with the DEK encrypted with its public key.
            AuthenticateUserRequest request = new AuthenticateUserRequest();
            request.Username = userInfo.UserId;
            request.Domain = userInfo.UserDomain;
            request.Passcode = Convert.ToBase64String(publicCert);
            return AuthenticateUserOnDevice("AuthenticateCertificate", request, paf, out retCode);
        }

        public bool UpdateDeviceName(string deviceName)
        {
            if (String.IsNullOrEmpty(deviceName))
            {
                throw new ArgumentNullException("deviceName");
            }

            try
            {
                if (Post("UpdateDeviceName", deviceName).Result == (int)ResponseCode.Success)
                {
                    DeviceName = deviceName;
                    return true;
                }
            }
            catch (Exception e)
            {
                MATrace.WriteLine(MATrace.LogLevel.Engineering, e.ToString());
            }
            return false;
        }

        private bool IsOrdered(string operation)
        {
            if (string.IsNullOrEmpty(DeviceId) || (DeviceId.Length > 255))
            {
                return false;
            }

            try
            {
                object ordered = ReadValue(Post(operation, null), typeof(bool));
                if (ordered != null)
                {
                    return (bool)ordered;
                }
            }
            catch (Exception e)
            {
                MATrace.WriteLine(MATrace.LogLevel.Engineering, e.ToString());
            }
            return false;
        }

        public bool IsKillDevice()
        {
            return IsOrdered("IsKillDevice");
        }

        public bool IsLockDevice()
        {
            return IsOrdered("IsLockDevice");
        }

        public bool IsSoftResetDevice()
        {
            return IsOrdered("IsSoftResetDevice");
        }

        public bool WriteAttributes(Dictionary<string, string> attributes, bool replaceExisting)
        {
            try
            {
                if (attributes.Count == 0)
                {
                    return false;
                }

                List<Internal.Attribute> list = new List<Internal.Attribute>();
                foreach (string key in attributes.Keys)
                {
                    Internal.Attribute attribute = new Internal.Attribute();
                    attribute.AttributeName = key;
                    attribute.AttributeValue = attributes[key];
                    list.Add(attribute);
                }

                return Post(replaceExisting ? "ReplaceAttributes" : "WriteAttributes", list).Result == (int)ResponseCode.Success;
            }
            catch (Exception e)
            {
                MATrace.WriteLine(MATrace.LogLevel.Engineering, e.ToString());
            }
            return false;
        }

        public UnattendedBootData UnattendedBoot()
        {
            try
            {
                UnattendedBootRequest request = new UnattendedBootRequest();
                request.DeviceID = DeviceId;
                request.RequesTime = DateTime.UtcNow.ToString("u");
                return (UnattendedBootData)ReadValue(Post("UnattendedBoot", request), typeof(UnattendedBootData));
            }
            catch (Exception e)
            {
                MATrace.WriteLine(MATrace.LogLevel.Engineering, e.ToString());
            }
            return null;
        }
    }
}
