/*
 * Protection details for a key encrypted by another key; it holds the IV that KeyManager passes to
 * DecryptWithKey.
 */
namespace ValteMex.Orion.Core.SharedCredentials.Keys
{
    internal class KeyProtectionDetails : ProtectionDetails
    {
        public byte[] IV { get; set; }
    }
}
