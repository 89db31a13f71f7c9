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

				byte[] encryptedData = provider.Encrypt(valueToEncrypt,false);

				return encryptedData;
			}
			catch(Exception)
			{
			}

			return null;

		}	

		#region "Helper Functions"
	
		private static RSAParameters GetRSAParametersFromCertificate(X509Certificate Certificate)
		{
			RSAParameters RSAParameters = new RSAParameters();   
			try
			{
				byte[] publicKeyInfo = Certificate.GetPublicKey();

				int lengthModulus = publicKeyInfo[ 5 ] - 2 + 1;
				byte[] modulus = new byte[ lengthModulus ];
				int publicKeyPosition = ( publicKeyInfo[ 5 ] - 1 ) - 1;
				int k = 0;
    
				for( ; k <= publicKeyPosition; k ++ )
				{
					modulus[ k ] = publicKeyInfo[ 7 + k ];
				}
    
				int lengthPublicExponent = publicKeyInfo[ 7 + k + 1 ] - 1 + 1;
				byte[] publicExponent = new byte[ lengthPublicExponent ];
				int l = publicKeyInfo[ 7 + k + 1 ] - 1;
    
				for( int m = 0; m <= l; m ++ )
				{
					publicExponent[ m ] = publicKeyInfo[ 7 + k + 1 + 1 + m ];
				}
    
				RSAParameters.Modulus           = modulus;
				RSAParameters.Exponent          = publicExponent;
			}
			catch(Exception)
			{
			}
			return RSAParameters;
		}
		#endregion
	}
}
