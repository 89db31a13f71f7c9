/*
 * Authenticates a user against an RSA server through the shared server connection, with either a
 * normal passcode or a next tokencode. Each attempt connects, opens RSA for the user id, sends the
 * passcode, and on failure parses the pipe-delimited reason into a status that tells the caller to
 * accept a system PIN, choose a PIN or wait for the next tokencode. Only a successful RSA step
 * goes on to the base class authentication with the full user identity.
 */
using LanraLio;
using CydaNia;
using CydaNia.Cryptography;

namespace CydaNia.Authentication
{
    public class RSASecurID : Authentication
    {
        public RSASecurID(ServerCommunications serverComm)
            : base(serverComm) 
        {
            AuthType = AuthenticationStatus.AuthenticationType.RSA;
        }

        /// <summary>
        /// Used after a NextCode status; a username without a domain part takes the supplied
        /// domain, while one that already names a domain keeps it.
        /// </summary>
        public AuthenticationStatus AuthenticateUserWithNextPassCode(string username, TMSecureString passcode, string domain) 
        {
            UserIdentity userIdObj = CydaNia.Credentials.User.SplitUserIdDomain(username);
            if (userIdObj.UserDomain.Length == 0)
                userIdObj = new UserIdentity(userIdObj.UserId, domain);
            return AuthenticateUser(userIdObj , passcode, true);            
        }

        public override AuthenticationStatus AuthenticateUser(string username, TMSecureString passcode)
        {
            UserIdentity userIdObj = CydaNia.Credentials.User.SplitUserIdDomain(username);
            return AuthenticateUser(userIdObj, passcode, false);
        }

        protected AuthenticationStatus AuthenticateUser(UserIdentity userIdObj, TMSecureString passcode, bool NextPassCode)
        {
            // An unreachable policy server is reported before any RSA call is made.
            if (ServerComm.ConnectToServer() == false)
                return new RSASecureIDStatus(false, AuthenticationStatus.AuthenticationStatusInfo.UnableToContactPolicyServer, RSASecureIDStatus.RSAStateInfo.UnableToContactPolicyServer);

            RsaStatus status = ServerComm.RSAOpen(userIdObj.UserId);
            if (!status.Success)
                return new RSASecureIDStatus(false, RSASecureIDStatus.RSAStateInfo.UnableToContactAceServer);

            // When NextPassCode is true, the passcode is sent as the next tokencode instead of as
            // a normal passcode.
            if (NextPassCode == false)
                status = ServerComm.RSAAuthenticateUser(userIdObj.UserId, passcode);
            else
                status = ServerComm.RSANextCode(userIdObj.UserId, passcode);

            if (!status.Success)
            {                
                // The capturing group keeps each pipe in the split result, so fields sit at even
                // indexes: the reason "Success|CHOOSEPIN|x|1|8|4" gives args[2] "CHOOSEPIN",
                // args[6] "1", args[8] "8" and args[10] "4".
                System.Text.RegularExpressions.Regex r = new System.Text.RegularExpressions.Regex("(\\|)", System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.CultureInvariant);
                string[] args = r.Split(status.Reason());

                // A failed status whose reason starts with Success carries an RSA challenge rather
                // than a plain rejection.
                if (args[0] == "Success")
                {
                    switch (args[2])
                    {
                        case "SYSTEMPIN":
                            // RSA Server wants us to use this system generated PIN
                            string RSAPin = args[4];
                            return new RSASecureIDStatus(false, RSASecureIDStatus.RSAStateInfo.SystemPin, "Accept system generated pin: " + RSAPin) { SystemPin = RSAPin };
                        case "CHOOSEPIN":
                            // int.Parse throws a FormatException if any of these fields is not a
                            // whole number.
                            int Alpha = int.Parse(args[6]);
                            int MaxPinLength = int.Parse(args[8]);
                            int MinPinLength = int.Parse(args[10]);
                            return new RSASecureIDStatus(false, RSASecureIDStatus.RSAStateInfo.ChoosePin, "Either you don't have a PIN yet or security policy requires a PIN change.") { MaxPinLength = MaxPinLength, MinPinLength = MinPinLength, Alphanumeric = Alpha };
                        case "SELECTPIN":
                            string pin = args[4];
                            int AlphaS = int.Parse(args[6]);
                            int MaxPinS = int.Parse(args[8]);
                            int MinPinS = int.Parse(args[10]);
                            return new RSASecureIDStatus(false, RSASecureIDStatus.RSAStateInfo.SelectPin, "Accept system generated pin: " + pin) { MaxPinLength = MaxPinS, MinPinLength = MinPinS, Alphanumeric = AlphaS, SystemPin = pin };
                        case "NEXTCODE":
                            return new RSASecureIDStatus(false, RSASecureIDStatus.RSAStateInfo.NextCode, "Please wait for the tokencode to change, then enter a new Passcode (Pin+Tokencode)");
                        default:
                            break;
                    }

                    // Unknown challenge names are only logged, then end in the plain failure
                    // below.
                    MATrace.WriteLine(MATrace.LogLevel.Support, "The RSA system returned a message of : " + args[2]);
                }

                return new RSASecureIDStatus(false);
            }
            else
            {
                // CALL BASE CLASS
                return base.AuthenticateUser(userIdObj.ToString(), passcode);
            }
        }

    }
}
