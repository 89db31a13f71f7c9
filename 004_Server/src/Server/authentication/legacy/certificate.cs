/*
 * Authenticates a user by unwrapping their stored data-encryption key (DEK) with the private key
 * of an X.509 certificate, and re-wraps that key under a new certificate on change.
 * AuthenticateUser fills in the domain and calls the base ValidateInput. It then decrypts the
 * user's EncryptedDEK through DecryptViaCertificate and confirms the key with
 * CheckTableSpecialValue before recording a valid or invalid attempt. ChangePasscode encrypts the
 * current DEK through EncryptViaCertificate, registers the new certificate with the server when
 * connected or consults the offline policy otherwise, then stores the new encrypted DEK and a
 * timeout on the user object. Both crypto helpers log any exception and return null, which their
 * callers treat as failure.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using CydaNia.Audit;

namespace CydaNia.Authentication
{
	public class Certificate : Authentication
	{
        /// <summary>
        /// Marks this authenticator as certificate-based; the AuthType set here is passed into the
        /// successful status built at the end of AuthenticateUser.
        /// </summary>
        public Certificate(ServerCommunications serverComm)
            : base(serverComm)
        {
            base.AuthType = AuthenticationStatus.AuthenticationType.Cert;
        }


		public AuthenticationStatus AuthenticateUser(string username, TMSecureString passcode, X509Certificate2 cert, string domain)
		{
            global::LanraLio.UserIdentity userIdObj = Credentials.User.SplitUserIdDomain(username);
            // When the username carries no domain of its own, the domain argument supplies it; a
            // username that already has a domain keeps it and the argument is ignored.
            if (userIdObj.UserDomain.Length == 0)
                userIdObj = new global::LanraLio.UserIdentity(userIdObj.UserId, domain);

            if (cert == null)
            {
                // error, system passes in non-null cert.
                ServerComm.AuditLog.AddAudit(Msgfail,
                                     AuditSeverity.High,
                                     AuditCategory.SecurityViolation,
                                     userIdObj.ToString(),
                                     ServerComm.DeviceID,
									 ServerComm.ApplicationNameFriendly,
									 "");
                return new AuthenticationStatus(false, AuthenticationStatus.AuthenticationStatusInfo.InvalidCertificate);
            }

			// The returned status carries the User, Domain and Passcode reused below; any reason
			// other than ValidCredentials is returned unchanged after the audit entry.
			AuthenticationStatus validateInput = ValidateInput(userIdObj, passcode);
			if (validateInput.Reason != AuthenticationStatus.AuthenticationStatusInfo.ValidCredentials)
			{
				ServerComm.AuditLog.AddAudit(Msgfail,
                                     AuditSeverity.High,
                                     AuditCategory.SecurityViolation,
                                     userIdObj.ToString(),
                                     ServerComm.DeviceID,
				                     ServerComm.ApplicationNameFriendly,
				                     "");
				return validateInput;
			}

            // A null here covers a certificate without a private key, a non-RSA key or a failed
            // decryption; it is reported as InvalidCertificate and, unlike a bad check value, is
            // not counted through InvalidAttempt.
            byte[] DEK = DecryptViaCertificate(cert, validateInput.User.EncryptedDEK);
            if (DEK == null)
            {
                ServerComm.AuditLog.AddAudit(Msgfail, 
                        AuditSeverity.High, 
                        AuditCategory.SecurityViolation,
                        userIdObj.ToString(), 
                        ServerComm.DeviceID,
                        ServerComm.ApplicationNameFriendly,
                        "");

                return new AuthenticationStatus(false, AuthenticationStatus.AuthenticationStatusInfo.InvalidCertificate);
            }

            Cryptography.AesKey theKey = new Cryptography.AesKey(DEK);
            
            // check the somewhat random value to be sure we have gotten our DEK out properly.
            if (validateInput.User.CheckTableSpecialValue(theKey) == false)
            {
                InvalidAttempt(userIdObj);
                return new AuthenticationStatus(false, AuthenticationStatus.AuthenticationStatusInfo.InvalidCredentials);
            }

            ValidAttempt(userIdObj);
            // The status carries the unwrapped key, so the caller can decrypt the user's data with
            // it.
            return new AuthenticationStatus(true, AuthenticationStatus.AuthenticationStatusInfo.LoginSuccessful, theKey, validateInput.User, validateInput.Domain, validateInput.Passcode, this.AuthType);
		}

		public byte[] EncryptViaCertificate(X509Certificate2 x509, byte[] valueToEncrypt)
		{
            try
            {
            X509Certificate2 pubCert;
            pubCert = new X509Certificate2(x509);
            // The cast throws for a non-RSA public key; that exception is caught below and the
            // method returns null.
            System.Security.Cryptography.RSACryptoServiceProvider publicRSA = (System.Security.Cryptography.RSACryptoServiceProvider)(pubCert.PublicKey.Key);
            // The false argument selects PKCS#1 v1.5 padding, which DecryptViaCertificate must
            // match.
            byte[] encryptor = publicRSA.Encrypt(valueToEncrypt, false);
            return encryptor;
            }
            catch (Exception ex) { 
                MATrace.WriteLine(MATrace.LogLevel.Engineering, ex.ToString());
            }
            return null;
		}


		public byte[] DecryptViaCertificate(X509Certificate2 x509, byte[] valueToDecrypt)
		{
            try
            {
                if (!x509.HasPrivateKey)
                {
                    // Thrown only to reach the catch block, so a missing private key is logged and
                    // yields null.
                    throw new ApplicationException("Private key not contained in certificate provided.");
                }

                System.Security.Cryptography.RSACryptoServiceProvider privateRSA = (System.Security.Cryptography.RSACryptoServiceProvider)x509.PrivateKey;
                if (privateRSA == null)
                {
                    return null;
                }
                // Uses the same PKCS#1 v1.5 padding (false) as EncryptViaCertificate; with a
                // different padding, decryption fails.
                byte[] decrypted = privateRSA.Decrypt(valueToDecrypt, false);
                return decrypted;
            }
            catch (Exception ex) {
                MATrace.WriteLine(MATrace.LogLevel.Engineering, ex.ToString());
            }

            return null;
		}

        public PasscodeChangeStatus ChangePasscode(AuthenticationStatus authenticationStatusObject, X509Certificate2 newCert)
        {
            byte[] encryptedDEK = EncryptViaCertificate(newCert, authenticationStatusObject.DEK.Key);

            // Because of short-circuit evaluation, the server connection is attempted only after
            // the DEK was wrapped successfully.
            if (encryptedDEK != null && ServerComm.ConnectToServer())
            {
                // The server receives the new certificate's raw bytes, Base64-encoded, as the new
                // password, authorised by the current passcode; a refusal returns before anything
                // local changes.
                if (!UpdateServerPassword(authenticationStatusObject.User.UserID,
                                 authenticationStatusObject.Passcode,
                                 new TMSecureString(Convert.ToBase64String(newCert.RawData)),
                                 authenticationStatusObject.User.Domain))
                {
                    return new PasscodeChangeStatus(false, PasscodeChangeStatus.PasscodeChangeStatusInfo.ServerDenidedNewPassword);
                }
            }
            else if (encryptedDEK != null)
            {
                Policy.PolicyValueBool allowOffline = (Policy.PolicyValueBool)ServerComm.GetPolicy(Policy.PolicyIndex.COMMON_ALLOWOFFLINEPASSWORDCHANGE_ALL_USER_PASSWORD);
                // The change is blocked only when the policy exists and is false; a missing policy
                // lets the offline change go ahead.
                if (allowOffline != null && allowOffline.Value == false)
                {
                    return new PasscodeChangeStatus(false, PasscodeChangeStatus.PasscodeChangeStatusInfo.DisconnectedPasswordChangeNotAllowed);
                }

            }

            if (encryptedDEK != null)
            {
                PasscodeChangeStatus retVal = new PasscodeChangeStatus(true);
                // Replacing EncryptedDEK means later logins need the new certificate's private key
                // to recover the same DEK.
                authenticationStatusObject.User.EncryptedDEK = encryptedDEK;
                DateTime expirationDateTime;
                try
                {
                    // The timeout is the certificate's expiry plus 45 days; if the expiry string
                    // fails to parse, it becomes three years from now.
                    expirationDateTime = DateTime.Parse(newCert.GetExpirationDateString());
                    expirationDateTime = expirationDateTime.AddDays(45);
                }
                catch (Exception e)
                {
                    MATrace.WriteLine(MATrace.LogLevel.Engineering, e.ToString());
                    expirationDateTime = DateTime.Now.AddYears(3);
                }

                // Only accounts of UserType.User get the new timeout; other user types keep their
                // existing one.
                if (authenticationStatusObject.User.GetUserType() == CydaNia.Credentials.UserType.User)
                {
                    authenticationStatusObject.User.PasswordTimeout = expirationDateTime;
                }
                return retVal;
            }

            // Reached only when EncryptViaCertificate returned null, so no server or local state
            // has changed.
            ServerComm.AuditLog.AddAudit(CydaNia.Audit.AuditMessage.Change_Password_Error, CydaNia.Audit.AuditSeverity.LogOnly, CydaNia.Audit.AuditCategory.LogMessage, global::LanraLio.UserIdentity.ToString(authenticationStatusObject.User.UserID, authenticationStatusObject.User.Domain), ServerComm.DeviceID, ServerComm.ApplicationNameFriendly, "InvalidCert");

            return new PasscodeChangeStatus(false, PasscodeChangeStatus.PasscodeChangeStatusInfo.InvalidCert);
        }

	}
}
