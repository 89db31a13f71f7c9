using System;
using CydaNia;
using CydaNia.Data.Types.CommonFramework;
using CydaNia.Audit;
using System.Collections.Generic;
using System.Security.Principal;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using CydaNia.Authentication;
using CydaNia.Credentials;
using CydaNia.Cryptography;
using CaldeLor;
using System.Data;

namespace CydaNia.Authentication
{
    /// <summary>
    /// Authentication class for authenticating users using SmartCard.
    /// </summary>
    public class SmartCard : Authentication
    {
        /// <summary>
        /// Lock for atomic usage.
        /// </summary>
        public static Object SCAuthenticationLock = new object();

        /// <summary>
        /// SmartCard Connection
        /// </summary>
        static CaldaVel card = null;

        #region Constructors
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="serverComm">Server communications object.</param>
        public SmartCard(ServerCommunications serverComm)
            : base(serverComm) {
            // Pwdtype is the label passed to SetSuccessfulLoginInfo after a successful login.
            Pwdtype = "SmartCard";
            // The card wrapper is static, so every SmartCard instance shares one connection. Only
            // the first constructor call creates it.
            if (card == null) {
                card = new CaldaVel();
            }
            
        }

        /// <summary>
        /// Alternative constructor.
        /// </summary>
        /// <param name="serverComm">Server communications object.</param>
        /// <param name="myCard">Smart Card library to use</param>
        public SmartCard(ServerCommunications serverComm, CaldaVel myCard)
            : base(serverComm) {
            Pwdtype = "SmartCard";
            // This replaces the shared wrapper for every SmartCard instance, not just this one.
            card = myCard;

        }

        #endregion Constructors


        #region Public Functions

        /// <summary>
        /// Authenticate the user against the provided smartcard.
        /// </summary>
        /// <param name="cardname">Name of the smart card certificate stored on the card.</param>
        /// <param name="username">Username.</param>
        /// <param name="pin">Passcode for the smartcard.</param>
        /// <returns>Authentication Status</returns>
        public AuthenticationStatus AuthenticateUser(string cardname, string username, TMSecureString pin)
        {
            // The PIN is converted to a plain string here, and an empty reader name is passed.
            return AuthenticateUser(cardname, string.Empty, username, pin.ToString());
        }

        /// <summary>
        /// Authenticate the smart card against the specified user using a smart card name and reader name.
        /// </summary>
        /// <param name="username">Username.</param>
        /// <param name="passcode">Passcode for the smartcard.</param>
        /// <returns>Authentication Status</returns>
        public override AuthenticationStatus AuthenticateUser(String username, TMSecureString passcode)
        {
            // GetName opens the first slot as a side effect. Its name is used as both card and
            // reader name. With no slots the name is empty, and the call returns
            // UnableToAccessSmartCard unless the username is empty.
            string name = (card.SlotList == null || card.SlotList.Count == 0) ? string.Empty : card.GetName(card.SlotList[0]);
            return AuthenticateUser(name, name, username, passcode.ToString());
        }


