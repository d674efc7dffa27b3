using System;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text.RegularExpressions;
using ValteMex.Logging;

namespace ValteMex.Orion.ActiveDiagnostics.Common.WindowsSecurityInfrastructure
{
	/// <summary>
	/// Static helpers for finding certificates in Windows stores and checking their usage,
	/// revocation and host names. Store errors are logged, not thrown.
	/// </summary>
	public class CertificateHelper
	{
		private static readonly Oid ServerAuthUsageOid = new Oid("1.3.6.1.5.5.7.3.1");

		private static readonly Oid ClientAuthUsageOid = new Oid("1.3.6.1.5.5.7.3.2");

		private static readonly Log Log = new Log();

		/// <summary>
		/// Gets certificate from certificate store by given thumbprint, store name and store location.
		/// </summary>
		/// <param name="thumbprint">Certificate thumbprint</param>
		/// <param name="storeName">Certificate store name</param>
		/// <param name="storeLocation">Certificate store location</param>
		/// <returns>X509Certificate2 instance or null</returns>
		public static X509Certificate2 GetCertificate(byte[] thumbprint, string storeName, StoreLocation storeLocation)
		{
			if (thumbprint == null)
			{
				throw new ArgumentNullException("thumbprint");
			}

			// BitConverter yields dashed hex such as "AB-01". Removing the dashes gives the form
			// the store search takes, so {0xAB, 0x01} becomes "AB01".
			string thumbprintString = BitConverter.ToString(thumbprint).Replace("-", string.Empty);
			return GetCertificate(thumbprintString, storeName, storeLocation);
		}

		/// <summary>
		/// Gets certificate from certificate store by given thumbprint, store name and store location.
		/// </summary>
		/// <param name="thumbprint">Certificate thumbprint</param>
		/// <param name="storeName">Certificate store name</param>
		/// <param name="storeLocation">Certificate store location</param>
		/// <returns>X509Certificate2 instance or null</returns>
		public static X509Certificate2 GetCertificate(string thumbprint, string storeName, StoreLocation storeLocation)
		{
			if (string.IsNullOrWhiteSpace(thumbprint))
			{
				throw new ArgumentException("Argument is null or empty", "thumbprint");
			}

			if (string.IsNullOrWhiteSpace(storeName))
			{
				throw new ArgumentException("Argument is null or empty", "storeName");
			}

			X509Certificate2 cert = null;
			X509Store store = null;
			// Any failure opening or searching the store is logged and yields null, so null means
			// either "not found" or "store unreadable".
			try
			{
				store = new X509Store(storeName, storeLocation);
				store.Open(OpenFlags.ReadOnly);
				// validOnly is false, so expired or untrusted certificates are also returned. Only
				// the first match is used.
				cert = store.Certificates.Find(X509FindType.FindByThumbprint, thumbprint, false).OfType<X509Certificate2>().FirstOrDefault();
			}
			catch (Exception ex)
			{
				Log.Error("Can't get certificate from store.", ex);
			}
			finally
			{
				// The store is closed even when Open or Find fails.
				if (store != null)
				{
					store.Close();
				}
			}

			return cert;
		}

		/// <summary>
		/// Checks if given certificate can be used for server authentication.
		/// </summary>
		/// <param name="cert">X509Certificate2 object.</param>
		/// <returns>True if certificate can be used for server authentication.</returns>
		public static bool IsServerCert(X509Certificate2 cert)
		{
			return IsValidForUsage(cert, ServerAuthUsageOid);
		}

		/// <summary>
		/// Checks if given certificate can be used for client authentication.
		/// </summary>
		/// <param name="cert">X509Certificate2 object</param>
		/// <returns>True if certificate can be used for client authentication.</returns>
		public static bool IsClientCert(X509Certificate2 cert)
		{
			return IsValidForUsage(cert, ClientAuthUsageOid);
		}

		/// <summary>
		/// Checks if given certificate is valid for given usage.
		/// </summary>
		/// <param name="cert">X509Certificate2 object.</param>
		/// <param name="keyUsageOid">Certificate key usage type OID.</param>
		/// <returns>True if certificate is valid for given usage, otherwise false.</returns>
		public static bool IsValidForUsage(X509Certificate2 cert, Oid keyUsageOid)
		{
			// Only NotValidForUsage decides the result. Other chain problems, such as expiry or an
			// untrusted root, do not make this return false.
			X509Chain chain = new X509Chain {
				ChainPolicy = { ApplicationPolicy = { keyUsageOid } }
			};
			chain.Build(cert);
			return !chain.ChainStatus.Any(s => s.Status == X509ChainStatusFlags.NotValidForUsage);
		}

