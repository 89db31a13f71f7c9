/*
 * Handles color-code login by reusing the PIN/password flow with its own audit messages and
 * authentication type. Its passcode change checks the new code's format first, then runs the
 * shared change routine, and writes a log-only audit entry on success.
 */
using System.Security.Cryptography.X509Certificates;


namespace CydaNia.Authentication
{
	public class ColorCode : PINPassword
	{
		public ColorCode(ServerCommunications serverComm) : base(serverComm)
		{
			Pwdtype = "Colorcode";
			// Msgfail and Msgsuccess choose the audit messages written for failed and successful
			// color-code logins.
			Msgfail = Audit.AuditMessage.Failed_ColorCode_Login;
			Msgsuccess = Audit.AuditMessage.Successful_ColorCode_Login;

			base.AuthType = AuthenticationStatus.AuthenticationType.ColorCode;
		}


        protected override PasscodeChangeStatus ChangePasscode(AuthenticationStatus authenticationStatusObject, TMSecureString newPasscode, System.Data.DataSet previousPasscodeData)
        {
            PasscodeChangeStatus retVal;
            global::LanraLio.UserIdentity userIdObj = new global::LanraLio.UserIdentity(authenticationStatusObject.User.UserID, authenticationStatusObject.User.Domain);
            // A failing policy status is returned as it is, so ChangePasscodeBase is reached only
            // when the format is valid.
            retVal = CheckPasscodeChangePolicies(userIdObj, authenticationStatusObject.Passcode, newPasscode);
            
            if (!retVal.Success)
            {
                return retVal;
            }
            
			retVal = ChangePasscodeBase(authenticationStatusObject, newPasscode, previousPasscodeData);
            if (retVal.Success)
            {
                // Audited only after a successful change, as a log-only entry naming the user and
                // domain.
                ServerComm.AuditLog.AddAudit(Audit.AuditMessage.Password_Reset_to_ColorCode,
                                     Audit.AuditSeverity.LogOnly,
                                     Audit.AuditCategory.LogMessage,
                                     global::LanraLio.UserIdentity.ToString(authenticationStatusObject.User.UserID,
                                                              authenticationStatusObject.User.Domain),
                                     ServerComm.DeviceID,
									 ServerComm.ApplicationNameFriendly,
                                     "");
            }
			return retVal;
           
        }


        /// <summary>
        /// Replaces the inherited policy check with the format check alone, passing it both the old
        /// and the new code.
        /// </summary>
        protected override PasscodeChangeStatus CheckPasscodeChangePolicies(global::LanraLio.UserIdentity userIdObj, TMSecureString oldPasscode, TMSecureString newPasscode)
        {
            PasscodeChangeStatus retVal;
            retVal = base.IsPasscodeFormatValid(userIdObj, oldPasscode, newPasscode);
            return retVal;
        }

	}

}
