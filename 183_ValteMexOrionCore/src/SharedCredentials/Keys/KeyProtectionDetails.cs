/*
 * Holds the IV that KeyManager stores for records wrapped by another key.
 */
namespace ValteMex.Orion.Core.SharedCredentials.Keys
{
    internal class KeyProtectionDetails : ProtectionDetails
    {
        public byte[] IV { get; set; }
    }
}