		/// <summary>
		/// Checks whether the given certificate has Server Authentication key usage.
		/// If the certificate doesn't have Enhanced Key Usage extensions, it returns false.
		/// </summary>
		/// <param name="cert">X.509 certificate.</param>
		/// <returns>True if the certificate has Server Authentication key usage, otherwise false.</returns>
		public static bool HasServerKeyUsage(X509Certificate2 cert)
		{
			return HasEnhancedKeyUsage(cert, ServerAuthUsageOid);
		}

		/// <summary>
		/// Checks whether the given certificate has Enhanced Key Usage extension with specified OID.
		/// </summary>
		/// <param name="cert">X.509 certificate.</param>
		/// <param name="keyUsageOid">Key usage OID.</param>
		/// <returns>True if the certificate has the given key usage, otherwise false.</returns>
		public static bool HasEnhancedKeyUsage(X509Certificate2 cert, Oid keyUsageOid)
		{
			if (cert == null)
			{
				throw new ArgumentNullException("cert");
			}

			if (keyUsageOid == null)
			{
				throw new ArgumentNullException("keyUsageOid");
			}

			return cert.Extensions
				.Cast<X509Extension>()
				.Where(@extension => @extension.Oid.Value == "2.5.29.37")
				.Select(@extension => (X509EnhancedKeyUsageExtension)@extension)
				.Select(ext => ext.EnhancedKeyUsages)
				.Any(oids => oids.Cast<Oid>().Any(oid => oid.Value == keyUsageOid.Value));
		}

		/// <summary>
		/// Checks whether the given certificate has been revoked.
		/// </summary>
		/// <param name="cert">X.509 certificate to be verified.</param>
		/// <returns>True if the certificate has been revoked, otherwise false.</returns>
		public static bool IsRevokedCert(X509Certificate2 cert)
		{
			if (cert == null)
			{
				throw new ArgumentNullException("cert");
			}

			// Revocation is checked online for every certificate in the chain, with up to 15
			// seconds allowed for online retrieval.
			X509Chain chain = new X509Chain {
				ChainPolicy = {
					RevocationFlag = X509RevocationFlag.EntireChain,
					RevocationMode = X509RevocationMode.Online,
					UrlRetrievalTimeout = new TimeSpan(0, 0, 15),
					VerificationFlags = X509VerificationFlags.NoFlag
				}
			};

			chain.Build(cert);
			if (chain.ChainStatus.Length > 0)
			{
				Log.InfoFormat($"Certificate's {cert} - CRL check failed ");
				foreach (var chainStatus in chain.ChainStatus)
				{
					Log.InfoFormat($"{chainStatus.Status} - {chainStatus.StatusInformation}");
				}
				return chain.ChainStatus.Any(s => (s.Status & X509ChainStatusFlags.Revoked) != 0);
			}
			return false;
		}

		public static CertificateHostValidationResult ValidateForHost(X509Certificate2 cert, string hostname, string domain)
		{
			if (cert == null)
			{
				throw new ArgumentNullException("cert");
			}

			if (string.IsNullOrEmpty(hostname))
			{
				throw new ArgumentException("Argument is null or empty", "hostname");
			}

			// DNS name taken from the certificate, e.g. "srv01.corp.local". Every comparison below
			// ignores case.
			string subjectName = cert.GetNameInfo(X509NameType.DnsName, false);
			// The exact match is tried first, so a certificate issued to the bare host name
			// reports Internal even when a domain is given.
			if (hostname.Equals(subjectName, StringComparison.OrdinalIgnoreCase))
			{
				return CertificateHostValidationResult.Internal;
			}

			// Without a domain only the exact match can succeed, so FQDN and Wildcard are never
			// returned.
			if (!string.IsNullOrEmpty(domain))
			{
				var domainSuffix = $".{domain}";
				if (subjectName.Equals(hostname + domainSuffix, StringComparison.OrdinalIgnoreCase))
				{
					return CertificateHostValidationResult.FQDN;
				}
				
				// Example: hostname "srv01", domain "corp.local", subject "*.corp.local". The
				// prefix becomes "*", the pattern is "^.*$", and the result is Wildcard.
				if (subjectName.Contains("*") && subjectName.EndsWith(domainSuffix, StringComparison.OrdinalIgnoreCase))
				{
					// check the wildcard match, eg. *.corp.local
					string prefix = Regex.Replace(subjectName, domainSuffix, string.Empty, RegexOptions.IgnoreCase);

					Regex matcher = new Regex(
						$"^{Regex.Escape(prefix).Replace("\\*", ".*")}$",
						RegexOptions.IgnoreCase
					);
					// The prefix must end in "*", so the wildcard has to sit directly before the
					// domain. "web*.corp.local" qualifies and "*web.corp.local" does not.
					if (matcher.IsMatch(hostname) && prefix.EndsWith("*"))
					{
						return CertificateHostValidationResult.Wildcard;
					}
				}
			}

			return CertificateHostValidationResult.NotMatch;
		}

	}
}
