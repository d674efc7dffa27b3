using System;

namespace ValteMex.Orion.Security.KeyManagement
{
    internal class SingleKeyCache
    {
        private readonly object keyCacheLockObject = new object();

        /// <summary>
        /// Fields should be used with lock
        /// </summary>
        private KeyRecord encryptedKey;

        internal Key GetKey(int id, IProtectedDataHandler protectedDataHandler, Func<KeyRecord> getUncachedRecord)
        {
            Key key = GetKey(protectedDataHandler, getUncachedRecord);
            if (key.KeyId == id)
            {
                return key;
            }
            else
            {
                // This exception cannot be thrown for the default key because it passes through to the local file only.
                throw new ArgumentOutOfRangeException("id", string.Format("Unable to get record for key id: {0}", id));
            }
        }

        internal Key GetKey(IProtectedDataHandler protectedDataHandler, Func<KeyRecord> getUncachedRecord)
        {
            lock (this.keyCacheLockObject)
            {
                if (this.encryptedKey == null)
                {
                    this.encryptedKey = getUncachedRecord.Invoke();
                }

                return new Key()
                {
                    KeyId = this.encryptedKey.KeyId,
                    KeyBytes = protectedDataHandler.Unprotect(this.encryptedKey.EncryptedData)
                };
            }
        }

        internal void StoreKey(int id, byte[] keyBytes, IProtectedDataHandler protectedDataHandler, Action<KeyRecord> overrideLocalStorage)
        {
            lock (this.keyCacheLockObject)
            {
                this.encryptedKey = null; // Possible exception: we want to delete cache in any case - don't want to remove the file first because if removal of cache fails, local file could be invalid

                KeyRecord keyRecord = new KeyRecord();
                keyRecord.KeyId = id;
                keyRecord.EncryptedData = protectedDataHandler.Protect(keyBytes);

                overrideLocalStorage.Invoke(keyRecord);

                this.encryptedKey = keyRecord;
            }
        }
    }
}
