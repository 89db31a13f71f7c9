// Stand-in for the policy server: the 6.x server that manages the devices of an enterprise and commands them
// (it replaces the real policy server that CydaNia.VELNENORServer.VELNENORServer talks to).
//
// It listens on http://127.0.0.1:<port>/ (any path; the operation is the last path segment, e.g.
// /VELNENORService/AuthenticateUser) and answers the POSTs of VELNENORServer: the body is a ClientRequest
// (tag = device ID, jsonRequest = XML of the request contract), the answer a ServerResponce (Result = ResponseCode,
// Value = XML of the response contract). What it holds lives in <data>/policyserver.xml: enterprises with their users
// (SHA-256 of UserID + password, as the client hashes it), policies (the "PolicyDefinitions"/"PolicyValues" DataSet)
// and group key; devices with their DEK, disks, attributes and pending orders; uploaded audit logs and repair results.
// PAF entries are built with the client's own crypto (CydaNia.Cryptography), as CFUser.AddUser builds them, so that the
// client opens them with the user's password and no other.
//
// Usage (mono PolicyServer.exe ...):
//   serve <data> <port>                                    answer on 127.0.0.1:<port>
//   add-user <data> <enterprise> <userId> <password> [admin|user] [domain]
//                                                          add a user, or set his password (creates the enterprise);
//                                                          with a domain and not admin, a domain user
//   order <data> <deviceId> kill|lock|reset|cancel         queue an order for a device (cancel clears them all)
//   set-policy <data> <enterprise> <policyIndex> <value> [<policyName> <dataType>]
//                                                          change a policy (name and type when it is new)
//   unattended-boot <data> <deviceId> <times> <days>       allow unattended boots of a device
// Lock, reset and unattended-boot orders are handed over once; a kill order stays until cancelled (the client asks
// again before it wipes). Policy files for DownloadFile are read from <data>/files/<valueIndex>.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.Serialization;
using CydaNia;
using CydaNia.Cryptography;
using CydaNia.Data.ClientTypes.Communications;
using CydaNia.Data.Types.CommonFramework;
using CydaNia.VELNENORServer.Internal;

namespace PolicyServerStandIn
{
    public class UserEntry
    {
        public string UserId;
        public string Domain = string.Empty;
        public int UserType;
        public byte[] PasswordHash;
        public byte[] Certificate;
        public byte[] FolderKey;
        public byte[] ResetKey;
        public byte[] ResetDESKey;
        public string PasswordTimeout;
        public string LastLogin;
        public string ModTimeStamp;
    }

    public class EnterpriseRecord
    {
        public string Name;
        public byte[] GroupKey;
        public string Policies;
        public string PolicyModified;
        public List<UserEntry> Users = new List<UserEntry>();
    }

    public class DeviceRecord
    {
        public string DeviceID;
        public string DeviceName;
        public string Enterprise;
        public byte[] DEK;
        public string HostVmId;
        public string LastSyncDate;
        public bool Kill;
        public bool Lock;
        public bool Reset;
        public int UnattendedBoots;
        public string UnattendedBootExpiration;
        public List<CydaNia.VELNENORServer.Internal.Attribute> Attributes = new List<CydaNia.VELNENORServer.Internal.Attribute>();
        public List<DiskIdentity> Disks = new List<DiskIdentity>();
    }

    public class AuditUpload
    {
        public string DeviceID;
        public string Received;
        public string Logs;
    }

    public class ServerState
    {
        public List<EnterpriseRecord> Enterprises = new List<EnterpriseRecord>();
        public List<DeviceRecord> Devices = new List<DeviceRecord>();
        public List<AuditUpload> AuditLogs = new List<AuditUpload>();
        public List<RepairRecord> RepairResults = new List<RepairRecord>();

