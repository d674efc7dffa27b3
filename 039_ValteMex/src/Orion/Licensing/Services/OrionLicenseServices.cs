using ValteMex.Licensing.Gen4;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Store;
using ValteMex.Orion.Licensing.Initialization;
using ValteMex.Orion.Licensing.Store;

namespace ValteMex.Orion.Licensing.Services
{
    /// <summary>
    /// The licence services over the licence store kept in the Orion database: the Gen4 services
    /// over that store, plus the persistent store itself, its status and the hardware it remembers.
    /// </summary>
    internal class OrionLicenseServices : IOrionLicenseServices
    {
        private readonly IPersistentPrimaryStore _primaryStore;
        private readonly IModuleInventory _moduleInventory;
        private readonly ILicenseServices _services;

        public OrionLicenseServices(IPrimaryStore primaryStore, IModuleInventory moduleInventory)
        {
            _primaryStore = (IPersistentPrimaryStore)primaryStore;
            _moduleInventory = moduleInventory;
            _services = new LicenseServiceSource().Services(primaryStore);
        }

        public T GetService<T>() where T : class
        {
            if (typeof(T) == typeof(IPersistentPrimaryStore))
                return (T)_primaryStore;
            return _services.GetService<T>();
        }

        /// <summary>
        /// An unreadable store counts before the repository's security policy.
        /// </summary>
        public LicenseServicesStatus GetStatus()
        {
            if (GetService<ILicenseInventory>().IsCorrupt)
                return LicenseServicesStatus.ContentCorruption;
            if (!_primaryStore.Repository.IsSecurityPolicySatisfied)
                return LicenseServicesStatus.SecurityPolicyFailure;
            return LicenseServicesStatus.Valid;
        }

        public bool RememberRemoteHardware(byte[] hardwareDetails)
        {
            return GetService<IRememberHardware>().RememberHardware(hardwareDetails, out _);
        }

        public bool RememberCurrentHardware()
        {
            return GetService<IRememberHardware>().RememberHardware(out _);
        }

        /// <summary>
        /// This machine's hardware is valid for the shared store once the store remembers it.
        /// </summary>
        public bool ValidateCurrentHardware()
        {
            return GetService<IRememberHardware>().IsHardwareRemembered();
        }

        public void ForceInitializePrimaryStore()
        {
            _primaryStore.Initialize();
        }

        /// <summary>
        /// The repository clears its state only once the database rows are deleted, so a repository
        /// still initialized afterwards (or one that could not be initialized) was not reset.
        /// </summary>
        public bool ResetPersistentLicenseRepository()
        {
            var repository = _primaryStore.Repository;
            if (!repository.Initialized && !repository.Initialize())
                return false;
            repository.SelfDestruct();
            return !repository.Initialized;
        }

        public void InvalidateCachedModuleInventory()
        {
            (_moduleInventory as ICachedModuleInventory)?.InvalidateCache();
        }
    }
}
