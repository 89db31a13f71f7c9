/*
 * Handles fixed-password logon and passcode changes on top of the shared Authentication base,
 * which does the final credential check, attempt counting and passcode change. AuthenticateUser
 * first runs ValidateInput, which calls ValidateInputBase, to resolve the user and screen the
 * input. When the server is connected it then authenticates there while holding a lock on the
 * shared PAFDS dataset. It falls back to local PAF data only when the domain server could not be
 * reached; when offline it checks the passcode locally. Logon results are audited and fed into
 * valid or invalid attempt counting. Passcode changes must pass CheckPasscodeChangePolicies,
 * driven by user or admin policy values, before the base change runs.
 */
using System;
using System.Data;
using LanraLio;
using CydaNia.Policy;
using CydaNia.Audit;
using CydaNia.Data.Types.CommonFramework;
using CydaNia.Credentials;

namespace CydaNia.Authentication
{
	/// <summary>
	/// MOC specific password protocol.
	/// </summary>
	public class FixedPassword : CydaNia.Authentication.Authentication
	{
		#region Constructor
		/// <summary>
		/// Sets the label, audit messages and type that the shared logon paths below read, so a
		/// subclass only needs to overwrite these four values to reuse those paths.
		/// </summary>
		public FixedPassword(ServerCommunications serverComm)
			: base(serverComm)
		{
			Pwdtype = "Fixed";
			Msgfail = AuditMessage.Failed_Fixed_Password_Login;
			Msgsuccess = AuditMessage.Successful_Fixed_Password_Login;
			AuthType = AuthenticationStatus.AuthenticationType.FixedPassword;
		}
		#endregion

		#region Validate Input
		/// <summary>
		/// When the input passes, the returned status has Reason ValidCredentials but a false
		/// success flag; callers branch on Reason, and the real passcode check happens later in
		/// base.AuthenticateUser.
		/// </summary>
		protected override AuthenticationStatus ValidateInput(UserIdentity userIdObj, TMSecureString passcode)
		{
			string paf = string.Empty;
			AuthenticationStatus retStatus = ValidateInputBase(userIdObj, passcode);
			// Every rejection except DeadManSwitch is counted as an invalid attempt before it is
			// returned.
			if (retStatus.Reason != AuthenticationStatus.AuthenticationStatusInfo.ValidCredentials)
			{
				//If the reason is that Server communication was successful but the username is not in the DB, we need this reason for other logic
				if (retStatus.Reason == AuthenticationStatus.AuthenticationStatusInfo.DeadManSwitch)
					return retStatus;

				// A user resolved by the lookup carries its stored ID and domain, so the attempt
				// is charged to that identity rather than to the text as typed.
				if (retStatus.User != null)
				{
					//The return status created in func ValidateInputBase() has a valid username
					InvalidAttempt(new UserIdentity(retStatus.User.UserID, retStatus.User.Domain));
				}
				else
				{
					InvalidAttempt(userIdObj);
				}
				return retStatus;
			}

			//Get the username case sensitive policy to apply to all users that do not have a domain
			PolicyValueBool compareUsername = (PolicyValueBool)ServerComm.GetPolicy(PolicyIndex.COMMON_USERNAMECASESENSITIVE_ALL_USER_PASSWORD);
			// The case-sensitive policy applies only to UserType.User. For example, typed "Bob"
			// against stored "bob" fails here even though the lookup found the user.
			if (compareUsername.Value && retStatus.User.GetUserType() == UserType.User && userIdObj.UserId != retStatus.User.UserID)
			{
				InvalidAttempt(userIdObj);
				return new AuthenticationStatus(false, AuthenticationStatus.AuthenticationStatusInfo.InvalidUsername);
			}

			// Carries the resolved user, the domain and the caller's passcode instance forward for
			// the local check in AuthenticateUser.
			AuthenticationStatus status = new AuthenticationStatus(false,
				AuthenticationStatus.AuthenticationStatusInfo.ValidCredentials, null, retStatus.User, retStatus.Domain, passcode, AuthType);

			//Retain the paf found in PAF file because server updates it and sends it back
			if (!string.IsNullOrEmpty(paf))
			{
				status.UntouchedPasscode = paf;
			}

			return status;
		}
		#endregion

