using System;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel.Description;
using System.ServiceModel.Security;
using ValteMex.Orion.Security;

namespace ValteMex.Orion.Channels.Security
{
	public static class WcfSecurityExtensions
	{
		/// <summary>
		/// Authenticates the client with the Orion certificate and accepts only a service presenting that same certificate.
		/// </summary>
		public static void ConfigureCertificateAuthentication(this ClientCredentials credentials)
		{
			credentials.ConfigureCertificateAuthentication(new OrionCertificateProvider());
		}

		/// <summary>
		/// Authenticates the client with the provider's certificate and accepts only a service presenting that same certificate.
		/// </summary>
		public static void ConfigureCertificateAuthentication(this ClientCredentials credentials, ICertificateProvider certificateProvider)
		{
			if (credentials == null)
				throw new ArgumentNullException(nameof(credentials));
			if (certificateProvider == null)
				throw new ArgumentNullException(nameof(certificateProvider));

			credentials.ClientCertificate.Certificate = certificateProvider.GetCertificate();
			var authentication = credentials.ServiceCertificate.Authentication;
			authentication.CertificateValidationMode = X509CertificateValidationMode.Custom;
			authentication.CustomCertificateValidator = new X509CertificateEqualityValidator(certificateProvider);
			authentication.RevocationMode = X509RevocationMode.NoCheck;
		}
	

		/// <summary>
		/// The service side: the host presents the Orion certificate and accepts only clients presenting that same certificate.
		/// </summary>
		public static void ConfigureCertificateAuthentication(this ServiceCredentials credentials)
		{
			if (credentials == null)
				throw new ArgumentNullException(nameof(credentials));

			var certificateProvider = new OrionCertificateProvider();
			credentials.ServiceCertificate.Certificate = certificateProvider.GetCertificate();
			var authentication = credentials.ClientCertificate.Authentication;
			authentication.CertificateValidationMode = X509CertificateValidationMode.Custom;
			authentication.CustomCertificateValidator = new X509CertificateEqualityValidator(certificateProvider);
			authentication.RevocationMode = X509RevocationMode.NoCheck;
		}
	}
}
