/*
 * One stored, wrapped copy of a key: the encrypted bytes, how and by what they are protected, and,
 * once decrypted, the plain bytes in Key.
 */
namespace ValteMex.Orion.Core.SharedCredentials.Keys
{
    internal class KeyRecord
    {
        public int ID { get; set; }
        public int KeyID { get; set; }
        public byte[] EncryptedKey { get; set; }
        public byte[] Key { get; set; }
        public KeyKind Kind { get; set; }
        public string Purpose { get; set; }
        public ProtectionType ProtectionType { get; set; }
        public string ProtectionValue { get; set; }
        public ProtectionDetails ProtectionDetails { get; set; }

        /// <summary>
        /// Copies only KeyID and the plain bytes, so Key must be filled in before this is called.
        /// </summary>
        public Key ToKey()
        {
            return new Key
            {   
                KeyID = this.KeyID,
                KeyBytes = this.Key
            };
        }
    }
}
