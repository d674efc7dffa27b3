/*
 * Empty ProtectionDetails subtype that KeyDAL deserializes certificate-protected key records into.
 */
namespace ValteMex.Orion.Core.SharedCredentials.Keys
{
    internal class CertificateProtectionDetails : ProtectionDetails
    {
    }
}
