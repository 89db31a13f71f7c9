using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using CydaNia.Authentication;
using CydaNia.Cryptography;
using CydaNia.Data.Types.CommonFramework;
using CydaNia.Policy;
using CydaNia.VELNENORServer.Internal;
using User = CydaNia.Credentials.User;

namespace CydaNia.Install
{
    /// <summary>
    /// Registers a device and its disks with the policy server. The reasons of the returned InstallStatus are the texts
    /// the installer maps to its messages (InstallMenu_MappedMsg_ServerInstall_Install_*), or ResponseCode names.
    /// </summary>
    public class ServerInstall
    {
        private const string MessageMissingHost = "Must provide a hostname.";
        private const string MessageMissingUser = "Must provide a user name.";
        private const string MessageMissingEnterprise = "Must provide an enterprise.";
        private const string MessageVerify = "Verify the credentials and PoilcyServer information before continuing.";
        private const string MessageNoUsers = "Unable to obtain user information. Please check server logs for information.";
        private const string MessageNoPolicies = "Unable to obtain polices from server. Please check server logs for information.";
        private const string MessageOlderServer = "UnableInstallToOlderPS";
        private const string MessageFail = "Fail.";
        private const string MessageSuccessful = "Successful";

        /// <summary>
        /// Registers this device (a new device ID, this machine's name, a new DEK) in the enterprise with the credentials
        /// of a user of that enterprise. On success GetServerData is the device's new server data (users, policies) and
        /// AuthenticationStatus the user's sign-in, with the DEK.
        /// </summary>
        public InstallStatus Install(string username, TMSecureString passcode, string enterprise, string host, ApplicationIndex appIndex)
        {
            InstallStatus invalid = CheckArguments(username, enterprise, host);
            if (invalid != null)
            {
                return invalid;
            }
            if (TMSecureString.IsNullOrEmpty(passcode))
            {
                return new InstallStatus(false, MessageVerify, (int)ResponseCode.InvalidUserNameOrPassword, null, null, null);
            }

            try
            {
                return InstallDevice(username, passcode, enterprise, ServerCommunications.ToServerUri(host), appIndex,
                    DeviceId.GenerateDeviceID().ToString(), Environment.MachineName, new AesKey(AES_KEY_SIZE.BITS256), new ServerCommunicationsData());
            }
            catch (Exception e)
            {
                MATrace.WriteLine(MATrace.LogLevel.Engineering, "ServerInstall.Install: " + e);
            }
            return new InstallStatus(false, MessageFail, (int)ResponseCode.Exception, null, null, null);
        }

        /// <summary>
        /// Registers the device again (same device ID, its device key) for the user and enterprise it was installed with.
        /// </summary>
        public InstallStatus Reinstall(string username, string enterprise, string host, ApplicationIndex appIndex, string deviceId, string deviceName, AesKey deviceKey)
        {
            InstallStatus invalid = CheckArguments(username, enterprise, host);
            if (invalid != null)
            {
                return invalid;
            }
            if (deviceKey == null || string.IsNullOrEmpty(deviceId))
            {
                return new InstallStatus(false, MessageFail, (int)ResponseCode.InvalidParameterError, null, null, null);
            }

            try
            {
                return InstallDevice(username, null, enterprise, ServerCommunications.ToServerUri(host), appIndex,
                    deviceId, deviceName ?? Environment.MachineName, deviceKey, new ServerCommunicationsData());
            }
            catch (Exception e)
            {
                MATrace.WriteLine(MATrace.LogLevel.Engineering, "ServerInstall.Reinstall: " + e);
            }
            return new InstallStatus(false, MessageFail, (int)ResponseCode.Exception, null, null, null);
        }

