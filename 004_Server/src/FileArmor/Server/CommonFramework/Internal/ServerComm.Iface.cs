using System;
using System.Collections.Generic;
using System.Data;
using System.Security.Cryptography.X509Certificates;
using CydaNia.Cryptography;
using CydaNia.Data.Types.CommonFramework;
using CydaNia.VELNENORServer.Internal;
using CydaNia.Credentials;
using System.IO;


namespace CydaNia.Communications
{
    /// <summary>
    /// Communications methods to the Server.
    /// </summary>
    internal interface IServerComm
    {
        /// <summary>
        /// Enterprise name for this device. InstallClientDeviceOnServer also takes its own
        /// enterprise argument, separate from this property.
        /// </summary>
        String Enterprise { get; set; }

        /// <summary>
        /// Device-scoped calls below take no device argument, including IsKillDevice, IsLockDevice,
        /// UpdateDeviceName and GetAllUsersForDevice.
        /// </summary>
        String DeviceId { get; set; }

        /// <summary>
        /// Check if there is connection between client and server
        /// </summary>
        /// <returns>true if connection is available</returns>
        bool IsServerAvailable();

        /// <summary>
        /// Install new device on the server.
        /// </summary>
        /// <param name="deviceName"></param>
        /// <param name="enterpise"></param>
        /// <param name="userId"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        bool InstallClientDeviceOnServer(String deviceName, String enterpise, String userId, TMSecureString password);
        
        /// <summary>
        /// Install new device on the server. 
        /// </summary>
        /// <param name="deviceName"></param>
        /// <param name="enterpise"></param>
        /// <param name="dek"></param>
        /// <param name="userId"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        bool InstallClientDeviceOnServer(String deviceName, String enterpise, AesKey dek, String userId, TMSecureString password);

        /// <summary>
        /// Get the device policies.
        /// </summary>
        /// <param name="lastSyncTime">last time this device synchronized with the server</param>
        DevicePolicyResponse GetDevicePolices(String lastSyncTime);

        /// <summary>
        /// Retrieve a file from the policy server and stream it into the destination stream
        /// </summary>
        /// <param name="valueIndex"></param>
        /// <param name="destination">Destination stream</param>
        /// <returns></returns>
        bool DownloadFileFromServer(int valueIndex, Stream destination);


        /// <summary>
        /// Writes logs to the server
        /// </summary>
        /// <param name="logs"></param>
        /// <returns></returns>
        bool WriteEventLog(DataSet logs);

        /// <summary>
        /// Given the current PAF file, this verify the user property is updated from the 
        /// server.
        /// </summary>
        /// <param name="currentPaf">
        /// The following policy users are updated: n_ci_name, n_ci_dfsusername, n_ci_dlname, n_ci_dfspassword, n_ci_fspassword,
        ///     n_ci_dcert, n_ci_ctype
        /// </param>
        /// <returns></returns>
        DataSet VerifyUsers(DataSet currentPaf);

        /// <summary>
        /// Get All Users for a device
        /// </summary>
        /// <returns></returns>
        DataSet GetAllUsersForDevice();

        /// <summary>
        /// Get All Users for a device
        /// </summary>
        /// <returns></returns>
        DataSet GetAllUsersForDevice(DataSet currentUsers);

        /// <summary>
        /// Change the password on the Policy Server 
        /// </summary>
        /// <param name="user">username</param>
        /// <param name="oldPassword">Current Password</param>
        /// <param name="newPassword">New Password</param>
        /// <param name="domain">username domain</param>
        /// <returns>true if password is changed</returns>
        bool ChangePassword(String user, TMSecureString oldPassword, TMSecureString newPassword, string domain);
        
        /// <summary>
        /// Change the password on the Policy Server 
        /// </summary>
        /// <param name="user">username</param>
        /// <param name="EncryptedDEK">Encrypted DEK</param>
        /// <param name="newPassword">New Password</param>
        /// <param name="domain">username domain</param>
        /// <returns>true if password is changed</returns>
        bool ChangePasswordForQuestionAndAnswer(String user, TMSecureString EncryptedDEK, TMSecureString newPassword, string domain);
        /// <summary>
        /// Takes the same parameters as ChangePasswordForQuestionAndAnswer. The encrypted DEK takes
        /// the place of the current password, so no old password is passed.
        /// </summary>
        bool ChangePasswordForRemoteHelp(String user, TMSecureString EncryptedDEK, TMSecureString newPassword, string domain);

        /// <summary>
        /// Change the password on the Policy Server 
        /// </summary>
        /// <param name="user">username</param>
        /// <param name="oldPassword">Current Password</param>
        /// <param name="cert">client cert</param>
        /// <param name="domain">username domain</param>
        /// <returns>true if password is changed</returns>
        bool ChangePassword(String user, TMSecureString oldPassword, X509Certificate2 cert, string domain);

        /// <summary>
        /// Authenticate User and Password
        /// </summary>
        /// <param name="username"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        DataSet AuthenticateUserOnDevice(String username, TMSecureString password, DataSet paf);

        /// <summary>
        /// Authenticate User and Password
        /// </summary>
        /// <param name="username"></param>
        /// <param name="password"></param>
        /// <param name="paf"></param>
        /// <param name="retCode"></param>
        /// <returns></returns>
        DataSet AuthenticateUserOnDevice(String username, TMSecureString password, DataSet paf, out ResponseCode retCode);

        /// <summary>
        /// Authenticate User and Certificate
        /// </summary>
        /// <param name="username"></param>
        /// <param name="publicCert"></param>
        /// <param name="paf"></param>
        /// <param name="retCode"></param>
        /// <returns></returns>
        DataSet AuthenticateUserOnDevice(String username, Byte[] publicCert, DataSet paf, out ResponseCode retCode);

        /// <summary>
        /// Update device name
        /// </summary>
        /// <param name="deviceName"></param>
        /// <returns></returns>
        bool UpdateDeviceName(String deviceName);

        /// <summary>
        /// Get device kill flag
        /// </summary>
        /// <returns></returns>
        bool IsKillDevice();

        /// <summary>
        /// Get device lock flag
        /// </summary>
        /// <returns></returns>
        bool IsLockDevice();

        /// <summary>
        /// Get device soft reset flag
        /// </summary>
        /// <returns></returns>
        bool IsSoftResetDevice();

        /// <summary>
        /// Request attributes to be saved for this isolated storage
        /// 
        /// Optionally remove previous attributes
        /// </summary>
        /// <param name="attributes">Attributes</param>
        /// <param name="replaceExisting">Boolean to toggle removing previous attributes</param>
        /// <returns></returns>
        bool WriteAttributes( Dictionary<String,String> attributes, bool replaceExisting );

        /// <summary>
        /// Request unattended boot
        /// </summary>
        /// <returns></returns>
        UnattendedBootData UnattendedBoot();
    }
}