        public EnterpriseRecord FindEnterprise(string name)
        {
            return Enterprises.Find(e => string.Equals(e.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        public DeviceRecord FindDevice(string deviceId)
        {
            return Devices.Find(d => string.Equals(d.DeviceID, deviceId, StringComparison.OrdinalIgnoreCase));
        }

        public static UserEntry FindUser(EnterpriseRecord enterprise, string userId, string domain)
        {
            List<UserEntry> same = enterprise.Users.FindAll(u => string.Equals(u.UserId, userId, StringComparison.OrdinalIgnoreCase));
            UserEntry user = same.Find(u => string.Equals(u.Domain ?? string.Empty, domain ?? string.Empty, StringComparison.OrdinalIgnoreCase));
            // Named without a domain (the client keeps its last user as the user ID alone): the one user of that ID.
            return user == null && string.IsNullOrEmpty(domain) && same.Count == 1 ? same[0] : user;
        }
    }

    /// <summary>The data folder: state file, guarded by a lock file between this server and the admin verbs.</summary>
    public static class Store
    {
        public static T Edit<T>(string folder, Func<ServerState, T> change)
        {
            Directory.CreateDirectory(folder);
            using (FileStream lockFile = new FileStream(Path.Combine(folder, "policyserver.lock"), FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite))
            {
                for (int tries = 0; ; tries++)
                {
                    try
                    {
                        lockFile.Lock(0, 1);
                        break;
                    }
                    catch (IOException)
                    {
                        if (tries > 200)
                        {
                            throw;
                        }
                        Thread.Sleep(50);
                    }
                }
                try
                {
                    string file = Path.Combine(folder, "policyserver.xml");
                    XmlSerializer serializer = new XmlSerializer(typeof(ServerState));
                    ServerState state = new ServerState();
                    if (File.Exists(file))
                    {
                        using (FileStream stream = File.OpenRead(file))
                        {
                            state = (ServerState)serializer.Deserialize(stream);
                        }
                    }
                    T result = change(state);
                    using (FileStream stream = File.Create(file + ".new"))
                    {
                        serializer.Serialize(stream, state);
                    }
                    File.Copy(file + ".new", file, true);
                    File.Delete(file + ".new");
                    return result;
                }
                finally
                {
                    lockFile.Unlock(0, 1);
                }
            }
        }
    }

    public static class Keys
    {
        public static byte[] PasswordHash(string userId, string password)
        {
            byte[] hash = new byte[32];
            CydaNia.Cryptography.Cryptography.Sha256(Encoding.UTF8.GetBytes(userId + password), hash);
            return hash;
        }

        public static bool SameBytes(byte[] a, byte[] b)
        {
            if (a == null || b == null || a.Length != b.Length)
            {
                return false;
            }
            for (int i = 0; i < a.Length; i++)
            {
                if (a[i] != b[i])
                {
                    return false;
                }
            }
            return true;
        }

        public static string Now()
        {
            return XmlConvert.ToString(DateTime.UtcNow, XmlDateTimeSerializationMode.Utc);
        }

        /// <summary>The PAF entry of a user for a device, made as CFUser.AddUser makes it, with the device's DEK.</summary>
        public static UserRecord BuildRecord(EnterpriseRecord enterprise, UserEntry user, byte[] deviceDek)
        {
            AesKey dek = new AesKey(deviceDek);
            byte[] specialValue = new byte[32];
            CydaNia.Cryptography.Cryptography.Sha256(Encoding.ASCII.GetBytes("Success"), specialValue);

            UserRecord record = new UserRecord();
            record.UserId = user.UserId;
            record.Domain = user.Domain ?? string.Empty;
            record.EDSecretKey = CydaNia.Cryptography.Cryptography.AesEncryptPadded(deviceDek, new AesKey(user.PasswordHash));
            record.TableSpecialValue = CydaNia.Cryptography.Cryptography.AesEncryptPadded(specialValue, dek);
            record.UserFileFolderKey = CydaNia.Cryptography.Cryptography.AesEncryptPadded(user.FolderKey, dek);
            record.GroupFileFolderKey = CydaNia.Cryptography.Cryptography.AesEncryptPadded(enterprise.GroupKey, dek);
            record.EDResetKey = CydaNia.Cryptography.Cryptography.AesEncryptPadded(user.ResetKey, dek);
            record.ResetDESKey = CydaNia.Cryptography.Cryptography.AesEncryptPadded(user.ResetDESKey, dek);
            record.EX9Dot9DESKey = new byte[1];
            record.NextX9Dot9Challenge = string.Empty;
            record.ResetChallenge = string.Empty;
            record.PasswordTimeout = user.PasswordTimeout;
            record.LoginTimeStamp = user.LastLogin;
            record.ModTimeStamp = user.ModTimeStamp;
            record.UserType = user.UserType;
            return record;
        }
    }

    /// <summary>The policies of an enterprise: the DataSet the client reads ("PolicyDefinitions" + "PolicyValues").</summary>
    public static class Policies
    {
        private static readonly string[] DefinitionColumns = { "PolicyIndex", "PolicyName", "ApplicationName", "ApplicationIndex", "PolicyDescription",
            "PolicyDataType", "PolicyEnforcer", "PolicyParentID", "PolicyMultipleValue", "ApplicationType", "State", "PolicyType", "PolicyRange", "PolicyDefaultValue" };
        private static readonly string[] ValueColumns = { "PolicyIndex", "ValueIndex", "GroupIndex", "ArrayIndex", "ComplexParentIndex", "PolicyActivated",
            "PolicyUserType", "PolicyCopiedFromParent", "PolicyCreatorID", "ModTimestamp", "TableName", "PolicyValue" };

        public static DataSet Read(string xml)
        {
            DataSet policies = new DataSet("Policies");
            if (!string.IsNullOrEmpty(xml))
            {
                policies.ReadXml(new StringReader(xml), XmlReadMode.ReadSchema);
                return policies;
            }
            DataTable definitions = policies.Tables.Add("PolicyDefinitions");
            foreach (string column in DefinitionColumns)
            {
                definitions.Columns.Add(column, typeof(string));
            }
            DataTable values = policies.Tables.Add("PolicyValues");
            foreach (string column in ValueColumns)
            {
                values.Columns.Add(column, typeof(string));
            }
            return policies;
        }

        public static string Write(DataSet policies)
        {
            StringWriter writer = new StringWriter();
            policies.WriteXml(writer, XmlWriteMode.WriteSchema);
            return writer.ToString();
        }

        /// <summary>Sets a policy value; a policy not yet defined needs its name and data type ("Boolean", "Number", "String", ...).</summary>
        public static void Set(EnterpriseRecord enterprise, int index, string value, string name, string dataType)
        {
            DataSet policies = Read(enterprise.Policies);
            DataTable definitions = policies.Tables["PolicyDefinitions"];
            DataTable values = policies.Tables["PolicyValues"];
            string now = DateTime.UtcNow.ToString("u");

            if (definitions.Select(string.Format("PolicyIndex = '{0}'", index)).Length == 0)
            {
                if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(dataType))
                {
                    throw new ArgumentException(string.Format("Policy {0} is not defined yet: give its name and data type.", index));
                }
                DataRow definition = definitions.NewRow();
                definition["PolicyIndex"] = index.ToString();
                definition["PolicyName"] = name;
                definition["ApplicationName"] = "FDE";
                definition["ApplicationIndex"] = "0";
                definition["PolicyDescription"] = name;
                definition["PolicyDataType"] = dataType;
                definition["PolicyEnforcer"] = "All";
                definition["PolicyParentID"] = "0";
                definition["PolicyMultipleValue"] = "false";
                definition["ApplicationType"] = "Client";
                definition["State"] = "Active";
                definition["PolicyType"] = "Normal";
                definition["PolicyRange"] = string.Empty;
                definition["PolicyDefaultValue"] = value;
                definitions.Rows.Add(definition);
            }

            DataRow[] rows = values.Select(string.Format("PolicyIndex = '{0}'", index));
            DataRow row;
            if (rows.Length > 0)
            {
                row = rows[0];
            }
            else
            {
                int valueIndex = 1;
                foreach (DataRow other in values.Rows)
                {
                    valueIndex = Math.Max(valueIndex, Convert.ToInt32(other["ValueIndex"]) + 1);
                }
                row = values.NewRow();
                row["PolicyIndex"] = index.ToString();
                row["ValueIndex"] = valueIndex.ToString();
                row["GroupIndex"] = "0";
                row["ArrayIndex"] = "0";
                row["ComplexParentIndex"] = "0";
                row["PolicyActivated"] = "true";
                row["PolicyUserType"] = "0";
                row["PolicyCopiedFromParent"] = "false";
                row["PolicyCreatorID"] = Guid.Empty.ToString();
                row["TableName"] = "PolicyValues";
                values.Rows.Add(row);
            }
            row["PolicyValue"] = value;
            row["ModTimestamp"] = now;
            policies.AcceptChanges();

            enterprise.Policies = Write(policies);
            enterprise.PolicyModified = now;
        }

        /// <summary>Policies every new enterprise starts with: the ones the client reads without a null check.</summary>
        public static void SetDefaults(EnterpriseRecord enterprise)
        {
            Set(enterprise, 11117, "false", "COMMON_USERNAMECASESENSITIVE_ALL_USER_PASSWORD", "Boolean");
            Set(enterprise, 19008, "5", "TM_FDE_FAILEDATTEMPTSALLOWED", "Number");
            Set(enterprise, 5010, "5", "LANRALIO_FAILEDATTEMPTSALLOWED", "Number");
            Set(enterprise, 4002, "5", "FILEENCRYPTION_FAILEDATTEMPTSALLOWED", "Number");
            Set(enterprise, 90102, "5", "KEYARMOR_FAILEDATTEMPTSALLOWED", "Number");
            Set(enterprise, 30102, "false", "RequirePasswordComplexity", "Boolean");
        }
    }

    /// <summary>Answers one operation from the state it is given.</summary>
    public class Handler
    {
        public const string ServerVersion = "6.0.0.0";

        private readonly SerializationHelper _serialize = new SerializationHelper();
        private readonly string _folder;

        public Handler(string folder)
        {
            _folder = folder;
        }

        private ServerResponce Answer(string operation, ResponseCode code, object value)
        {
            ServerResponce response = new ServerResponce();
            response.Encrypted = false;
            response.Result = (int)code;
            response.Value = value == null ? string.Empty : _serialize.SerializeToXml(value);
            response.DecompLen = response.Value.Length;
            response.Tag = operation;
            return response;
        }

        private T Read<T>(ClientRequest request)
        {
            return (T)_serialize.DeserializeFromXml(request.jsonRequest, typeof(T));
        }

        public ServerResponce Handle(string operation, ClientRequest request, ServerState state)
        {
            if (operation == "GetServerVersion")
            {
                PSVersion version = new PSVersion();
                version.CommunicationVersion = ServerVersion;
                version.DatabaseVersion = ServerVersion;
                version.WindowsServiceVersion = ServerVersion;
                return Answer(operation, ResponseCode.Success, version);
            }
            if (operation == "InstallClientDevice")
            {
                return InstallClientDevice(operation, Read<InstallClientDevice>(request), state);
            }
            if (operation == "UpdateRTRepairResult")
            {
                state.RepairResults.AddRange(Read<List<RepairRecord>>(request));
                return Answer(operation, ResponseCode.Success, null);
            }

            // Everything else comes from a registered device.
            DeviceRecord device = state.FindDevice(request.tag);
            if (device == null)
            {
                return Answer(operation, ResponseCode.DeviceNotFound, null);
            }
            EnterpriseRecord enterprise = state.FindEnterprise(device.Enterprise);

            switch (operation)
            {
                case "CheckDeviceExist":
                    {
                        CheckClientExistRequest check = Read<CheckClientExistRequest>(request);
                        if (!string.IsNullOrEmpty(check.HostVmId) && !string.IsNullOrEmpty(device.HostVmId) && check.HostVmId != device.HostVmId)
                        {
                            return Answer(operation, ResponseCode.DeviceNotFound, null);
                        }
                        return Answer(operation, ResponseCode.Success, null);
                    }
                case "InstallDisks":
                    return InstallDisks(operation, Read<List<DiskIdentity>>(request), device, state);
                case "AuthenticateUser":
                    {
                        AuthenticateUserRequest login = Read<AuthenticateUserRequest>(request);
                        UserEntry user = ServerState.FindUser(enterprise, login.Username, login.Domain);
                        if (user == null || !Keys.SameBytes(user.PasswordHash, Keys.PasswordHash(user.UserId, login.Passcode)))
                        {
                            return Answer(operation, ResponseCode.InvalidUserNameOrPassword, null);
                        }
                        user.LastLogin = Keys.Now();
                        return Answer(operation, ResponseCode.Success, Keys.BuildRecord(enterprise, user, device.DEK));
                    }
                case "AuthenticateCertificate":
                    {
                        AuthenticateUserRequest login = Read<AuthenticateUserRequest>(request);
                        byte[] certificate = Convert.FromBase64String(login.Passcode);
                        UserEntry user = enterprise.Users.Find(u => Keys.SameBytes(u.Certificate, certificate));
                        if (user == null)
                        {
                            return Answer(operation, ResponseCode.InvalidUserNameOrPassword, null);
                        }
                        user.LastLogin = Keys.Now();
                        UserRecord record = Keys.BuildRecord(enterprise, user, device.DEK);
                        RSACryptoServiceProvider publicKey = (RSACryptoServiceProvider)new X509Certificate2(certificate).PublicKey.Key;
                        record.EDSecretKey = publicKey.Encrypt(device.DEK, false);
                        return Answer(operation, ResponseCode.Success, record);
                    }
                case "GetDevicePolicies":
                    {
                        DateTime lastSync = DateTime.Parse(Read<string>(request), null, System.Globalization.DateTimeStyles.AdjustToUniversal);
                        DateTime modified = DateTime.Parse(enterprise.PolicyModified, null, System.Globalization.DateTimeStyles.AdjustToUniversal);
                        device.LastSyncDate = DateTime.UtcNow.ToString("u");
                        if (modified < lastSync)
                        {
                            return Answer(operation, ResponseCode.Success, null);
                        }
                        DevicePolicyResponse policies = new DevicePolicyResponse();
                        policies.LastSyncDateTime = device.LastSyncDate;
                        policies.DataSetString = enterprise.Policies;
                        return Answer(operation, ResponseCode.Success, policies);
                    }
                case "WriteEventLog":
                    {
                        AuditUpload upload = new AuditUpload();
                        upload.DeviceID = device.DeviceID;
                        upload.Received = DateTime.UtcNow.ToString("u");
                        upload.Logs = Read<string>(request);
                        state.AuditLogs.Add(upload);
                        return Answer(operation, ResponseCode.Success, null);
                    }
                case "VerifyUsers":
                    {
                        List<UserRecord> users = new List<UserRecord>();
                        foreach (UserRecord known in Read<List<UserRecord>>(request))
                        {
                            UserEntry user = ServerState.FindUser(enterprise, known.UserId, known.Domain);
                            if (user != null)
                            {
                                users.Add(Keys.BuildRecord(enterprise, user, device.DEK));
                            }
                        }
                        return Answer(operation, ResponseCode.Success, users);
                    }
                case "GetAllUsers":
                    {
                        List<UserRecord> users = new List<UserRecord>();
                        foreach (UserEntry user in enterprise.Users)
                        {
                            users.Add(Keys.BuildRecord(enterprise, user, device.DEK));
                        }
                        return Answer(operation, ResponseCode.Success, users);
                    }
                case "ChangePassword":
                    return ChangePassword(operation, Read<ChangePasscodeRequest>(request), enterprise);
                case "UpdateDeviceName":
                    device.DeviceName = Read<string>(request);
                    return Answer(operation, ResponseCode.Success, null);
                case "IsKillDevice":
                    return Answer(operation, ResponseCode.Success, device.Kill);
                case "IsLockDevice":
                    {
                        bool ordered = device.Lock;
                        device.Lock = false;
                        return Answer(operation, ResponseCode.Success, ordered);
                    }
                case "IsSoftResetDevice":
                    {
                        bool ordered = device.Reset;
                        device.Reset = false;
                        return Answer(operation, ResponseCode.Success, ordered);
                    }
                case "ReplaceAttributes":
                case "WriteAttributes":
                    if (operation == "ReplaceAttributes")
                    {
                        device.Attributes.Clear();
                    }
                    foreach (CydaNia.VELNENORServer.Internal.Attribute attribute in Read<List<CydaNia.VELNENORServer.Internal.Attribute>>(request))
                    {
                        device.Attributes.RemoveAll(a => a.AttributeName == attribute.AttributeName);
                        device.Attributes.Add(attribute);
                    }
                    return Answer(operation, ResponseCode.Success, null);
                case "UnattendedBoot":
                    {
                        if (device.UnattendedBoots <= 0)
                        {
                            return Answer(operation, ResponseCode.Success, null);
                        }
                        UnattendedBootData boot = new UnattendedBootData();
                        boot.DeviceID = device.DeviceID;
                        boot.NumberOfTimesToBoot = device.UnattendedBoots;
                        boot.ExperationTime = device.UnattendedBootExpiration;
                        boot.DEK = device.DEK;
                        device.UnattendedBoots = 0;
                        return Answer(operation, ResponseCode.Success, boot);
                    }
                case "DownloadFile":
                    {
                        string file = Path.Combine(Path.Combine(_folder, "files"), Read<int>(request).ToString());
                        if (!File.Exists(file))
                        {
                            return Answer(operation, ResponseCode.Fail, null);
                        }
                        return Answer(operation, ResponseCode.Success, File.ReadAllBytes(file));
                    }
            }
            return Answer(operation, ResponseCode.UnknownCommand, null);
        }

        private ServerResponce InstallClientDevice(string operation, InstallClientDevice install, ServerState state)
        {
            EnterpriseRecord enterprise = state.FindEnterprise(install.EnterpriseName);
            if (enterprise == null)
            {
                return Answer(operation, ResponseCode.InvalidParameterError, null);
            }
            DeviceRecord device = state.FindDevice(install.DeviceID);
            UserEntry user = ServerState.FindUser(enterprise, install.UserID, install.Domain);
            if (user == null)
            {
                return Answer(operation, ResponseCode.InvalidUserNameOrPassword, null);
            }
            if (!string.IsNullOrEmpty(install.Password))
            {
                if (!Keys.SameBytes(user.PasswordHash, Keys.PasswordHash(user.UserId, install.Password)))
                {
                    return Answer(operation, ResponseCode.InvalidUserNameOrPassword, null);
                }
            }
            else if (device == null || device.Enterprise != enterprise.Name)
            {
                // Without a password only a device this enterprise already knows may install again.
                return Answer(operation, ResponseCode.InvalidUserNameOrPassword, null);
            }

            if (device == null)
            {
                device = new DeviceRecord();
                device.DeviceID = string.IsNullOrEmpty(install.DeviceID) ? Guid.NewGuid().ToString() : install.DeviceID;
                state.Devices.Add(device);
            }
            device.DeviceName = install.DeviceName;
            device.Enterprise = enterprise.Name;
            device.HostVmId = install.HostVmId;
            if (install.DeviceEncryptionKey != null && install.DeviceEncryptionKey.Length > 0)
            {
                device.DEK = install.DeviceEncryptionKey;
            }
            if (device.DEK == null)
            {
                device.DEK = CydaNia.Cryptography.Cryptography.Random(32);
            }

            InstallDeviceResult result = new InstallDeviceResult();
            result.DeviceID = device.DeviceID;
            result.UserID = user.UserId;
            result.PolicyXml = enterprise.Policies;
            result.Users = new List<UserRecord>();
            foreach (UserEntry entry in enterprise.Users)
            {
                result.Users.Add(Keys.BuildRecord(enterprise, entry, device.DEK));
            }
            result.GroupIndex = 0;
            result.ServerTime = DateTime.UtcNow.ToString("u");
            result.DomainName = user.Domain;
            return Answer(operation, ResponseCode.Success, result);
        }

        private ServerResponce InstallDisks(string operation, List<DiskIdentity> disks, DeviceRecord device, ServerState state)
        {
            ResponseCode code = ResponseCode.Success;
            List<DiskIdentity> results = new List<DiskIdentity>();
            foreach (DiskIdentity disk in disks)
            {
                DiskIdentity known = null;
                DeviceRecord owner = null;
                if (!string.IsNullOrEmpty(disk.DiskID) && disk.DiskID != "system")
                {
                    foreach (DeviceRecord other in state.Devices)
                    {
                        if (other.Enterprise == device.Enterprise && (known = other.Disks.Find(d => d.DiskID == disk.DiskID)) != null)
                        {
                            owner = other;
                            break;
                        }
                    }
                }

                DiskIdentity result = new DiskIdentity();
                result.DeviceID = device.DeviceID;
                result.DiskSN = disk.DiskSN;
                result.DiskModel = disk.DiskModel;
                if (known != null && disk.DiskEncryptionKey != null && disk.DiskEncryptionKey.Length > 0 && !Keys.SameBytes(disk.DiskEncryptionKey, known.DiskEncryptionKey))
                {
                    // The disk is known with another key.
                    result.DiskID = disk.DiskID;
                    result.Response = (int)ResponseCode.UnableToAddDisk;
                    code = ResponseCode.ErrorInstallDisk;
                    results.Add(result);
                    continue;
                }
                if (known == null)
                {
                    known = new DiskIdentity();
                    known.DiskID = string.IsNullOrEmpty(disk.DiskID) || disk.DiskID == "system" ? Guid.NewGuid().ToString() : disk.DiskID;
                    known.DiskEncryptionKey = disk.DiskEncryptionKey != null && disk.DiskEncryptionKey.Length > 0 ? disk.DiskEncryptionKey : CydaNia.Cryptography.Cryptography.Random(32);
                    known.ValidationValue = disk.ValidationValue != null ? disk.ValidationValue : CydaNia.Cryptography.Cryptography.Sha256(known.DiskEncryptionKey);
                }
                else
                {
                    owner.Disks.Remove(known);
                }
                known.DeviceID = device.DeviceID;
                known.DiskSN = disk.DiskSN;
                known.DiskModel = disk.DiskModel;
                device.Disks.Add(known);

                result.DiskID = known.DiskID;
                result.DiskEncryptionKey = known.DiskEncryptionKey;
                result.ValidationValue = known.ValidationValue;
                result.Response = (int)ResponseCode.Success;
                results.Add(result);
            }
            return Answer(operation, code, results);
        }

        private ServerResponce ChangePassword(string operation, ChangePasscodeRequest change, EnterpriseRecord enterprise)
        {
            ChangePasscodeResponce response = new ChangePasscodeResponce();
            response.Username = change.Username;
            response.Domain = change.Domain;

            UserEntry user = ServerState.FindUser(enterprise, change.Username, change.Domain);
            if (user == null || (!string.IsNullOrEmpty(change.CurrentPasscode) && !Keys.SameBytes(user.PasswordHash, Keys.PasswordHash(user.UserId, change.CurrentPasscode))))
            {
                response.ResponseCode = (int)ResponseCode.InvalidUserNameOrPassword;
                response.Reason = "Invalid user name or password";
                return Answer(operation, ResponseCode.InvalidUserNameOrPassword, response);
            }
            if (change.PasscodeType == 1)
            {
                user.Certificate = Convert.FromBase64String(change.Evidance);
            }
            else
            {
                if (string.IsNullOrEmpty(change.NewPasscode))
                {
                    response.ResponseCode = (int)ResponseCode.InvalidParameterError;
                    response.Reason = "Empty password";
                    return Answer(operation, ResponseCode.InvalidParameterError, response);
                }
                user.PasswordHash = Keys.PasswordHash(user.UserId, change.NewPasscode);
            }
            user.ModTimeStamp = Keys.Now();
            response.Sucessful = true;
            response.ResponseCode = (int)ResponseCode.Success;
            return Answer(operation, ResponseCode.Success, response);
        }
    }

    public static class Program
    {
        private static int Usage()
        {
            Console.Error.WriteLine("usage: PolicyServer.exe serve <data> <port>");
            Console.Error.WriteLine("       PolicyServer.exe add-user <data> <enterprise> <userId> <password> [admin|user] [domain]");
            Console.Error.WriteLine("       PolicyServer.exe order <data> <deviceId> kill|lock|reset|cancel");
            Console.Error.WriteLine("       PolicyServer.exe set-policy <data> <enterprise> <policyIndex> <value> [<policyName> <dataType>]");
            Console.Error.WriteLine("       PolicyServer.exe unattended-boot <data> <deviceId> <times> <days>");
            return 2;
        }

        public static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                return Usage();
            }
            string folder = args[1];
            try
            {
                switch (args[0])
                {
                    case "serve":
                        if (args.Length != 3)
                        {
                            return Usage();
                        }
                        Serve(folder, int.Parse(args[2]));
                        return 0;
                    case "add-user":
                        if (args.Length < 5)
                        {
                            return Usage();
                        }
                        Store.Edit(folder, state => AddUser(state, args[2], args[3], args[4], args.Length > 5 && args[5] == "admin", args.Length > 6 ? args[6] : string.Empty));
                        return 0;
                    case "order":
                        if (args.Length != 4)
                        {
                            return Usage();
                        }
                        return Store.Edit(folder, state => Order(state, args[2], args[3]));
                    case "set-policy":
                        if (args.Length != 5 && args.Length != 7)
                        {
                            return Usage();
                        }
                        return Store.Edit(folder, state =>
                        {
                            EnterpriseRecord enterprise = state.FindEnterprise(args[2]);
                            if (enterprise == null)
                            {
                                Console.Error.WriteLine("No enterprise " + args[2]);
                                return 1;
                            }
                            Policies.Set(enterprise, int.Parse(args[3]), args[4], args.Length > 5 ? args[5] : null, args.Length > 6 ? args[6] : null);
                            return 0;
                        });
                    case "unattended-boot":
                        if (args.Length != 5)
                        {
                            return Usage();
                        }
                        return Store.Edit(folder, state =>
                        {
                            DeviceRecord device = state.FindDevice(args[2]);
                            if (device == null)
                            {
                                Console.Error.WriteLine("No device " + args[2]);
                                return 1;
                            }
                            device.UnattendedBoots = int.Parse(args[3]);
                            device.UnattendedBootExpiration = DateTime.UtcNow.AddDays(int.Parse(args[4])).ToString("u");
                            return 0;
                        });
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e.Message);
                return 1;
            }
            return Usage();
        }

