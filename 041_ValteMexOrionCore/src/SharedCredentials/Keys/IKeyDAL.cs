/*
 * Storage access for key records: lookup by key ID, by purpose or by protection, plus insert and
 * delete.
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
        /// KeyManager uses the returned record rather than the one it passed in, treating the
        /// result as the record that is stored for that purpose.
        /// </summary>
        KeyRecord InsertKeyRecordIfNoneForPurpose(KeyRecord key);
        void DeleteKeyRecord(int id);

        void DeleteKeyRecordsByProtection(ProtectionType protectionType, string protectionValue);
    }
}
