/*
 * One stored copy of a key: ID identifies the record, while KeyID identifies the key itself, so
 * several records can share a KeyID under different protections. ToKey copies KeyID and the Key
 * array reference into a new Key.
 */
namespace ValteMex.Orion.Core.SharedCredentials.Keys
{
    internal class KeyRecord
    {
        public int ID { get; set; }
        public int KeyID { get; set; }
        public byte[] EncryptedKey { get; set; }
        /// <summary>
        /// Plaintext bytes; KeyManager fills this in when it decrypts EncryptedKey or when it
        /// creates the key.
        /// </summary>
        public byte[] Key { get; set; }

        public KeyKind Kind { get; set; }


        public string Purpose { get; set; }


        public ProtectionType ProtectionType { get; set; }
        public string ProtectionValue { get; set; }
        public ProtectionDetails ProtectionDetails { get; set; }


        public Key ToKey()
        {
            return new Key { KeyID = KeyID, KeyBytes = Key };
        }
    }
}
