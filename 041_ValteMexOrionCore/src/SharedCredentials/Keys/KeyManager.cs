using System;
using System.Linq;
using ValteMex.Logging;
using ValteMex.Orion.Core.SharedCredentials.Exceptions;

namespace ValteMex.Orion.Core.SharedCredentials.Keys
{
    /// <summary>
    /// Circle of Trust
    /// 
    ///     Credentials encrypted with a data key (cred records)
    ///     Data key encrypted with the master key (key records protected by key, ProtectionValue = master KeyID)
    ///     Master key encrypted with a certificate (key records protected by certificate thumbprint)
    ///     Master key also encrypted with each administrator password (key records protected by user password, ProtectionValue = username)
    /// 
    /// </summary>
    internal class KeyManager : IKeyManager
    {
        private readonly IKeyDAL _keyDAL;
        private readonly IKeyCryptoHandler _crypto;
        private readonly ICertificateProvider _certificateProvider;
        private readonly KeyCache _cache;
        private const string MasterPurpose = "master";

        private static readonly Log _log = new Log();

        public KeyManager()
            : this(new NullSqlConnectionFactory())
        {
        }

        public KeyManager(ISqlConnectionFactory connectionFactory)
            : this(new KeyDAL(connectionFactory), new KeyCryptoHandler(), new CertificateProvider(), new KeyCache())
        {
        }


        public KeyManager(IKeyDAL keyDAL, IKeyCryptoHandler crypto, ICertificateProvider certificateProvider, KeyCache keyCache)
        {
            _keyDAL = keyDAL ?? throw new ArgumentNullException("keyDAL");
            _crypto = crypto ?? throw new ArgumentNullException("crypto");
            _certificateProvider = certificateProvider ?? throw new ArgumentNullException("certificateProvider");
            _cache = keyCache ?? throw new ArgumentNullException("keyCache");
        }


        public Key GetKey(int keyId)
        {
            // Cached by key ID; on a miss the record is loaded and decrypted once, so later calls
            // skip the database and the decryption.
            return _cache.GetOrAddByKeyID(keyId, GetKeyRecord).ToKey();
        }


        /// <summary>
        /// Gets the KeyRecord with the specified key ID; throws if not found
        /// </summary>
        /// <param name="keyId"></param>
        /// <returns></returns>
        private KeyRecord GetKeyRecord(int keyId)
        {
            // Several records can share one KeyID, one per protection (key, certificate, each
            // admin password); any one that decrypts gives the same key bytes.
            var records = _keyDAL.GetKeyRecordsByKeyID(keyId).ToList();
            if (records.Count == 0)
            {
                // An empty result and an undecryptable result throw the same exception type but
                // with different messages, so the log shows which case happened.
                throw new CredentialNotFoundException(string.Format("No records found with KeyID={0}", keyId));
            }
            // Returns the first record that decrypts and sets its Key property as a side effect;
            // records after it are never tried.
            return records.FirstOrDefault(TryDecryptKeyRecord) ?? throw new CredentialNotFoundException(
                string.Format("KeyID {0} was found, but there was no means of decrypting it.", keyId));
        }


        private bool TryDecryptKeyRecord(KeyRecord record)
        {
            switch (record.ProtectionType)
            {
                case ProtectionType.Key:
                    // Recursive: a data key protected by the master key first resolves the master
                    // key through the cache, which may in turn read its certificate record.
                    byte[] key = GetKey(int.Parse(record.ProtectionValue)).KeyBytes;
                    byte[] iv = ((KeyProtectionDetails)record.ProtectionDetails).IV;
                    // Decryption failures here are not caught, so an exception ends the whole
                    // FirstOrDefault scan instead of moving on to the next record.
                    record.Key = _crypto.DecryptWithKey(record.EncryptedKey, key, iv);
                    return true;

                case ProtectionType.Certificate:
                    // A null certificate means the thumbprint is not on this machine; returning
                    // false lets another copy of the same key be tried.
                    var certificate = _certificateProvider.GetCertificate(record.ProtectionValue);
                    if (certificate != null)
                    {
                        record.Key = _crypto.DecryptWithCertificate(record.EncryptedKey, certificate);
                        return true;
                    }
                    return false;

                case ProtectionType.UserPassword:
                    // Password copies need the admin's password, which is only available at login,
                    // so they can never open a key through this path.
                    return false;

                default:
                    throw new ArgumentOutOfRangeException(
                        string.Format("Unknown protection type {0} on Key record with ID {1}", record.ProtectionType, record.ID));
            }
        }