		#region Authentication method
		/// <summary>
		/// Method to set the username and passcodes and call the function to perform the actual task
		/// </summary>
		/// <param name="username"></param>
		/// <param name="passcode"></param>
		/// <returns>True if all goes well</returns>
		public override AuthenticationStatus AuthenticateUser(string username, TMSecureString passcode)
		{
			// This object is later overwritten with server-returned ID and domain on the connected
			// path.
			UserIdentity userIdObj = User.SplitUserIdDomain(username);
			// A separate copy of the passcode is kept so the server, expired-password and PAF
			// paths build their statuses from it rather than from the instance passed through
			// ValidateInput and the server call.
			TMSecureString untouched = TMSecureString.Empty;
			if (passcode != null)
			{
				untouched = TMSecureString.Copy(passcode);
			}

			AuthenticationStatus retStatus = ValidateInput(userIdObj, passcode);
			UserIdentity invalidAttemptUserIdObj = userIdObj;
			// DeadManSwitch is returned before the attempt limit is checked and without any audit
			// here.
			if (retStatus.Reason == AuthenticationStatus.AuthenticationStatusInfo.DeadManSwitch)  //If passcode is the deadman switch here then whole fda is bad
				return retStatus;

			// Lockout is checked before contacting the server, so a locked account never reaches
			// it.
			if (TooManyInvalidAttempts(userIdObj))
			{
				return new AuthenticationStatus(false,
					AuthenticationStatus.AuthenticationStatusInfo.AttemptsExceeded);
			}

			// Unknown or restricted usernames skip the server. Any other reason, including
			// InvalidPasscode from ValidateInput, still gets a server attempt when connected.
			if ((retStatus.Reason != AuthenticationStatus.AuthenticationStatusInfo.InvalidUsername &&
				retStatus.Reason != AuthenticationStatus.AuthenticationStatusInfo.NotPermittedToLogon) &&
				ServerComm.Connected)
			{
				// The lock serializes callers that pass PAFDS to the server and then replace it
				// with the response.
				lock (ServerComm.PAFDS)
				{
					//attempt to authenticate user using the PAF from the server
					ResponseCode authResult = ResponseCode.Success;
					DataSet output;
					// authResult explains a null output and selects the fallback branches below.
					output = ServerComm.AuthenticateUserOnDevice(userIdObj.ToString(), passcode, ServerComm.PAFDS, out authResult);

					//server authentication only sends back null dataset if it got the user data from 
					// an AD domain and authenticated them
					if (output != null)
					{
						// update PAF
						ServerComm.PAFDS = output;

						// try to get the real user id from the server
						User responseUser = ServerComm.GetUser(userIdObj.ToString());
						// A user missing from the refreshed data ends the logon as
						// InvalidUsername, without counting an attempt or writing an audit.
						if (responseUser != null)
						{
							// Adopts the server's spelling of the ID and domain for attempts and
							// audits; an empty server domain keeps the typed one.
							userIdObj.UserId = responseUser.UserID;
							if (!string.IsNullOrEmpty(responseUser.Domain))
							{
								userIdObj.UserDomain = responseUser.Domain;
							}
						}
						else
						{
							return new AuthenticationStatus(false, AuthenticationStatus.AuthenticationStatusInfo.InvalidUsername);
						}

						// now finish server authentication
						AuthenticationStatus status = new AuthenticationStatus(
							true,
							AuthenticationStatus.AuthenticationStatusInfo.ValidCredentials,
							null, responseUser, userIdObj.UserDomain, untouched, AuthType);
						// The base call performs the final passcode check with the untouched copy,
						// and its result decides which attempt and audit follow.
						status = base.AuthenticateUser(status);
						UserIdentity validAttemptUserIdObj = new UserIdentity(status.User.UserID,
							status.User.Domain);
						if (!status.Success())
						{
							InvalidAttempt(validAttemptUserIdObj);
							ServerComm.AuditLog.AddAudit(
								Msgfail,
								AuditSeverity.High, AuditCategory.SecurityViolation, userIdObj.ToString(), ServerComm.DeviceID, ServerComm.ApplicationNameFriendly, "");
						}
						else
						{
							// On success, login info is recorded and the attempt is reported as
							// valid before the LogOnly audit.
							SetSuccessfulLoginInfo(status.User, Pwdtype);
							ValidAttempt(validAttemptUserIdObj);
							ServerComm.AuditLog.AddAudit(
								Msgsuccess,
								AuditSeverity.LogOnly, AuditCategory.LogMessage, userIdObj.ToString(), ServerComm.DeviceID, ServerComm.ApplicationNameFriendly, "");
						}
						return status;
					}
					else if (authResult != ResponseCode.DomainAuthenticatedFailed)
					{
						//password expiration checks ignore domains (done earlier) so we don't expire passwords from outside the MOC
						// NOTE this only handles the case where the domain authentication just failed and wasn't a connection problem etc.
						// the user object won't be found the server response if there's a domain authentication error
						User user = ServerComm.GetUser(userIdObj.ToString());
						// Only users present in the local data reach the expired-password and PAF
						// fallbacks.
						if (user != null)
						{
							// An expired account gets one local check with a blank domain. If that
							// fails, control falls through to the connection check and then to the
							// shared failure handling.
							if (user.PasswordExpired)
							{
								AuthenticationStatus PAFstatus = new AuthenticationStatus(true,
									AuthenticationStatus.AuthenticationStatusInfo.ValidCredentials,
									null, ServerComm.GetUser(userIdObj.ToString()), "", untouched, AuthType);
								PAFstatus = base.AuthenticateUser(PAFstatus);
								if (PAFstatus.Success())
								{
									SetSuccessfulLoginInfo(PAFstatus.User,Pwdtype);
									ValidAttempt(new UserIdentity(PAFstatus.User.UserID,
										PAFstatus.User.Domain));
									ServerComm.AuditLog.AddAudit(
										Msgsuccess,
										AuditSeverity.LogOnly, AuditCategory.LogMessage, userIdObj.ToString(), ServerComm.DeviceID, ServerComm.ApplicationNameFriendly, "");

									return PAFstatus;
								}
							}

							if (authResult == ResponseCode.DomainServerConnectionFailed)
							{
								// A PAF failure does not return here, so the shared failure
								// handling below records the attempt and the audit.
								AuthenticationStatus PAFstatus = AuthenticateUserWithPAF(userIdObj, untouched);
								if (PAFstatus.Success())
								{
									return PAFstatus;
								}
								// purpose of PAF is so that it only works if the server couldn't be contacted,
								// not if the domain account was disabled, etc.
							}
						}
					}

					// otherwise the server authentication failed
					if (ServerComm.GetUser(userIdObj.ToString()) != null)
					{
						// Attempts are counted only for users known locally; a mistyped unknown
						// name adds no count here, but the failure is still audited.
						InvalidAttempt(userIdObj);
					}
					ServerComm.AuditLog.AddAudit(
						Msgfail,
						AuditSeverity.High, AuditCategory.SecurityViolation, userIdObj.ToString(), ServerComm.DeviceID, ServerComm.ApplicationNameFriendly, "");
					// The order of these checks decides which reason wins: lockout first, then
					// machine restriction, then unknown user, and InvalidPasscode only when none
					// of these applies.
					if (TooManyInvalidAttempts(userIdObj))
					{
						return new AuthenticationStatus(false, AuthenticationStatus.AuthenticationStatusInfo.AttemptsExceeded);
					}
					if (authResult == ResponseCode.DomainUserIsRestrictedToMachine)
					{
						return new AuthenticationStatus(false, AuthenticationStatus.AuthenticationStatusInfo.NotPermittedToLogon);
					}
					if (ServerComm.GetUser(userIdObj.ToString()) == null)
					{
						return new AuthenticationStatus(false, AuthenticationStatus.AuthenticationStatusInfo.InvalidUsername);
					}
					return new AuthenticationStatus(false, AuthenticationStatus.AuthenticationStatusInfo.InvalidPasscode);
				}
			}

			// if user and pass were valid but not authenticated then we are here which means there is no user or there is no user with this pass
			if (retStatus.Reason == AuthenticationStatus.AuthenticationStatusInfo.ValidCredentials)
			{
				// Reached only when the server is not connected, because a connected
				// ValidCredentials result returns inside the lock on every path.
				if (TooManyInvalidAttempts(invalidAttemptUserIdObj))
				{
					return new AuthenticationStatus(false, AuthenticationStatus.AuthenticationStatusInfo.AttemptsExceeded);
				}
				// Checks the passcode carried in retStatus against the local data.
				AuthenticationStatus localRetStatus = base.AuthenticateUser(retStatus);

				//if invalid creds and configured for redux do retry
				if (!localRetStatus.Success() && string.IsNullOrEmpty(retStatus.UntouchedPasscode))
				{
					InvalidAttempt(invalidAttemptUserIdObj);
					ServerComm.AuditLog.AddAudit(
						Msgfail,
						AuditSeverity.High, AuditCategory.SecurityViolation, userIdObj.ToString(), ServerComm.DeviceID, ServerComm.ApplicationNameFriendly, "");
					if (TooManyInvalidAttempts(invalidAttemptUserIdObj))
					{
						return new AuthenticationStatus(false, AuthenticationStatus.AuthenticationStatusInfo.AttemptsExceeded);
					}
					return localRetStatus;
				}
				else if (!localRetStatus.Success() && !string.IsNullOrEmpty(retStatus.UntouchedPasscode))
				{
					//if runtime password fails, try reduxPassword
					AuthenticationStatus retryStatus = new AuthenticationStatus(
							true,
							retStatus.Reason, retStatus.DEK,
							retStatus.User,
							retStatus.Domain,
							untouched, AuthType);
					localRetStatus = base.AuthenticateUser(retryStatus);
					if (!localRetStatus.Success())
					{
						InvalidAttempt(invalidAttemptUserIdObj);
						ServerComm.AuditLog.AddAudit(
							Msgfail,
							AuditSeverity.High, AuditCategory.SecurityViolation, userIdObj.ToString(), ServerComm.DeviceID, ServerComm.ApplicationNameFriendly, "");
						if (TooManyInvalidAttempts(invalidAttemptUserIdObj))
						{
							return new AuthenticationStatus(false, AuthenticationStatus.AuthenticationStatusInfo.AttemptsExceeded);
						}
						return localRetStatus;
					}
				}
				// Reached after a first-try success or a successful retry.
				SetSuccessfulLoginInfo(localRetStatus.User, Pwdtype);
				ValidAttempt(invalidAttemptUserIdObj);
				ServerComm.AuditLog.AddAudit(
								Msgsuccess,
								AuditSeverity.LogOnly, AuditCategory.LogMessage, userIdObj.ToString(), ServerComm.DeviceID, ServerComm.ApplicationNameFriendly, "");
				return localRetStatus;
			}
			else if (retStatus.Reason != AuthenticationStatus.AuthenticationStatusInfo.InvalidUsername &&
				retStatus.Reason != AuthenticationStatus.AuthenticationStatusInfo.NotPermittedToLogon)
			{
				//When comparing the allowed attempts the username has not been set the this is passed in,
					//So if the username is not known and is invalid then the same count is kept for each
					//different Unkown user.
				if (TooManyInvalidAttempts(invalidAttemptUserIdObj))
				{
					return new AuthenticationStatus(false, AuthenticationStatus.AuthenticationStatusInfo.AttemptsExceeded);
				}
				// other errors such as DB not found etc cannot be retried
				ServerComm.AuditLog.AddAudit(
				Msgfail,
				AuditSeverity.High, AuditCategory.SecurityViolation, userIdObj.ToString(), ServerComm.DeviceID, ServerComm.ApplicationNameFriendly, "");
				// Returned as-is without a new attempt count, because ValidateInput already
				// charged it. For example, an over-long passcode while offline ends here as
				// InvalidPasscode.
				return retStatus;
			}
			else
			{
				//When comparing the allowed attempts the username has not been set the this is passed in,
				//So if the username is not known and is invalid then the same count is kept for each
				//different Unkown user.
				if (TooManyInvalidAttempts(userIdObj))
				{
					return new AuthenticationStatus(false, AuthenticationStatus.AuthenticationStatusInfo.AttemptsExceeded);
				}
				// other errors such as DB not found etc cannot be retried
				ServerComm.AuditLog.AddAudit(
				Msgfail,
				AuditSeverity.High, AuditCategory.SecurityViolation, userIdObj.ToString(), ServerComm.DeviceID, ServerComm.ApplicationNameFriendly, "");
				// Unknown or restricted usernames end here; ValidateInput has already charged the
				// attempt to the typed identity.
				return retStatus;
			}
		}
		#endregion

