/*
 * Authenticates domain, PIN or fixed-password users and changes their passcodes, recording audit
 * events and invalid-attempt counts around each outcome. The constructor picks the password-type
 * label and the success and failure audit messages. When the server is connected, AuthenticateUser
 * sends the credentials to the server, stores the returned PAFDS dataset and looks up the user
 * before the base-class check. Otherwise it validates input locally and calls the base check
 * directly. ChangePasscode updates the password on the server, refreshes data and re-encrypts the
 * user's DEK under a key derived from the new passcode.
 */
using System;
using System.Data;
using LanraLio;
using CydaNia.Audit;
using CydaNia.Credentials;

namespace CydaNia.Authentication
{
    /// <summary>
    /// Authentication for Active Directory
    /// </summary>
    public class ActiveDirectory : Authentication
    {
        #region Login Type

        /// <summary>
        /// The login types for SanDisk device
        /// </summary>
        public enum LoginType
        {
            /// <summary>
            /// The traditional login type
            /// </summary>
            Domain,
            /// <summary>
            /// Pin login only
            /// </summary>
            Pin,
            /// <summary>
            /// Fixed login only
            /// </summary>
            Fixed,
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initial an instance of ActiveDirectory class
        /// </summary>
        /// <param name="serverComm">The server to authenticate against</param>
        public ActiveDirectory(ServerCommunications serverComm)
            : base(serverComm)
        {
            // This constructor always uses the domain label and messages, and it also sets
            // AuthType to Domain.
            Pwdtype = "Domain";
            Msgfail = AuditMessage.Failed_Login_Attempt;
            Msgsuccess = AuditMessage.Successful_Login;
            AuthType = AuthenticationStatus.AuthenticationType.Domain;
        }

