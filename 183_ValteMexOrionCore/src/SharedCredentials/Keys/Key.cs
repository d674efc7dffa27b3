/*
 * Mutable pair of key ID and raw key bytes, as returned by key manager lookups.
 */
namespace ValteMex.Orion.Core.SharedCredentials.Keys
{
    internal class Key
    {
        public int KeyID { get; set; }
        public byte[] KeyBytes { get; set; }
    }
}