		#region enforce invalid password attempts
		/// <summary>
		/// Helper function to generate common base authenticationstatus object for all PasswordTypes
		/// </summary>
		/// <param name="userIdObj"></param>
		/// <param name="passcode"></param>
		/// <returns></returns>
		private AuthenticationStatus ValidateInputBase(UserIdentity userIdObj, TMSecureString passcode)
		{
			// User IDs must be 1 to 255 characters, and this is checked before any lookup.
			if (string.IsNullOrEmpty(userIdObj.UserId) || userIdObj.UserId.Length > 255)
			{
				return new AuthenticationStatus(false, AuthenticationStatus.AuthenticationStatusInfo.InvalidUsername);
			}

			string paf = string.Empty;
			// A user not in the local data is authenticated against the server and then looked up
			// again. If that second lookup is still null, the status below carries a null user.
			User returnedUser = ServerComm.GetUser(userIdObj.ToString());
			if (returnedUser == null)
			{
				AuthenticationStatus tmp = AuthenticateUserToServer(userIdObj, passcode);
				if (!tmp.Success())
				{
					// Only NotPermittedToLogon is passed through; any other server failure is
					// reported as InvalidUsername.
					if (tmp.Reason == AuthenticationStatus.AuthenticationStatusInfo.NotPermittedToLogon)
					{
						return new AuthenticationStatus(false,
											 AuthenticationStatus.AuthenticationStatusInfo.NotPermittedToLogon);
					}
					return new AuthenticationStatus(false, AuthenticationStatus.AuthenticationStatusInfo.InvalidUsername);
				}
				returnedUser = ServerComm.GetUser(userIdObj.ToString());
			}
			if (string.IsNullOrEmpty(paf))
			{
				// paf falls back to the typed domain and becomes the Domain of the returned
				// status.
				paf = userIdObj.UserDomain;
			}
			// The passcode is checked after the user lookup, so a bad passcode for an unknown user
			// can still trigger a server attempt.
			if (passcode == null || passcode.Length > 255)
			{
				return new AuthenticationStatus(false,
					AuthenticationStatus.AuthenticationStatusInfo.InvalidPasscode);
			}

			// if passcode is the deadman switch passcode, return error
			if (IsDeadMan(passcode))
				return new AuthenticationStatus(true, AuthenticationStatus.AuthenticationStatusInfo.DeadManSwitch);

			//user is not Null and password is valid, send back to the caller.
			return new AuthenticationStatus(false,
				AuthenticationStatus.AuthenticationStatusInfo.ValidCredentials,
				null, returnedUser, paf, passcode, AuthType);
		}
		#endregion