        /// <summary>
        /// Authenticate the smart card against the specified user using a smart card name and reader name.
        /// </summary>
        /// <param name="cardname">Name of the smart card certificate stored on the card.</param>
        /// <param name="cardreader">Name of the smart card reader, card must be installed in specified reader.</param>
        /// <param name="username">Username.</param>
        /// <param name="pin">Passcode for the smartcard.</param>
        /// <returns>Authentication Status</returns>
        public AuthenticationStatus AuthenticateUser(string cardname, string cardreader, String username, String pin)
        {
            
            // Authentication and passcode changes are serialised on the shared card wrapper,
            // because Open, Login and Close change its state between calls.
            lock (card)
            {
                //Declare local vars
                DataSet results;
                User foundUser;
                byte[] encryptedDEK;
                byte[] decryptedDEK = null;
                ResponseCode resultCode = new ResponseCode();

                //start function
                try
                {
                    // An empty or null username fails before the card is touched.
                    if (string.IsNullOrEmpty(username))
                    {
                        ServerComm.AuditLog.AddAudit(Msgfail);
                        return new AuthenticationStatus(false, AuthenticationStatus.AuthenticationStatusInfo.InvalidCredentials);

                    }
                    // This is checked before GetKeyEnciphermentCert, which reads from the shared
                    // card.
                    if ((card.SlotList == null) || (card.SlotList.Count == 0))
                    {
                        ServerComm.AuditLog.AddAudit(Msgfail, AuditSeverity.Warning, AuditCategory.Smartcard, username, ServerComm.DeviceID, ServerComm.ApplicationName, "Smartcard unavailable for authentication attempt.");
                        return new AuthenticationStatus(false, AuthenticationStatus.AuthenticationStatusInfo.UnableToAccessSmartCard);
                    }
                    // The certificate is read before the server round trip, and its raw bytes are
                    // sent to the server.
                    X509Certificate2 cert = card.GetKeyEnciphermentCert();

                    // we may need to grab certificate for smart card auth
                    if (ServerComm.Connected)
                    {
                        // The PAFDS lock is held while the data set is both sent and replaced, so
                        // the request and the write-back use the same object.
                        lock (ServerComm.PAFDS)
                        {
                            results = ServerComm.AuthenticateUserOnDevice(string.Empty, cert.GetRawCertData(), ServerComm.PAFDS, out resultCode);

                            // A null result fails the login. When not connected, this server step
                            // is skipped and the login relies on GetUser and the card alone.
                            if (results != null)
                            {
                                ServerComm.PAFDS = results;
                            }
                            else
                            {
                                ServerComm.AuditLog.AddAudit(Msgfail, AuditSeverity.PreFail, AuditCategory.Smartcard, username, ServerComm.DeviceID, ServerComm.ApplicationNameFriendly, string.Empty);
                                return new AuthenticationStatus(false, AuthenticationStatus.AuthenticationStatusInfo.InvalidCredentials);
                            }
                        }
                    }
                        // Checks whether the supplied username exists on the server.
                        foundUser = ServerComm.GetUser(username);

                        // An unknown user gives the same InvalidCredentials result as an empty
                        // username.
                        if (foundUser == null)
                        {
                            MATrace.WriteLine(MATrace.LogLevel.SmartCardModule, "SmartCardAuth: AuthenticateUser: User object is null");
                            ServerComm.AuditLog.AddAudit(Msgfail);
                            return new AuthenticationStatus(false, AuthenticationStatus.AuthenticationStatusInfo.InvalidCredentials);
                        }

                        //retrieve the encrypted dek from the database
                        encryptedDEK = foundUser.EncryptedDEK;

                        //decrypt it locally using the smartcard.
                        try
                        {
                            // Every slot is opened in turn. Only the slot whose name exactly
                            // equals cardname is logged into; the comparison is case-sensitive.
                            IList<int> slots = card.SlotList;
                            foreach (int s in slots)
                            {
                                if (card.Open(s))
                                {
                                    if (card.GetName(s) == cardname)
                                {
                                        // A wrong PIN stops the scan at once and returns
                                        // InvalidPasscode. Remaining slots are not tried.
                                        if (!card.Login(pin))
                                        {
                                            card.Close();
                                            return new AuthenticationStatus(false, AuthenticationStatus.AuthenticationStatusInfo.InvalidPasscode);
                                        }
                                        // Decrypt uses the PIN cached by Login and reopens the
                                        // slot if the card was closed. It returns null on failure
                                        // rather than throwing.
                                        decryptedDEK = card.Decrypt(encryptedDEK);
                                        card.Close();
                                        // The first matching slot wins, and later slots with the
                                        // same name are ignored.
                                        break;
                                    }
                                    else
                                    {
                                        card.Close();
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            MATrace.WriteLine(MATrace.LogLevel.General, ex.ToString());
                            throw ex;
                        }

                        // Decryption of the DEK failed, authentication has failed.
                        if (decryptedDEK == null)
                        {
                            // A null DEK here also covers the case where no slot name matched
                            // cardname.
                            ServerComm.AuditLog.AddAudit(Msgfail);

                            // InvalidPasscode is returned even when no card name matched.
                            return new AuthenticationStatus(false, AuthenticationStatus.AuthenticationStatusInfo.InvalidPasscode);
                        }

                        // Initialize the encryption key object using the decrypted DEK from the server;
                        // this key can then be used to decrypt the volume
                        AesKey retrievedDEK = new AesKey(decryptedDEK);

                        //Audit Log Success
                        base.SetSuccessfulLoginInfo(foundUser, Pwdtype);
                        // The success is audited under the UserID from the user record, not under
                        // the name that was typed in.
                        ServerComm.AuditLog.AddAudit(Msgsuccess, AuditSeverity.DebugSuccess, AuditCategory.System, foundUser.UserID, ServerComm.DeviceID, ServerComm.ApplicationNameFriendly, "Successful SmartCard login.");
                        // The PIN is wrapped again so the status carries it. ChangePasscode later
                        // sends authStatus.Passcode to the server.
                        return new AuthenticationStatus(true, AuthenticationStatus.AuthenticationStatusInfo.LoginSuccessful, retrievedDEK, foundUser, string.Empty,  new TMSecureString( pin), AuthenticationStatus.AuthenticationType.SmartCard);
                }
                // end of try block
                catch (Exception ex)
                {
                    // Exceptions are logged and rethrown to the caller, and no failure audit is
                    // written on this path.
                    MATrace.WriteLine(MATrace.LogLevel.SmartCardModule, ex.ToString());
                    throw ex;
                }
                finally
                {
                    // This closes the shared card on every exit path, including the early returns
                    // above.
                    card.Close();
                }
            }
        }
        #endregion Public Functions

        #region Helper Functions

        /// <summary>
        /// Change the user passcode.
        /// </summary>
        /// <param name="authStatus">Authentication status object containing data to authenticate the user.</param>
        /// <param name="cardName">Name of the card</param>
        /// <param name="pin">New Passcode.</param>
        /// <returns>Passcode change status.</returns>
        public PasscodeChangeStatus ChangePasscode(AuthenticationStatus authStatus, string cardName, string pin)
        {
            // An empty reader name is passed, and slot matching uses cardName only.
            return ChangePasscode(authStatus, string.Empty, cardName, pin);
        }


        /// <summary>
        /// Change the user passcode.
        /// </summary>
        /// <param name="authStatus">Authentication status object containing data to authenticate the user.</param>
        /// <param name="readerName">Name of the reader to use.</param>
        /// <param name="cardName">Name of the card</param>
        /// <param name="pin">New Passcode.</param>
        /// <returns>Passcode change status.</returns>
        public PasscodeChangeStatus ChangePasscode(AuthenticationStatus authStatus, string readerName,  string cardName, string pin)
        {
            // This uses the same lock as AuthenticateUser, so a passcode change cannot interleave
            // with a login on the shared card.
            lock (card)
            {
                    // An empty PIN, an empty card name and an empty slot list each return before
                    // any slot is opened.
                    if (string.IsNullOrEmpty(pin))
                    {
                        ServerComm.AuditLog.AddAudit(AuditMessage.Failed_To_Register_SmartCard, AuditSeverity.PreFail, AuditCategory.System, string.Empty, ServerComm.DeviceID, ServerComm.ApplicationName, "Empty pin, must provide a pin to change passcodes.");
                        MATrace.WriteLine(MATrace.LogLevel.SmartCardModule, "Empty pin, must provide a pin to change passcodes.");
                        return new PasscodeChangeStatus(false, PasscodeChangeStatus.PasscodeChangeStatusInfo.InvalidPasscodeEmpty);
                    }

                    if (string.IsNullOrEmpty(cardName))
                    {
                        ServerComm.AuditLog.AddAudit(AuditMessage.Failed_To_Register_SmartCard, AuditSeverity.PreFail, AuditCategory.System, string.Empty, ServerComm.DeviceID, ServerComm.ApplicationName, "Empty reader/card name, must provide a valid reader name and card name to change passcodes.");
                        MATrace.WriteLine(MATrace.LogLevel.SmartCardModule, "Empty reader/card name, must provide a valid reader name and card name to change passcodes.");
                        return new PasscodeChangeStatus(false, PasscodeChangeStatus.PasscodeChangeStatusInfo.PwdSecurityUnavailable);
                    }

                    if ((card.SlotList == null) || (card.SlotList.Count == 0)) 
                    {
                        ServerComm.AuditLog.AddAudit(AuditMessage.Failed_To_Register_SmartCard, AuditSeverity.PreFail, AuditCategory.System, string.Empty, ServerComm.DeviceID, ServerComm.ApplicationName, "Smartcard unavailable for this change passcode attempt.");
                        
                        MATrace.WriteLine(MATrace.LogLevel.SmartCardModule, "Smartcard unavailable for this change passcode attempt.");
                        return new PasscodeChangeStatus(false, PasscodeChangeStatus.PasscodeChangeStatusInfo.PwdSecurityUnavailable);
                    }

                    byte[] updatedEncryptedDek = null;

                    //encrypt the current dek with the smarcards key
                        updatedEncryptedDek = null;
                        IList<int> slots = card.SlotList;
                        // This is the same slot scan as in AuthenticateUser: only the slot named
                        // cardName is logged into and used.
                        foreach (int s in slots)
                        {
                            if (card.Open(s))
                            {
                                if (card.GetName(s) == cardName)
                                {

                                    // A wrong PIN is reported as InvalidPasscodeEmpty here, not as
                                    // a separate wrong-PIN status.
                                    if (!card.Login(pin))
                                    {
                                        card.Close();
                                        return new PasscodeChangeStatus(false, PasscodeChangeStatus.PasscodeChangeStatusInfo.InvalidPasscodeEmpty);
                                    }
                                    // The current DEK is re-encrypted under the card's
                                    // key-encipherment key. authStatus.DEK must be an
                                    // EncryptionKey, or the cast throws InvalidCastException,
                                    // which this method does not catch.
                                    updatedEncryptedDek = card.Encrypt(((EncryptionKey)authStatus.DEK).Key);
                                    // The server is only updated when connected. Offline, the new
                                    // encrypted DEK is still applied to the user object below.
                                    if (updatedEncryptedDek != null && ServerComm.Connected)
                                    {
                                        bool updateSuccess;
                                        // The previous passcode and the card's certificate are
                                        // sent to the server. The server update must succeed
                                        // before the local DEK is replaced.
                                        updateSuccess = UpdateServerPassword(authStatus.User.UserID, authStatus.Passcode, new X509Certificate2(card.GetKeyEnciphermentCert()), authStatus.Domain);

                                        if (!updateSuccess)
                                        {
                                            ServerComm.AuditLog.AddAudit(AuditMessage.Failed_To_Register_SmartCard, AuditSeverity.PreFail, AuditCategory.System, authStatus.User.UserID, ServerComm.DeviceID, ServerComm.ApplicationNameFriendly, string.Empty);
                                            return new PasscodeChangeStatus(false, PasscodeChangeStatus.PasscodeChangeStatusInfo.InvalidNewPasscode);
                                        }
                                    }
                                    // Unlike AuthenticateUser, this loop has no break, so every
                                    // slot is opened. The last slot named cardName decides
                                    // updatedEncryptedDek.
                                    card.Close();
                                }
                                else
                                {
                                    card.Close();
                                }
                            }
                        }
                    // The value is still null if no slot matched cardName or if encryption failed.
                    if (updatedEncryptedDek == null)
                    {
                        return new PasscodeChangeStatus(false, PasscodeChangeStatus.PasscodeChangeStatusInfo.InvalidPasscodeEmpty);
                    }

                    ServerComm.AuditLog.AddAudit(AuditMessage.Registered_SmartCard, AuditSeverity.Success, AuditCategory.Smartcard, authStatus.User.UserID, ServerComm.DeviceID, ServerComm.ApplicationNameFriendly, "Registered SmartCard");
                    ServerComm.AuditLog.AddAudit(AuditMessage.Authentication_Method_Set_To_SmartCard, AuditSeverity.PreFail, AuditCategory.Smartcard, authStatus.User.UserID, ServerComm.DeviceID, ServerComm.ApplicationNameFriendly, "Authentication method set to SmartCard");

                    // This assignment is written last, so every failure path leaves the user's
                    // existing EncryptedDEK unchanged.
                    authStatus.User.EncryptedDEK = updatedEncryptedDek;

                    return new PasscodeChangeStatus(true);
            }
        }

        /// <summary>
        /// Change the user passcode.
        /// </summary>
        /// <param name="authenticationStatusObject">Authentication status object containing data to authenticate the user.</param>
        /// <param name="newPasscode">New Passcode.</param>
        /// <param name="previousPasscodeData">Previous Passcode Data.</param>
        /// <returns>Passcode change status.</returns>
        protected override PasscodeChangeStatus ChangePasscode(AuthenticationStatus authenticationStatusObject, TMSecureString newPasscode, System.Data.DataSet previousPasscodeData)
        {
            
            // This second wrapper shares the static CACCard with the class's card. Reading the
            // slot name therefore uses the same connection.
            CaldeLor.CaldaVel card = new CaldaVel();
            // The first slot's name is used as both the reader name and the card name.
            string name = (card.SlotList == null || card.SlotList.Count == 0) ? string.Empty : card.GetName(card.SlotList[0]);
            
            // A null new passcode becomes an empty string, which is rejected with
            // InvalidPasscodeEmpty.
            return ChangePasscode(authenticationStatusObject, name, name, newPasscode == null ? string.Empty : newPasscode.ToString());
        }
        #endregion Helper Functions

        
      
    }
}
