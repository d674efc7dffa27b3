/*
 * Three flags choosing whether chain errors, revocation and name mismatches are checked on remote
 * certificates.
 */
namespace ValteMex.Orion.Security.Validation
{
    public interface IRemoteCertificateValidationPolicy
    {
        bool CheckOnCertificateChainErrors { get; }
        bool CheckOnCertificateRevocation { get; }
        bool CheckOnCertificateNameMismatch { get; }
    }
}