		#region Server_off
		/// <summary>
		/// Called only when the domain server connection failed. It refreshes the PAF data,
		/// re-resolves the user and checks the untouched passcode locally with a blank domain.
		/// </summary>
		private AuthenticationStatus AuthenticateUserWithPAF(UserIdentity userIdObj, TMSecureString untouched)
		{
			// Firstly, always try to re-authenticate and get updates from server as long as it's connected
			ServerComm.UpdatePAFDataFromServer();

			User returnedUser = ServerComm.GetUser(userIdObj.ToString());
			if (returnedUser != null)
			{
				AuthenticationStatus retStatus = new AuthenticationStatus(true,
					AuthenticationStatus.AuthenticationStatusInfo.ValidCredentials,
					null, returnedUser, "", untouched, AuthType);
				// The identity is captured before base.AuthenticateUser replaces retStatus.
				UserIdentity userIdUpdateAttempts = new UserIdentity(retStatus.User.UserID,
					retStatus.User.Domain);
				retStatus = base.AuthenticateUser(retStatus);
				if (retStatus.Success())
				{
					SetSuccessfulLoginInfo(retStatus.User, Pwdtype);
					ValidAttempt(userIdUpdateAttempts);
					ServerComm.AuditLog.AddAudit(
					Msgsuccess,
					AuditSeverity.LogOnly, AuditCategory.LogMessage, userIdObj.ToString(), ServerComm.DeviceID, ServerComm.ApplicationNameFriendly, "");
					return retStatus;
				}
				else
				{
					// Failure returns InvalidPasscode with no attempt or audit here; the caller's
					// shared failure path records both.
					return new AuthenticationStatus(false, AuthenticationStatus.AuthenticationStatusInfo.InvalidPasscode);	
				}
			}
			else
			{
				return new AuthenticationStatus(false, AuthenticationStatus.AuthenticationStatusInfo.InvalidUsername);
			}
		}
		#endregion

