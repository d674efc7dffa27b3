using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace ValteMex.Orion.Security.Validation
{
	/// <summary>
	/// A remote server certificate validator based on SslPolicyErrors and X509RevocationMode.
	/// </summary>
	public class RemoteCertificateValidator : CertificateValidatorBase
	{
		/// <summary>
		/// Create an instance of <see cref="T:ValteMex.Orion.Security.Validation.RemoteCertificateValidator" /> with the default parameters
		/// </summary>
		public RemoteCertificateValidator()
			: this(true, true, X509RevocationMode.Online)
		{
		}

		/// <param name="checkCertificateChainErrors">Abort communication if server certificate is signed by untrusted CA</param>
		/// <param name="checkCertificateNameMismatch">Enforce matching Common Name of server certificate with host part of request address</param>
		/// <param name="revocationMode">How will the certificate revocation be checked</param>
		public RemoteCertificateValidator(bool checkCertificateChainErrors, bool checkCertificateNameMismatch, X509RevocationMode revocationMode)
			: base(CreateValidator(checkCertificateChainErrors, checkCertificateNameMismatch, revocationMode))
		{
			CheckCertificateChainErrors = checkCertificateChainErrors;
			CheckCertificateNameMismatch = checkCertificateNameMismatch;
			CertificateRevocationMode = revocationMode;
		}

		/// <summary>
		/// Gets a value indicating whether the certificate chain errors are checked.
		/// </summary>
		/// <remarks>Check if remote host is signed by certificate which is not trusted, ie self-signed or CA not trusted.</remarks>
		public bool CheckCertificateChainErrors { get; }

		/// <summary>
		/// Gets the certificate revocation mode of this validator.
		/// </summary>
		public X509RevocationMode CertificateRevocationMode { get; }

		/// <summary>
		/// Gets a value indicating whether the certificate name (CN subject) mism are checked.
		/// </summary>
		/// <remarks>Check if host part of request address matches subject CN of the remote host certificate.</remarks>
		public bool CheckCertificateNameMismatch { get; }

		/// <summary>
		/// Create a callback-procedure which uses <see cref="T:System.Net.Security.SslPolicyErrors" /> and <see cref="T:System.Security.Cryptography.X509Certificates.X509RevocationMode" /> to validate remote server certificate
		/// </summary>
		/// <returns>A callback-procedure in accordance with given parameters</returns>
		public static RemoteCertificateValidationCallback CreateValidator(bool checkCa = true, bool checkCn = true, X509RevocationMode checkCrl = X509RevocationMode.Online)
		{
			return delegate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
			{
                if (Log.IsDebugEnabled)
                {
                    Log.Debug($"CertificateValidation checkCa:{checkCa} checkCn:{checkCn} checkCrl:{checkCrl}");
                    Log.Debug($"CertificateValidation Target: {GetTarget(sender)} sslPolicyErrors:{sslPolicyErrors} Chain.Status: {GetStatus(chain)} {Environment.NewLine}" + $"Chain.Elements: {GetChainElements(chain)} {Environment.NewLine}" + $"certificate: {certificate}");
                }

				if (!checkCa)
				{
					sslPolicyErrors &= ~SslPolicyErrors.RemoteCertificateChainErrors;
				}
				if (!checkCn)
				{
					sslPolicyErrors &= ~SslPolicyErrors.RemoteCertificateNameMismatch;
				}
				if (sslPolicyErrors != 0)
				{
                    Log.Warn($"The remote certificate is not valid due to SslPolicyErrors:{sslPolicyErrors}. Target: {GetTarget(sender)} Chain.Status: {GetStatus(chain)} {Environment.NewLine}" + $"Chain.Elements: {GetChainElements(chain)} {Environment.NewLine}" + $"Certificate: {certificate}");
					return false;
				}
				if (checkCrl != 0 && checkCrl != chain.ChainPolicy.RevocationMode)
				{
                    Log.Debug($"CertificateValidation CRL");
					chain.ChainPolicy.RevocationMode = checkCrl;
					try
					{
						if (!chain.Build(new X509Certificate2(certificate)))
						{
                            Log.Warn($"The remote certificate is not valid due to revocation checks. Target: {GetTarget(sender)} Chain.Status: {GetStatus(chain)} {Environment.NewLine}" + $"Chain.Elements: {GetChainElements(chain)} {Environment.NewLine}" + $"Certificate: {certificate}");
							return false;
						}
					}
					catch (CryptographicException exception)
					{
						Log.Error($"The remote certificate validation has failed due to the exception. Target:{GetTarget(sender)} Chain.Status:{GetStatus(chain)} {Environment.NewLine}" + $"Chain.Elements: {GetChainElements(chain)} {Environment.NewLine}" + $"Certificate: {certificate}", exception);
						return false;
					}
                    if (Log.IsDebugEnabled)
                    {
                        Log.Debug("CertificateValidation CRL IsValid:true Chain.Status:" + GetStatus(chain));
				}
				}
				return true;
			};
		}

		private static object GetTarget(object sender)
		{
			object result = (sender as HttpWebRequest)?.Host;
			if (result == null)
			{
				result = (sender as HttpRequestMessage)?.RequestUri?.Host ?? sender;
			}
			return result;
		}

		private static string GetChainElements(X509Chain chain)
		{
			return string.Join(Environment.NewLine, from x in chain.ChainElements.OfType<X509ChainElement>()
				select x.Certificate.Subject);
		}

		private static string GetStatus(X509Chain chain)
		{
			return string.Join(",", from x in chain.ChainStatus
				select x.Status);
		}

		public override string ToString()
		{
			return string.Format("{0} [checkChainErrors:{1} checkName:{2} checkRevocation:{3}]", "RemoteCertificateValidator", CheckCertificateChainErrors, CheckCertificateNameMismatch, CertificateRevocationMode);
		}
	}
}
