/*
 * Enumerates password hashing schemes, from unsalted SHA-1 to two RFC 2898 variants.
 */
namespace ValteMex.Orion.Core.Common.Accounts
{
    public enum PasswordProtocol
    {
        Sha1NoSalt = 0,
        RFC2898_V1_CI = 1,
        RFC2898_V1_CS = 2
    }
}
