using System.Diagnostics.CodeAnalysis;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace ValteMex.Orion.Security.Validation
{
	/// <summary>
	/// Abstraction for remote certificate validation - what is validated when connecting to remote server
	/// </summary>
	public sealed class RemoteCertificateValidationPolicy : IRemoteCertificateValidationPolicy
	{
		/// <summary>
		/// Ignore all validations
		/// </summary>
		public static readonly IRemoteCertificateValidationPolicy IgnoreAll = new RemoteCertificateValidationPolicy(false, false, false);

		/// <summary>
		/// Ignore revocation list check
		/// </summary>
		public static readonly IRemoteCertificateValidationPolicy Base = new RemoteCertificateValidationPolicy(true, true, false);

		/// <summary>
		/// All validation will be executed
		/// </summary>
		public static readonly IRemoteCertificateValidationPolicy Full = new RemoteCertificateValidationPolicy(true, true, true);

		/// <param name="checkCertificateChainErrors">Abort communication if server certificate is signed by untrusted CA</param>
		/// <param name="checkCertificateNameMismatch">Enforce matching Common Name of server certificate with host part of request address</param>
		/// <param name="checkCertificateRevocation">Query revocation lists (online) to validate server certificate</param>
		public RemoteCertificateValidationPolicy(bool checkCertificateChainErrors, bool checkCertificateNameMismatch, bool checkCertificateRevocation)
		{
			CheckOnCertificateChainErrors = checkCertificateChainErrors;
			CheckOnCertificateNameMismatch = checkCertificateNameMismatch;
			CheckOnCertificateRevocation = checkCertificateRevocation;
		}

		/// <summary>
		/// Check if remote host is signed by certificate which is not trusted, ie self-signed or CA not trusted.
		/// </summary>
		public bool CheckOnCertificateChainErrors { get; }

		/// <summary>
		/// Check if host part of request address matches subject CN of the remote host certificate.
		/// </summary>
		public bool CheckOnCertificateNameMismatch { get; }

		/// <summary>
		/// Check if the remote certificate has been revoked
		/// </summary>
		public bool CheckOnCertificateRevocation { get; }
	}
}
