/*
 * Restricts fixed-password logon and passcode changes to passcodes made only of number characters,
 * then hands everything else to FixedPassword.
 */
using System;

namespace CydaNia.Authentication
{
    using global::LanraLio;
    using CydaNia.Audit;
    using CydaNia.Credentials;

    /// <summary>
    /// The idea is basically to use a different passcode type and do a check on the passcode to allow only if 
    /// it consists purely of numbers.
    /// </summary>
    public class PINPassword : FixedPassword
    {
        #region Constructor
        /// <summary>
        /// Overwrites the label, audit messages and type inherited from FixedPassword so the shared
        /// paths audit and report as PIN logons.
        /// </summary>
        public PINPassword(ServerCommunications serverComm)
            : base(serverComm)
        {
            Pwdtype = "Pin";
            Msgfail = AuditMessage.Failed_PIN_Password_Login;
            Msgsuccess = AuditMessage.Successful_PIN_Password_Login;
            AuthType = AuthenticationStatus.AuthenticationType.PINPassword;
        }
        #endregion

		#region Authenticate User
        public override AuthenticationStatus AuthenticateUser(string username, TMSecureString passcode)
		{
		    UserIdentity userIdObj = User.SplitUserIdDomain(username);
            // An empty username is audited and rejected before any lookup or attempt counting.
            if (string.IsNullOrEmpty(username))
		    {
                ServerComm.AuditLog.AddAudit(Msgfail, 
                    AuditSeverity.High, AuditCategory.SecurityViolation, userIdObj.ToString(), ServerComm.DeviceID, ServerComm.ApplicationNameFriendly, "");
		        return new AuthenticationStatus(false, AuthenticationStatus.AuthenticationStatusInfo.InvalidUsername);
		    }
            char[] numPasscode = passcode.ToString().ToCharArray();
            // Any non-number character fails with InvalidPasscode and no attempt is recorded. An
            // empty passcode passes this loop and goes on to the base checks.
            foreach (char c in numPasscode)
                if (!Char.IsNumber(c))
                {
                    ServerComm.AuditLog.AddAudit(Msgfail, 
                        AuditSeverity.High, AuditCategory.SecurityViolation, userIdObj.ToString(), ServerComm.DeviceID, ServerComm.ApplicationNameFriendly, "");
                    return new AuthenticationStatus(false, AuthenticationStatus.AuthenticationStatusInfo.InvalidPasscode);
                }
            // Passes the recombined ID and domain string, which the base splits again.
            return base.AuthenticateUser(userIdObj.ToString(), passcode);
		}

        #endregion

        #region Change Passcode
        /// <summary>
        /// Declared without override, so it hides FixedPassword.ChangePasscodeBase and is reached
        /// through this class's ChangePasscode. The format check runs here and again inside the
        /// base call.
        /// </summary>
        protected PasscodeChangeStatus ChangePasscodeBase(AuthenticationStatus authenticationStatusObject, 
            TMSecureString newPasscode, System.Data.DataSet previousPasscodeData)
		{
			UserIdentity userIdObj = new UserIdentity(authenticationStatusObject.User.UserID,
				authenticationStatusObject.User.Domain);
			PasscodeChangeStatus retStatus = base.IsPasscodeFormatValid(userIdObj, authenticationStatusObject.Passcode, newPasscode);
			if (!retStatus.Success)
				return retStatus;
			
			char[] numPasscode = newPasscode.ToString().ToCharArray();
			// Any non-number character is reported as a required-numeric violation before the
			// shared policy checks run.
			foreach (char c in numPasscode)
			{
				if (!Char.IsNumber(c))
				{
					ServerComm.AuditLog.AddAudit(
						AuditMessage.Change_Password_Error, 
						AuditSeverity.LogOnly, AuditCategory.LogMessage, userIdObj.ToString(), ServerComm.DeviceID, ServerComm.ApplicationNameFriendly, "RequiredNumericCharPasscodeViolation");
					return new PasscodeChangeStatus(false,
						PasscodeChangeStatus.PasscodeChangeStatusInfo.RequiredNumericCharPasscodeViolation);

				}
			}

			// Do the base (Fixed Password strategy) change passcode last
			return base.ChangePasscodeBase(authenticationStatusObject, newPasscode, previousPasscodeData);
		}

        protected override PasscodeChangeStatus ChangePasscode(AuthenticationStatus authenticationStatusObject, 
            TMSecureString newPasscode, System.Data.DataSet previousPasscodeData)
        {
            // On success, one reset-to-PIN entry is written for every user type, replacing
            // FixedPassword's separate user and admin entries.
            PasscodeChangeStatus retStatus = ChangePasscodeBase(authenticationStatusObject, newPasscode, previousPasscodeData);
            if (retStatus.Success)
            {
                ServerComm.AuditLog.AddAudit(
					AuditMessage.Password_Reset_to_PIN,
                    AuditSeverity.LogOnly, AuditCategory.LogMessage, UserIdentity.ToString(authenticationStatusObject.User.UserID, authenticationStatusObject.User.Domain), ServerComm.DeviceID, ServerComm.ApplicationNameFriendly, "");
            }
            return retStatus;
		}
		#endregion

    }
}
