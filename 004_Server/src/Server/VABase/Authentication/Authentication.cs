/*
 * Authenticates users offline against a locally stored account record and manages passcode
 * changes, lockout counting and passcode policy checks. A username and passcode are split, checked
 * by ValidateInput (which may first fetch the account from the server), and then used to derive an
 * AES key that must decrypt the user's stored data encryption key and pass the record's check
 * value. ChangePasscode re-wraps that same data encryption key under a key derived from the new
 * passcode, updates the server when connected, and records a hash of the new passcode in a history
 * table. The history table is trimmed to the retention policy by AlreadyUsed and renumbered by
 * UpdatePasscodeHistory. Invalid-attempt counts live in one static dictionary shared by every
 * instance, so derived authenticators see the same counts.
 */
#pragma warning disable 1591

using System;
using System.Collections.Generic;
using System.Data;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using CydaNia.Audit;
using CydaNia.Cryptography;
using CydaNia.Policy;
using LanraLio;

namespace CydaNia.Authentication
{
    /// <summary>
    /// Summary description for Authentication.
    /// </summary>
    public abstract class Authentication
    {

        #region ProtectedMembers

        /// <summary>
        /// Stored as PasswordType in each new history row and written to the AuthenticationType
        /// column of the system info table after a successful passcode change; nothing in this
        /// class assigns it, so it is null unless set elsewhere.
        /// </summary>
        protected string Pwdtype;

        protected AuditMessage Msgfail;

        protected AuditMessage Msgsuccess;

        /// <summary>
        /// Carried into every successful or ValidCredentials status this class builds, so a derived
        /// class that sets another type changes how ChangePasscode later picks its server update
        /// call.
        /// </summary>
        protected AuthenticationStatus.AuthenticationType AuthType = AuthenticationStatus.AuthenticationType.FixedPassword;

        /// <summary>
        /// Static, so it is shared by all instances and survives them. Keys are
        /// UserIdentity.ToString() values and values are the current invalid count; the constructor
        /// creates it only when it is still null.
        /// </summary>
        protected static Dictionary<string, int> InvalidAttemptCounter;  //Dictionary<[username], [invalidpasscodecount]>

        /// <summary>
        /// Stays 0 when the application name matches none of the constructor's cases or its policy
        /// is missing. With 0, TooManyInvalidAttempts reports any user that already has an entry as
        /// over the limit.
        /// </summary>
        protected readonly int MaxAttemptsAllowed;

        #endregion

        #region PublicMembers

        /// <summary>
        /// Source of policies, user records, the PAFDS and SystemInfoDS datasets, the audit log and
        /// every server call used here.
        /// </summary>
        public readonly ServerCommunications ServerComm;

        #endregion

        #region PublicMethods

        /// <summary>
        /// Chooses the failed-attempts policy by the upper-cased application name and sets up the
        /// shared counter. Several product names map to the same TM_FDE policy key, so adding a
        /// product name means adding a case here or it gets MaxAttemptsAllowed 0.
        /// </summary>
        protected Authentication(ServerCommunications serverComm)
        {
            ServerComm = serverComm;

            PolicyValueInt p = null;
            // ToUpperInvariant makes the match case-insensitive, for example "BitLocker Manager"
            // matches the "BITLOCKER MANAGER" case.
            switch (ServerComm.ApplicationName.ToUpperInvariant())
            {
                // Check the key milestone and determine the authentication spiel.
                // This is really important for when authenticating within the systray.
                case "TM_FDE":
                case "FDE":             //	Legacy FDE_56_4201
                case "BITLOCKER MANAGER":
                case "FILEVAULT MANAGER":
                case "ENCRYPTION MANAGEMENT FOR MICROSOFT BITLOCKER":
                case "ENCRYPTION MANAGEMENT FOR APPLE FILEVAULT":
                    p = (PolicyValueInt)ServerComm.GetPolicy("TM_FDE_FAILEDATTEMPTSALLOWED");
                    break;
                case "FILEENCRYPTION":
                    p = (PolicyValueInt)ServerComm.GetPolicy("FILEENCRYPTION_FAILEDATTEMPTSALLOWED");
                    break;
                case "KEYARMOR":
                    p = (PolicyValueInt)ServerComm.GetPolicy("KEYARMOR_FAILEDATTEMPTSALLOWED");
                    break;
                case "LANRALIO":
                    p = (PolicyValueInt)ServerComm.GetPolicy("LANRALIO_FAILEDATTEMPTSALLOWED");
                    break;
            }
            // The cast returns null when the policy is absent, and MaxAttemptsAllowed keeps its
            // default 0 in that case.
            if (p != null)
            {
                MaxAttemptsAllowed = p.Value;
            }

            //Create a new empty struct that keeps track of invalid passcode attempts  Dictionary<[username], [invalidpasscodecount]>

            if (InvalidAttemptCounter == null)
            {
                InvalidAttemptCounter = new Dictionary<string, int>();
            }
        }


