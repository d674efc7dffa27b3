using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using ValteMex.Administration.AdminService.WCF;
using ValteMex.Administration.Contract.ServiceManager;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.WCF;
using ValteMex.Administration.WindowsServices;
using ValteMex.Logging;

namespace ValteMex.Administration.AdminService
{
    /// <summary>
    /// Carries out the requests that AdminServicePlugin receives: a restart of this service and the
    /// upgrade of this service from the newer administration service package of another server.
    /// </summary>
    internal class AdminServiceManager : IAdminServiceManager
    {
        private static readonly Log log = new Log();
        private static readonly TimeSpan restartTimeout = TimeSpan.FromMinutes(2);

        private readonly IAdminServiceManagerProxyFactoryWrapper proxyFactory;
        private readonly ISelfUpdater selfUpdater;
        private readonly IServiceManager serviceManager;
        private int running;

        public AdminServiceManager(IAdminServiceManagerProxyFactoryWrapper proxyFactory, ISelfUpdater selfUpdater, IServiceManager serviceManager)
        {
            Require.NotNull(proxyFactory, nameof(proxyFactory));
            Require.NotNull(selfUpdater, nameof(selfUpdater));
            Require.NotNull(serviceManager, nameof(serviceManager));

            this.proxyFactory = proxyFactory;
            this.selfUpdater = selfUpdater;
            this.serviceManager = serviceManager;
        }

        /// <summary>
        /// The service manager's restart of this service ends the process, for the service's
        /// recovery setting to start it again.
        /// </summary>
        public void Restart()
        {
            serviceManager.DoAsync(ServiceOperation.Restart, restartTimeout, ServiceNames.SWAServiceName);
        }

        /// <summary>
        /// Stores the package that the administration service on hostName sends as the local
        /// administration service package and runs the upgrade from it. A call made while another
        /// is still running completes with false.
        /// </summary>
        public async Task<bool> DownloadAndInstallAsync(string hostName, CancellationToken cancel)
        {
            if (Interlocked.Exchange(ref running, 1) == 1)
            {
                return false;
            }

            try
            {
                var msiPath = AdminServiceManagerService.GetDefaultAdminServiceMsiPackagePath();
                log.InfoFormat("Downloading administration service package from '{0}' to '{1}'", hostName, msiPath);
                Directory.CreateDirectory(Path.GetDirectoryName(msiPath));
                using (var proxy = proxyFactory.CreateAdminServiceManagerProxy(hostName))
                using (var package = proxy.GetMsiPackageStream())
                using (var file = File.Create(msiPath))
                {
                    await package.CopyToAsync(file, 81920, cancel);
                    if (file.Length == 0)
                    {
                        log.WarnFormat("Administration service on '{0}' sent no package", hostName);
                        return false;
                    }
                }

                return selfUpdater.RunUpgrade(msiPath);
            }
            catch (Exception ex)
            {
                log.Error($"Cannot download and install administration service from '{hostName}'", ex);
                return false;
            }
            finally
            {
                Interlocked.Exchange(ref running, 0);
            }
        }
    }
}