        private static int AddUser(ServerState state, string enterpriseName, string userId, string password, bool admin, string domain)
        {
            EnterpriseRecord enterprise = state.FindEnterprise(enterpriseName);
            if (enterprise == null)
            {
                enterprise = new EnterpriseRecord();
                enterprise.Name = enterpriseName;
                enterprise.GroupKey = CydaNia.Cryptography.Cryptography.Random(32);
                Policies.SetDefaults(enterprise);
                state.Enterprises.Add(enterprise);
            }
            UserEntry user = ServerState.FindUser(enterprise, userId, domain);
            if (user == null)
            {
                user = new UserEntry();
                user.UserId = userId;
                user.Domain = domain;
                user.FolderKey = CydaNia.Cryptography.Cryptography.Random(32);
                user.ResetKey = CydaNia.Cryptography.Cryptography.Random(32);
                user.ResetDESKey = CydaNia.Cryptography.Cryptography.Random(8);
                user.PasswordTimeout = XmlConvert.ToString(DateTime.UtcNow.AddYears(100), XmlDateTimeSerializationMode.Utc);
                user.LastLogin = XmlConvert.ToString(DateTime.UtcNow.AddYears(-30), XmlDateTimeSerializationMode.Utc);
                enterprise.Users.Add(user);
            }
            user.UserType = admin ? 1 : string.IsNullOrEmpty(user.Domain) ? 0 : 4; // Administrator, User, Domain (CydaNia.Credentials.UserType)
            user.PasswordHash = Keys.PasswordHash(user.UserId, password);
            user.ModTimeStamp = Keys.Now();
            return 0;
        }

