/*
 * Reads and writes rows of the dbo.Key table that hold encrypted keys and describe how each one is
 * protected. Every statement is a parameterized text command from SqlHelper, run on a new
 * connection from the injected factory. Rows are mapped by KeyRecordFromReader: it base64-decodes
 * EncryptedKey, parses Kind by enum name and chooses the ProtectionDetails subtype to deserialize
 * from JSON based on ProtectionType. Writes apply the same encodings in reverse (base64, enum
 * name, integer type, JSON details). New KeyIDs come from the KeyIDSequence database sequence.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using ValteMex.Logging;
using ValteMex.Data.SQL;
using ValteMex.Serialization.Json;

namespace ValteMex.Orion.Core.SharedCredentials.Keys
{
    internal class KeyDAL : IKeyDAL
    {
        private static readonly Log _log = new Log();
        private readonly ISqlConnectionFactory _sqlConnectionFactory;

        public KeyDAL(ISqlConnectionFactory connectionFactory)
        {
            _sqlConnectionFactory = connectionFactory ?? throw new ArgumentNullException(nameof(connectionFactory));
        }

        /// <summary>
        /// Returns every row carrying this KeyID; more than one is possible, because
        /// InsertKeyRecord can insert a new row under an existing positive KeyID.
        /// </summary>
        public IEnumerable<KeyRecord> GetKeyRecordsByKeyID(int keyId)
        {
            const string selectKeysByKeyId = @"
SELECT ID, KeyID, EncryptedKey, Kind, Purpose, ProtectionType, ProtectionValue, ProtectionDetails 
FROM [dbo].[Key]
WHERE KeyID=@keyId";
            using (var command = SqlHelper.GetTextCommand(selectKeysByKeyId))
            {
                command.Parameters.AddWithValue("keyId", keyId);
                // GetRecords fills a list before returning, so nothing is read lazily after the
                // command is disposed.
                return GetRecords(command);
            }
        }

        /// <summary>
        /// Returns an empty list when no row has this purpose.
        /// </summary>
        public IEnumerable<KeyRecord> GetKeyRecordsByPurpose(string purpose)
        {
            const string selectKeysByKeyPurpose = @"
SELECT ID, KeyID, EncryptedKey, Kind, Purpose, ProtectionType, ProtectionValue, ProtectionDetails 
FROM [dbo].[Key]
WHERE Purpose=@purpose";
            using (var command = SqlHelper.GetTextCommand(selectKeysByKeyPurpose))
            {
                command.Parameters.AddWithValue("purpose", purpose);
                return GetRecords(command);
            }
        }

        /// <summary>
        /// Matches on both the protection type, sent as its integer value, and the protection
        /// value; both must match.
        /// </summary>
        public IEnumerable<KeyRecord> GetKeyRecordsByProtection(ProtectionType protectionType, string protectionValue)
        {
            const string selectKeysByProtectionType = @"
SELECT ID, KeyID, EncryptedKey, Kind, Purpose, ProtectionType, ProtectionValue, ProtectionDetails 
FROM [dbo].[Key]
WHERE [ProtectionType]=@type AND [ProtectionValue]=@value";
            using (var command = SqlHelper.GetTextCommand(selectKeysByProtectionType))
            {
                command.Parameters.AddWithValue("type", (int)protectionType);
                command.Parameters.AddWithValue("value", protectionValue);
                return GetRecords(command);
            }
        }

        /// <summary>
        /// Get-or-create by purpose in one batch. If a row already has the purpose, the existing
        /// row is returned and the supplied record is ignored. Otherwise the record is inserted
        /// with a new KeyID from the sequence (key.KeyID is not used), and OUTPUT returns the
        /// inserted row. In both cases only the first row read is mapped and returned. The
        /// passed-in record is not updated.
        /// </summary>
        public KeyRecord InsertKeyRecordIfNoneForPurpose(KeyRecord key)
        {
            const string insertKeyOrRetrieveExistingForPurpose = @"
IF EXISTS (SELECT [ID] FROM [dbo].[Key] WHERE [Purpose]=@Purpose)
    SELECT [ID], [KeyID], [EncryptedKey], [Kind], [Purpose], [ProtectionType], [ProtectionValue], [ProtectionDetails]
    FROM [dbo].[Key]
    WHERE [Purpose]=@Purpose
ELSE
    INSERT INTO [dbo].[Key] ([KeyID], [EncryptedKey], [Kind], [Purpose], [ProtectionType], [ProtectionValue], [ProtectionDetails])
    OUTPUT INSERTED.[ID], INSERTED.[KeyID], INSERTED.[EncryptedKey], INSERTED.[Kind], INSERTED.[Purpose], 
        INSERTED.[ProtectionType], INSERTED.[ProtectionValue], INSERTED.[ProtectionDetails]
    VALUES (NEXT VALUE FOR [dbo].[KeyIDSequence], @EncryptedKey, @Kind, @Purpose, @ProtectionType, @ProtectionValue, @ProtectionDetails)";

            using (var command = SqlHelper.GetTextCommand(insertKeyOrRetrieveExistingForPurpose))
            {
                command.Parameters.AddWithValue("EncryptedKey", Convert.ToBase64String(key.EncryptedKey));
                command.Parameters.AddWithValue("Kind", key.Kind.ToString());
                command.Parameters.AddWithValue("Purpose", key.Purpose);
                command.Parameters.AddWithValue("ProtectionType", (int)key.ProtectionType);
                command.Parameters.AddWithValue("ProtectionValue", key.ProtectionValue);
                command.Parameters.AddWithValue("ProtectionDetails", Serialize(key.ProtectionDetails));

                using (var reader = SqlHelper.ExecuteReader(command, _sqlConnectionFactory.CreateConnection()))
                {
                    // Both branches of the batch return at least one row, so this first Read
                    // always lands on a row.
                    reader.Read();
                    return KeyRecordFromReader(reader);
                }
            }
        }

        private static string Serialize(ProtectionDetails protectionDetails)
        {
            return SerializationHelper.ToJson(protectionDetails);
        }

        /// <summary>
        /// Deletes by the row ID, not by KeyID; when no row matches, the result is logged at debug
        /// level and nothing is thrown.
        /// </summary>
        public void DeleteKeyRecord(int id)
        {
            const string deleteKeyRecord = "DELETE FROM [dbo].[Key] WHERE ID=@id";
            using (var command = SqlHelper.GetTextCommand(deleteKeyRecord))
            {
                command.Parameters.AddWithValue("id", id);
                int result = SqlHelper.ExecuteNonQuery(command, _sqlConnectionFactory.CreateConnection());
                if(result == 0)
                    _log.DebugFormat("Zero records deleted with ID={0}", id);
            }
        }

        public void DeleteKeyRecordsByProtection(ProtectionType protectionType, string protectionValue)
        {
            const string deleteKeyRecord = "DELETE FROM [dbo].[Key] WHERE [ProtectionType]=@type AND [ProtectionValue]=@value";
            using (var command = SqlHelper.GetTextCommand(deleteKeyRecord))
            {
                command.Parameters.AddWithValue("type", (int)protectionType);
                command.Parameters.AddWithValue("value", protectionValue);
                int result = SqlHelper.ExecuteNonQuery(command, _sqlConnectionFactory.CreateConnection());
                // The affected count, which may be zero, is only logged.
                _log.DebugFormat("{0} record(s) deleted with ProtectionType={1} and ProtectionValue={2}", result, protectionType, protectionValue);
            }
        }

        public void InsertKeyRecord(KeyRecord key)
        {
            string keyIdParameter = key.KeyID > 0 ? "@KeyID" : "NEXT VALUE FOR [dbo].[KeyIDSequence]";
            string insertKeyTemplate = @"
INSERT INTO [dbo].[Key] ([KeyID], [EncryptedKey], [Kind], [Purpose], [ProtectionType], [ProtectionValue], [ProtectionDetails])
    OUTPUT INSERTED.Id, INSERTED.KeyID 
    VALUES ({0}, @EncryptedKey, @Kind, @Purpose, @ProtectionType, @ProtectionValue, @ProtectionDetails)";
            // Only the fixed KeyID fragment is formatted into the SQL text; every data value still
            // travels as a parameter.
            var insertKey = string.Format(insertKeyTemplate, keyIdParameter);
            using (var command = SqlHelper.GetTextCommand(insertKey))
            {
                // Added even when the template does not reference @KeyID; SQL Server ignores a
                // declared parameter that goes unused.
                command.Parameters.AddWithValue("KeyID", key.KeyID);
                command.Parameters.AddWithValue("EncryptedKey", Convert.ToBase64String(key.EncryptedKey));
                command.Parameters.AddWithValue("Kind", key.Kind.ToString());
                command.Parameters.AddWithValue("Purpose", key.Purpose);
                command.Parameters.AddWithValue("ProtectionType", (int)key.ProtectionType);
                command.Parameters.AddWithValue("ProtectionValue", key.ProtectionValue);
                command.Parameters.AddWithValue("ProtectionDetails", Serialize(key.ProtectionDetails));
                using (IDataReader reader = SqlHelper.ExecuteReader(command, _sqlConnectionFactory.CreateConnection()))
                {
                    reader.Read();
                    // Columns are read by position in OUTPUT order: the row Id first, then KeyID.
                    key.ID = reader.GetInt32(0);
                    key.KeyID = reader.GetInt32(1);
                }
            }
        }

        /// <summary>
        /// Maps all rows into a list while the reader is open, so callers get a fully materialized
        /// result, which is empty when nothing matches.
        /// </summary>
        private IEnumerable<KeyRecord> GetRecords(SqlCommand command)
        {
            using (var reader = SqlHelper.ExecuteReader(command, _sqlConnectionFactory.CreateConnection()))
            {
                var list = new List<KeyRecord>();
                while (reader.Read())
                    list.Add(KeyRecordFromReader(reader));
                return list;
            }
        }
        /// <summary>
        /// The casts require non-null columns of the stored types (int for ID, KeyID and
        /// ProtectionType, strings for the rest); a DBNull value fails the cast.
        /// </summary>
        private static KeyRecord KeyRecordFromReader(IDataRecord reader)
        {
            // Read first because it decides which details class Deserialize builds.
            var protectionType = (ProtectionType)(int)reader["ProtectionType"];
            return new KeyRecord
            {
                ID = (int)reader["ID"],
                KeyID = (int)reader["KeyID"],
                EncryptedKey = Convert.FromBase64String((string)reader["EncryptedKey"]),
                Kind = (KeyKind)Enum.Parse(typeof(KeyKind), (string)reader["Kind"]),
                Purpose = (string)reader["Purpose"],
                ProtectionType = protectionType,
                ProtectionValue = (string)reader["ProtectionValue"],
                ProtectionDetails = Deserialize(protectionType, (string)reader["ProtectionDetails"])
            };
        }

        /// <summary>
        /// Maps Key to KeyProtectionDetails, Certificate to CertificateProtectionDetails and
        /// UserPassword to UserPasswordProtectionDetails; any other value throws
        /// ArgumentOutOfRangeException, so a row with an unknown type cannot be loaded.
        /// </summary>
        private static ProtectionDetails Deserialize(ProtectionType protectionType, string json)
        {
            switch (protectionType)
            {
                case ProtectionType.Key:
                    return SerializationHelper.FromJson<KeyProtectionDetails>(json);
                case ProtectionType.Certificate:
                    return SerializationHelper.FromJson<CertificateProtectionDetails>(json);
                case ProtectionType.UserPassword:
                    return SerializationHelper.FromJson<UserPasswordProtectionDetails>(json);
                default:
                    throw new ArgumentOutOfRangeException(nameof(protectionType), protectionType, null);
            }
        }
    }
}
