/*
 * Chooses and builds the license services the process works with. One Services overload picks
 * between a local lease store and the local store. The other picks between the full service set
 * and the local store, depending on whether the persistent repository initialized with existing
 * data. Each builder resolves an initiator from the container, attaches the proxy configuration
 * callback, and initializes the services before returning them. The full set also starts
 * background sync when its hardware check passes.
 */
using System;
using System.Collections.Generic;
using ValteMex.Licensing.Gen4;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Models;
using ValteMex.Orion.Licensing.LocalLeases;
using ValteMex.Orion.Licensing.ObjectsCreation;
using ValteMex.Orion.Licensing.Store;
using ValteMex.Licensing.Gen4.Store;
using ValteMex.Logging;
using System.Reflection;
using ValteMex.Orion.Licensing.Emulation;
using ValteMex.Orion.Licensing.Initialization;
using ValteMex.Orion.Licensing.Services;
using System.ServiceModel;

namespace ValteMex.Orion.Licensing
{
    public class OrionLicenseServiceSource : ILicenseServicesSource
    {
        private static readonly Log Log = new Log();
        private readonly Action<BasicHttpBinding> _configureProxy;

        /// <summary>
        /// Without a callback, the proxy config is built from a null action.
        /// </summary>
        public OrionLicenseServiceSource() : this(null) { }
        public OrionLicenseServiceSource(Action<BasicHttpBinding> configureProxy)
        {
            _configureProxy = configureProxy;
        }

        internal ILicenseServices Services(Assembly callingAssembly)
        {
            if (callingAssembly == null)
                throw new ArgumentNullException("callingAssembly");

            // Lease mode wins whenever the lease file exists; otherwise UsingLocalLeases returns
            // null and the local store is used.
            using (Log.Block())
                return UsingLocalLeases(false) ??
                        UsingGen4LocalStoreOnly();
        }

        public ILicenseServices Services()
        {
            var repository = IoC.Container.Get<IPersistentLicenseRepository>();

            // InitializedFromEmptyRepository is only read after Initialize succeeds; a failed
            // initialization or one from an empty repository falls back to the local store.
            if (repository.Initialize() && !repository.InitializedFromEmptyRepository)
            {
                return UsingGen4Only(null);
            }
            else
            {
                return UsingGen4LocalStoreOnly(null);
            }
        }

        internal ILicenseServices UsingLocalLeases(bool force)
        {
            var leaseFile = IoC.Container.Get<ILeaseStoreFile>();

            // With force set, a lease inventory is built even though the file is absent; without
            // it, null tells the caller to fall back.
            if (leaseFile.Exists())
            {
                Log.Info("Local lease store is available (read-only mode).");
                var leaseRepository = new FileBasedLeaseRepository(leaseFile);
                return new LeaseInventory(leaseRepository);
            }
            else if (force)
            {
                Log.Info("Forcing local lease mode.");
                var leaseRepository = new FileBasedLeaseRepository(leaseFile);
                return new LeaseInventory(leaseRepository);
            }
            else
            {
                Log.Info("Local lease store is NOT available.");
                return null;
            }
        }

        internal IOrionLicenseServices UsingGen4Only(MachineConfiguration configuration = null, ILicenseInventorySettings inventorySettings = null)
        {
            Log.Info("Using non-lease licensing mode.");
            ILicenseServicesInitiator<IOrionLicenseServices> initiator;

            using (var iocContainer = IoC.Container.GetChildContainer())
            {
                // Bindings are made on a child container rather than on IoC.Container itself.
                if (configuration != null)
                    iocContainer.BindToConstant(configuration);
                if (inventorySettings != null)
                    iocContainer.BindToConstant(inventorySettings);
                // A null configuration, or one that is not the license server, gets the empty
                // module inventory.
                if (configuration?.IsLicenseServer != true)
                    iocContainer.BindToConstant<IModuleInventory>(ModuleInventory.Empty);

                initiator = iocContainer.Get<ILicenseServicesInitiator<IOrionLicenseServices>>();
            }

            initiator.ConfigureProxy(DoConfigureProxy);

            // When the hardware check fails, a fatal message is logged and the services are
            // returned without InitializeServices or background sync.
            if (!initiator.LicenseServices.ValidateCurrentHardware())
            {
                Log.Fatal("License store is not accessible due to security reasons.");
            }
            else
            {
                initiator.InitializeServices();
                initiator.InitializeBackgroundSync();
            }

            return initiator.LicenseServices;
        }

        internal ILicenseServices UsingGen4LocalStoreOnly(MachineConfiguration configuration = null)
        {
            Log.Debug("Using non-lease licensing mode with local store.");

            // The primary store's services and the optional configuration are handed to the
            // container as named values for building the initiator; no background sync is started
            // on this path.
            var kwargs = new Dictionary<string, object> { { "services", new LicenseServiceSource().Services(IoC.Container.Get<IPrimaryStore>()) } };
            if (configuration != null)
                kwargs.Add("configuration", configuration);

            var licenseServicesInitiator = IoC.Container.Get<ILicenseServicesInitiator<ILicenseServices>>(kwargs);
            licenseServicesInitiator.ConfigureProxy(DoConfigureProxy);

            licenseServicesInitiator.InitializeServices();
            return licenseServicesInitiator.LicenseServices;
        }

        private bool DoConfigureProxy(ILicenseServices services)
        {
            // Returns false, leaving the proxy unset, when the services are null or offer no
            // online management.
            var management = services?.GetService<IOnlineManagement>();
            if (management != null)
            {
                management.ProxyConfig = new CoreHttpProxyConfig(_configureProxy);
                return true;
            }
            return false;
        }
    }
}