        /// <summary>
        /// Called when an invalid passcode is entered.  You should call this before TooManyInvalidAttemps and return L_PowerOff if TooManyInvalidAttempts returns true.
        /// </summary>
        /// <param name="userIdObj"></param>
        virtual protected int InvalidAttempt(UserIdentity userIdObj)
        {
            // Users with no id are never counted and always get 0 back.
            if (String.IsNullOrEmpty(userIdObj.UserId))
            {
                return 0;
            }
            // A user already in the dictionary is incremented and the new count returned, so the
            // second recorded failure returns 2.
            if (InvalidAttemptCounter.ContainsKey(userIdObj.ToString()))
            {
                int newInvalidCount = InvalidAttemptCounter[userIdObj.ToString()];
                newInvalidCount++;    //Increment the count
                InvalidAttemptCounter[userIdObj.ToString()] = newInvalidCount;
                return newInvalidCount;
            }
            // The first failure stores 1 but returns 0, so callers see 0, 2, 3 and so on for
            // successive failures of one user.
            InvalidAttemptCounter.Add(userIdObj.ToString(), 1);
            return 0;
        }

        /// <summary>
        /// Called when a successful passcode is entered.  You should enter a valid passcode this way when calling TooManyInvalidAttemps.
        /// </summary>
        /// <param name="userIdObj"></param>
        virtual protected void ValidAttempt(UserIdentity userIdObj)
        {
            // Only resets a user who already has an entry; a user with no failures gets no entry,
            // so TooManyInvalidAttempts still returns false for them.
            if (string.IsNullOrEmpty(userIdObj.UserId))
            {
                return;
            }

            if (InvalidAttemptCounter.ContainsKey(userIdObj.ToString()))
            {
                InvalidAttemptCounter[userIdObj.ToString()] = 0;
            }
        }

