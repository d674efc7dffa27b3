/*
 * Pairs a key id with its key bytes, which are returned already unprotected.
 */
namespace ValteMex.Orion.Security.KeyManagement
{
    internal class Key
    {
        internal int KeyId { get; set; }

        internal byte[] KeyBytes { get; set; }
    }
}
