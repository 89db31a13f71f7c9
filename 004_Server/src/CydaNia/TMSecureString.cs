using System;

namespace CydaNia
{
    /// <summary>
    /// A passcode or other secret text. It crosses IPC between the service and its clients, so it is serializable;
    /// ToString() gives the text (sign-in hashes user ID + passcode).
    /// </summary>
    [Serializable]
    public class TMSecureString
    {
        private readonly string _value;

        public static readonly TMSecureString Empty = new TMSecureString(string.Empty);

        public TMSecureString(string value)
        {
            _value = value ?? string.Empty;
        }

        public int Length
        {
            get { return _value.Length; }
        }

        public static bool IsNullOrEmpty(TMSecureString value)
        {
            return value == null || value.Length == 0;
        }

        public static TMSecureString Copy(TMSecureString value)
        {
            return value == null ? null : new TMSecureString(value._value);
        }

        public char[] ToCharArray()
        {
            return _value.ToCharArray();
        }

        public bool IsLetterOrDigit(int index)
        {
            return Char.IsLetterOrDigit(_value, index);
        }

        public bool IsNumber(int index)
        {
            return Char.IsNumber(_value, index);
        }

        public bool IsLetter(int index)
        {
            return Char.IsLetter(_value, index);
        }

        public override string ToString()
        {
            return _value;
        }

        public override bool Equals(object obj)
        {
            TMSecureString other = obj as TMSecureString;
            return other != null && other._value == _value;
        }

        public override int GetHashCode()
        {
            return _value.GetHashCode();
        }

        public static bool operator ==(TMSecureString left, TMSecureString right)
        {
            return ReferenceEquals(left, null) ? ReferenceEquals(right, null) : left.Equals(right);
        }

        public static bool operator !=(TMSecureString left, TMSecureString right)
        {
            return !(left == right);
        }
    }
}
