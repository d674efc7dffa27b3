/*
 * Exposes a remote WCF operation that stops services through the service manager, optionally
 * leaving some of them running.
 */
using System;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using ValteMex.Administration.Common.WCF;
using ValteMex.Administration.Contract.ServiceManager;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;


namespace ValteMex.Administration.ServiceManager.WCF
{
    /// <summary>
    /// One shared instance serves all calls concurrently; its only state is the read-only service
    /// manager reference.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true,
         AutomaticSessionShutdown = true, ConcurrencyMode = ConcurrencyMode.Multiple)]
    internal class RemoteServiceManagerService : IRemoteServiceManagerService
    {
        private readonly IServiceManager serviceManager;

        public RemoteServiceManagerService(IServiceManager serviceManager)
        {
            Require.NotNull(serviceManager, "serviceManager");

            this.serviceManager = serviceManager;
        }

        public Task StopAll(params string[] ignoredServices)
        {
            // A null or empty ignore list stops everything through DoAllAsync. Otherwise every
            // service from EnumerateOrionServices is stopped except those whose names match an
            // ignored name, ignoring case. Example: ignoring 'abc' keeps a service named 'ABC'
            // running.
            var opsAndTasks = ignoredServices == null || ignoredServices.Length == 0
                ? serviceManager.DoAllAsync(ServiceOperation.Stop)
                : serviceManager.DoAsync(
                    ServiceOperation.Stop,
                    serviceManager.EnumerateOrionServices().Select(s => s.ServiceName)
                        .Except(ignoredServices, StringComparer.InvariantCultureIgnoreCase).ToArrayIfNeeded());
            // The returned task completes only after every stop task has completed.
            return Task.WhenAll(opsAndTasks.Values);
        }
    }
}
