namespace CydaNia.Authentication
{
    /// <summary>
    /// Result of an RSA SecurID call (ServerCommunications.RSAOpen, RSAAuthenticateUser, RSANextCode); Reason() is the
    /// text of the RSA server ("Success|...").
    /// </summary>
    public class RsaStatus : Status
    {
        public RsaStatus(bool successful, string reason)
            : base(successful, reason)
        {
        }
    }
}
