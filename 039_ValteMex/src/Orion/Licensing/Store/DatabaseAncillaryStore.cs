/*
 * Holds the ancillary licensing data in memory as an AncillaryMain object and persists it through
 * the license repository as one binary-serialized blob. Load initializes the repository if needed,
 * always reloads it, deserializes its current ancillary bytes and clears the dirty flag. Save
 * makes sure a record is loaded, then hands the repository a record that carries only the
 * serialized ancillary part, and clears the dirty flag only when that save succeeds. The Ensure
 * helpers initialize or load the repository only when it is not already in that state.
 */
namespace ValteMex.Orion.Licensing.Store
{
    using System.Runtime.Serialization;

    using ValteMex.Licensing.Gen4.Adapter;
    using ValteMex.Orion.Licensing.Helpers;

    using SWLogging = ValteMex.Logging.Log;

    internal class DatabaseAncillaryStore : MainAccessor, IPersistentAncillaryStore
    {
        private static readonly SWLogging Log = new SWLogging();

        public IPersistentLicenseRepository Repository { get; }

        public DatabaseAncillaryStore(IPersistentLicenseRepository repository)
            : base(new AncillaryMain())
        {
            Repository = repository;
        }

        /// <summary>
        /// Short-circuits, so the ancillary blob is checked only after initialization has succeeded
        /// and a record is cached or has just been loaded.
        /// </summary>
        public override bool Exists() => EnsureRepositoryIsInitialized() && EnsureRepositoryIsLoaded() && Repository.Current?.Ancillary != null;

        public override bool Load()
        {
            if (!EnsureRepositoryIsInitialized())
            {
                Log.Error("Could not load ancillary content since underlaying license repository has failed to initialize.");
                return false;
            }

            // Unlike EnsureRepositoryIsLoaded, this reloads even when a record is already cached,
            // so Load always reads fresh content.
            if (!Repository.Load())
            {
                Log.Error("Could not load ancillary content since underlaying license repository has failed to load.");
                return false;
            }

            AncillaryMain anc;
            try
            {
                // Only SerializationException is handled here; any other exception from
                // deserialization propagates to the caller.
                anc = BinarySerializationHelper.Deserialize<AncillaryMain>(Repository.Current?.Ancillary);
            }
            catch (SerializationException)
            {
                Log.Error("Could not load ancillary content since it is not valid.");
                // Invalid content replaces Data with an empty instance so no earlier data is kept,
                // yet failure is still reported and the dirty flag is left as it was.
                Data = new AncillaryMain();
                return false;
            }

            // A null deserialization result counts as empty data and not as a failure.
            Data = anc ?? new AncillaryMain();

            OnPropertyReset();
            return true;
        }

        public override bool Save()
        {
            if (!EnsureRepositoryIsLoaded())
            {
                Log.Error("Could not save ancillary content since underlaying license repository has failed to get uptodate.");
                return false;
            }

            // The record sets only Ancillary and leaves Primary unset.
            var successfullySaved = Repository.Save(new LicenseRepositoryData
            {
                Ancillary = GetAncillaryData()
            });

            if (successfullySaved)
            {
                OnPropertyReset();
            }

            return successfullySaved;
        }

        private byte[] GetAncillaryData()
        {
            return BinarySerializationHelper.Serialize(Data);
        }

        public override void SelfDestruct()
        {
            Log.Debug("Self-destructing ancillary store.");
            Repository.SelfDestruct();
            Data = new AncillaryMain();
            OnPropertyReset();
        }

        public override void SelfDestructEvals()
        {
            Log.Debug("Self-destructing evals in ancillary store.");
            // Calls OnPropertyChanged instead of OnPropertyReset, so the dirty state after
            // clearing the evals is left to that base method, whereas SelfDestruct resets it.
            base.SelfDestructEvals();
            OnPropertyChanged();
        }

        /// <summary>
        /// Only reports the flag and never attempts initialization itself.
        /// </summary>
        public override bool ValidateStorage() => Repository.Initialized;

        private bool EnsureRepositoryIsInitialized() => Repository.Initialized || Repository.Initialize();

        private bool EnsureRepositoryIsLoaded() => Repository.Current != null || Repository.Load();

        /// <summary>
        /// Virtual so that subclasses can extend what happens after a successful load, save or
        /// self-destruct.
        /// </summary>
        protected virtual void OnPropertyReset()
        {
            IsDirty = false;
        }
    }
}