        /// <summary>
        /// Registers disks of the device. A disk without DiskID (or "system") gets one, a disk without key gets one from
        /// the server. GetDiskList has the disks as the server answered them, in order, each with its Response; their keys
        /// are encrypted with key when one is given. GetServerData is serverData.
        /// </summary>
        public InstallStatus InstallDisks(string host, ServerCommunicationsData serverData, AesKey key, List<DiskIdentity> disks)
        {
            if (serverData == null || disks == null)
            {
                return new InstallStatus(false, MessageFail, (int)ResponseCode.InvalidParameterError, serverData, null, null);
            }
            Uri address = ServerCommunications.ToServerUri(host);
            if (address == null)
            {
                return new InstallStatus(false, MessageMissingHost, (int)ResponseCode.InvalidParameterError, serverData, null, null);
            }

            try
            {
                VELNENORServer.VELNENORServer server = new VELNENORServer.VELNENORServer(address, new Guid(serverData.DeviceID),
                    serverData.DeviceName ?? Environment.MachineName, serverData.ApplicationIndex);
                server.Enterprise = serverData.Enterprise;

                if (!server.IsServerAvailable())
                {
                    return new InstallStatus(false, MessageVerify, (int)ResponseCode.ServerIsNotAvailable, serverData, null, null);
                }
                if (!server.IsVersionSupported(SupportedVersion()))
                {
                    return new InstallStatus(false, MessageOlderServer, (int)ServerCommunications.InternalReturnCodeNo.NotSupportPolicyserverVersion, serverData, null, null);
                }

                int responseCode;
                List<DiskIdentity> installed = server.InstallDisks(disks, out responseCode);
                if (installed == null || responseCode != (int)ResponseCode.Success)
                {
                    if (responseCode == (int)ResponseCode.Success)
                    {
                        responseCode = (int)ResponseCode.ErrorInstallDisk;
                    }
                    MATrace.WriteLine(MATrace.LogLevel.Engineering, "ServerInstall.InstallDisks: " + (ResponseCode)responseCode);
                    return new InstallStatus(false, ((ResponseCode)responseCode).ToString(), responseCode, serverData, installed, null);
                }

                if (key != null)
                {
                    foreach (DiskIdentity disk in installed)
                    {
                        if (disk.DiskEncryptionKey != null && disk.DiskEncryptionKey.Length > 0)
                        {
                            disk.DiskEncryptionKey = Cryptography.Cryptography.AesEncryptPadded(disk.DiskEncryptionKey, key);
                        }
                    }
                }
                return new InstallStatus(true, MessageSuccessful, responseCode, serverData, installed, null);
            }
            catch (Exception e)
            {
                MATrace.WriteLine(MATrace.LogLevel.Engineering, "ServerInstall.InstallDisks: " + e);
            }
            return new InstallStatus(false, MessageFail, (int)ResponseCode.Exception, serverData, null, null);
        }

        private static InstallStatus CheckArguments(string username, string enterprise, string host)
        {
            if (string.IsNullOrEmpty(host) || ServerCommunications.ToServerUri(host) == null)
            {
                return new InstallStatus(false, MessageMissingHost, (int)ResponseCode.InvalidParameterError, null, null, null);
            }
            if (string.IsNullOrEmpty(username))
            {
                return new InstallStatus(false, MessageMissingUser, (int)ResponseCode.InvalidParameterError, null, null, null);
            }
            if (string.IsNullOrEmpty(enterprise))
            {
                return new InstallStatus(false, MessageMissingEnterprise, (int)ResponseCode.InvalidParameterError, null, null, null);
            }
            return null;
        }

        private static Dictionary<string, string> SupportedVersion()
        {
            Dictionary<string, string> version = new Dictionary<string, string>();
            version.Add("WindowsServiceVersion", ServerCommunications.SupportedPSVersion.ToString());
            return version;
        }