        /// <summary>
        /// Determines if too many invalid passcode attempts have occurred.  This method should typically be called before InvalidAttempt.
        /// </summary>
        /// <param name="userIdObj"></param>
        /// <returns></returns>
        virtual protected bool TooManyInvalidAttempts(UserIdentity userIdObj)
        {
            if (String.IsNullOrEmpty(userIdObj.UserId))
            {
                return false;
            }
            // Example with MaxAttemptsAllowed 3: counts 1 and 2 return false, a count of 3 returns
            // true and resets the entry to 0, so the next failure starts counting again from 1.
            if (InvalidAttemptCounter.ContainsKey(userIdObj.ToString()))
            {
                if (InvalidAttemptCounter[userIdObj.ToString()] >= this.MaxAttemptsAllowed)
                {
                    InvalidAttemptCounter[userIdObj.ToString()] = 0;  //Reset counter, so that InvalidCounter can be interleaved with ValidAttempt
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// If this method returns an unsuccessful status, the input credentials are wrong.
        /// </summary>
        /// <param name="authStatus"></param>
        /// <returns></returns>
        protected virtual AuthenticationStatus AuthenticateUser(AuthenticationStatus authStatus)
        {
            byte[] baseDec = System.Text.Encoding.UTF8.GetBytes(authStatus.User.UserID + authStatus.Passcode);
            var hash = new byte[32];
            Cryptography.Cryptography.Sha256(baseDec, hash);
            var sha = new AesKey(hash);
            byte[] dek = Cryptography.Cryptography.AesDecryptPadded(authStatus.User.EncryptedDEK, sha);
            // The decrypted bytes become the key that is checked and, on success, handed back in
            // the status for later use such as ChangePasscode.
            sha = new AesKey(dek);

            if (authStatus.User.CheckTableSpecialValue(sha) == false)
            {
                return new AuthenticationStatus(false, AuthenticationStatus.AuthenticationStatusInfo.InvalidCredentials);
            }
            // The success status carries the decrypted key, the user, the domain, the passcode and
            // AuthType, which ChangePasscode later requires.
            return new AuthenticationStatus(true, AuthenticationStatus.AuthenticationStatusInfo.LoginSuccessful, sha, authStatus.User, authStatus.Domain, authStatus.Passcode, AuthType);

        }

        /// <summary>
        /// Public entry point. Only a ValidCredentials result from ValidateInput goes on to the key
        /// check; every other result, including the dead man switch status, goes straight back to
        /// the caller.
        /// </summary>
        public virtual AuthenticationStatus AuthenticateUser(string username, TMSecureString passcode)
        {
            // Separates the typed name into user id and domain, which together form the key used
            // for lookups and counters.
            UserIdentity userIdObj = Credentials.User.SplitUserIdDomain(username);

            var authStatus = this.ValidateInput(userIdObj, passcode);
            if (authStatus.Reason != AuthenticationStatus.AuthenticationStatusInfo.ValidCredentials)
            {
                return authStatus;

            }
            return AuthenticateUser(authStatus);
        }

        /// <summary>
        /// Checks run in a fixed order: username, local record lookup with server fallback,
        /// passcode, dead man switch. A username failure is therefore reported even when the
        /// passcode is also bad. The ValidCredentials status it returns has success false; it only
        /// marks the input as ready for AuthenticateUser.
        /// </summary>
        virtual protected AuthenticationStatus ValidateInput(UserIdentity userIdObj, TMSecureString passcode)
        {
            // Starts empty and nothing sets it before the check below, so the domain always comes
            // from userIdObj.
            string Domain = String.Empty;

            // User ids must be 1 to 255 characters long.
            if (String.IsNullOrEmpty(userIdObj.UserId) || userIdObj.UserId.Length > 255)
            {
                return new AuthenticationStatus(false, AuthenticationStatus.AuthenticationStatusInfo.InvalidUsername);
            }

            Credentials.User user = ServerComm.GetUser(userIdObj.ToString());
            // When no local record exists, the passcode is sent to the server. Any server failure,
            // including a wrong passcode or a restricted domain user, is reported here as
            // InvalidUsername.
            if (user == null)
            {
                AuthenticationStatus serverAuthenticationResults = AuthenticateUserToServer(userIdObj, passcode);
                if (!serverAuthenticationResults.Success())
                {
                    return new AuthenticationStatus(false, AuthenticationStatus.AuthenticationStatusInfo.InvalidUsername);
                }
                // Looks the user up again after the server call has replaced ServerComm.PAFDS.
                user = ServerComm.GetUser(userIdObj.ToString());
            }

            if (String.IsNullOrEmpty(Domain))
            {
                Domain = userIdObj.UserDomain;
            }

            // The server fallback above has already run by the time a null or longer than 255
            // character passcode is rejected here.
            if (passcode == null || passcode.Length > 255)
            {
                return new AuthenticationStatus(false, AuthenticationStatus.AuthenticationStatusInfo.InvalidPasscode);
            }

            // A passcode equal to the configured dead man switch value returns success true with
            // reason DeadManSwitch and skips the key check entirely.
            if (IsDeadMan(passcode))
            {
                return new AuthenticationStatus(true, AuthenticationStatus.AuthenticationStatusInfo.DeadManSwitch);
            }
            return new AuthenticationStatus(false, AuthenticationStatus.AuthenticationStatusInfo.ValidCredentials, null, user, Domain, passcode, AuthType);
        }

        /// <summary>
        /// Records a successful login on the user and in row 0 of the first table in SystemInfoDS.
        /// That row must already exist, because the indexer is used without a check.
        /// </summary>
        protected void SetSuccessfulLoginInfo(Credentials.User user, string loginType)
        {
            if (user == null)
            {
                throw new ArgumentNullException("user");
            }
            if (loginType == null)
            {
                throw new ArgumentNullException("loginType");
            }
            if (ServerComm.PAFDS == null)
            {
                throw new ArgumentNullException("PAFDS", "The paf data is not available, you must provide a valid paf dataset in the ServerCommunications object constructor.");
            }
            if (ServerComm.SystemInfoDS == null)
            {
                throw new ArgumentNullException("SystemInfoDS", "The systeminfo data is not available, you must provide a valid systeminfo dataset in the ServerCommunications object constructor.");
            }
            DateTime utcNow = DateTime.UtcNow;
            user.LastLogin = utcNow;
            user.ModTimeStamp = utcNow;
            // Locked on PAFDS, which is the same object ChangePasscode and
            // AuthenticateUserToServer lock around their changes to user data.
            lock (ServerComm.PAFDS)
            {
                ServerComm.PAFDS.AcceptChanges();
            }
            // The "u" format writes universal sortable time, for example 2000-01-31 12:00:00Z.
            ServerComm.SystemInfoDS.Tables[0].Rows[0]["ModTimeStamp"] = utcNow.ToString("u");
            ServerComm.SystemInfoDS.Tables[0].Rows[0]["LastUser"] = user.UserID;
            // Older system info tables may lack DomainName, so the column is added on demand
            // before it is written.
            if (!ServerComm.SystemInfoDS.Tables[0].Columns.Contains("DomainName"))
            {
                ServerComm.SystemInfoDS.Tables[0].Columns.Add("DomainName", typeof(string));
            }
            // A null domain is stored as an empty string rather than DBNull.
            ServerComm.SystemInfoDS.Tables[0].Rows[0]["DomainName"] = user.Domain == null ? string.Empty : user.Domain;
            ServerComm.SystemInfoDS.Tables[0].Rows[0]["AuthenticationType"] = loginType;
            ServerComm.SystemInfoDS.AcceptChanges();
        }

        /// <summary>
        /// Loads the "PasswordHistory" dataset from the server data store. It may be null, in which
        /// case the overload below builds an empty history table.
        /// </summary>
        public virtual PasscodeChangeStatus ChangePasscode(AuthenticationStatus authenticationStatusObject, TMSecureString newPasscode)
        {
            var previoudPasscodeData = ServerComm.GetServerData.Access("PasswordHistory");
            return ChangePasscode(authenticationStatusObject, newPasscode, previoudPasscodeData);
        }


        /// <summary>
        /// These thin wrappers pass straight to ServerComm and stay virtual so derived classes can
        /// change how each kind of passcode change reaches the server.
        /// </summary>
        virtual protected bool UpdateServerPassword(string username, TMSecureString oldpassword, X509Certificate2 newCert, string domain)
        {
            return ServerComm.UpdatePasswordOnServer(username, oldpassword, newCert, domain);
        }


        virtual protected bool UpdateServerPassword(string username, TMSecureString oldpassword, TMSecureString newPasscode, string domain)
        {
            return ServerComm.UpdatePasswordOnServer(username, oldpassword, newPasscode, domain);
        }

        virtual protected bool UpdatePasswordForQuestionAndAnswerOnServer(string username, TMSecureString EncryptedDEK, TMSecureString newPasscode, string domain)
        {
            return ServerComm.UpdatePasswordForQuestionAndAnswerOnServer(username, EncryptedDEK, newPasscode, domain);
        }

        virtual protected bool UpdatePasswordForRemoteHelp(string username, TMSecureString EncryptedDEK, TMSecureString newPasscode, string domain)
        {
            return ServerComm.UpdatePasswordForRemoteHelp(username, EncryptedDEK, newPasscode, domain);
        }

        /// <summary>
        /// Needs a successful authentication status that carries a decrypted key and a user. It
        /// checks history and reuse, updates the server or applies the offline policy, re-wraps the
        /// key under the new passcode and records history, all while holding the PAFDS lock. Any
        /// exception is logged and turned into a plain failure status.
        /// </summary>
        virtual protected PasscodeChangeStatus ChangePasscode(AuthenticationStatus authenticationStatusObject, TMSecureString newPasscode, DataSet previousPasscodeData)
        {
            if (!authenticationStatusObject.Success() || authenticationStatusObject.DEK == null || authenticationStatusObject.User == null || TMSecureString.IsNullOrEmpty(newPasscode))
            {
                return new PasscodeChangeStatus(false, PasscodeChangeStatus.PasscodeChangeStatusInfo.PasscodeChangeParmsInvalid);
            }

            try
            {

                // With no stored history, builds the PwdHist table. UserID, PasswordHash,
                // PasswordType and the string Index column are the names that AlreadyUsed and
                // UpdatePasscodeHistory rely on. A brand new history skips the reuse check because
                // it has no rows.
                if (previousPasscodeData == null)
                {
                    previousPasscodeData = new DataSet("PasswordHistory");
                    DataTable histData = new DataTable("PwdHist");
                    histData.Columns.Add("UserID", Type.GetType("System.String"));
                    histData.Columns.Add("PasswordHash", Type.GetType("System.String"));
                    histData.Columns.Add("PasswordType", Type.GetType("System.String"));
                    histData.Columns.Add("Index", Type.GetType("System.String"));
                    histData.Columns.Add("Domain", typeof(string));
                    previousPasscodeData.Tables.Add(histData);
                    previousPasscodeData.AcceptChanges();
                    ServerComm.GetServerData.Add(previousPasscodeData);
                }
                else
                {
                    // Older history tables may lack a Domain column, and the filter strings used
                    // by AlreadyUsed reference it.
                    if (!previousPasscodeData.Tables[0].Columns.Contains("Domain"))
                    {
                        previousPasscodeData.Tables[0].Columns.Add("Domain");
                    }
                    // AlreadyUsed also trims this user's history to the retention count before it
                    // checks for reuse.
                    if (AlreadyUsed(new UserIdentity(authenticationStatusObject.User.UserID, authenticationStatusObject.User.Domain), newPasscode, previousPasscodeData))
                    {
                        this.ServerComm.AuditLog.AddAudit(AuditMessage.Change_Password_Error, AuditSeverity.LogOnly, AuditCategory.LogMessage, UserIdentity.ToString(authenticationStatusObject.User.UserID, authenticationStatusObject.User.Domain), this.ServerComm.DeviceID, this.ServerComm.ApplicationNameFriendly, "PasscodeHistoryViolation");
                        return new PasscodeChangeStatus(false, PasscodeChangeStatus.PasscodeChangeStatusInfo.PasscodeHistoryViolation);
                    }
                }



                // The retention policy is chosen by user type: ordinary users use the user policy
                // and all other types the admin one.
                PolicyValueInt policy = null;
                if (authenticationStatusObject.User.GetUserType() == CydaNia.Credentials.UserType.User)
                {
                    policy = (PolicyValueInt)ServerComm.GetPolicy(PolicyIndex.COMMON_PASSWORDHISTORYRETENTION_ALL_USER_PASSWORD);
                }
                else
                {
                    policy = (PolicyValueInt)ServerComm.GetPolicy(PolicyIndex.COMMON_PASSWORDHISTORYRETENTION_ALL_ADMIN_PASSWORD);
                }
                // When retention is on, reusing the current passcode is rejected even if it is not
                // in the stored history.
                if (policy != null && (policy.Value > 0 && newPasscode == authenticationStatusObject.Passcode))
                {
                    this.ServerComm.AuditLog.AddAudit(AuditMessage.Change_Password_Error, AuditSeverity.LogOnly, AuditCategory.LogMessage, UserIdentity.ToString(authenticationStatusObject.User.UserID, authenticationStatusObject.User.Domain), this.ServerComm.DeviceID, this.ServerComm.ApplicationNameFriendly, "PasscodeHistoryViolation");
                    return new PasscodeChangeStatus(false, PasscodeChangeStatus.PasscodeChangeStatusInfo.PasscodeHistoryViolation);
                }

                lock (ServerComm.PAFDS)
                {
                    // Online, the server must accept the new passcode first. The call used depends
                    // on how the user authenticated: question and answer, remote help, or the
                    // ordinary password.
                    if (ServerComm.ConnectToServer())
                    {

                        if (authenticationStatusObject.AuthType == AuthenticationStatus.AuthenticationType.QuestionAndAnswer)
                        {
                            if (!UpdatePasswordForQuestionAndAnswerOnServer(authenticationStatusObject.User.UserID, authenticationStatusObject.Passcode, newPasscode, authenticationStatusObject.User.Domain))
                            {
                                return new PasscodeChangeStatus(false, PasscodeChangeStatus.PasscodeChangeStatusInfo.ServerDenidedNewPassword);
                            }
                        }
                        else if (authenticationStatusObject.AuthType == AuthenticationStatus.AuthenticationType.RemoteAuth)
                        {
                            if (!UpdatePasswordForRemoteHelp(authenticationStatusObject.User.UserID, authenticationStatusObject.Passcode, newPasscode, authenticationStatusObject.User.Domain))
                            {
                                return new PasscodeChangeStatus(false, PasscodeChangeStatus.PasscodeChangeStatusInfo.ServerDenidedNewPassword);
                            }
                        }
                        else
                        {
                            if (!UpdateServerPassword(authenticationStatusObject.User.UserID, authenticationStatusObject.Passcode, newPasscode, authenticationStatusObject.User.Domain))
                            {
                                return new PasscodeChangeStatus(false, PasscodeChangeStatus.PasscodeChangeStatusInfo.ServerDenidedNewPassword);
                            }
                        }
                    }
                    else
                    {
                        // Offline, the change is refused only when the policy exists and is false;
                        // a missing policy allows it.
                        PolicyValueBool allowOfflinePasswordChange;

                        allowOfflinePasswordChange = (PolicyValueBool)ServerComm.GetPolicy(PolicyIndex.COMMON_ALLOWOFFLINEPASSWORDCHANGE_ALL_USER_PASSWORD);
                        if (allowOfflinePasswordChange != null && !allowOfflinePasswordChange.Value)
                        {
                            return new PasscodeChangeStatus(false, PasscodeChangeStatus.PasscodeChangeStatusInfo.DisconnectedPasswordChangeNotAllowed);
                        }
                    }

                    // Must match the derivation in AuthenticateUser: SHA-256 of the UTF-8 bytes of
                    // the user id plus the new passcode, used as an AES key.
                    byte[] baseEnc = System.Text.Encoding.UTF8.GetBytes(authenticationStatusObject.User.UserID + newPasscode);
                    var hash = new byte[32];
                    Cryptography.Cryptography.Sha256(baseEnc, hash);
                    var sha = new AesKey(hash);

                    // Wraps the unchanged data encryption key under the new passcode key, so data
                    // encrypted earlier stays readable and only the wrapping changes.
                    byte[] enc = Cryptography.Cryptography.AesEncryptPadded(authenticationStatusObject.DEK.Key, sha);

                    authenticationStatusObject.User.EncryptedDEK = enc;


                    DateTime passwordTimeout;

                    if (authenticationStatusObject.User.GetUserType() == CydaNia.Credentials.UserType.User)
                    {
                        policy = (PolicyValueInt)ServerComm.GetPolicy(PolicyIndex.COMMON_CHANGEPASSWORDEVERY_ALL_USER_PASSWORD);
                    }
                    else
                    {
                        policy = (PolicyValueInt)ServerComm.GetPolicy(PolicyIndex.COMMON_CHANGEPASSWORDEVERY_ADMIM_PASSWORD);
                    }

                    // A policy of N days sets expiry to now plus N days, for example 90 gives
                    // three months ahead. A value of 0 or a missing policy sets expiry 100 years
                    // out.
                    if (policy != null && policy.Value != 0)
                    {
                        passwordTimeout = DateTime.UtcNow.AddDays(policy.Value);
                    }
                    else
                    {
                        passwordTimeout = DateTime.UtcNow.AddYears(100);
                    }

                    // Only ordinary users get the expiry written; other user types keep their
                    // existing PasswordTimeout.
                    if (authenticationStatusObject.User.GetUserType() == CydaNia.Credentials.UserType.User)
                    {
                        authenticationStatusObject.User.PasswordTimeout = passwordTimeout;
                    }

                    UpdatePasscodeHistory(new UserIdentity(authenticationStatusObject.User.UserID, authenticationStatusObject.User.Domain), newPasscode, previousPasscodeData);
                    ServerComm.SystemInfoDS.Tables[0].Rows[0]["AuthenticationType"] = Pwdtype;
                }
                return new PasscodeChangeStatus(true);
            }
            catch (Exception e)
            {
                // Any exception from the steps above ends here and yields a bare failure status
                // with no reason.
                MATrace.WriteLine(MATrace.LogLevel.Engineering, e.ToString());
            }
            return new PasscodeChangeStatus(false);
        }


        /// <summary>
        /// Returns true when the passcode has fewer than the required number of non-letter,
        /// non-digit characters. Example with 2 required: "ab#1!" reaches a count of 2 at '!' and
        /// returns false. A passcode shorter than the requirement fails before any scan.
        /// </summary>
        public static bool FailedRequiredSpecials(TMSecureString spwd, int howmanyspecials)
        {
            int specialCharsInPassword = 0;

            if (spwd.Length < howmanyspecials)
            {
                return true;
            }
            // Zero required passes any passcode; the length check above cannot fail in that case
            // unless the count is negative.
            if (howmanyspecials == 0)
            {
                return false;
            }

            try
            {
                for (int i = 0; i < spwd.Length; i++)
                {
                    if (!spwd.IsLetterOrDigit(i))
                    {
                        specialCharsInPassword++;
                        if (specialCharsInPassword >= howmanyspecials)
                        {
                            return false;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // If the scan throws, the check reports failure.
                MATrace.WriteLine(MATrace.LogLevel.Engineering, e.ToString());
            }

            return true;

        }



        /// <summary>
        /// Same pattern as FailedRequiredSpecials but counts characters that
        /// TMSecureString.IsNumber accepts. Example with 2 required: "a1b2" returns false at '2',
        /// while "abc1" scans to the end and returns true.
        /// </summary>
        public static bool FailedRequiredNumbers(TMSecureString spwd, int howmanynumbers)
        {
            int numbersInPassword = 0;


            if (spwd.Length < howmanynumbers)
            {
                return true;
            }
            if (howmanynumbers == 0)
            {
                return false;
            }

            try
            {
                for (int i = 0; i < spwd.Length; i++)
                {
                    if (spwd.IsNumber(i))
                    {
                        numbersInPassword++;
                        if (numbersInPassword >= howmanynumbers)
                        {
                            return false;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                MATrace.WriteLine(MATrace.LogLevel.Engineering, e.ToString());
            }
            return true;
        }


        /// <summary>
        /// Same pattern again, counting letters as judged by TMSecureString.IsLetter. For example,
        /// 3 required with "ab12" returns true.
        /// </summary>
        public static bool FailedRequiredChars(TMSecureString spwd, int howmanychars)
        {
            int charsInPassword = 0;


            if (spwd.Length < howmanychars)
            {
                return true;
            }
            if (howmanychars == 0)
            {
                return false;
            }

            try
            {
                for (int i = 0; i < spwd.Length; i++)
                {
                    if (spwd.IsLetter(i))
                    {
                        charsInPassword++;
                        if (charsInPassword >= howmanychars)
                        {
                            return false;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                MATrace.WriteLine(MATrace.LogLevel.Engineering, e.ToString());
            }
            return true;
        }
        #endregion

        #region ProtectedMethods

        /// <summary>
        /// Builds a DataTable.Select filter for one user's history rows. Single quotes are doubled
        /// so names such as O'Neil stay inside the quoted literal, and a null domain matches rows
        /// stored with an empty domain.
        /// </summary>
        string GetSearchStringFotTablePwdHist(string username, string domain)
        {
            if (domain == null)
            {
                domain = string.Empty;
            }
            return string.Format("UserID = '{0}' AND Domain = '{1}'", username.Replace("'", "''"), domain.Replace("'", "''"));
        }

        /// <summary>
        /// Besides answering whether the passcode is in this user's history, it deletes rows beyond
        /// the retention count, so it changes previousPasscodeData. Matching compares the Base64
        /// SHA-256 of UTF-8 user id plus passcode with PasswordHash, scoped to user id and domain.
        /// </summary>
        virtual protected bool AlreadyUsed(UserIdentity userIdObj, TMSecureString passcode, DataSet previousPasscodeData)
        {
            if (previousPasscodeData == null)
            {
                throw new ArgumentNullException("previousPasscodeData");
            }
            // An empty table means nothing was used yet, and no trimming happens either.
            if (previousPasscodeData.Tables["PwdHist"].Rows.Count == 0)
            {
                return false;
            }
            Credentials.User aUser = ServerComm.GetUser(userIdObj.ToString());

            PolicyValueInt policy;
            if (aUser.GetUserType() == Credentials.UserType.User)
            {
                policy = (PolicyValueInt)ServerComm.GetPolicy(PolicyIndex.COMMON_PASSWORDHISTORYRETENTION_ALL_USER_PASSWORD);
            }
            else
            {
                policy = (PolicyValueInt)ServerComm.GetPolicy(PolicyIndex.COMMON_PASSWORDHISTORYRETENTION_ALL_ADMIN_PASSWORD);
            }


            // Rows come back sorted by Index descending, so the largest index values, which
            // UpdatePasscodeHistory gives to older entries, come first.
            var rows = previousPasscodeData.Tables["PwdHist"].Select(GetSearchStringFotTablePwdHist(userIdObj.UserId, userIdObj.UserDomain), "Index DESC");

            if (policy != null)
            {
                // Example: 5 rows and retention 3 give i = 2, so rows[0] and rows[1] are deleted
                // and 3 remain. A retention of 0 deletes every row for the user.
                if (rows != null && rows.Length >= policy.Value)
                {
                    int i = rows.Length - policy.Value;
                    int j = 0;
                    for (; i > 0; i--)
                    {
                        rows[j].Delete();
                        j++;
                    }
                    previousPasscodeData.AcceptChanges();
                }
            }


            byte[] baseEnc = Encoding.UTF8.GetBytes(userIdObj.UserId + passcode);
            var hash = new byte[32];
            Cryptography.Cryptography.Sha256(baseEnc, hash);
            string enc = Convert.ToBase64String(hash, 0, hash.Length);

            // The domain is treated as empty when null here, matching how
            // GetSearchStringFotTablePwdHist builds its filter.
            DataRow[] histrows = previousPasscodeData.Tables["PwdHist"].Select(string.Format("UserID='{0}' and Domain = '{1}' and PasswordHash='{2}'", userIdObj.UserId.Replace("'", "''"), (userIdObj.UserDomain ?? string.Empty).Replace("'", "''"), enc));
            if (histrows.Length == 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Adds the new passcode hash as Index "1" and shifts this user's existing rows up by one.
        /// It then trims with AlreadyUsed and saves the dataset to the server data store only when
        /// the hash was not already present. Returns true only when it saved.
        /// </summary>
        virtual protected bool UpdatePasscodeHistory(UserIdentity userIdObj, TMSecureString passcode, DataSet previousPasscodeData)
        {
            if (userIdObj.UserId == null)
            {
                throw new ArgumentNullException("Username");
            }
            if (passcode == null)
            {
                throw new ArgumentNullException("passcode");
            }

            byte[] baseEnc = Encoding.UTF8.GetBytes(userIdObj.UserId + passcode);
            var hash = new byte[32];
            Cryptography.Cryptography.Sha256(baseEnc, hash);
            string enc = Convert.ToBase64String(hash, 0, hash.Length);
            // Evaluated before the new row is added, because afterwards the hash would always be
            // found; this call also trims old rows first.
            bool alreadyUsed = AlreadyUsed(userIdObj, passcode, previousPasscodeData);

            foreach (DataRow row in previousPasscodeData.Tables[0].Rows)
            {
                // A DBNull domain counts as empty when matching rows to the user.
                var domain = (string)(row.IsNull("Domain") ? string.Empty : row["Domain"]);
                if ((string)row["UserID"] == userIdObj.UserId && string.Equals(domain, userIdObj.UserDomain))
                {
                    // Index is stored as a string and parsed here, for example rows "1" and "2"
                    // become "2" and "3" before the new "1" row is added.
                    int newIndex = Convert.ToInt32((string)row["Index"]);
                    newIndex++;
                    row["Index"] = Convert.ToString(newIndex);
                }
            }
            DataRow nr = previousPasscodeData.Tables["PwdHist"].NewRow();
            nr["UserID"] = userIdObj.UserId;
            nr["Domain"] = userIdObj.UserDomain;
            nr["PasswordHash"] = enc;
            nr["PasswordType"] = Pwdtype;
            nr["Index"] = "1";
            previousPasscodeData.Tables[0].Rows.Add(nr);
            previousPasscodeData.AcceptChanges();
            // Run after the insert so the history, now one row longer, is cut back to the
            // retention count; its return value is not needed.
            AlreadyUsed(userIdObj, passcode, previousPasscodeData); // trims the history to its retention policy
            if (!alreadyUsed)
            {
                ServerComm.GetServerData.Add(previousPasscodeData);
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Applies the format rules in order: minimum length, longest run of one character, and
        /// whether the user id may appear. It returns the first violation after logging it to the
        /// audit log, or success when every rule passes. Each policy is chosen by user type, and a
        /// missing policy skips its rule.
        /// </summary>
        virtual protected PasscodeChangeStatus IsPasscodeFormatValid(UserIdentity userIdObj, TMSecureString oldPasscode, TMSecureString newPasscode)
        {
            if (userIdObj.UserId == null)
            {
                throw new ArgumentNullException("Username");
            }
            if (oldPasscode == null)
            {
                throw new ArgumentNullException("oldPasscode");
            }
            if (newPasscode == null)
            {
                throw new ArgumentNullException("newPasscode");
            }



            PolicyValueInt policy;
            PolicyValueBool boolPolicy;

            Credentials.User aUser = ServerComm.GetUser(userIdObj.ToString());

            if (aUser.GetUserType() == Credentials.UserType.User)
            {
                policy = (PolicyValueInt)ServerComm.GetPolicy(PolicyIndex.COMMON_MINIMUMLENGTH_ALL_USER_PASSWORD);
            }
            else
            {
                policy = (PolicyValueInt)ServerComm.GetPolicy(PolicyIndex.COMMON_MINIMUMLENGTH_ALL_ADMIN_PASSWORD);
            }
            if (policy != null && newPasscode.Length < policy.Value)
            {
                ServerComm.AuditLog.AddAudit(AuditMessage.Change_Password_Error, AuditSeverity.LogOnly, AuditCategory.LogMessage, userIdObj.ToString(), ServerComm.DeviceID, ServerComm.ApplicationNameFriendly, "MinimumLengthPolicyViolation");
                return new PasscodeChangeStatus(false, PasscodeChangeStatus.PasscodeChangeStatusInfo.MinimumLengthPolicyViolation);
            }


            if (aUser.GetUserType() == Credentials.UserType.User)
            {
                policy = (PolicyValueInt)ServerComm.GetPolicy(PolicyIndex.COMMON_CONSECUTIVECHARSALLOWED_ALL_USER_PASSWORD);
            }
            else
            {
                policy = (PolicyValueInt)ServerComm.GetPolicy(PolicyIndex.COMMON_CONSECUTIVECHARSALLOWED_ALL_ADMIN_PASSWORD);
            }
            if (policy != null)
            {
                // The policy value is the longest run of one character allowed, so the search
                // pattern is one longer. Example: value 2 gives "aaa" for 'a', and "xaaab" is
                // rejected while "xaab" passes.
                var ccap = policy.Value;
                if (ccap > 0)
                {
                    ccap++;
                    string input = newPasscode.ToString();
                    char[] cca = newPasscode.ToCharArray();
                    foreach (char c in cca)
                    {
                        var sb = new StringBuilder();
                        for (int i = 0; i < ccap; i++)
                        {
                            sb.Append(c.ToString());
                        }
                        // The search is limited to the secure string's length within its plain
                        // text copy.
                        if (input.IndexOf(sb.ToString(), 0, newPasscode.Length) >= 0)
                        {
                            ServerComm.AuditLog.AddAudit(AuditMessage.Change_Password_Error, AuditSeverity.LogOnly, AuditCategory.LogMessage, userIdObj.ToString(), ServerComm.DeviceID, ServerComm.ApplicationNameFriendly, "ConsecutiveCharPolicyViolation");
                            return new PasscodeChangeStatus(false, PasscodeChangeStatus.PasscodeChangeStatusInfo.ConsecutiveCharPolicyViolation);
                        }
                    }
                }
            }



            if (aUser.GetUserType() == Credentials.UserType.User)
            {
                boolPolicy = (PolicyValueBool)ServerComm.GetPolicy(PolicyIndex.COMMON_CANCONTAINUSERID_ALL_USER_PASSWORD);
            }
            else
            {
                boolPolicy = (PolicyValueBool)ServerComm.GetPolicy(PolicyIndex.COMMON_CANCONTAINUSERID_ALL_ADMIN_PASSWORD);
            }
            // When the user id is not allowed, the check is a case-insensitive substring test; for
            // example, user "Bob" rejects "myBOB123".
            if (boolPolicy != null && boolPolicy.Value == false)
            {
                string lowerPassword = newPasscode.ToString().ToLowerInvariant();
                string username = userIdObj.UserId.ToLowerInvariant();
                bool result = lowerPassword.Contains(username);
                if (result)
                {
                    ServerComm.AuditLog.AddAudit(AuditMessage.Change_Password_Error, AuditSeverity.LogOnly, AuditCategory.LogMessage, userIdObj.ToString(), ServerComm.DeviceID, ServerComm.ApplicationNameFriendly, "PasscodeContainsUserIDViolation");
                    return new PasscodeChangeStatus(false, PasscodeChangeStatus.PasscodeChangeStatusInfo.PasscodeContainsUserIDViolation);
                }
            }


            return new PasscodeChangeStatus(true);

        }

        /// <summary>
        /// Returns true only when the passcode exactly matches a non-empty per-application
        /// DeadManSwitch policy value. Empty passcodes and the "FileEncryption" application name,
        /// compared case-sensitively here, never match.
        /// </summary>
        protected bool IsDeadMan(TMSecureString passcode)
        {
            if (TMSecureString.IsNullOrEmpty(passcode) || ServerComm.ApplicationName == "FileEncryption")
            {
                return false;
            }

            // The policy name is built from the application name by PolicyNames.FixupPolicyName,
            // so each application reads its own DeadManSwitch setting.
            PolicyValueString deadManValueString = (PolicyValueString)ServerComm.GetPolicy(Policy.PolicyNames.FixupPolicyName(ServerComm.ApplicationName, "DeadManSwitch"));
            if (deadManValueString == null)
            {
                return false;
            }
            if (!String.IsNullOrEmpty(deadManValueString.Value) && deadManValueString.Value == passcode.ToString())
            {
                return true;
            }
            return false;
        }



        /// <summary>
        /// Used when no local record exists. With a server connection it sends the credentials
        /// together with the current PAFDS and, on success, replaces ServerComm.PAFDS with the
        /// returned dataset. Without a connection it reports the name as unknown.
        /// </summary>
        virtual protected AuthenticationStatus AuthenticateUserToServer(UserIdentity userIdObj, TMSecureString passcode)
        {

            if (ServerComm != null && ServerComm.ConnectToServer())
            {
                lock (ServerComm.PAFDS)
                {
                    CydaNia.Data.Types.CommonFramework.ResponseCode responseCode = Data.Types.CommonFramework.ResponseCode.Success;
                    var paf = ServerComm.AuthenticateUserOnDevice(userIdObj.ToString(), passcode, ServerComm.PAFDS, out responseCode);
                    // A null result means the server refused. A domain user restricted to another
                    // machine gets NotPermittedToLogon and everything else gets InvalidPasscode,
                    // though ValidateInput turns both into InvalidUsername.
                    if (paf == null)
                    {
                        if (responseCode == Data.Types.CommonFramework.ResponseCode.DomainUserIsRestrictedToMachine)
                        {
                            return new AuthenticationStatus(false, AuthenticationStatus.AuthenticationStatusInfo.NotPermittedToLogon);
                        }
                        return new AuthenticationStatus(false, AuthenticationStatus.AuthenticationStatusInfo.InvalidPasscode);
                    }
                    // Replacing PAFDS is what lets ValidateInput find the user record on its
                    // second lookup.
                    ServerComm.PAFDS = paf;
                }
            }
            else
            {
                // they are a new user we have no user for them.
                return new AuthenticationStatus(false, AuthenticationStatus.AuthenticationStatusInfo.InvalidUsername);
            }


            // Unlike ValidateInput's ValidCredentials status, this one has success true, which
            // ValidateInput tests with Success().
            return new AuthenticationStatus(true, AuthenticationStatus.AuthenticationStatusInfo.ValidCredentials);
        }


        #endregion
    }

}
#pragma warning restore 1591
