using System;
using System.IO;
using System.Security.Authentication;

namespace ValteMex.Orion.Security.KeyManagement
{
    public class FileKeyManager : FileKeyManagerBase
    {
        internal const string DefaultKeyFileName = "default.dat";

        private readonly IStoragePathProvider storagePathProvider;
        private readonly ICacheProvider cacheProvider;
        private readonly IProtectedDataHandler protectedDataHandler;

        private DirectoryInfo DefaultStoragePath
        {
            get { return new DirectoryInfo(this.storagePathProvider.Directory); }
        }

        public FileKeyManager()
            : this(new StoragePathProvider(), new CacheProvider(), new ProtectedDataHandler())
        { }

        internal FileKeyManager(IStoragePathProvider storagePathProvider, ICacheProvider cacheProvider, IProtectedDataHandler protectedDataHandler)
        {
            this.storagePathProvider = storagePathProvider;
            this.cacheProvider = cacheProvider;
            this.protectedDataHandler = protectedDataHandler;
        }

        /// <summary>
        /// <para>Stores a provided key to local cache together with numeric identifier. Also replaces the content of local storage with provided key.</para>
        /// </summary>
        /// <remarks>
        /// <para>It is not recommended to use this method, and similar ones (StoreKey(byte[]), StoreKey(int, string)), because:</para>
        /// <para>1) Calling this API prevents other machines in the domain syncing their keys.</para>
        /// <para>2) It was implemented for 2 specific use cases only: Config Wizard and as a result of installing Additional Poller on a secondary server</para>
        /// <para>For any of these operations there exists a ticket on how it should be implemented properly, but changes would require full release cycle (not just a hotfix). </para>
        /// </remarks>
        /// <param name="id">Primary key id</param>
        /// <param name="keyBytes">Primary key for local storage</param>
        [Obsolete("This api should not be used except in ConfigWizard")]
        public void StoreKey(int id, byte[] keyBytes)
        {
            if (keyBytes == null)
            {
                throw new ArgumentNullException("keyBytes");
            }

            this.cacheProvider.Value.StoreKey(id, keyBytes, this.protectedDataHandler, this.OverrideLocalStorage);
        }

        internal override Key GetDefaultKey()
        {
            return this.cacheProvider.Value.GetKey(this.protectedDataHandler, this.GetKeyRecord);
        }

        internal override Key GetKey(int id)
        {
            return this.cacheProvider.Value.GetKey(id, this.protectedDataHandler, this.GetKeyRecord);
        }

        private void OverrideLocalStorage(KeyRecord keyRecord)
        {
            DirectoryInfo directoryInfo = this.DefaultStoragePath;
            if (directoryInfo.Exists)
            {
                directoryInfo.Delete(true);
            }

            directoryInfo.Create();
            using (var keyWriter = new BinaryWriter(File.Open(Path.Combine(this.DefaultStoragePath.FullName, DefaultKeyFileName), FileMode.Create)))
            {
                keyWriter.Write(keyRecord.KeyId);
                keyWriter.Write(keyRecord.EncryptedData.Length);
                keyWriter.Write(keyRecord.EncryptedData);
            }
        }

        private KeyRecord GetKeyRecord()
        {
            var keyFile = Path.Combine(this.DefaultStoragePath.FullName, DefaultKeyFileName);

            if (!File.Exists(keyFile))
            {
                throw new FileNotFoundException("Unable to load key for cryptohelper, file does not exist: '" + keyFile + "'", keyFile);
            }

            var keyRecord = new KeyRecord();
            using (BinaryReader keyReader = new BinaryReader(File.Open(keyFile, FileMode.Open, FileAccess.Read, FileShare.Read)))
            {
                keyRecord.KeyId = keyReader.ReadInt32();
                int encryptedDataLenght = keyReader.ReadInt32();
                keyRecord.EncryptedData = keyReader.ReadBytes(encryptedDataLenght);
                return keyRecord;
            }
        }
    }
}
