/*
 * Builds RSA certificates and installs them in the local machine's personal store.
 * CreateRootCertificate makes a self-signed CA certificate, and CreateEndEntityCertificate makes a
 * certificate signed by that root; both go through CreateCertificateRequest for the same extension
 * set. Both results are re-imported by MakeCertificatePrivateKeyExportable, so their private keys
 * live in the machine key set and can be exported. ReplaceCertificateInStore swaps out any
 * certificate with the same subject. It then calls SetPermissions, which must run after the store
 * add because it finds the certificate again by thumbprint before granting read access to its key
 * file.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Principal;
using ValteMex.Orion.Security.Certificates.Models;

namespace ValteMex.Orion.Security.Certificates
{
	internal class CertificateCreator : ICertificateCreator
	{
		/// <summary>
		/// Root and end-entity keys both use this length.
		/// </summary>
		private const int RsaKeyLength = 3072;

		private const int CspProviderType = 24;

		private const string CspProviderName = "Microsoft Enhanced RSA and AES Cryptographic Provider";

		public X509Certificate2 CreateRootCertificate(string subjectName, DateTime expirationDayUtc)
		{
			// A new GUID container name gives each key its own CSP key container, so creating a
			// certificate never reuses or overwrites an earlier key pair.
			using (RSA certKey = new RSACryptoServiceProvider(RsaKeyLength, new CspParameters(CspProviderType)
			{
				ProviderName = CspProviderName,
				KeyContainerName = Guid.NewGuid().ToString()
			}))
			{
				// Backdating NotBefore by one day keeps the certificate usable at once on machines
				// whose clocks run up to a day behind. The self-signed result already carries
				// certKey's private key.
				using (X509Certificate2 subCertificate = CreateCertificateRequest(true, subjectName, certKey, EnhancedKeyUsage.ServerAuthentication, X509KeyUsageFlags.KeyCertSign | X509KeyUsageFlags.CrlSign).CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1.0), expirationDayUtc))
				{
					subCertificate.FriendlyName = subjectName;
					// The re-imported copy owns its own key, so it stays valid after
					// subCertificate and certKey are disposed by the using blocks.
					return MakeCertificatePrivateKeyExportable(subCertificate);
				}
			}
		}

		public X509Certificate2 CreateEndEntityCertificate(X509Certificate2 rootCertificate, string subjectName, DateTime expirationDayUtc, EnhancedKeyUsage enhancedKeyUsage, X509KeyUsageFlags keyUsage)
		{
			X509Certificate2 result;
			using (RSA endEntityPrivateKey = new RSACryptoServiceProvider(RsaKeyLength, new CspParameters(CspProviderType)
			{
				ProviderName = CspProviderName,
				KeyContainerName = Guid.NewGuid().ToString()
			}))
			{
				CertificateRequest request = CreateCertificateRequest(false, subjectName, endEntityPrivateKey, enhancedKeyUsage, keyUsage);
				// CertificateRequest.Create rejects a NotAfter later than the issuer's. For
				// example, asking for ten years under a root with five years left yields five
				// years.
				if (expirationDayUtc > rootCertificate.NotAfter)
				{
					expirationDayUtc = rootCertificate.NotAfter;
				}
				// The eight random bytes give each issued certificate a serial number that is
				// unlikely to repeat under the same root.
				byte[] serialNumber = new byte[8];
				using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
				{
					rng.GetBytes(serialNumber);
				}
				using (X509Certificate2 endEntityCertificate = request.Create(rootCertificate, DateTimeOffset.UtcNow.AddDays(-1.0), expirationDayUtc, serialNumber))
				{
					// request.Create returns a certificate without a private key, so the key is
					// attached here before the re-import.
					X509Certificate2 endEntityCertificate2 = endEntityCertificate.CopyWithPrivateKey(endEntityPrivateKey);
					endEntityCertificate2.FriendlyName = subjectName;
					endEntityCertificate2 = MakeCertificatePrivateKeyExportable(endEntityCertificate2);
					result = endEntityCertificate2;
				}
			}
			return result;
		}

		private CertificateRequest CreateCertificateRequest(bool isCA, string subjectName, RSA certKey, EnhancedKeyUsage enhancedKeyUsage, X509KeyUsageFlags x509KeyUsageFlags)
		{
			CertificateRequest request = new CertificateRequest("CN=" + subjectName, certKey, HashAlgorithmName.SHA384, RSASignaturePadding.Pkcs1);
			// The path length is constrained to 0, so a root made here can sign only end-entity
			// certificates. The extension is marked critical only for the CA.
			request.CertificateExtensions.Add(new X509BasicConstraintsExtension(isCA, true, 0, isCA));
			request.CertificateExtensions.Add(new X509SubjectKeyIdentifierExtension(request.PublicKey, false));
			request.CertificateExtensions.Add(new X509KeyUsageExtension(x509KeyUsageFlags, true));
			
				OidCollection oidCollection = new OidCollection();
				// The EKU extension is added only when the enum value maps to at least one
				// described OID. Otherwise the certificate has no EKU extension at all.
				foreach (string extendedKeyUsageOid in GetOidsFromEnum(enhancedKeyUsage))
				{
					oidCollection.Add(new Oid(extendedKeyUsageOid));
				}
				if (oidCollection.Count > 0)
				{
					request.CertificateExtensions.Add(new X509EnhancedKeyUsageExtension(oidCollection, false));
				}
			
			// Each certificate lists the user's domain name and the subject name as DNS
			// alternative names.
			SubjectAlternativeNameBuilder subjectAlternateName = new SubjectAlternativeNameBuilder();
			subjectAlternateName.AddDnsName(Environment.UserDomainName);
			subjectAlternateName.AddDnsName(subjectName);
			request.CertificateExtensions.Add(subjectAlternateName.Build());
			return request;
		}

		/// <summary>
		/// Yields the Description text of every enum member whose bits are all set in input. A
		/// zero-valued member counts as set for any input, and members without a Description are
		/// skipped.
		/// </summary>
		private IEnumerable<string> GetOidsFromEnum(Enum input)
		{
			foreach (Enum value in Enum.GetValues(input.GetType()))
			{
				if (input.HasFlag(value))
				{
					var attributes = value.GetType()
						.GetField(value.ToString())
						.GetCustomAttributes(typeof(DescriptionAttribute), false) as DescriptionAttribute[];
					if (attributes != null && attributes.Any())
					{
						yield return attributes.First()
							.Description;
					}
				}
			}
		}

		private X509Certificate2 MakeCertificatePrivateKeyExportable(X509Certificate certificate)
		{
			// The GUID password exists only for this export and import round trip. MachineKeySet
			// and PersistKeySet keep the imported key in the machine store.
			string password = Guid.NewGuid().ToString();
			return new X509Certificate2(certificate.Export(X509ContentType.Pfx, password), password, X509KeyStorageFlags.MachineKeySet | X509KeyStorageFlags.Exportable | X509KeyStorageFlags.PersistKeySet);
		}

		public void ReplaceCertificateInStore(X509Certificate2 finalCertificate)
		{
			X509Store store = new X509Store(StoreName.My, StoreLocation.LocalMachine);
			store.Open(OpenFlags.ReadWrite);
			try
			{
				// An exact subject match with validOnly false finds expired or untrusted
				// certificates too. All of them are removed before the new one is added.
				X509Certificate2Collection certificateCollection = store.Certificates.Find(X509FindType.FindBySubjectDistinguishedName, finalCertificate.SubjectName.Name, false);
				if (certificateCollection.Count > 0)
				{
					store.RemoveRange(certificateCollection);
				}
				store.Add(finalCertificate);
			}
			finally
			{
				store.Close();
			}
			// This runs after the store is closed, and SetPermissions reopens the store to locate
			// the certificate that was just added.
			SetPermissions(finalCertificate.Thumbprint);
		}

		private void SetPermissions(string certificateThumbprint)
		{
			string localSystem = "S-1-5-18";
			string administrator = "S-1-5-32-544";
			X509Store store = new X509Store(StoreName.My, StoreLocation.LocalMachine);
			try
			{
				store.Open(OpenFlags.ReadWrite);
				X509Certificate2Collection certificateCollection = store.Certificates.Find(X509FindType.FindByThumbprint, certificateThumbprint, false);
				if (certificateCollection.Count == 0)
				{
					// If no certificate matches the thumbprint, no permissions are changed and the
					// caller gets this exception.
					throw new Exception("Missing certificate with thumbprint: " + certificateThumbprint);
				}
				string fileName = CertPathHelper.GetSystemKeyPath(certificateCollection[0]);
				// When the key file is not found at the computed path, no rights are granted and
				// no error is raised.
				if (File.Exists(fileName))
				{
					SecurityIdentifier systemSID = new SecurityIdentifier(localSystem);
					SecurityIdentifier adminSID = new SecurityIdentifier(administrator);
					SetFileReadPermissions(systemSID, fileName);
					SetFileReadPermissions(adminSID, fileName);
				}
			}
			catch (Exception)
			{
				throw;
			}
			finally
			{
				store.Close();
			}
		}

		private void SetFileReadPermissions(IdentityReference user, string path)
		{
			try
			{
				FileInfo fileInfo = new FileInfo(path);
				FileSecurity security = fileInfo.GetAccessControl();
				FileSystemAccessRule readRights = new FileSystemAccessRule(user, FileSystemRights.Read, InheritanceFlags.None, PropagationFlags.None, AccessControlType.Allow);

				// The Add modification merges the read rule into the file's existing ACL instead
				// of replacing it. The rule has no inheritance.
				security.ModifyAccessRule(AccessControlModification.Add, readRights, out var _);
				fileInfo.SetAccessControl(security);
			}
			catch (Exception)
			{
				throw;
			}
		}
	}
}
