/*
 * Finds X.509 certificates in the local machine's personal (My) store, either by thumbprint or by
 * the subject name CN=<name>, where the name comes from CryptoHelper.GetOrionCertificateName. Both
 * public methods use one lookup that does no caching: it opens the store read-only, runs Find,
 * closes the store and returns the first match. It throws CertificateNotFoundException when
 * nothing matches.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using ValteMex.Orion.Core.SharedCredentials.Exceptions;
using ValteMex.Orion.Security;
using CertificateNotFoundException = ValteMex.Orion.Core.SharedCredentials.Exceptions.CertificateNotFoundException;

namespace ValteMex.Orion.Core.SharedCredentials.Keys
{
    internal class CertificateProvider : ICertificateProvider
    {
        public X509Certificate2 GetPreferredCertificate()
        {
            string certficateName = CryptoHelper.GetOrionCertificateName();
            return GetCertificateUncached(X509FindType.FindBySubjectDistinguishedName, $"CN={certficateName}");
        }

        public X509Certificate2 GetCertificate(string thumbprint)
        {
            return GetCertificateUncached(X509FindType.FindByThumbprint, thumbprint);
        }

        private static X509Certificate2 GetCertificateUncached(X509FindType findType, string findValue)
        {
            var store = new X509Store(StoreName.My, StoreLocation.LocalMachine);
            store.Open(OpenFlags.ReadOnly);
            X509Certificate2Collection foundCertificates;
            try
            {
                // Passing validOnly false lets expired or untrusted certificates match as well.
                foundCertificates = store.Certificates.Find(findType, findValue, false);
            }
            finally
            {
                store.Close();
            }
            if (foundCertificates.Count < 1)
                throw new CertificateNotFoundException($"Certificate '{findValue}' not found in the system.");

            // When several certificates match, the collection's order decides which one is
            // returned.
            return foundCertificates[0];
        }
    }
}
