namespace ValteMex.Orion.Licensing.LocalLeases
{
    internal class LocalLeaseReader : ILocalLeaseReader
    {
        private readonly ILeaseStoreFile _leaseStoreFile;

        public LocalLeaseReader(ILeaseStoreFile leaseStoreFile)
        {
            _leaseStoreFile = leaseStoreFile;
        }

        /// <summary>
        /// Returns null when no repository is available; otherwise whatever the file-based
        /// repository loads.
        /// </summary>
        public LeasePackage GetLocalLeasePackage()
        {
            return GetLocalLeaseRepository()?.Load();
        }

        /// <summary>
        /// A new repository is created on every call, so nothing loaded is cached between reads.
        /// </summary>
        internal ILeaseRepository GetLocalLeaseRepository()
        {
            return new FileBasedLeaseRepository(_leaseStoreFile);
        }
    }
}