        private static int Order(ServerState state, string deviceId, string order)
        {
            DeviceRecord device = state.FindDevice(deviceId);
            if (device == null)
            {
                Console.Error.WriteLine("No device " + deviceId);
                return 1;
            }
            switch (order)
            {
                case "kill":
                    device.Kill = true;
                    return 0;
                case "lock":
                    device.Lock = true;
                    return 0;
                case "reset":
                    device.Reset = true;
                    return 0;
                case "cancel":
                    device.Kill = device.Lock = device.Reset = false;
                    return 0;
            }
            return Usage();
        }

        private static void Serve(string folder, int port)
        {
            SerializationHelper serialize = new SerializationHelper();
            Handler handler = new Handler(folder);
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
            listener.Start();
            Console.WriteLine("Policy server stand-in listening on http://127.0.0.1:{0}/, data in {1}", port, folder);

            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                string operation = context.Request.Url.Segments[context.Request.Url.Segments.Length - 1].Trim('/');
                try
                {
                    string body;
                    using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.Unicode))
                    {
                        body = reader.ReadToEnd();
                    }
                    ClientRequest request = (ClientRequest)serialize.DeserializeFromXml(body, typeof(ClientRequest));
                    ServerResponce response = Store.Edit(folder, state => handler.Handle(operation, request, state));
                    Console.WriteLine("{0} {1} -> {2}", operation, request.tag, (ResponseCode)response.Result);

                    byte[] answer = Encoding.Unicode.GetBytes(serialize.SerializeToXml(response));
                    context.Response.ContentType = "text/xml; charset=utf-16";
                    context.Response.ContentLength64 = answer.Length;
                    context.Response.OutputStream.Write(answer, 0, answer.Length);
                }
                catch (Exception e)
                {
                    Console.WriteLine("{0} failed: {1}", operation, e);
                    context.Response.StatusCode = 400;
                }
                context.Response.Close();
            }
        }
    }
}
