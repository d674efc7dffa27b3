using System;
using ValteMex.Logging;
using ValteMex.Orion.Licensing.Contract;

namespace ValteMex.Orion.Licensing.Store
{
    /// <summary>
    /// Defines common license repository API and adds support for licence repository revision tracking
    /// </summary>
    public abstract class LicenseRepositoryBase
    {
        /// <summary>
        /// Shared by every repository subclass, so all of them log through one instance.
        /// </summary>
        protected static readonly Log Log = new Log();

        /// <summary>
        /// Sentinel a subclass returns from GetRevisionFromRepository when the store cannot be
        /// used; a null revision means an empty store instead.
        /// </summary>
        private const int InvalidRevision = -2;

        /// <summary>
        /// Get current revision from underlying repository
        /// </summary>
        /// <returns>revision of the repository data</returns>
        protected abstract int? GetRevisionFromRepository();


        /// <summary>
        /// Saves content of the license store into the repository
        /// </summary>
        /// <param name="primaryStore">primary repository content</param>
        /// <param name="ancillaryStore">ancillary repository content</param>
        /// <param name="currentRevision">revision of the repository content</param>
        /// <returns>revision of the repository after successful save operation</returns>
        protected abstract int Save(byte[] primaryStore, byte[] ancillaryStore, int currentRevision);

        /// <summary>
        /// Loads content of the license store from underlying repository
        /// </summary>
        /// <param name="revision">revision of the repository loaded</param>
        /// <param name="primaryStore">primary repository content</param>
        /// <param name="ancillaryStore">ancillary repository content</param>
        protected abstract void Load(out int? revision, out byte[] primaryStore, out byte[] ancillaryStore);

        /// <summary>
        /// Gets revision of the license repository
        /// </summary>
        public int? Revision { get; protected set; }
        /// <summary>
        /// Gets whether license repository has been initialized from an empty repository
        /// </summary>
        public bool InitializedFromEmptyRepository { get { return Initialized && (Revision == null); } }

        /// <summary>
        /// Set only by Initialize, SelfDestruct and SetSecurityPolicyFailed; a failed policy stays
        /// failed until Initialize runs again.
        /// </summary>
        public bool IsSecurityPolicySatisfied { get; private set; }

        /// <summary>Gets data loaded by last <see cref="Load()"/> or <see cref="Save(LicenseRepositoryData)"/> operation, or null if the repository is empty or could not be read</summary>
        public LicenseRepositoryData Current { get; private set; }

        /// <summary>
        /// Gets whether the license repository has been initialized and is in valid state
        /// </summary>
        public bool Initialized { get; private set; }

        /// <summary>
        /// Revision -2 or an exception leaves the repository uninitialized, and Save refuses to run
        /// until this returns true.
        /// </summary>
        public virtual bool Initialize()
        {
            try
            {
                Revision = GetRevisionFromRepository();
                Initialized = Revision != InvalidRevision;
                IsSecurityPolicySatisfied = Revision != InvalidRevision;
            }
            catch (Exception e)
            {
                Log.Error("Unable to initialize repository due to unexpected exception.", e);
                Initialized = false;
                IsSecurityPolicySatisfied = false;
            }

            return Initialized;
        }

        public bool Load()
        {
            try
            {
                Load(out var revision, out var primaryStore, out var ancillaryStore);

                Revision = revision;

                // A null revision means an empty repository, so Current stays null even if content
                // arrays came back.
                Current = revision == null
                    ? null
                    : new LicenseRepositoryData() {Primary = primaryStore, Ancillary = ancillaryStore};

                return true;
            }
            catch (Exception e)
            {
                Log.Error("Unable to load license primaryStore due to unexpected exception.", e);
                Current = null;
                return false;
            }
        }

        public bool Save(LicenseRepositoryData licenseData)
        {
            // Throws only when both parts are null or licenseData itself is null; a single missing
            // part is filled from Current below.
            if (licenseData?.Primary == null && licenseData?.Ancillary == null)
                throw new InvalidOperationException("Save operation requires both primary and ancillary store content to be specified.");

            if (!Initialized)
            {
                Log.Error("You must fist initialize license repository by calling Initialize method, before you will start using it");
                return false;
            }

            try
            {
                // A null part keeps the last loaded or saved content, which may itself be null
                // when nothing was loaded.
                var primaryStore = licenseData.Primary ?? Current?.Primary;
                var ancillaryStore = licenseData.Ancillary ?? Current?.Ancillary;

                // An empty repository is saved as revision 0.
                var revisionInfo = Revision ?? 0;
                var revision = Save(primaryStore, ancillaryStore, revisionInfo);
                // A gap in revision means another writer saved in between; for example going from
                // 4 to 7 logs a warning, while 4 to 5 is normal.
                if (Revision == null || Revision.Value + 1 == revision)
                {
                    Log.Debug($"License store has been saved, Revision has changed from {Revision} to {revision}.");
                }
                else
                {
                    Log.Warn($"License store has been saved and revision conflict resolved, Revision has changed from {Revision} to {revision}.");
                }

                Revision = revision;

                // Records what was written, so a later partial save merges with this content
                // rather than the older load.
                Current = new LicenseRepositoryData() { Primary = primaryStore, Ancillary = ancillaryStore };

                return true;
            }
            catch (Exception e)
            {
                Log.Error("Unable to save license store due to unexpected exception.", e);
                return false;
            }
        }

        /// <summary>
        /// Clears all state, so Initialize must run again before Save will work.
        /// </summary>
        public virtual void SelfDestruct()
        {
            Current = null;
            Revision = null;
            Initialized = false;
            IsSecurityPolicySatisfied = false;
        }

        public void SetSecurityPolicyFailed()
        {
            IsSecurityPolicySatisfied = false;
        }
    }
}
