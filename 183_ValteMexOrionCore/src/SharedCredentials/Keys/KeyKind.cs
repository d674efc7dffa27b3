/*
 * Key algorithm kinds; KeyRecord.Kind defaults to the only member, Aes256.
 */
namespace ValteMex.Orion.Core.SharedCredentials.Keys
{
    internal enum KeyKind
    {
        Aes256
    }
}
