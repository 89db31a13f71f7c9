using System;
using System.Security.Cryptography.X509Certificates;


namespace CydaNia
{
    /// <summary>
    /// Wrapper class for the PKCS Certificte. Holds the handle to the PKCS compatible certificate and the x509 certificate.
    /// </summary>
    public class PKCSCertificate
    {
        #region Private Variables

        /// <summary>
        /// X509 Certificate object
        /// </summary>
        private X509Certificate m_Certificate; 

        /// <summary>
        /// Handle to the object
        /// </summary>
        private int m_hObject; 
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="Certificate">X509 Certificate object</param>
        /// <param name="hObject">Handle to the PKCS Certificate object</param>
        public PKCSCertificate(X509Certificate Certificate, int hObject)
        {
            // The certificate is paired with its PKCS object handle. Neither value is checked, and
            // a null certificate is accepted.
            this.m_Certificate = Certificate;
            this.m_hObject = hObject;
        }
        #endregion

        #region Public functions
        /// <summary>
        /// Get the X509 Certificate part
        /// </summary>
        /// <returns>X509 Certificate Object</returns>
        public X509Certificate GetCertificate()
        {
            // The stored reference itself is returned, not a copy.
            return this.m_Certificate;
        }

        /// <summary>
        /// Get the PKCS compatible certificate object handle.
        /// </summary>
        /// <returns>Handle</returns>
        public int GetPKCSHandle()
        {
            // The handle is returned exactly as it was passed to the constructor.
            return this.m_hObject;
        }
        #endregion
    }
}