		#region ChangePasscode
		/// <summary>
		/// Runs the policy checks against the old and new passcodes before the base change;
		/// PINPassword calls this after its own digit check.
		/// </summary>
		protected PasscodeChangeStatus ChangePasscodeBase(AuthenticationStatus authenticationStatusObject,
			TMSecureString newPasscode, DataSet previousPasscodeData)
		{
			PasscodeChangeStatus retStatus = CheckPasscodeChangePolicies
			(
				new UserIdentity(authenticationStatusObject.User.UserID,
				authenticationStatusObject.User.Domain),
				authenticationStatusObject.Passcode, newPasscode
			);
			if (!retStatus.Success)
				return retStatus;

			// Do the base (PrimaryPassword strategy) change passcode last
			return base.ChangePasscode(authenticationStatusObject, newPasscode, previousPasscodeData);
		}
		protected override PasscodeChangeStatus ChangePasscode(AuthenticationStatus authenticationStatusObject,
			TMSecureString newPasscode, DataSet previousPasscodeData)
		{
			PasscodeChangeStatus retStatus = ChangePasscodeBase(authenticationStatusObject, newPasscode, previousPasscodeData);
			if (retStatus.Success)
			{
				// Plain users get a reset-to-fixed entry. Any other user type gets an admin reset
				// entry that names the user ID in its detail text.
				if (authenticationStatusObject.User.GetUserType() == UserType.User)
				{
					ServerComm.AuditLog.AddAudit(
						AuditMessage.Password_Reset_To_Fixed,
						AuditSeverity.LogOnly, AuditCategory.LogMessage, UserIdentity.ToString(authenticationStatusObject.User.UserID, authenticationStatusObject.User.Domain), ServerComm.DeviceID, ServerComm.ApplicationNameFriendly, "");
				}
				else
				{
					ServerComm.AuditLog.AddAudit(
						AuditMessage.Admin_Password_Reset,
						AuditSeverity.LogOnly, AuditCategory.LogMessage, UserIdentity.ToString(authenticationStatusObject.User.UserID, authenticationStatusObject.User.Domain), ServerComm.DeviceID, ServerComm.ApplicationNameFriendly,
						"Password reset for user = " + authenticationStatusObject.User.UserID);
				}
			}
			return retStatus;
		}
		#endregion

