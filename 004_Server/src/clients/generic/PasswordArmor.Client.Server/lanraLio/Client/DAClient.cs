using System;
using CydaNia;
using CydaNia.VELNENORServer;
using CydaNia.VELNENORServer.Internal;
using CydaNia.Cryptography;
using CydaNia.Data.Types;

namespace CydaNia
{
    /// <summary>
    /// Contains result and any available exception in an simple object for caller.
    /// </summary>
    public class ChangeEnterpriseStatus : Status
    {
        /// <summary>
        /// Set only by the constructor that takes an exception; otherwise null.
        /// </summary>
        public Exception exception { get; set; }

        /// <summary>
        /// Left at the enum default when the status-only constructor is used.
        /// </summary>
        public ChangeEnterpriseError error { get; set; }

        /// <summary>
        /// Set only by the constructor that takes server data; otherwise null.
        /// </summary>
        public ServerCommunicationsData serverData { get; set; }

        /// <summary>
        /// Default constructor.  Sets status.
        /// </summary>
        /// <param name="status">Boolean value indicating success or failure.</param>
        public ChangeEnterpriseStatus( bool status )
            : base( status )
        {

        }
        /// <summary>
        ///  Constructor that take a boolean status and error value. 
        /// </summary>
        /// <param name="status"> A boolean value 0 or 1 indicating a successful call to
        ///                       ChangeEntepriseNow(). </param>
        /// <param name="reason"> A type ChangeEnterpriseError indicating the reason of call fails.</param>
        public ChangeEnterpriseStatus( bool status, ChangeEnterpriseError reason )
            : base( status )
        {
            // exception and serverData stay null here.
            error = reason;

        }

        /// <summary>
        ///  Constructor that take a boolean status, error value  and an exception value 
        /// </summary>
        /// <param name="status"> A boolean value 0 or 1 indicating a successful call to
        ///                       ChangeEntepriseNow(). </param>
        /// <param name="reason"> A type ChangeEnterpriseError indicating the reason of call fails.</param>
        /// <param name="e">      An exception </param>        
        public ChangeEnterpriseStatus( bool status, ChangeEnterpriseError reason, Exception e )
            : base( status )
        {
            // serverData stays null here.
            exception = e;
            error = reason;
        }

        /// <summary>
        /// Constructor that take a boolean status, error value  and an ServerCommunicationsData value 
        /// </summary>
        /// <param name="status"> A boolean value 0 or 1 indicating a successful call to
        ///                       ChangeEntepriseNow(). </param>
        /// <param name="reason"> A type ChangeEnterpriseError indicating the reason of call fails.</param>
        /// <param name="data">A ServerCommunicationsData object </param>        
        public ChangeEnterpriseStatus( bool status, ChangeEnterpriseError reason, ServerCommunicationsData data )
            : base( status )
        {
            // exception stays null here.
            serverData = data;
            error = reason;
        }
    }
}
