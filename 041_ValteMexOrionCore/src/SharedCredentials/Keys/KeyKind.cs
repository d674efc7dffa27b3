/*
 * Kinds of stored key; Aes256 is the only member and, being zero, also the default.
 */
namespace ValteMex.Orion.Core.SharedCredentials.Keys
{
    internal enum KeyKind
    {
        Aes256 = 0
    }
}
