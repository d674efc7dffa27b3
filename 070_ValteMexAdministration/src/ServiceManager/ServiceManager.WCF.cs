/*
 * Wires the service manager's WCF side into its container. DeclareWCFServices runs
 * AdminServiceRegistrerInstaller for the remote and DCR contracts, pairing each with its plugin,
 * and registers a registrar for the maintenance contract. InitializeWCFServices resolves the two
 * service contracts into fields, which relies on those declarations having run first.
 * DisposeWCFServices hands both instances back to the container and clears the fields.
 * DeclareRPCFacilities separately registers a delegate that builds call time meter services from a
 * string and an RPCError.
 */
using System;

using ValteMex.Administration.Common.Package;
using ValteMex.Administration.Common.Services;
using ValteMex.Administration.Common.WCF;

namespace ValteMex.Administration.ServiceManager
{
    public partial class ServiceManager
    {
        private IRemoteServiceManagerService remoteServiceManagerService;
        private IDcrServiceManagerService dcrServiceManagerService;

        partial void InitializeWCFServices()
        {
            remoteServiceManagerService = Container.Resolve<IRemoteServiceManagerService>();
            dcrServiceManagerService = Container.Resolve<IDcrServiceManagerService>();
        }

        partial void DisposeWCFServices()
        {
            // Each instance is released before its field is nulled, so the container gets back the
            // exact object it resolved.
            Container.Release(remoteServiceManagerService);
            remoteServiceManagerService = null;

            Container.Release(dcrServiceManagerService);
            dcrServiceManagerService = null;
        }

        partial void DeclareWCFServices()
        {
            // RemoteServiceManager
            Container.Install(new AdminServiceRegistrerInstaller<IRemoteServiceManagerService, RemoteServiceManagerServicePlugin>());
            Container.Register<AdminServiceRegistrer<IServiceMaintenanceService>>();

            Container.Install(new AdminServiceRegistrerInstaller<IDcrServiceManagerService, DcrServiceManagerServicePlugin>());
        }

        partial void DeclareRPCFacilities()
        {
            Container.Register<Func<string, Global.RPCError, IRemoteCallTimeMeterService>>();
        }
    }
}
