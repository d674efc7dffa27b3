/*
 * Plugin that opens one OWIN HTTP listener per web port binding and keeps the handles so that the
 * listeners can be closed on restart or dispose. Only additional-website and additional-poller
 * servers get bindings. They reuse the Orion website's bindings, or fall back to a single http
 * binding on all hosts, at port 8787 for a simple eval install and port 80 otherwise. Each binding
 * becomes a URL that ends with the host's port-share address and is passed to the starter. A
 * binding that fails to start is logged and skipped, so the remaining bindings still open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Administration.Common.Host;
using ValteMex.Administration.Common.Installer.Session;
using ValteMex.Administration.Contract;
using ValteMex.Administration.Contract.Installer.Session;
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Host;
using ValteMex.Administration.ServiceManager.ServiceProviders;
using ValteMex.Logging;

namespace ValteMex.Administration.OWIN
{
    internal class OwinService : AdminPluginBase, IOwinService
    {
        private static readonly Log log = new Log();
        private readonly IWebSiteProvider webSiteProvider;
        private readonly IHostConfiguration hostConfiguration;
        private readonly IOwinStarter owinStarter;
        private readonly ICurrentOrionConfiguration orionConfiguration;
        private readonly IServerRoleProvider serverRoleProvider;
        /// <summary>
        /// Holds the handles of listeners that started. Dispose sets it to null, after which
        /// ClearHttpServices does nothing.
        /// </summary>
        private List<IDisposable> services = new List<IDisposable>();

        private const int StandardInstallationDefaultPort = 80;
        private const int LightweightInstallationDefaultPort = 8787;
        private const string SimpleEvalType = "simple";

        public OwinService(IHostConfiguration hostConfiguration, IWebSiteProvider webSiteProvider, IOwinStarter owinStarter, ICurrentOrionConfiguration orionConfiguration, IServerRoleProvider serverRoleProvider)
        {
            Require.NotNull(hostConfiguration, nameof(hostConfiguration));
            Require.NotNull(webSiteProvider, nameof(webSiteProvider));
            Require.NotNull(owinStarter, nameof(owinStarter));
            Require.NotNull(orionConfiguration, nameof(orionConfiguration));
            Require.NotNull(serverRoleProvider, nameof(serverRoleProvider));
            this.hostConfiguration = hostConfiguration;
            this.webSiteProvider = webSiteProvider;
            this.owinStarter = owinStarter;
            this.orionConfiguration = orionConfiguration;
            this.serverRoleProvider = serverRoleProvider;
        }

        public override void Start()
        {
            var webPortBindings = GetWebPortBindings();
            Start(webPortBindings, hostConfiguration.PortShareAddress);
        }

        private IReadOnlyList<WebPortBinding> GetWebPortBindings()
        {
            var serverType = serverRoleProvider.InstallationRole.ServerType;

            if (serverType == OrionServerType.AdditionalWebsite || serverType == OrionServerType.AdditionalPoller)
            {
                var orionWebSite = webSiteProvider.TryGetWebSite();
                if (orionWebSite == null || !orionWebSite.WebPortBindings.Any())
                {
                    log.Error($"Server type is: {serverType} but Orion website was not found.");
                    // The eval type is compared case-insensitively, so "Simple" or "SIMPLE" gives
                    // 8787 and every other value gives 80.
                    int defaultPort = orionConfiguration.EvalInstallType.Equals(SimpleEvalType, StringComparison.InvariantCultureIgnoreCase) ?
                        LightweightInstallationDefaultPort :
                        StandardInstallationDefaultPort;
                    log.Info($"Creating http binding with default port: {defaultPort}");
                    return new WebPortBinding[]{new WebPortBinding("http", defaultPort, "*")};
                }

                log.Info("Orion website was found");
                return orionWebSite.WebPortBindings;
            }

            // Every other server type gets an empty list, so Start opens no listener.
            log.Info($"Server type is: {serverType}, creating of http endpoint not needed");
            return Array.Empty<WebPortBinding>();
        }

        private IDisposable Start(WebPortBinding portBinding, string portShareAddress)
        {
            // A binding to all addresses ("*" or none) listens on the WebHostListenAddress setting
            // when app.config gives one.
            string hostname = !string.IsNullOrEmpty(portBinding.Hostname) && portBinding.Hostname != "*"
                ? portBinding.Hostname
                : System.Configuration.ConfigurationManager.AppSettings["WebHostListenAddress"] ?? "*";
            string url = $"{portBinding.Protocol}://{hostname}:{portBinding.Port}/{portShareAddress}/";

            try
            {
                log.InfoFormat("Opening HTTP Server at '{0}'", url);
                return owinStarter.Start(url);
            }
            catch (Exception ex)
            {
                // Returns null instead of rethrowing so that the loop in the public Start can skip
                // this binding.
                log.ErrorFormat("Could not start service a '{0}'\n{1}", url, ex);
            }
            return null;
        }   
        
        /// <summary>
        /// Appends to the existing list, so a second call without ClearHttpServices leaves the
        /// earlier listeners open as well.
        /// </summary>
        public void Start(IReadOnlyList<WebPortBinding> portBindings, string portShareAddress)
        {
            foreach (var portBinding in portBindings)
            {
                var s = Start(portBinding, portShareAddress);
                if (s != null)
                {
                    services.Add(s);
                }
            }
        }

        /// <summary>
        /// Closes all open listeners before bindings are looked up again, so changes to the
        /// website's bindings take effect.
        /// </summary>
        public void Restart()
        {
            ClearHttpServices();
            Start();
        }

        /// <summary>
        /// Closes the listeners whatever the value of disposing.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            ClearHttpServices();
            services = null;
        }

        private void ClearHttpServices()
        {
            if (services != null)
            {
                services.ForEach(s => s.Dispose());
                services.Clear();
            }
        }
    }
}
