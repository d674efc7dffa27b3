using System.Linq;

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
        /// Returns null when no repository is available; otherwise the loaded package with only
        /// its effective leases, as <see cref="ILocalLeaseReader"/> promises its callers.
        /// </summary>
        public LeasePackage GetLocalLeasePackage()
        {
            var package = GetLocalLeaseRepository()?.Load();
            if (package != null)
                package.Leases = package.GetEffectiveLeases().ToList();
            return package;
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
