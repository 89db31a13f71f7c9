/*
 * Encrypts bytes with the RSA public key from a certificate, giving null instead of throwing.
 */
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using System;

namespace CydaNia
{

	public class EncryptWithCert
	{
		public EncryptWithCert()
		{
		}
		
		public static byte[] Encrypt(X509Certificate x509, byte[] valueToEncrypt)
		{
			try
			{
				RSAParameters pars = GetRSAParametersFromCertificate(x509);
				RSACryptoServiceProvider provider = new RSACryptoServiceProvider();
				provider.ImportParameters(pars);

				// false selects PKCS#1 v1.5 padding rather than OAEP.
				byte[] encryptedData = provider.Encrypt(valueToEncrypt,false);

				return encryptedData;
			}
			catch(Exception)
			{
			}

			return null;

		}	

		#region "Helper Functions"
	
		/// <summary>
		/// Gives empty parameters when the key is not an RSACryptoServiceProvider, so the import in
		/// Encrypt then fails and it returns null.
		/// </summary>
		private static RSAParameters GetRSAParametersFromCertificate(X509Certificate Certificate)
		{
			RSAParameters RSAParameters = new RSAParameters();   
			try
			{
				RSAParameters = ((RSACryptoServiceProvider) new X509Certificate2(Certificate).PublicKey.Key).ExportParameters(false);
			}
			catch(Exception)
			{
			}
			return RSAParameters;
		}

		#endregion
	}
}