		#region Authentication policy checks
		/// <summary>
		/// Runs only the policy checks for a proposed passcode, with an empty old passcode, and
		/// changes nothing.
		/// </summary>
		public PasscodeChangeStatus IsSimpleFixedPasscodeValid(string username, TMSecureString passcode)
		{
			//Check the username
			UserIdentity userIdObj = User.SplitUserIdDomain(username);

			return CheckPasscodeChangePolicies
			(
				userIdObj,
				new TMSecureString(""), passcode
			);
		}

		/// <summary>
		/// Checks run in a fixed order, and the first violation is audited with its status name as
		/// detail text and then returned.
		/// </summary>
		protected virtual PasscodeChangeStatus CheckPasscodeChangePolicies(UserIdentity userIdObj, TMSecureString oldPasscode, TMSecureString newPasscode)
		{
			// Validate passcode format
			PasscodeChangeStatus retStatus = base.IsPasscodeFormatValid(userIdObj, oldPasscode, newPasscode);
			if (!retStatus.Success)
				return retStatus;

			bool valueNumeric = false;
			bool valueLetter = false;
			bool valueSpecial = false;

			// User and admin accounts read separate policy entries for every check below.
			PolicyValueMultipleSelect value = null;
			User user = ServerComm.GetUser(userIdObj.ToString());
			if (user.GetUserType() == UserType.User)
				value = ((PolicyValueMultipleSelect)ServerComm.GetPolicy(PolicyIndex.COMMON_ALLOWEDCHARACTERTYPES_ALL_USER_PASSWORD));
			else
				value = ((PolicyValueMultipleSelect)ServerComm.GetPolicy(PolicyIndex.COMMON_ALLOWEDCHARACTERTYPES_ALL_ADMIN_PASSWORD));

			if (value != null)
			{
				// Entry names are matched case-insensitively, and unknown names are ignored. If
				// the policy is null all three flags stay false, so the required-count checks for
				// specials, numbers and letters below are all skipped.
				foreach (string s in value.Value)
				{
					if (s.ToLowerInvariant() == "numeric")
						valueNumeric = true;
					if (s.ToLowerInvariant() == "alpha")
						valueLetter = true;
					if (s.ToLowerInvariant() == "special")
						valueSpecial = true;
				}

				//chekc Allowed Char Types Constraints
				if (!valueNumeric)
				{
					// When numeric is not allowed, any digit is rejected; for example, "abc1"
					// fails on '1'.
					char[] numPasscode = newPasscode.ToString().ToCharArray();
					foreach (char c in numPasscode)
					{
						if (char.IsNumber(c))
						{
							ServerComm.AuditLog.AddAudit(
								AuditMessage.Change_Password_Error,
								AuditSeverity.LogOnly, AuditCategory.LogMessage, userIdObj.ToString(), ServerComm.DeviceID, ServerComm.ApplicationNameFriendly, "NumericCharAllowedPasscodeViolation");
							return new PasscodeChangeStatus(false,
								PasscodeChangeStatus.PasscodeChangeStatusInfo.NumericCharAllowedPasscodeViolation);
						}
					}
				}

				if (!valueLetter)
				{
					char[] AlphaPasscode = newPasscode.ToString().ToCharArray();
					foreach (char c in AlphaPasscode)
					{
						if (char.IsLetter(c))
						{
							ServerComm.AuditLog.AddAudit(
								AuditMessage.Change_Password_Error,
								AuditSeverity.LogOnly, AuditCategory.LogMessage, userIdObj.ToString(), ServerComm.DeviceID, ServerComm.ApplicationNameFriendly, "AlphaCharAllowedPasscodeViolation");
							return new PasscodeChangeStatus(false,
								PasscodeChangeStatus.PasscodeChangeStatusInfo.AlphaCharAllowedPasscodeViolation);
						}
					}
				}

				if (!valueSpecial)
				{
					char[] SpecialPasscode = newPasscode.ToString().ToCharArray();
					// Any character that is neither a number nor a letter counts as special. For
					// "ab1!", value2 ends at 3 and 4 - 3 = 1 > 0, so the passcode is rejected.
					int value2 = 0;
					foreach (char c in SpecialPasscode)
					{
						if (char.IsNumber(c))
						{
							value2 = value2 + 1;
						}
						if (char.IsLetter(c))
						{
							value2 = value2 + 1;
						}
					}
					if ((newPasscode.Length - value2) > 0)
					{
						ServerComm.AuditLog.AddAudit(
							AuditMessage.Change_Password_Error,
							AuditSeverity.LogOnly, AuditCategory.LogMessage, userIdObj.ToString(), ServerComm.DeviceID, ServerComm.ApplicationNameFriendly, "SpecialCharAllowedPasscodeViolation");
						return new PasscodeChangeStatus(false,
							PasscodeChangeStatus.PasscodeChangeStatusInfo.SpecialCharAllowedPasscodeViolation);
					}
				}
			}

			PolicyValueInt value1;

			if (user.GetUserType() == UserType.User)
				value1 = ((PolicyValueInt)ServerComm.GetPolicy(PolicyIndex.COMMON_REQUIREHOWMANYSPECIALS_ALL_USER_PASSWORD));
			else
				value1 = ((PolicyValueInt)ServerComm.GetPolicy(PolicyIndex.COMMON_REQUIREHOWMANYSPECIALS_ALL_ADMIN_PASSWORD));

			if (value1 != null)
			{
				// The required-special count applies only when specials are allowed, and never to
				// PINPassword or ColorCode instances.
				if (valueSpecial && FailedRequiredSpecials(newPasscode, value1.Value) && !(this is PINPassword) && !(this is ColorCode))
				{
					ServerComm.AuditLog.AddAudit(
						AuditMessage.Change_Password_Error,
						AuditSeverity.LogOnly, AuditCategory.LogMessage, userIdObj.ToString(), ServerComm.DeviceID, ServerComm.ApplicationNameFriendly, "RequiredSpecialCharPasscodeViolation");
					return new PasscodeChangeStatus(false,
						PasscodeChangeStatus.PasscodeChangeStatusInfo.RequiredSpecialCharPasscodeViolation);
				}
			}

			if (user.GetUserType() == UserType.User)
				value1 = ((PolicyValueInt)ServerComm.GetPolicy(PolicyIndex.COMMON_REQUIREHOWMANYNUMBERS_ALL_USER_PASSWORD));
			else
				value1 = ((PolicyValueInt)ServerComm.GetPolicy(PolicyIndex.COMMON_REQUIREHOWMANYNUMBERS_ALL_ADMIN_PASSWORD));

			if (value1 != null)
			{
				// The required-number count excludes only ColorCode, so PINPassword is still held
				// to it.
				if (valueNumeric && FailedRequiredNumbers(newPasscode, value1.Value) && !(this is ColorCode))
				{
					ServerComm.AuditLog.AddAudit(
						AuditMessage.Change_Password_Error,
						AuditSeverity.LogOnly, AuditCategory.LogMessage, userIdObj.ToString(), ServerComm.DeviceID, ServerComm.ApplicationNameFriendly, "RequiredNumericCharPasscodeViolation");
					return new PasscodeChangeStatus(false,
						PasscodeChangeStatus.PasscodeChangeStatusInfo.RequiredNumericCharPasscodeViolation);
				}
			}

			// The letter, upper and lower counts are enforced only when letters are allowed.
			if (valueLetter)
			{
				if (user.GetUserType() == UserType.User)
					value1 = ((PolicyValueInt)ServerComm.GetPolicy(PolicyIndex.COMMON_REQUIREHOWMANYCHARS_ALL_USER_PASSWORD));
				else
					value1 = ((PolicyValueInt)ServerComm.GetPolicy(PolicyIndex.COMMON_REQUIREHOWMANYCHARS_ALL_ADMIN_PASSWORD));

				if (value1 != null)
				{
					if (FailedRequiredChars(newPasscode, value1.Value) && !(this is PINPassword) && !(this is ColorCode))
					{
						ServerComm.AuditLog.AddAudit(
							AuditMessage.Change_Password_Error,
							AuditSeverity.LogOnly, AuditCategory.LogMessage, userIdObj.ToString(), ServerComm.DeviceID, ServerComm.ApplicationNameFriendly, "RequiredCharPasscodeViolation");
						return new PasscodeChangeStatus(false,
							PasscodeChangeStatus.PasscodeChangeStatusInfo.RequiredCharPasscodeViolation);
					}
				}

				if (user.GetUserType() == UserType.User)
					value1 = ((PolicyValueInt)ServerComm.GetPolicy(PolicyIndex.COMMON_REQUIREHOWMANYUPPERS_ALL_USER_PASSWORD));
				else
					value1 = ((PolicyValueInt)ServerComm.GetPolicy(PolicyIndex.COMMON_REQUIREHOWMANYUPPERS_ALL_ADMIN_PASSWORD));
				if (value1 != null)
				{
					if (FailedRequiredUpperChars(newPasscode, value1.Value) && !(this is PINPassword) && !(this is ColorCode))
					{
						ServerComm.AuditLog.AddAudit(
							AuditMessage.Change_Password_Error,
							AuditSeverity.LogOnly, AuditCategory.LogMessage, userIdObj.ToString(), ServerComm.DeviceID, ServerComm.ApplicationNameFriendly, "RequiredUpperCharPasscodeViolation");
						return new PasscodeChangeStatus(false,
							PasscodeChangeStatus.PasscodeChangeStatusInfo.RequiredUpperCharPasscodeViolation);
					}
				}

				if (user.GetUserType() == UserType.User)
					value1 = ((PolicyValueInt)ServerComm.GetPolicy(PolicyIndex.COMMON_REQUIREHOWMANYLOWERS_ALL_USER_PASSWORD));
				else
					value1 = ((PolicyValueInt)ServerComm.GetPolicy(PolicyIndex.COMMON_REQUIREHOWMANYLOWERS_ALL_ADMIN_PASSWORD));

				if (value1 != null)
				{
					if (FailedRequiredLowerChars(newPasscode, value1.Value) && !(this is PINPassword) && !(this is ColorCode))
					{
						ServerComm.AuditLog.AddAudit(
							AuditMessage.Change_Password_Error,
							AuditSeverity.LogOnly, AuditCategory.LogMessage, userIdObj.ToString(), ServerComm.DeviceID, ServerComm.ApplicationNameFriendly, "RequiredLowerCharPasscodeViolation");
						return new PasscodeChangeStatus(false,
							PasscodeChangeStatus.PasscodeChangeStatusInfo.RequiredLowerCharPasscodeViolation);
					}
				}
			}

			// checking the valid policies passed
			return new PasscodeChangeStatus(true);
		}

