/*
 * Static helpers for X.509 certificates. They load a certificate from a named store by thumbprint,
 * test whether chain building accepts it for server or client authentication, read its enhanced
 * key usage extension directly, check revocation online, and match its DNS name against a host
 * name. Byte thumbprints are turned into hex strings and passed to the string overload. The usage
 * and revocation checks each build their own X509Chain with a specific policy and look only at
 * selected status flags, so other chain errors do not change their answer. Errors from the store
 * lookup are logged and reported as a null certificate.
 */
namespace ValteMex.Orion.ActiveDiagnostics.Core.WindowsSecurityInfrastructure
{
    using System;
    using System.Linq;
    using System.Security.Cryptography;
    using System.Security.Cryptography.X509Certificates;
    using System.Text.RegularExpressions;

    using ValteMex.Logging;
    using ValteMex.Orion.ActiveDiagnostics.Common.WindowsSecurityInfrastructure;

    internal class CertificateHelper
    {
        private static readonly Log Log = new Log();

        /// <summary>
        /// Well-known object identifiers for the server authentication and client authentication
        /// extended key usages.
        /// </summary>
        private static readonly Oid ServerAuthUsageOid = new Oid("1.3.6.1.5.5.7.3.1");

        private static readonly Oid ClientAuthUsageOid = new Oid("1.3.6.1.5.5.7.3.2");

        public static X509Certificate2 GetCertificate(
            byte[] thumbprint,
            string storeName,
            StoreLocation storeLocation)
        {
            if (thumbprint == null)
            {
                throw new ArgumentNullException("thumbprint");
            }
            // BitConverter renders bytes as dash-separated hex, e.g. {0x0A, 0x1B} becomes "0A-1B",
            // and removing the dashes gives the thumbprint string "0A1B".
            return GetCertificate(BitConverter.ToString(thumbprint).Replace("-", string.Empty),  storeName, storeLocation);
        }

        public static X509Certificate2 GetCertificate(
            string thumbprint,
            string storeName,
             StoreLocation storeLocation)
        {
            if (string.IsNullOrWhiteSpace(thumbprint))
            {
                throw new ArgumentException("Argument is null or empty", "thumbprint");
            }
            if (string.IsNullOrWhiteSpace(storeName))
            {
                throw new ArgumentException("Argument is null or empty", "storeName");
            }

            // The certificate stays null when no certificate matches or when opening or searching
            // the store throws.
            X509Certificate2 cert = null;
            X509Store store = null;
            try
            {
                store = new X509Store(storeName, storeLocation);
                store.Open(OpenFlags.ReadOnly);
                // Passing false for validOnly also returns expired or untrusted certificates, and
                // the first match is taken when there are several.
                cert = store.Certificates
                          .Find(X509FindType.FindByThumbprint, thumbprint, false)
                          .OfType<X509Certificate2>()
                          .FirstOrDefault();
            }
            catch (Exception ex)
            {
                Log.Error("Can't get certificate from store.", ex);
            }
            finally
            {
                // The store is null here when the X509Store constructor itself threw.
                if (store != null)
                {
                    store.Close();
                }
            }
            return cert;
        }

        public static bool IsServerCert(X509Certificate2 cert)
        {
            return IsValidForUsage(cert, ServerAuthUsageOid);
        }

        public static bool IsClientCert(X509Certificate2 cert)
        {
            return IsValidForUsage(cert, ClientAuthUsageOid);
        }

        public static bool IsValidForUsage(X509Certificate2 cert, Oid keyUsageOid)
        {
            // Adding the OID to the application policy makes chain building report
            // NotValidForUsage when the chain does not permit that usage.
            X509Chain chain = new X509Chain() {ChainPolicy = { ApplicationPolicy = { keyUsageOid } }};

            chain.Build(cert);

            // Only NotValidForUsage is checked, so a chain that fails for other reasons, such as
            // an untrusted root or expiry, still gives true; the return value of Build is not
            // used.
            return !chain.ChainStatus.Any(s => s.Status == X509ChainStatusFlags.NotValidForUsage);
        }

        public static bool HasServerKeyUsage(X509Certificate2 cert)
        {
            return HasEnhancedKeyUsage(cert, ServerAuthUsageOid);
        }

