namespace CydaNia.Authentication
{
  public class PasscodeChangeStatus : CydaNia.Status
  {
    public enum PasscodeChangeStatusInfo { InvalidPasscodeEmpty, InvalidNewPasscode, PasscodeChangeParmsInvalid, PasscodeHistoryViolation, PasscodeContainsUserIDViolation,
            MinimumLengthPolicyViolation, ConsecutiveCharPolicyViolation, AlphaCharAllowedPasscodeViolation, NumericCharAllowedPasscodeViolation, SpecialCharAllowedPasscodeViolation,
            RequiredCharPasscodeViolation, RequiredLowerCharPasscodeViolation, RequiredUpperCharPasscodeViolation, RequiredNumericCharPasscodeViolation, RequiredSpecialCharPasscodeViolation,
            NotConnectedToServer, DisconnectedPasswordChangeNotAllowed, ServerDenidedNewPassword, DomainPasscodeChangeFailed, PwdSecurityUnavailable, InvalidCert };

    public PasscodeChangeStatus(bool successful) : base(successful)
    {
    }
    public PasscodeChangeStatus(bool successful, PasscodeChangeStatusInfo reason) : base(successful, reason.ToString())
    {
      Reason = reason;
    }
    public new PasscodeChangeStatusInfo Reason { get; protected set; }
  }
}
