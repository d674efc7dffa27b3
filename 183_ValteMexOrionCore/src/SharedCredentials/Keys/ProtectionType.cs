/*
 * How a key record is wrapped: by another key, by a certificate, or by an admin password.
 */
namespace ValteMex.Orion.Core.SharedCredentials.Keys
{
    internal enum ProtectionType
    {
        Key,
        Certificate,
        UserPassword
    }
}
