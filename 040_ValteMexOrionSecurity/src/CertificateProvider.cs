/*
 * Supplies the certificate from CryptoHelper.GetCertificate, either directly or with retries that
 * wait 15 seconds after each CertificateNotFoundException.
 */
using System.Security.Cryptography.X509Certificates;
using System.Threading;

namespace ValteMex.Orion.Security
{
	public class OrionCertificateProvider : ICertificateProvider
	{
		public X509Certificate2 GetCertificate()
		{
			return CryptoHelper.GetCertificate();
		}
	}

	public class OrionCertificateProviderWithRetry : ICertificateProvider
	{
		public X509Certificate2 GetCertificate()
		{
			int number = 0;
			for (;;)
			{
				try
				{
					return CryptoHelper.GetCertificate();
				}
				catch (CertificateNotFoundException)
				{
					// The fourth failure rethrows, giving four attempts and three waits in all.
					if (++number > 3)
					{
						throw;
					}

					Thread.Sleep(15000);
				}
			}
		}
	}
}
