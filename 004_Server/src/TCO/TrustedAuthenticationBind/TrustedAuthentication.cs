/*
 * Authenticates a user whose secret is a base64-encoded AES key, such as one from a smartcard,
 * certificate or physical token, in place of a passcode. AuthenticateUser splits the name into
 * user id and domain and runs the base class ValidateInput. It then builds an AesKey from the
 * decoded bytes and accepts the login only if the user's CheckTableSpecialValue confirms that key.
 * A successful status carries the key, user, domain and passcode, which ChangePasscode requires
 * before it stores a new encrypted DEK on the user and audits the change.
 */
using System;
using CydaNia;
using CydaNia.Credentials;
using CydaNia.Authentication;
using CydaNia.Audit;
using CydaNia.Cryptography;
using CydaNia.Policy;
using LanraLio;
using System.DirectoryServices.ActiveDirectory;

namespace CydaNia.Authentication
{
	/// <summary>
	/// An Out of Bound method of authenticating.
	/// </summary>
	public class Passthru : Authentication
	{
		/// <summary>
		/// Every status below that is built with AuthType is tagged as a pass-through login.
		/// </summary>
		public Passthru(ServerCommunications serverComm) : base(serverComm)
		{
			AuthType = AuthenticationStatus.AuthenticationType.PassThru;
		}

		public override AuthenticationStatus AuthenticateUser(string username, TMSecureString DEK)
		{
			global::LanraLio.UserIdentity du = Credentials.User.SplitUserIdDomain(username);
			//WARNING, don't log the User object as it contains a DEK
			if (string.IsNullOrEmpty(du.UserId))
			{
				// An empty user id is audited as a high-severity security violation and rejected
				// before any key is decoded.
				ServerComm.AuditLog.AddAudit(
				Msgfail,
				AuditSeverity.High,
				AuditCategory.SecurityViolation,
				du.ToString(),
				ServerComm.DeviceID,
				ServerComm.ApplicationNameFriendly,
				"");

				return new AuthenticationStatus(false, AuthenticationStatus.AuthenticationStatusInfo.InvalidUsername);
			}
			// Only the User, Domain and Passcode of this result are used below.
			AuthenticationStatus loginAttempt = ValidateInput(du, DEK);
		    // The DEK text is base64; for example, 44 characters ending in one padding sign decode
		    // to 32 bytes of key material.
		    var passkey = Convert.FromBase64String(DEK.ToString());
			AesKey dek;
			
			try
			{
				dek = new AesKey(passkey);
			}
			catch
			{
				// Bytes that AesKey rejects still produce a status with the user details and an
				// empty AesKey, marked as invalid credentials.
				return new AuthenticationStatus(false,  AuthenticationStatus.AuthenticationStatusInfo.InvalidCredentials, new AesKey(), loginAttempt.User, loginAttempt.Domain,  loginAttempt.Passcode, AuthType );
			}

			if (loginAttempt.User.CheckTableSpecialValue(dek))
			{
			    ServerComm.AuditLog.AddAudit(
			        AuditMessage.Successful_Login,
			        AuditSeverity.LogOnly,
			        AuditCategory.LogMessage,
			        du.ToString(),
			        ServerComm.DeviceID,
			        ServerComm.ApplicationNameFriendly,
			        "Smartcard/Certificate/Physical Token Login Successful");

			    // Returning the key, user and passcode is what lets this status pass the checks at
			    // the start of ChangePasscode.
			    return new AuthenticationStatus(true,AuthenticationStatus.AuthenticationStatusInfo.LoginSuccessful, dek, loginAttempt.User, loginAttempt.Domain, loginAttempt.Passcode, AuthType);
			}
			else
				return new AuthenticationStatus(false, AuthenticationStatus.AuthenticationStatusInfo.InvalidCredentials);
		}

		public override PasscodeChangeStatus ChangePasscode(AuthenticationStatus authenticationStatusObject, TMSecureString encryptedDEK)
		{
			// Any failed login, or a missing key, user, passcode or new encrypted DEK, ends the
			// call here with nothing changed.
			if (!authenticationStatusObject.Success() || authenticationStatusObject.DEK == null || authenticationStatusObject.User == null || TMSecureString.IsNullOrEmpty(authenticationStatusObject.Passcode) || TMSecureString.IsNullOrEmpty(encryptedDEK))
			{
				return new PasscodeChangeStatus(false, PasscodeChangeStatus.PasscodeChangeStatusInfo.PasscodeChangeParmsInvalid);
			}

			//It has already been validated so just save the User changed here to write the stored DEK and then we're done
			authenticationStatusObject.User.EncryptedDEK = Convert.FromBase64String(encryptedDEK.ToString());
			// Only UserType.User accounts get a timeout 100 years past the current UTC time; other
			// user types keep their existing timeout.
			if (authenticationStatusObject.User.GetUserType() == CydaNia.Credentials.UserType.User)
			{
				authenticationStatusObject.User.PasswordTimeout = DateTime.UtcNow.AddYears(100);
			}
			ServerComm.AuditLog.AddAudit(
			    AuditMessage.Password_Reset_To_Fixed,
			    AuditSeverity.LogOnly,
			    AuditCategory.LogMessage,
			    UserIdentity.ToString(authenticationStatusObject.User.UserID, authenticationStatusObject.User.Domain),
			    ServerComm.DeviceID,
			    ServerComm.ApplicationNameFriendly,
			    "Using Smartcard/Certificate/Physical Token Authentication");

			return new PasscodeChangeStatus(true);
		}		
	}
}
