/*
 * Keeps data-encryption keys in the database as wrapped copies and unwraps them on demand. Each
 * key record is one encrypted copy plus its protection: a certificate, another key, or an admin's
 * password. GetKey and GetKeyForPurpose go through the cache to private loaders that return the
 * first record TryDecryptKeyRecord can open, recursing through GetKey for a wrapping key. A
 * purpose with no records gets a new key wrapped by the master key, which is itself created first
 * under a certificate. OnAdminLogin keeps each admin's password-wrapped copies in step with the
 * password.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using ValteMex.Logging;
using ValteMex.Orion.Core.SharedCredentials.Exceptions;

namespace ValteMex.Orion.Core.SharedCredentials.Keys
{
    /// <summary>
    /// Manager for cryptographic <see cref="Key"/>s, which are used to encrypt and decrypt credentials.
    /// These keys are stored in the database, however they are encrypted with a master key.
    ///
    /// There are three layers of key encryption:
    /// 1. The master key, which is protected by a certificate
    /// 2. Keys for specific purposes, which are protected with the master key
    /// 3. Admin keys, which are encrypted with their password, behind the scenes
    /// </summary>
    internal class KeyManager : IKeyManager
    {
        /// <summary>
        /// Static and shared by all instances; the admin login path logs to it at Warn, Info and
        /// Debug.
        /// </summary>
        private static readonly Log _log = new Log();

        private readonly IKeyDAL _keyDAL;
        private readonly IKeyCryptoHandler _crypto;
        private readonly ICertificateProvider _certificateProvider;
        private readonly KeyCache _cache;

        /// <summary>
        /// This is compared with InvariantCultureIgnoreCase, so a purpose of "Master" also gets the
        /// certificate-wrapped root key.
        /// </summary>
        private const string MasterPurpose = "master";

        public KeyManager() : this(new NullSqlConnectionFactory())
        {
        }

        public KeyManager(ISqlConnectionFactory connectionFactory)
            : this(
                new KeyDAL(connectionFactory),
                new KeyCryptoHandler(),
                new CertificateProvider(),
                new KeyCache())
        {
        }

        public KeyManager(
            IKeyDAL keyDAL,
            IKeyCryptoHandler crypto,
            ICertificateProvider certificateProvider,
            KeyCache keyCache)
        {
            this._keyDAL = keyDAL ?? throw new ArgumentNullException(nameof(keyDAL));
            this._crypto = crypto ?? throw new ArgumentNullException(nameof(crypto));
            this._certificateProvider = certificateProvider ?? throw new ArgumentNullException(nameof(certificateProvider));
            this._cache = keyCache ?? throw new ArgumentNullException(nameof(keyCache));
        }

        public Key GetKey(int keyId)
        {
            // GetKeyRecord is the loader handed to the cache for this id; ToKey copies only KeyID
            // and the plain bytes.
            return this._cache.GetOrAddByKeyID(keyId, this.GetKeyRecord).ToKey();
        }

        /// <summary>
        /// A key id may have several records, each a differently protected copy of the same key.
        /// The first one that decrypts is returned with its Key bytes filled in.
        /// </summary>
        private KeyRecord GetKeyRecord(int keyId)
        {
            List<KeyRecord> records = this._keyDAL.GetKeyRecordsByKeyID(keyId).ToList();
            if (records.Count == 0)
            {
                throw new CredentialNotFoundException($"No records found with KeyID={keyId}");
            }

            // An exception thrown inside TryDecryptKeyRecord ends the search and propagates
            // instead of moving on to the next record.
            return records.FirstOrDefault(TryDecryptKeyRecord)
                   ?? throw new CredentialNotFoundException($"KeyID {keyId} was found, but there was no means of decrypting it.");
        }

        /// <summary>
        /// Returns false only for a missing certificate or a password-wrapped copy, which lets the
        /// caller try another copy.
        /// </summary>
        private bool TryDecryptKeyRecord(KeyRecord record)
        {
            switch (record.ProtectionType)
            {
                case ProtectionType.Key:
                    // ProtectionValue holds the wrapping key's id in decimal, as MakeKeyRecord
                    // writes it. GetKey recurses, so a key wrapped by key 1 first loads and
                    // unwraps key 1.
                    byte[] keyBytes = this.GetKey(int.Parse(record.ProtectionValue)).KeyBytes;
                    byte[] iv = ((KeyProtectionDetails)record.ProtectionDetails).IV;
                    record.Key = this._crypto.DecryptWithKey(record.EncryptedKey, keyBytes, iv);
                    return true;
                case ProtectionType.Certificate:
                    // ProtectionValue holds the thumbprint. A null certificate means it cannot be
                    // found here, so this copy is skipped.
                    X509Certificate2 certificate = this._certificateProvider.GetCertificate(record.ProtectionValue);
                    if (certificate == null)
                    {
                        return false;
                    }
                    record.Key = this._crypto.DecryptWithCertificate(record.EncryptedKey, certificate);
                    return true;
                // Only the password overload used by OnAdminLogin can open these copies.
                case ProtectionType.UserPassword:
                    // ignore, we can't decrypt it
                    return false;
                default:
                    throw new ArgumentOutOfRangeException(
                        $"Unknown protection type {record.ProtectionType} on Key record with ID {record.ID}"
                    );
            }
        }

        public Key GetKeyForPurpose(string purpose)
        {
            return this._cache.GetOrAddByPurpose(purpose, this.GetKeyForPurposeUncached).ToKey();
        }

        /// <summary>
        /// Reads every record for the purpose. With none, it creates, stores and returns a new key;
        /// otherwise it returns the first record that decrypts.
        /// </summary>
        private KeyRecord GetKeyForPurposeUncached(string purpose)
        {
            List<KeyRecord> records = this._keyDAL.GetKeyRecordsByPurpose(purpose).ToList();
            if (records.Count == 0)
            {
                // Need to create one
                byte[] newKey = this._crypto.GenerateKey();
                KeyRecord protectionKeyRecord;
                // Example: the purpose "master" wraps the new key with the preferred certificate.
                // Any other purpose first fetches the master key, which creates it under the
                // certificate if it is absent.
                if (purpose.Equals(MasterPurpose, StringComparison.InvariantCultureIgnoreCase))
                {
                    // The master key gets protected by certificate
                    X509Certificate2 cert = this._certificateProvider.GetPreferredCertificate();
                    protectionKeyRecord = this.MakeKeyRecord(newKey, cert);
                }
                else
                {
                    // get master key, which will create it if necessary
                    Key masterKey = this.GetKeyForPurpose(MasterPurpose);
                    // The master's KeyID goes into ProtectionValue, so later reads unwrap this
                    // copy through the Key branch.
                    protectionKeyRecord = this.MakeKeyRecord(newKey, masterKey);
                }

                protectionKeyRecord.Purpose = purpose;

                // The record the DAL returns, not newKey, becomes the result. It is decrypted
                // again so that its Key bytes come from the stored record.
                KeyRecord persistedKeyRecord = this._keyDAL.InsertKeyRecordIfNoneForPurpose(protectionKeyRecord);
                if (!this.TryDecryptKeyRecord(persistedKeyRecord))
                {
                    throw new CredentialNotFoundException(
                        $"An existing key for purpose {purpose} was found, but there was no means of decrypting it.");
                }

                return persistedKeyRecord;
            }

            // Return the first one we can actually decrypt

            return records.FirstOrDefault(TryDecryptKeyRecord)
                   ?? throw new CredentialNotFoundException(
                       $"An existing key for purpose {purpose} was found, but there was no means of decrypting it.");
        }

        private KeyRecord MakeKeyRecord(byte[] key, X509Certificate2 cert)
        {
            byte[] encKey = this._crypto.EncryptWithCertificate(key, cert);
            
            return new KeyRecord
            {
                Key = key,
                EncryptedKey = encKey,
                ProtectionType = ProtectionType.Certificate,
                ProtectionValue = cert.Thumbprint,
                ProtectionDetails = new CertificateProtectionDetails()
            };
        }
        /// <summary>
        /// The IV produced by encryption is kept in the details because DecryptWithKey needs the
        /// same IV.
        /// </summary>
        private KeyRecord MakeKeyRecord(byte[] key, Key protectionKey)
        {
            byte[] encKey = this._crypto.EncryptWithKey(key, protectionKey.KeyBytes, out byte[] iv);
            return new KeyRecord
            {
                Key = key,
                EncryptedKey = encKey,
                ProtectionType = ProtectionType.Key,
                ProtectionValue = protectionKey.KeyID.ToString(),
                ProtectionDetails = new KeyProtectionDetails
                {
                    IV = iv
                }
            };
        }
        
        
        /// <summary>
        /// Iteration count, salt and IV are stored so the same password key can be derived again,
        /// and the username marks whose copy this is.
        /// </summary>
        private KeyRecord MakeKeyRecord(byte[] key, string username, string password)
        {
            byte[] encKey = this._crypto.EncryptWithPassword(key, password, out int iterationCount, out byte[] salt, out byte[] iv);
            var details = new UserPasswordProtectionDetails
            {
                IterationCount = iterationCount,
                Salt = salt,
                IV = iv
            };

            return new KeyRecord
            {
                Key = key,
                EncryptedKey = encKey,
                ProtectionType = ProtectionType.UserPassword,
                ProtectionValue = username,
                ProtectionDetails = details
            };
        }
        public void OnAdminLogin(string username, string password)
        {
            IEnumerable<KeyRecord> adminKeyRecords = this._keyDAL.GetKeyRecordsByProtection(ProtectionType.UserPassword, username);
            // This is set for any record, even one that fails, so the creation branch below runs
            // only when the user had no record at all.
            bool userHasCopy = false;
            foreach (KeyRecord adminKeyRecord in adminKeyRecords)
            {
                userHasCopy = true;
                // A failed decrypt is taken as a changed password. The stale copy is deleted
                // first, then the key is sought through its other records and rewrapped with the
                // new password.
                if (!this.TryDecryptKeyRecord(adminKeyRecord, password))
                {
                    // they changed their password. 
                    this._keyDAL.DeleteKeyRecord(adminKeyRecord.ID);
                    
                    // There might be a different record for this keyid we can decrypt to replace this
                    try 
                    {
                        KeyRecord keyRecord = this.GetKeyRecord(adminKeyRecord.KeyID);
                        
                        // we were able to decrypt a different key record for this key, so we can save it for the user
                        this.StoreKeyForUser(keyRecord, username, password);
                        
                    }
                    catch(Exception ex)
                    {
                        // no other options for this user. 
                        _log.Warn($"User {username} had a record for KeyID {adminKeyRecord.KeyID} that could not be decrypted. No other record for this KeyID could be decrypted to replace it.", ex);
                    }
                }
            }

            // Example: on a first login no records exist, so the master key is loaded or created
            // and a copy under this password is inserted. A user whose stale copies were all
            // deleted without replacement also ends up here.
            if (!userHasCopy)
            {
                // We didn't have a key for this admin yet, so we need to create one
                _log.Info($"User {username} has no copy of master key, creating a new one.");
                KeyRecord masterKey = this.GetKeyForPurposeUncached(MasterPurpose);
                this.StoreKeyForUser(masterKey, username, password);
            }
        }

        /// <summary>
        /// Needs original.Key already decrypted. Copying KeyID and Purpose makes the new row
        /// another copy of the same key, and it is inserted without the per-purpose check.
        /// </summary>
        private void StoreKeyForUser(KeyRecord original, string username, string password)
        {
            KeyRecord keyRecord = this.MakeKeyRecord(original.Key, username, password);
            keyRecord.KeyID = original.KeyID;
            keyRecord.Purpose = original.Purpose;
            this._keyDAL.InsertKeyRecord(keyRecord);
        }

        /// <summary>
        /// Any exception from decryption, such as one caused by a wrong password, is logged at
        /// Debug and turned into false.
        /// </summary>
        private bool TryDecryptKeyRecord(KeyRecord keyRecord, string password)
        {
            if (keyRecord.ProtectionType != ProtectionType.UserPassword)
            {
                throw new ArgumentException($"Attempted to decrypt key record with ID {keyRecord.ID} using a password, but it has ProtectionType {keyRecord.ProtectionType}", nameof(keyRecord));
            }
            var protection = (UserPasswordProtectionDetails)keyRecord.ProtectionDetails;

            try
            {
                keyRecord.Key = this._crypto.DecryptWithPassword(
                    keyRecord.EncryptedKey,
                    password,
                    protection.IterationCount,
                    protection.Salt,
                    protection.IV);
                return true;
            }
            catch (Exception ex)
            {
                _log.Debug($"Failed to decrypt key record ID={keyRecord.ID} KeyID={keyRecord.KeyID} using password from user {keyRecord.ProtectionValue}", ex);
                return false;
            }
        }

        /// <summary>
        /// Removes every password-wrapped copy held by this user; copies wrapped by a certificate
        /// or a key stay.
        /// </summary>
        public void OnAdminRemoved(string username)
        {
            this._keyDAL.DeleteKeyRecordsByProtection(ProtectionType.UserPassword, username);
        }

        public void ReplaceMasterKey()
        {
            throw new NotSupportedException("Replacing the master key is not supported.");
        }
    }
}
