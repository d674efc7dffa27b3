/*
 * Adapts the file-based primary store to keep its content in the shared license repository instead
 * of a file. The byte-transform override returns its input unchanged. SaveBytes and LoadBytes
 * write or read only the Primary part of the repository record and load the record first when none
 * is cached. Initialize needs repository initialization, a fresh repository load and base
 * initialization to succeed in that order, and otherwise marks the store corrupt. The watching
 * hooks are empty, and ResetPermissions always reports success.
 */
namespace ValteMex.Orion.Licensing.Store
{
    using System.Xml;

    using ValteMex.Licensing.Gen4.Interfaces;
    using ValteMex.Licensing.Gen4.Store;

    internal class DatabasePrimaryStore : FilePrimaryStore, IPersistentPrimaryStore
    {
        public IPersistentLicenseRepository Repository { get; }

        /// <summary>
        /// The casts select the base constructor overload that takes a validator and an
        /// XmlDocument, and the repository is taken from the ancillary store so that both stores
        /// share one record.
        /// </summary>
        public DatabasePrimaryStore(IPersistentAncillaryStore ancillary) : base((ILicenseValidator)null, ancillary, null, null, (XmlDocument)null)
        {
            Repository = ancillary.Repository;
        }

        /// <summary>
        /// Lets a caller supply the primary key and a repository that may differ from the ancillary
        /// store's.
        /// </summary>
        internal DatabasePrimaryStore(byte[] primaryKey, IPersistentLicenseRepository repository, IPersistentAncillaryStore ancillary)
            : base(primaryKey, ancillary, null, null)
        {
            Repository = repository;
        }

        protected override byte[] Obfuscate(byte[] bytes, bool doEncode)
        {
            return bytes;
        }

        protected override bool SaveBytes(byte[] content)
        {
            if (!EnsureRepositoryIsLoaded())
            {
                return false;
            }

            // The record carries only the primary bytes and leaves Ancillary unset.
            return Repository.Save(new LicenseRepositoryData {Primary = content});
        }

        protected override bool LoadBytes(out byte[] content)
        {
            if (!EnsureRepositoryIsLoaded())
            {
                content = null;
                return false;
            }

            // Reports success with null content when the loaded record has no primary part; only a
            // failed load returns false.
            content = Repository.Current?.Primary;
            return true;
        }

        public override void SelfDestruct()
        {
            Repository.SelfDestruct();
        }

        public override bool Initialize()
        {
            // Repository.Load runs even when a record is cached, so base initialization always
            // sees freshly read content.
            if (!Repository.Initialize() || !Repository.Load() || !base.Initialize())
            {
                IsCorrupt = true;
                return false;
            }

            IsCorrupt = false;
            return true;
        }

        protected override bool Exists()
        {
            if (!EnsureRepositoryIsLoaded())
            {
                return false;
            }

            return Repository.Current?.Primary != null;
        }

        /// <summary>
        /// No file backs this store, so this hook and the other watching hooks do nothing.
        /// </summary>
        protected override void PauseWatching()
        {
        }

        protected override void ResumeWatching()
        {
        }

        protected override bool ResetPermissions()
        {
            return true;
        }

        protected override void StartWatching()
        {
        }

        public void SetCorrupted()
        {
            IsCorrupt = true;
        }

        private bool EnsureRepositoryIsLoaded() => Repository.Current != null || Repository.Load();
    }
}
