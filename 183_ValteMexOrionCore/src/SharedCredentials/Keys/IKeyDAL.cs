/*
 * Storage for key records: look them up by key id, by purpose, or by protection type and value,
 * and insert or delete them.
 */
using System.Collections.Generic;

namespace ValteMex.Orion.Core.SharedCredentials.Keys
{
    internal interface IKeyDAL
    {
        IEnumerable<KeyRecord> GetKeyRecordsByKeyID(int keyId);
        IEnumerable<KeyRecord> GetKeyRecordsByPurpose(string purpose);
        IEnumerable<KeyRecord> GetKeyRecordsByProtection(ProtectionType protectionType, string protectionValue);

        void InsertKeyRecord(KeyRecord key);
        /// <summary>
        /// KeyManager uses the record this returns as the purpose's key, decrypting it again.
        /// </summary>
        KeyRecord InsertKeyRecordIfNoneForPurpose(KeyRecord key);

        void DeleteKeyRecord(int id);
        void DeleteKeyRecordsByProtection(ProtectionType protectionType, string protectionValue);
    }
}