        /// <summary>
        /// Registers the device with the server at serverAddress and puts what the server answers (device ID, users,
        /// policies, group) into serverData, with the server address and the user as the last user. With a passcode the
        /// user is signed in on the new PAF (the AuthenticationStatus of the result, with the DEK).
        /// </summary>
        internal static InstallStatus InstallDevice(string username, TMSecureString passcode, string enterprise, Uri serverAddress,
            ApplicationIndex appIndex, string deviceId, string deviceName, AesKey dek, ServerCommunicationsData serverData)
        {
            VELNENORServer.VELNENORServer server = new VELNENORServer.VELNENORServer(serverAddress, new Guid(deviceId), deviceName, appIndex);
            server.Enterprise = enterprise;

            if (!server.IsServerAvailable())
            {
                return new InstallStatus(false, MessageVerify, (int)ResponseCode.ServerIsNotAvailable, serverData, null, null);
            }
            if (!server.IsVersionSupported(SupportedVersion()))
            {
                return new InstallStatus(false, MessageOlderServer, (int)ResponseCode.UnableInstallToLegacyPS, serverData, null, null);
            }

            InstallClientDevice device = VELNENORServer.VELNENORServer.NewInstallClientDevice(deviceName, enterprise, deviceId, dek, username, passcode);
            int responseCode;
            InstallDeviceResult result = server.InstallClientDevice(device, out responseCode);
            if (result == null)
            {
                MATrace.WriteLine(MATrace.LogLevel.Support, "ServerInstall: the server refused the device: " + (ResponseCode)responseCode);
                return new InstallStatus(false, MessageVerify, responseCode, serverData, null, null);
            }
            if (result.Users == null || result.Users.Count == 0)
            {
                return new InstallStatus(false, MessageNoUsers, (int)ResponseCode.NoSharedPasswordFound, serverData, null, null);
            }

            serverData.PolicyCollection = new Dictionary<int, PolicyValue>();
            if (!string.IsNullOrEmpty(result.PolicyXml))
            {
                ServerCommunications.UpdatePolicies(serverData, result.PolicyXml);
            }
            if (serverData.PolicyCollection.Count == 0)
            {
                return new InstallStatus(false, MessageNoPolicies, (int)ResponseCode.Fail, serverData, null, null);
            }
            serverData.PolicySyncDateString = result.ServerTime;

            serverData.DeviceID = string.IsNullOrEmpty(result.DeviceID) ? deviceId : result.DeviceID;
            serverData.DeviceName = deviceName;
            serverData.Enterprise = enterprise;
            serverData.ApplicationIndex = appIndex;

            DataSet paf = VELNENORServer.VELNENORServer.ConvertFromServer(result.Users, null);
            serverData.Add(paf);

            serverData.OtherItems.Remove(ServerCommunications.DeviceGroupGUIDKey);
            foreach (UserRecord user in result.Users)
            {
                if (!string.IsNullOrEmpty(user.GroupGUID))
                {
                    serverData.OtherItems[ServerCommunications.DeviceGroupGUIDKey] = user.GroupGUID;
                    break;
                }
            }

            DataSet deviceInfo = new DataSet("Device");
            DataTable deviceTable = deviceInfo.Tables.Add("Device");
            deviceTable.Columns.Add("DeviceID", typeof(string));
            deviceTable.Columns.Add("DeviceName", typeof(string));
            deviceTable.Columns.Add("EnterpriseName", typeof(string));
            deviceTable.Columns.Add("GroupIndex", typeof(string));
            deviceTable.Columns.Add("ModTimestamp", typeof(string));
            deviceTable.Rows.Add(serverData.DeviceID, deviceName, enterprise, result.GroupIndex.ToString(), DateTime.UtcNow.ToString("u"));
            deviceInfo.AcceptChanges();
            serverData.Add(deviceInfo);

            string now = DateTime.UtcNow.ToString("u");
            ServerCommunications.SetSystemInfo(serverData, "ServerURL", serverAddress.ToString());
            ServerCommunications.SetSystemInfo(serverData, "LastSync", now);
            ServerCommunications.SetSystemInfo(serverData, "ModTimeStamp", now);
            ServerCommunications.SetSystemInfo(serverData, "LastUser", device.UserID);
            ServerCommunications.SetSystemInfo(serverData, "DomainName", string.IsNullOrEmpty(device.Domain) ? result.DomainName : device.Domain);

            AuthenticationStatus authenticationStatus = null;
            if (!TMSecureString.IsNullOrEmpty(passcode))
            {
                authenticationStatus = SignIn(appIndex, serverData, username, passcode);
                if (authenticationStatus == null)
                {
                    return new InstallStatus(false, MessageVerify, (int)ResponseCode.InvalidUserNameOrPassword, serverData, null, null);
                }
                ServerCommunications.SetSystemInfo(serverData, "AuthenticationType", "Fixed");
            }

            return new InstallStatus(true, MessageSuccessful, (int)ResponseCode.Success, serverData, null, authenticationStatus);
        }

        /// <summary>
        /// Opens the DEK of the user's PAF entry with the passcode; null when it does not open.
        /// </summary>
        private static AuthenticationStatus SignIn(ApplicationIndex appIndex, ServerCommunicationsData serverData, string username, TMSecureString passcode)
        {
            try
            {
                User user = new ServerCommunications(appIndex, serverData, false).GetUser(username);
                if (user == null)
                {
                    return null;
                }

                byte[] hash = new byte[32];
                Cryptography.Cryptography.Sha256(Encoding.UTF8.GetBytes(user.UserID + passcode), hash);
                AesKey dek = new AesKey(Cryptography.Cryptography.AesDecryptPadded(user.EncryptedDEK, new AesKey(hash)));
                if (!user.CheckTableSpecialValue(dek))
                {
                    return null;
                }
                return new AuthenticationStatus(true, AuthenticationStatus.AuthenticationStatusInfo.LoginSuccessful, dek, user, user.Domain, passcode,
                    AuthenticationStatus.AuthenticationType.FixedPassword);
            }
            catch (Exception e)
            {
                MATrace.WriteLine(MATrace.LogLevel.Engineering, "ServerInstall: sign-in failed: " + e.Message);
            }
            return null;
        }
    }
}
