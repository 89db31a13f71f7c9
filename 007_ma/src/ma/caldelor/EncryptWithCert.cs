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

				int pos = 1;
				ReadDerLength( publicKeyInfo, ref pos );
				pos ++;
				int lengthModulus = ReadDerLength( publicKeyInfo, ref pos );
				if( publicKeyInfo[ pos ] == 0 )
				{
					pos ++;
					lengthModulus --;
				}
				byte[] modulus = new byte[ lengthModulus ];
    
				Array.Copy( publicKeyInfo, pos, modulus, 0, lengthModulus );
				pos += lengthModulus + 1;
    
				int lengthPublicExponent = ReadDerLength( publicKeyInfo, ref pos );
				byte[] publicExponent = new byte[ lengthPublicExponent ];
    
				Array.Copy( publicKeyInfo, pos, publicExponent, 0, lengthPublicExponent );
    
				RSAParameters.Modulus           = modulus;
				RSAParameters.Exponent          = publicExponent;
			}
			catch(Exception)
			{
			}
			return RSAParameters;
		}

		private static int ReadDerLength(byte[] data, ref int pos)
		{
			int length = data[ pos ++ ];
			if( length > 0x7F )
			{
				int count = length & 0x7F;
				length = 0;
				for( int i = 0; i < count; i ++ )
				{
					length = ( length << 8 ) | data[ pos ++ ];
				}
			}
			return length;
		}
		#endregion
	}
}
