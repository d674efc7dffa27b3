using System.Diagnostics.CodeAnalysis;
using System.Net.Security;
using System.Runtime.CompilerServices;
using System.Security.Cryptography.X509Certificates;

namespace ValteMex.Orion.Security.Validation
{
	public static class RemoteCertificateValidationPolicyExtensions
	{
		/// <summary>
		/// Check if two policies have the same behavior
		/// </summary>
		/// <param name="instance"></param>
		/// <param name="other">Any arbitrary policy abstraction</param>
		/// <returns>True if instance behavior is equal to the other policy</returns>
		public static bool IsEqualPolicy(this IRemoteCertificateValidationPolicy instance, IRemoteCertificateValidationPolicy other)
		{
			if (instance == other)
			{
				return true;
			}
			if (instance == null || other == null)
			{
				return false;
			}
			return instance.CheckOnCertificateChainErrors == other.CheckOnCertificateChainErrors && instance.CheckOnCertificateNameMismatch == other.CheckOnCertificateNameMismatch && instance.CheckOnCertificateRevocation == other.CheckOnCertificateRevocation;
		}

		/// <summary>
		/// Evaluate two policies and combine them into one.
		/// </summary>
		/// <param name="instance"></param>
		/// <param name="other">Any arbitrary policy abstraction</param>
		/// <returns>Effectively stricter policy - resulting policy from the logical disjunction result of original policies.</returns>
		public static IRemoteCertificateValidationPolicy Combine(this IRemoteCertificateValidationPolicy instance, IRemoteCertificateValidationPolicy other)
		{
			bool checkCertificateChainErrors = (instance != null && instance.CheckOnCertificateChainErrors) || (other?.CheckOnCertificateChainErrors ?? false);
			bool checkCertificateNameMismatch = (instance != null && instance.CheckOnCertificateNameMismatch) || (other?.CheckOnCertificateNameMismatch ?? false);
			bool checkCertificateRevocation = (instance != null && instance.CheckOnCertificateRevocation) || (other?.CheckOnCertificateRevocation ?? false);
			return new RemoteCertificateValidationPolicy(checkCertificateChainErrors, checkCertificateNameMismatch, checkCertificateRevocation);
		}
	}
}
