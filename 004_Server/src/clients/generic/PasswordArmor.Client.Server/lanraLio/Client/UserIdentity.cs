using System;
using CydaNia;

namespace LanraLio
{
    /// <summary>
    /// A user ID together with its domain.
    /// </summary>
    public class UserIdentity
    {
        public string UserId = string.Empty;
        public string UserDomain = string.Empty;

        /// <summary>
        /// Only the domain is normalised; a null userId stays null, and ToString then returns null.
        /// </summary>
        public UserIdentity( string userId, string userDomain )
        {
            UserId = userId;
            UserDomain = userDomain;
            if ( UserDomain == null )
                UserDomain = string.Empty;
        }

        public override string ToString()
        {
            return ToString( UserId, UserDomain );
        }

        /// <summary>
        /// Builds "domain\userId", or just the user ID when there is no domain.
        /// </summary>
        public static string ToString( string userId, string domain )
        {
            if ( userId == null )
                return null;

            string prefix;
            if ( string.IsNullOrEmpty( domain ) )
                prefix = string.Empty;
            else
                prefix = domain + "\\";

            return prefix + userId;
        }

        /// <summary>
        /// Splits "domain\userId" into its user ID and domain.
        /// </summary>
        public static void SplitUserIdDomain( string originalUserId, out string userId, out string domain )
        {
            if ( string.IsNullOrEmpty( originalUserId ) )
            {
                userId = string.Empty;
                domain = string.Empty;
                return;
            }

            try
            {
                string[] parts = originalUserId.Split( new char[] { '\\' } );
                if ( parts.Length == 0 )
                {
                    userId = string.Empty;
                    domain = string.Empty;
                }
                else if ( parts.Length == 1 )
                {
                    userId = parts[ 0 ];
                    domain = string.Empty;
                }
                else
                {
                    // With more than one backslash, only the first two segments are kept: "A\B\C"
                    // gives domain "A" and user ID "B", and "C" is dropped.
                    userId = parts[ 1 ];
                    domain = parts[ 0 ];
                }
            }
            catch ( Exception e )
            {
                userId = string.Empty;
                domain = string.Empty;
                MATrace.WriteLine( MATrace.LogLevel.Engineering, "SplitUserIdDomain() exception: " + e.ToString() );
            }
        }
    }
}