        public Key GetKeyForPurpose(string purpose)
        {
            return _cache.GetOrAddByPurpose(purpose, GetKeyForPurposeUncached).ToKey();
        }


        private KeyRecord GetKeyForPurposeUncached(string purpose)
        {
            // Look for an existing key record
            var records = _keyDAL.GetKeyRecordsByPurpose(purpose).ToList();
            // With no record for the purpose yet, a new key is generated; the master key is made
            // first because a data key needs it to be encrypted.
            if (records.Count == 0)
            {
                // No records found, create new record & save to database
                byte[] key = _crypto.GenerateKey();
                KeyRecord record;
                if (purpose.Equals(MasterPurpose, StringComparison.InvariantCultureIgnoreCase))
                {
                    // Master key is protected by certificate
                    var cert = _certificateProvider.GetPreferredCertificate();
                    record = MakeKeyRecord(key, cert);
                }
                else
                {
                    // Data key is protected by master key
                    Key protectionKey = GetKeyForPurpose(MasterPurpose);
                    record = MakeKeyRecord(key, protectionKey);
                }

                record.Purpose = purpose;

                // Save the record unless one already exists for this purpose, and use the stored record.
                var result = _keyDAL.InsertKeyRecordIfNoneForPurpose(record);
                // The returned record may be someone else's, so it is decrypted again rather than
                // trusting the local key bytes.
                if (!TryDecryptKeyRecord(result))
                {
                    throw new CredentialNotFoundException("An existing key for purpose " + purpose
                         + " was found, but there was no means of decrypting it.");
                }
                return result;
            }
            // Select the first record that can be successfully decrypted
            return records.FirstOrDefault(TryDecryptKeyRecord) ?? throw new CredentialNotFoundException(
                "An existing key for purpose "
                + purpose + " was found, but there was no means of decrypting it.");
        }


        /// <summary>
        /// Makes a key record protected by a certificate
        /// </summary>
        /// <param name="key"></param>
        /// <param name="cert"></param>
        /// <returns></returns>
        private KeyRecord MakeKeyRecord(byte[] key, System.Security.Cryptography.X509Certificates.X509Certificate2 cert)
        {
            byte[] encrypted = _crypto.EncryptWithCertificate(key, cert);
            return new KeyRecord
            {
                Key = key,
                EncryptedKey = encrypted,
                ProtectionType = ProtectionType.Certificate,
                ProtectionValue = cert.Thumbprint,
                ProtectionDetails = new CertificateProtectionDetails()
            };
        }

        private KeyRecord MakeKeyRecord(byte[] key, Key protectionKey)
        {
            byte[] encrypted = _crypto.EncryptWithKey(key, protectionKey.KeyBytes, out var iv);
            return new KeyRecord
            {
                Key = key,
                EncryptedKey = encrypted,
                ProtectionType = ProtectionType.Key,
                ProtectionValue = protectionKey.KeyID.ToString(),
                ProtectionDetails = new KeyProtectionDetails { IV = iv }
            };
        }


        private KeyRecord MakeKeyRecord(byte[] key, string username, string password)
        {
            byte[] encrypted = _crypto.EncryptWithPassword(key, password, out var iterationCount, out var salt, out var iv);
            var details = new UserPasswordProtectionDetails { IterationCount = iterationCount, Salt = salt, IV = iv };
            return new KeyRecord
            {
                Key = key,
                EncryptedKey = encrypted,
                ProtectionType = ProtectionType.UserPassword,
                ProtectionValue = username,
                ProtectionDetails = details
            };
        }


