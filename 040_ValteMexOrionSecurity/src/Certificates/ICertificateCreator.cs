/*
 * Defines certificate creation: a root certificate from a subject name and expiry day, and
 * end-entity certificates issued under a given root with chosen extended and basic key usages. It
 * also covers replacing a certificate in a store.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using ValteMex.Orion.Security.Certificates.Models;

namespace ValteMex.Orion.Security.Certificates
{
    public interface ICertificateCreator
    {
        X509Certificate2 CreateRootCertificate(string subjectName, DateTime expirationDayUtc);

        X509Certificate2 CreateEndEntityCertificate(
            X509Certificate2 rootCertificate,
            string subjectName,
            DateTime expirationDayUtc,
            EnhancedKeyUsage enhancedKeyUsage,
            X509KeyUsageFlags keyUsage);

        void ReplaceCertificateInStore(X509Certificate2 finalCertificate);
    }
}
