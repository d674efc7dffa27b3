/*
 * Accepts a presented X.509 certificate only when its raw encoded bytes equal those of the
 * certificate the injected provider returns, and traces the match. Otherwise it logs both
 * certificates as an error and throws SecurityException. The provider is asked on each Validate
 * call, not cached here.
 */
using System;
using System.IdentityModel.Selectors;
using System.Linq;
using System.Security;
using ValteMex.Logging;
using ValteMex.Orion.Security;

namespace ValteMex.Orion.Channels.Security
{
	public class X509CertificateEqualityValidator : X509CertificateValidator
	{
		private readonly ICertificateProvider _certificateProvider;

		public X509CertificateEqualityValidator(ICertificateProvider certificateProvider)
		{
			_certificateProvider = certificateProvider ?? throw new ArgumentNullException(nameof(certificateProvider));
		}

		public override void Validate(System.Security.Cryptography.X509Certificates.X509Certificate2 certificate)
		{
			if (certificate == null)
			{
				throw new ArgumentNullException(nameof(certificate));
			}

			var baseCert = _certificateProvider.GetCertificate();
			// This compares bytes only; chain, expiry and revocation are not checked here.
			if (Enumerable.SequenceEqual(baseCert.RawData, certificate.RawData))
			{
				Log.TraceFormat("Allowing certificate:\n{0}", new object[] { certificate });
				return;
			}

			Log.ErrorFormat("Rejecting certificate:\n{0}\nBecause it does not match the base certificate provided:\n{1}", certificate, baseCert);
			throw new SecurityException("Unknown certificate provided");
		}

		private static readonly Log Log = new Log();
	}
}
