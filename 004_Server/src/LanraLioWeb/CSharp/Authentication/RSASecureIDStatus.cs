/*
 * Holds the outcome of an RSA SecurID login. It adds an RSA-specific state, the server's message,
 * and PIN rules or a system-generated PIN to the base success flag and reason. RSASecurID creates
 * these objects through the constructors and fills the PIN fields with object initializers. For
 * that reason, the PIN setters are public, while State and ACEMessage can only be set from within
 * the class hierarchy.
 */
using CydaNia.Cryptography;
using CydaNia.Credentials;

namespace CydaNia.Authentication
{
    public class RSASecureIDStatus : AuthenticationStatus
    {
        /// <summary>
        /// Backing fields for the PIN properties below; they keep their defaults of null or 0
        /// unless an initializer sets them.
        /// </summary>
        protected string _systemPin;
        protected int _alphanumeric;
        protected int _max;
        protected int _min;

        /// <summary>
        /// SystemPin, ChoosePin, SelectPin and NextCode come from parsing the server reply, and the
        /// two UnableToContact values come from connection failures.
        /// </summary>
        public enum RSAStateInfo
        {
            PinChangeRejected,
            PinChangeAccepted,
            ChoosePin,
            SelectPin,
            SystemPin,
            NextCode,
            UnableToContactAceServer,
            UnableToContactPolicyServer
        };

        #region CONSTRUCTORS

        /// <summary>
        /// Constructors that take no key, user or domain clear them explicitly. Those without a
        /// state argument leave State at its default, PinChangeRejected, because it is the first
        /// enum member.
        /// </summary>
        public RSASecureIDStatus(bool successfulLogin) : base(successfulLogin)
        {
            DEK = null;
            User = null;
            Domain = string.Empty;
            Passcode = TMSecureString.Empty;
        }

        public RSASecureIDStatus(bool successfulLogin, RSAStateInfo state)
            : base(successfulLogin)
        {
            DEK = null;
            User = null;
            Domain = string.Empty;
            Passcode = TMSecureString.Empty;

            State = state;
        }

        public RSASecureIDStatus(bool successfulLogin, RSAStateInfo state, string message)
            : base(successfulLogin)
        {
            DEK = null;
            User = null;
            Domain = string.Empty;
            Passcode = TMSecureString.Empty;

            State = state;
            ACEMessage = message;
        }

        public RSASecureIDStatus(bool successfulLogin, AuthenticationStatusInfo reason)
            : base(successfulLogin, reason)
        {
            DEK = null;
            User = null;
            Passcode = TMSecureString.Empty;
            Domain = string.Empty;
        }

        public RSASecureIDStatus(bool successfulLogin, AuthenticationStatusInfo reason, RSAStateInfo state)
            : base(successfulLogin, reason)
        {
            DEK = null;
            User = null;
            Passcode = TMSecureString.Empty;
            Domain = string.Empty;
            State = state;
        }

        /// <summary>
        /// These overloads pass AuthenticationType.RSA to the base. They clear only the Domain or
        /// Passcode that the base call did not receive.
        /// </summary>
        public RSASecureIDStatus(bool successfulLogin, AuthenticationStatusInfo reason, AesKey dek, User user)
            : base(successfulLogin, reason, dek, user, AuthenticationType.RSA)
        {
            Domain = string.Empty;
            Passcode = TMSecureString.Empty;
        }

        public RSASecureIDStatus(bool successfulLogin, AuthenticationStatusInfo reason, AesKey dek, User user, string domain)
            : base(successfulLogin, reason, dek, user, domain, AuthenticationType.RSA)
        {
            Passcode = TMSecureString.Empty;
        }

        public RSASecureIDStatus(bool successfulLogin, AuthenticationStatusInfo reason, AesKey dek, User user, string domain, TMSecureString passcode)
            : base(successfulLogin, reason, dek, user, domain, passcode, AuthenticationType.RSA)
        {
        }
        #endregion CONSTRUCTORS

        #region PROPERTIES
        /// <summary>
        /// Null unless the constructor that takes a message was used.
        /// </summary>
        public string ACEMessage { get; protected set; }

        public RSAStateInfo State { get; protected set; }

        /// <summary>
        /// Set for the SystemPin and SelectPin states and null otherwise.
        /// </summary>
        public string SystemPin
        {
            get { return _systemPin; }
            set { _systemPin = value; }
        }
      
        /// <summary>
        /// An integer parsed from the server reply rather than a bool, and 0 unless a ChoosePin or
        /// SelectPin state filled it.
        /// </summary>
        public int Alphanumeric
        {
            get { return _alphanumeric; }
            set { _alphanumeric = value; }
        }


        /// <summary>
        /// Together with MinPinLength, this is filled only for the ChoosePin and SelectPin states
        /// and is otherwise 0.
        /// </summary>
        public int MaxPinLength
        {
            get { return _max; }
            set { _max = value; }
        }
        public int MinPinLength
        {
            get { return _min; }
            set { _min = value; }
        }


        #endregion PROPERTIES

    }
}