        /// <summary>
        /// Runs for each admin login: checks this user's password copies of keys and repairs or
        /// creates them.
        /// </summary>
        public void OnAdminLogin(string username, string password)
        {
            // Check for existing keys
            var existingKeyRecords = _keyDAL.GetKeyRecordsByProtection(ProtectionType.UserPassword, username);
            var keyCount = 0;
            foreach (var keyRecord in existingKeyRecords)
            {
                keyCount++;
                // A failed decrypt usually means the password changed or the record is bad; the
                // record is deleted and rebuilt from another copy of the same key.
                if (!TryDecryptKeyRecord(keyRecord, password))
                {
                    // Attempt to recover from circumstances in which among the duplicate records for a given keyId we only removed the bad one
                    // and not all the duplicates.
                    _keyDAL.DeleteKeyRecord(keyRecord.ID);
                    try
                    {
                        // Needs a certificate or key copy this machine can open; if none exists
                        // the user is left with no copy for that KeyID and only a warning is
                        // logged.
                        var replacementKeyRec = GetKeyRecord(keyRecord.KeyID);
                        StoreKeyForUser(replacementKeyRec, username, password);
                    }
                    catch (Exception ex)
                    {
                        _log.Warn(string.Format("User {0} had a record for KeyID {1} that could not be decrypted. No other record for this KeyID could be decrypted to replace it.", username, keyRecord.KeyID), ex);
                    }
                }
                // else, the existing key record was recognized, and is already decrypted, so continue on
            }

            // Only when the user has no password copies at all; a user with only failed copies is
            // not given a new master key copy here.
            if (keyCount == 0)
            {
                // No existing key record for this user, so we will create new or reuse existing Master key

                _log.Info("User " + username + " has no copy of master key, creating a new one.");

                // Calls the uncached method, so an existing master record is read and decrypted
                // again, or a new master key is created.
                var newKeyRecord = GetKeyForPurposeUncached(MasterPurpose);
                StoreKeyForUser(newKeyRecord, username, password);
            }
        }


        /// <summary>
        /// The new record keeps the original KeyID and Purpose so lookups by KeyID and purpose find
        /// the password copy alongside the others.
        /// </summary>
        private void StoreKeyForUser(KeyRecord original, string username, string password)
        {
            var keyRecord = MakeKeyRecord(original.Key, username, password);
            keyRecord.KeyID = original.KeyID;
            keyRecord.Purpose = original.Purpose;
            _keyDAL.InsertKeyRecord(keyRecord);
        }


        /// <summary>
        /// Decrypts a key record's Key property with the supplied password
        /// </summary>
        /// <param name="keyRecord"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        private bool TryDecryptKeyRecord(KeyRecord keyRecord, string password)
        {
            // Only password records carry the salt, iteration count and IV this method needs; any
            // other type is a caller error.
            if (keyRecord.ProtectionType != ProtectionType.UserPassword)
            {
                throw new ArgumentException(
                    string.Format("Attempted to decrypt key record with ID {0} using a password, but it has ProtectionType {1}", keyRecord.ID, keyRecord.ProtectionType),
                    "keyRecord");
            }
            var details = (UserPasswordProtectionDetails)keyRecord.ProtectionDetails;

            try
            {
                keyRecord.Key = _crypto.DecryptWithPassword(keyRecord.EncryptedKey, password, details.IterationCount, details.Salt, details.IV);
                return true;
            }
            catch (Exception ex)
            {
                _log.Debug(string.Format("Failed to decrypt key record ID={0} KeyID={1} using password from user {2}", keyRecord.ID, keyRecord.KeyID, keyRecord.ProtectionValue), ex);
                return false;
            }
        }


        public void OnAdminRemoved(string username)
        {
            // Removes every password copy for this user; certificate and key protected copies
            // remain.
            _keyDAL.DeleteKeyRecordsByProtection(ProtectionType.UserPassword, username);
        }
    }
}
