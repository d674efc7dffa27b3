using System;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace ValteMex.Orion.Security.Validation
{
	/// <summary>
	/// Factory for certificate validators
	/// </summary>
	public class RemoteCertificateValidatorFactory : IRemoteCertificateValidatorFactory
	{
		/// <summary>
		/// Construct RemoteCertificateValidatorFactory with provided DefaultPolicy
		/// </summary>
		/// <param name="validationPolicy">Default validation policy to be used</param>
		/// <exception cref="T:System.ArgumentNullException"><paramref name="validationPolicy" /> is null.</exception>
		public RemoteCertificateValidatorFactory(IRemoteCertificateValidationPolicy validationPolicy)
		{
			DefaultPolicy = validationPolicy ?? throw new ArgumentNullException("validationPolicy");
		}

		/// <summary>
		/// Default validation policies for newly created validators
		/// </summary>
		public IRemoteCertificateValidationPolicy DefaultPolicy { get; }

		/// <summary>
		/// Create new certificate validator with DefaultPolicy
		/// </summary>
		/// <returns>IRemoteCertificateValidator</returns>
		public IRemoteCertificateValidator CreateValidator()
		{
			return Create(DefaultPolicy);
		}

		/// <summary>
		/// Create new certificate validator with combined DefaultPolicy and policyOverrides
		/// </summary>
		/// <param name="policyOverrides"></param>
		/// <returns>IRemoteCertificateValidator</returns>
		public IRemoteCertificateValidator CreateValidator(IRemoteCertificateValidationPolicy policyOverrides)
		{
			return Create(DefaultPolicy.Combine(policyOverrides));
		}

		/// <summary>
		/// Decide what type of validator is needed for given policy
		/// </summary>
		/// <param name="policy"></param>
		/// <returns>IRemoteCertificateValidator</returns>
		internal static IRemoteCertificateValidator Create(IRemoteCertificateValidationPolicy policy)
		{
			if (policy == null || policy.IsEqualPolicy(RemoteCertificateValidationPolicy.IgnoreAll))
			{
				return new AlwaysPassValidator();
			}
			return CreateRemoteValidator(policy);
		}

		/// <summary>
		/// Create remote certificate validator with provided policy
		/// </summary>
		/// <param name="policy"></param>
		/// <returns>Remote Certificate validator</returns>
		internal static RemoteCertificateValidator CreateRemoteValidator(IRemoteCertificateValidationPolicy policy)
		{
			X509RevocationMode checkCrl = (policy.CheckOnCertificateRevocation ? X509RevocationMode.Online : X509RevocationMode.NoCheck);
			return new RemoteCertificateValidator(policy.CheckOnCertificateChainErrors, policy.CheckOnCertificateNameMismatch, checkCrl);
		}
	}
}
