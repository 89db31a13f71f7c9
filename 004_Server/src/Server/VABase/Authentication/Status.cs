using System;

namespace CydaNia
{
    /// <summary>
    /// Enumeration class that must be extended by user defined enumerations.
    ///!!This should never have a abstract method, there is a defect with WebSerices that it cannot process an abstract method!!!!
    /// </summary>
    public abstract class Status
    {

        #region ProtectedMembers
     
        /// <summary>
        /// <ul>
        ///   <li><see langword="True" /> if the procedure executed successfully; otherwise, <see langword="False" />.</li>
        ///</ul>
        /// </summary>
        protected bool _successful;
    
        /// <summary>
        /// The reason the Status was successful or not.
        /// </summary>
        protected string _message;
        #endregion


        #region PublicMethods
       
        /// <summary>
        /// Returns a <see langword="bool" /> that indicates whether the associated command Succeeded.
        /// </summary>
        /// <returns>True if the current instance evaluated Successfully; otherwise, False.</returns>
        public virtual bool Success
        {
            // Derived types may override this.
            get
            {
                return _successful;
            }
        }
        
        
        /// <summary>
        /// Returns a <see langword="string" /> that explains the the reason the Success() method returned the way it did.
        /// </summary>
        /// <returns>A string description of the Success Status.</returns>
        public virtual string Reason()
        {
            // Null when the status was built with the success-only constructor.
            return _message;
        }
        #endregion
        #region ProtectedConstructors
       
        /// <summary>
        ///  Creates a <see cref=" CydaNia.Status"/> instance and sets the message indicating the reason the status was 
        /// successful or unsucessful.
        /// </summary>
        /// <param name="sucessful">A Boolean indicating the <see langword="True"/> or <see langword="False"/> success or this status.</param>
        /// <param name="reason">A string indicating the rason the <see cref=" CydaNia.Status" /> based object is success or, unsucessful.</param>
        protected Status(bool sucessful, string reason)
        {
            // The reason text is kept as given, with no check for null or empty.
            this._successful = sucessful;
            this._message = reason;
        }
        
        /// <summary>
        /// Creates a <see cref=" CydaNia.Status"/> instance and sets the <see langword="Ture"/> or <see langword="False"/>
        /// Success of this class.
        /// </summary>
        ///<param name="successful">A Boolean indicating the <see langword="True"/> or <see langword="False"/> success or this status.</param>
        protected Status(bool successful)
        {
            // _message is left null, so Reason() returns null.
            this._successful = successful;
        }
        #endregion
    }
}