        public static bool HasEnhancedKeyUsage(X509Certificate2 cert, Oid keyUsageOid)
        {
            if (cert == null) throw new ArgumentNullException("cert");
            if (keyUsageOid == null) throw new ArgumentNullException("keyUsageOid");

            // Verify that each of EKU extension OIDs has the required one.
            return cert.Extensions
                       .Cast<X509Extension>()
                       .Where(extension => extension.Oid.Value == "2.5.29.37")
                       .Select(extension => (X509EnhancedKeyUsageExtension)extension)
                       .Select(ext => ext.EnhancedKeyUsages)
                       .Any(oids => oids.Cast<Oid>().Any(oid => oid.Value == keyUsageOid.Value));
        }

        public static bool IsRevokedCert(X509Certificate2 cert)
        {
            if (cert == null)
            {
                throw new ArgumentNullException("cert");
            }

            // Revocation is checked online for every certificate in the chain, and each retrieval
            // of revocation data may wait up to 15 seconds.
            X509Chain chain = new X509Chain
            {
                ChainPolicy =
                {
                    RevocationFlag = X509RevocationFlag.EntireChain,
                    RevocationMode = X509RevocationMode.Online,
                    UrlRetrievalTimeout = new TimeSpan(0, 0, 15),
                    VerificationFlags = X509VerificationFlags.NoFlag
                }
            };

            chain.Build(cert);

            if (chain.ChainStatus.Length != 0)
            {
                // Any status entry, including ones unrelated to revocation, leads to this message
                // and to logging every status.
                Log.InfoFormat(string.Format("Certificate's {0} - CRL check failed ", cert));

                foreach (X509ChainStatus chainStatus in chain.ChainStatus)
                {
                    Log.InfoFormat(string.Format("{0} - {1}", chainStatus.Status, chainStatus.StatusInformation));
                }

                // Revoked is tested bitwise, so a chain whose only problem is, for example,
                // RevocationStatusUnknown gives false.
                return chain.ChainStatus.Any(s => (s.Status & X509ChainStatusFlags.Revoked) != 0);
            }
            else
            {
                // An empty status array means chain building reported no problems.
                return false;
            }
        }

        public static CertificateHostValidationResult ValidateForHost(
            X509Certificate2 cert,
            string hostname,
            string domain)
        {
            if (cert == null)
            {
                throw new ArgumentNullException("cert");
            }

            if (string.IsNullOrEmpty(hostname))
            {
                throw new ArgumentException("Argument is null or empty", "hostname");
            }

            // GetNameInfo with DnsName returns the certificate's DNS name, taken from the subject
            // alternative name or else the common name.
            var subjectName = cert.GetNameInfo(X509NameType.DnsName, false);
            // An exact case-insensitive match with the bare host name is classed as Internal
            // before any domain is considered.
            if (hostname.Equals(subjectName, StringComparison.OrdinalIgnoreCase))
            {
                return CertificateHostValidationResult.Internal;
            }

            if (!string.IsNullOrEmpty(domain))
            {
                var domainNameWithDot = string.Format(".{0}", domain);
                // Example: host "web01" and domain "corp.local" match the subject
                // "web01.corp.local", giving FQDN.
                if (subjectName.Equals(hostname + domainNameWithDot, StringComparison.OrdinalIgnoreCase))
                {
                    return CertificateHostValidationResult.FQDN;
                }
                if (subjectName.Contains("*") && subjectName.EndsWith(domainNameWithDot, StringComparison.OrdinalIgnoreCase))
                {
                    // The domain suffix is removed, and the remaining pattern becomes an anchored
                    // regex with each "*" replaced by ".*". For example, "*.corp.local" leaves
                    // "*", which becomes ^.*$, and "web*.corp.local" leaves "web*", which becomes
                    // ^web.*$ and matches "web01".
                    var subjectRegExPattern = Regex.Replace(subjectName, domainNameWithDot, string.Empty, RegexOptions.IgnoreCase);
                    var subjectRegEx = new Regex(string.Format("^{0}$", Regex.Escape(subjectRegExPattern).Replace(@"\*", ".*")), RegexOptions.IgnoreCase);
                    // The pattern must also end in "*", so a subject such as "*web.corp.local" is
                    // rejected even when its regex matches.
                    if(subjectRegEx.IsMatch(hostname) && subjectRegExPattern.EndsWith("*"))
                        return CertificateHostValidationResult.Wildcard;
                }
            }
            // Also returned whenever the domain is empty and the bare names differ.
            return CertificateHostValidationResult.NotMatch;
        }
    }
}