		/// <summary>
		/// Counts letters that lowercasing leaves unchanged and stops once the required count is
		/// reached; zero requires nothing. For "aBc" with 2 required, 'a' and 'c' count and it
		/// passes; with 3 required, the loop ends and it fails.
		/// </summary>
		private bool FailedRequiredLowerChars(TMSecureString newPasscode, int numerOfLowers)
		{
			int count = 0;
			string tmppass = newPasscode.ToString().ToLowerInvariant();
			if (numerOfLowers == 0)
			{
				return false;
			}
			string passcode = newPasscode.ToString();
			for (int i = 0; i < passcode.Length; i++)
			{
				if (tmppass[i] == passcode[i])
				{
					if (Char.IsLetter(passcode, i))
					{
						count++;
						if (count == numerOfLowers)
						{
							return false;
						}
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Uppercase counterpart of FailedRequiredLowerChars; for example, "ABc" meets 2 required
		/// uppers at 'B'.
		/// </summary>
		private bool FailedRequiredUpperChars(TMSecureString SSnewPasscode, int numerOfUppers)
		{
			int count = 0;
			string tmppass = SSnewPasscode.ToString().ToUpperInvariant();
			if (numerOfUppers == 0)
			{
				return false;
			}

			for (int i = 0; i < SSnewPasscode.Length; i++)
			{
				string passcode = SSnewPasscode.ToString();
				if (tmppass[i] == passcode[i])
				{
					if (Char.IsLetter(passcode, i))
					{
						count++;
						if (count == numerOfUppers)
						{
							return false;
						}
					}
				}
			}
			return true;
		}

		#endregion //policy checks
	}
}
