/*
 * Two enums with explicit integer values give fixed numbers to authentication kinds and account
 * types.
 */
namespace CydaNia.Credentials
{
    public enum AuthTypes
    {
        FixedPassword = 0,
        SmartCard = 1
    }

    public enum UserType
    {
        User = 0,
        Administrator = 1,
        Device = 2,
        Authenticator = 3,
        Domain = 4,
        Corporate = 5,
        CydaNiaUser = 6
    }

}
