/*
 * Carries the outcome of an authentication attempt on top of the base success flag: the reason
 * code, the authenticated user, domain, data key, passcode and the type of authentication used.
 * Each constructor passes the success flag to the base class and fills in the rest, leaving
 * unsupplied references null and unsupplied strings and passcodes empty. Callers read the flag
 * back through Success().
 */
namespace CydaNia.Authentication
{
  public class AuthenticationStatus : CydaNia.Status
  {
    /// <summary>
    /// Values count up from InvalidDomain at 0, so LoginSuccessful is 4; a status built without a
    /// reason keeps 0, that is InvalidDomain, even when the login succeeded.
    /// </summary>
    public enum AuthenticationStatusInfo { InvalidDomain = 0, InvalidPasscode, InvalidUsername, DeadManSwitch, LoginSuccessful, InvalidCredentials, AttemptsExceeded, ValidCredentials, InvalidCertificate,
            InvalidNumberOfAnswers, UnableToContactPolicyServer, UnableToAccessSmartCard, NotRegesterdToASmartCard, InvalidPIN, NotPermittedToLogon, CannonicalPassword, MissingUsername, AuthenticationException, RECOVERY_CONSOLE };
    // PassThru when not doing any authenticate other than passThru
    // FixedPassword when doing dom auth but isPin == false, needs to keep going until pin is success
    // Domain when doing dom auth and isPin == true
    // PINPassword when isPin == true, but caller specifically passed FixedPassword
    public enum AuthenticationType { PassThru = 0, FixedPassword = 1, Domain = 2, PINPassword = 3, ColorCode = 4, SmartCard = 5, Cert = 6, RemoteAuth = 7, QuestionAndAnswer, RSA, AUTH_LOCAL };

    /// <summary>
    /// Kept apart from Passcode, and no constructor sets it, so it stays empty until the property
    /// setter is used.
    /// </summary>
    private string _untouchedPasscode = string.Empty;

    /// <summary>
    /// Reason and AuthType are left at their zero defaults here, which are InvalidDomain and
    /// PassThru.
    /// </summary>
    public AuthenticationStatus(bool successfulLogin) : base(successfulLogin)
    {
      DEK = null;
      User = null;
      Domain = string.Empty;
      Passcode = TMSecureString.Empty;
    }
    public AuthenticationStatus(bool successfulLogin, AuthenticationStatusInfo reason) : base(successfulLogin)
    {
      Reason = reason;
      DEK = null;
      User = null;
      Passcode = TMSecureString.Empty;
      Domain = string.Empty;
    }
    public AuthenticationStatus(bool successfulLogin, AuthenticationStatusInfo reason, CydaNia.Cryptography.AesKey dek, CydaNia.Credentials.User user, AuthenticationType authType) : base(successfulLogin)
    {
      User = user;
      DEK = dek;
      Reason = reason;
      Domain = string.Empty;
      Passcode = TMSecureString.Empty;
      AuthType = authType;
    }
    public AuthenticationStatus(bool successfulLogin, AuthenticationStatusInfo reason, CydaNia.Cryptography.AesKey dek, CydaNia.Credentials.User user, string domain, AuthenticationType authType) : base(successfulLogin)
    {
      User = user;
      Domain = domain;
      DEK = dek;
      Reason = reason;
      Domain = domain;
      Passcode = TMSecureString.Empty;
      AuthType = authType;
    }
    /// <summary>
    /// The only overload that stores a caller-supplied passcode; every other one sets Passcode to
    /// TMSecureString.Empty.
    /// </summary>
    public AuthenticationStatus(bool successfulLogin, AuthenticationStatusInfo reason, CydaNia.Cryptography.AesKey dek, CydaNia.Credentials.User user, string domain, TMSecureString passcode, AuthenticationType authType) : base(successfulLogin)
    {
      User = user;
      Domain = domain;
      DEK = dek;
      Reason = reason;
      Passcode = passcode;
      AuthType = authType;
    }
    public string Domain { get; protected set; }
    public CydaNia.Credentials.User User { get; protected set; }
    /// <summary>
    /// Unlike the other properties, any caller can write this one, so the passcode can be replaced
    /// after construction.
    /// </summary>
    public TMSecureString Passcode { get; set; }
    public CydaNia.Cryptography.AesKey DEK { get; protected set; }
    public AuthenticationStatusInfo Reason { get; protected set; }
    public AuthenticationType AuthType { get; protected set; }
    /// <summary>
    /// Reads the flag that the base constructor stored from successfulLogin.
    /// </summary>
    public bool Success() { return _successful; }
    public string UntouchedPasscode
    {
      get { return _untouchedPasscode; }
      set { _untouchedPasscode = value; }
    }
  }
}
