using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Store;
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.Licensing.Filters;
using ValteMex.Orion.Licensing.Initialization;
using ValteMex.Orion.Licensing.LocalLeases;
using ValteMex.Orion.Licensing.Services;
using ValteMex.Orion.Licensing.Store;

namespace ValteMex.Orion.Licensing.ObjectsCreation
{
    /// <summary>
    /// The container the licensing layer builds its services from: the Orion database keeps the
    /// licence store, the lease file the leases of this machine.
    /// </summary>
    internal static class IoC
    {
        public static IIoCContainer Container { get; } = CreateContainer();

        private static IIoCContainer CreateContainer()
        {
            var container = new IoCContainer();
            container.Bind<ILeaseStoreFile, LeaseStoreFile>();
            container.Bind<IPersistentLicenseRepositorySaveEnabler, InitializedPersistentLicenseRepositorySaveEnabler>();
            container.BindAsSingleton<IPersistentLicenseRepository, DatabaseLicenseRepository>();
            container.Bind<IPersistentAncillaryStore, DatabaseAncillaryStore>();
            container.Bind<IPrimaryStore, DatabasePrimaryStore>();
            container.Bind<IModuleInventory, ModuleInventory>();
            container.Bind<ILicenseFiltersRepository, DatabaseLicenseFiltersRepository>();
            container.Bind<IDeactivationReceiptRepository, DeactivationReceiptRepository>();
            container.Bind<IRegistryReader, RegistryReader>();
            container.Bind<IOrionLicenseServices, OrionLicenseServices>();
            container.Bind<ILicenseServicesInitiator<ILicenseServices>, StoreInitialization<ILicenseServices>>();
            container.Bind<ILicenseServicesInitiator<IOrionLicenseServices>, StoreInitialization<IOrionLicenseServices>>();
            return container;
        }
    }
}