        /// <summary>
        /// Initial an instance of ActiveDirectory class for the given login type
        /// </summary>
        /// <param name="serverComm">The server to authenticate against</param>
        /// <param name="loginType">The login type</param>
        public ActiveDirectory(ServerCommunications serverComm, LoginType loginType)
            : base(serverComm)
        {
            // Pwdtype is written as the AuthenticationType after a passcode change and passed with
            // the login info on success, so it must match the chosen login type.
            switch (loginType)
            {
                case LoginType.Domain:
                    Pwdtype = "Domain";
                    Msgfail = AuditMessage.Failed_Login_Attempt;
                    Msgsuccess = AuditMessage.Successful_Login;
                    break;
                case LoginType.Fixed:
                    Pwdtype = "Fixed";
                    Msgfail = AuditMessage.Failed_Fixed_Password_Login;
                    Msgsuccess = AuditMessage.Successful_Fixed_Password_Login;
                    break;
                case LoginType.Pin:
                    Pwdtype = "Pin";
                    Msgfail = AuditMessage.Failed_PIN_Password_Login;
                    Msgsuccess = AuditMessage.Successful_PIN_Password_Login;
                    break;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// This part is specific for Domain lock (SanDisk devices)
        /// </summary>
        /// <param name="username">The username with Domain. The format is domain\username</param>
        /// <param name="passcode">The passcode</param>
        /// <returns>The result of the authentication</returns>
        public override AuthenticationStatus AuthenticateUser(string username, TMSecureString passcode)
        {
            var id = User.SplitUserIdDomain(username);

            // The dead-man passcode is checked first and returns success at once, with no server
            // call, audit or attempt counting.
            if (IsDeadMan(passcode))
                return new AuthenticationStatus(true, AuthenticationStatus.AuthenticationStatusInfo.DeadManSwitch);

            if (ServerComm.Connected)
            {
                // PAFDS is both sent to the server call and replaced by its result, so the lock
                // keeps other callers from using it mid-update.
                lock (ServerComm.PAFDS)
                {
                    var results = ServerComm.AuthenticateUserOnDevice(id.ToString(), passcode, ServerComm.PAFDS);

                    // A null result means the server rejected the credentials, and the code falls
                    // through to the failure path below.
                    if (results != null)
                    {
                        ServerComm.PAFDS = results;

                        // The user is looked up after PAFDS is replaced, and the server's user id
                        // and non-empty domain replace the typed ones.
                        User wmuser = ServerComm.GetUser(id.ToString());

                        if (wmuser != null)
                        {
                            id.UserId = wmuser.UserID;
                            if (!string.IsNullOrEmpty(wmuser.Domain))
                                id.UserDomain = wmuser.Domain;
                        }
                        else
                        {
                            return new AuthenticationStatus(false, AuthenticationStatus.AuthenticationStatusInfo.InvalidUsername);
                        }

                        var status = new AuthenticationStatus(true, AuthenticationStatus.AuthenticationStatusInfo.ValidCredentials, null, wmuser, id.UserDomain, passcode, AuthType);
                        // Attempts here are counted under the identity from the server's user
                        // record, which can differ in form from the typed one.
                        var userid = new UserIdentity(status.User.UserID, status.User.Domain);
                        status = base.AuthenticateUser(status);
                        if (!status.Success())
                        {
                            // The failed attempt is recorded before the limit check, so the
                            // attempt that reaches the limit returns AttemptsExceeded instead of
                            // the base status.
                            InvalidAttempt(userid);
                            ServerComm.AuditLog.AddAudit(Msgfail, AuditSeverity.High, AuditCategory.SecurityViolation, id.ToString(), ServerComm.DeviceID, ServerComm.ApplicationNameFriendly);

                            if (TooManyInvalidAttempts(userid))
                                return new AuthenticationStatus(false, AuthenticationStatus.AuthenticationStatusInfo.AttemptsExceeded);
                            return status;
                        }
                        SetSuccessfulLoginInfo(status.User, Pwdtype);
                        ValidAttempt(userid);
                        ServerComm.AuditLog.AddAudit(Msgsuccess, AuditSeverity.LogOnly, AuditCategory.LogMessage, id.ToString(), ServerComm.DeviceID, ServerComm.ApplicationNameFriendly);
                        return status;
                    }
                    // A rejection by the server is counted under the typed identity.
                    InvalidAttempt(id);
                    ServerComm.AuditLog.AddAudit(Msgfail, AuditSeverity.High, AuditCategory.SecurityViolation, id.ToString(), ServerComm.DeviceID, ServerComm.ApplicationNameFriendly);

                    if (TooManyInvalidAttempts(id))
                        return new AuthenticationStatus(false, AuthenticationStatus.AuthenticationStatusInfo.AttemptsExceeded);
                    return new AuthenticationStatus(false, AuthenticationStatus.AuthenticationStatusInfo.InvalidCredentials);
                }
            }

            //Validate the inputs
            var tempStatus = ValidateInput(id, passcode);

            // Without a connection, input validation runs first, and any failure is audited and
            // returned as is.
            if (tempStatus.Reason != AuthenticationStatus.AuthenticationStatusInfo.ValidCredentials)
            {
                ServerComm.AuditLog.AddAudit(Msgfail, AuditSeverity.High, AuditCategory.SecurityViolation, id.ToString(),
                                             ServerComm.DeviceID, ServerComm.ApplicationNameFriendly);
                return tempStatus;
            }
            // A domain is required on this path; an empty one fails with InvalidDomain.
            if (string.IsNullOrEmpty(tempStatus.Domain))
            {
                ServerComm.AuditLog.AddAudit(Msgfail, AuditSeverity.High, AuditCategory.SecurityViolation, id.ToString(),
                                             ServerComm.DeviceID, ServerComm.ApplicationNameFriendly);
                return new AuthenticationStatus(false, AuthenticationStatus.AuthenticationStatusInfo.InvalidDomain);
            }

            tempStatus = base.AuthenticateUser(tempStatus);

            if (!tempStatus.Success())
            {
                ServerComm.AuditLog.AddAudit(Msgfail, AuditSeverity.High, AuditCategory.SecurityViolation, id.ToString(), ServerComm.DeviceID, ServerComm.ApplicationNameFriendly);
                // Same order as the connected path: count the attempt, then check the limit.
                InvalidAttempt(id);
                if (TooManyInvalidAttempts(id))
                {
                    return new AuthenticationStatus(false, AuthenticationStatus.AuthenticationStatusInfo.AttemptsExceeded);
                }
                return tempStatus;
            }

            SetSuccessfulLoginInfo(tempStatus.User, Pwdtype);
            ServerComm.AuditLog.AddAudit(Msgsuccess, AuditSeverity.LogOnly, AuditCategory.LogMessage, id.ToString(), ServerComm.DeviceID, ServerComm.ApplicationNameFriendly);
            return tempStatus;
        }

        /// <summary>
        /// Changes the passcode.
        /// </summary>
        /// <param name="authenticationStatusObject">The authentication status object.</param>
        /// <param name="newPasscode">The new passcode.</param>
        /// <param name="previousPasscodeData"></param>
        /// <returns></returns>
        protected override PasscodeChangeStatus ChangePasscode(AuthenticationStatus authenticationStatusObject, TMSecureString newPasscode, DataSet previousPasscodeData)
        {
            // A passcode change needs a live server connection; without one, NotConnectedToServer
            // is returned and nothing local changes.
            if (ServerComm.ConnectToServer())
            {
                //Update password on server
                if (!ServerComm.UpdatePasswordOnServer(authenticationStatusObject.User.UserID, authenticationStatusObject.Passcode, newPasscode, authenticationStatusObject.User.Domain))
                {
                    // A server-side failure is audited and returned before any local data is
                    // touched.
                    ServerComm.AuditLog.AddAudit(
                        CydaNia.Audit.AuditMessage.Change_Password_Error, AuditSeverity.LogOnly, AuditCategory.LogMessage,
                        UserIdentity.ToString(authenticationStatusObject.User.UserID, authenticationStatusObject.User.Domain),
                        ServerComm.DeviceID, ServerComm.ApplicationNameFriendly, "DomainPasscodeChangeFailed");
                    return new PasscodeChangeStatus(false, PasscodeChangeStatus.PasscodeChangeStatusInfo.DomainPasscodeChangeFailed);
                }

                // Data is refreshed from the server only after the server accepted the new
                // password.
                ServerComm.UpdatePAFDataFromServer();

                // The key source is the SHA-256 of the UTF-8 bytes of the user id followed by the
                // new passcode's string form; 32 bytes is the SHA-256 output size.
                var loginPassword = System.Text.Encoding.UTF8.GetBytes(authenticationStatusObject.User.UserID + newPasscode);
                var loginHash = new byte[32];
                Cryptography.Cryptography.Sha256(loginPassword, loginHash);

                // The existing DEK is encrypted again with an AES key made from that hash and
                // stored on the user, tying it to the new passcode.
                var hashKey = new Cryptography.AesKey(loginHash);
                var encryptedDek = Cryptography.Cryptography.AesEncryptPadded(authenticationStatusObject.DEK.Key, hashKey);
                authenticationStatusObject.User.EncryptedDEK = encryptedDek;

                // Records the login type in the first row of the first system-info table.
                ServerComm.SystemInfoDS.Tables[0].Rows[0]["AuthenticationType"] = Pwdtype;
                var status = new PasscodeChangeStatus(true);
                return status;
            }
            return new PasscodeChangeStatus(false, PasscodeChangeStatus.PasscodeChangeStatusInfo.NotConnectedToServer);
        }
        #endregion
    }
}
