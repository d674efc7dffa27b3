/*
 * Starts and stops the administration host. Start blocks until the database is ready, then
 * refreshes the Orion configuration and sets up the installation workflow. It stores the product
 * catalog and the installer path, and then creates and starts admin plugins from the injected
 * factories, with the Orion-dependent ones only when Orion is installed. Plugins that start are
 * kept in a list that Dispose walks, after stopping the OWIN service, before it cleans up the
 * service container. Two in-process entry points either start the OWIN service on the configured
 * port or hand back the OWIN application delegate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Castle.Core.Internal;
using ValteMex.Administration.Common.Host;
using ValteMex.Administration.Common.Options;
using ValteMex.Administration.Contract;
using ValteMex.Administration.Contract.Installer;
using ValteMex.Administration.Contract.Installer.Session;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.DataProviders;
using ValteMex.Administration.Installer;
using ValteMex.Administration.Installer.Utils;
using ValteMex.Administration.OWIN;
using ValteMex.Administration.Orion;
using ValteMex.Administration.Utils;
using ValteMex.Administration.Utils.Helpers;
using ValteMex.Logging;

namespace ValteMex.Administration.Host
{
    internal class Services : DisposableBase, IServices
    {
        private static readonly Log log = new Log();

        private readonly IInstallationSession installationSession;
        private readonly ICollection<IAdminPluginFactory> adminPluginsFactories;
        private readonly IInstallerEngine installerEngine;
        private readonly IMainPollerHostNameProvider mainPollerHostNameProvider;
        private readonly IOWINStartup owinStartup;
        private readonly IOptions options;
        private readonly IProductCatalogProviderWithDbAccess productCatalogProviderWithDbAccess;
        private readonly IInstallerCopier installerCopier;
        /// <summary>
        /// Holds only the plugins whose Create and Start both succeeded; Dispose stops them in the
        /// order they were added.
        /// </summary>
        private readonly List<IAdminPlugin> adminPlugins = new List<IAdminPlugin>();
        private readonly IHostConfiguration hostConfiguration;
        private readonly ICurrentOrionConfiguration orionConfiguration;
        private readonly IStartupHelper startupHelper;
        private IOwinService owinService;

        public Services(IOwinService owinService, IHostConfiguration hostConfiguration, ICurrentOrionConfiguration orionConfiguration,
            IInstallationSession installationSession, IStartupHelper startupHelper, 
            ICollection<IAdminPluginFactory> adminPluginsFactories, IInstallerEngine installerEngine,
            IMainPollerHostNameProvider mainPollerHostNameProvider, IOWINStartup owinStartup, IOptions options,
            IProductCatalogProviderWithDbAccess productCatalogProviderWithDbAccess, IInstallerCopier installerCopier)
        {
            Require.NotNull(owinService, "owinService");
            Require.NotNull(hostConfiguration, "hostConfiguration");
            Require.NotNull(orionConfiguration, "orionConfiguration");
            Require.NotNull(installationSession, "installationSession");
            Require.NotNull(startupHelper, "startupHelper");
            Require.NotNull(adminPluginsFactories, "adminPluginsFactories");
            Require.NotNull(adminPluginsFactories, "adminPluginsFactories");
            Require.NotNull(installerEngine, "installerEngine");
            Require.NotNull(mainPollerHostNameProvider, "mainPollerHostNameProvider");
            Require.NotNull(owinStartup, "owinStartup");
            Require.NotNull(options, "options");
            Require.NotNull(productCatalogProviderWithDbAccess, "productCatalogProviderWithDbAccess");
            Require.NotNull(installerCopier, "installerCopier");

            this.owinService = owinService;
            this.hostConfiguration = hostConfiguration;
            this.orionConfiguration = orionConfiguration;
            this.installationSession = installationSession;
            this.startupHelper = startupHelper;
            this.adminPluginsFactories = adminPluginsFactories;
            this.installerEngine = installerEngine;
            this.mainPollerHostNameProvider = mainPollerHostNameProvider;
            this.owinStartup = owinStartup;
            this.options = options;
            this.productCatalogProviderWithDbAccess = productCatalogProviderWithDbAccess;
            this.installerCopier = installerCopier;
        }

        public void Start()
        {
            hostConfiguration.IsAdministrationService = true;

            log.Info("Starting");
            
            log.Info("Checking local engine in DB");
            // Blocks the calling thread with no upper bound, polling every 30 seconds until the
            // startup helper reports the database ready; Start does not return before then.
            while (true)
            {
                if (startupHelper.IsDbReady())
                {
                    break;
                }

                log.Info("DB is not ready. Local engine not found in DB. This is valid state when Orion is not configured yet. Trying again in 30 seconds.");
                System.Threading.Thread.Sleep(TimeSpan.FromSeconds(30));
            }

            // Refreshed only after the database is ready, so the IsOrionInstalled value logged and
            // used below to choose plugins comes from the current configuration.
            orionConfiguration.Refresh();
            
            log.Info("Local engine found in DB");

            log.InfoFormat("SystemEnvironment.IsOrionInstalled: {0}", orionConfiguration.IsOrionInstalled);

            // These three steps run before any plugin starts; an exception from any of them
            // propagates out of Start, and then no plugin is started.
            SetupInstallationWorkflow();
            productCatalogProviderWithDbAccess.StoreProductCatalogToDatabase();
            installerCopier.SaveInstallerPathToRegistry();

            log.Debug("Starting non-Orion plugins");
            // Non-Orion plugins always start, and Orion-dependent ones start only when
            // IsOrionInstalled is true: with 5 factories of which 2 require Orion, a host without
            // Orion starts at most 3.
            adminPlugins.AddRange(TryStartAdminPlugins(adminPluginsFactories.Where(p => !p.RequiresOrion)));

            if (orionConfiguration.IsOrionInstalled)
            {
                log.Debug("Starting Orion plugins");
                adminPlugins.AddRange(TryStartAdminPlugins(adminPluginsFactories.Where(p => p.RequiresOrion)));
            }

            log.Info("Started");
        }

        private void SetupInstallationWorkflow()
        {
            var mainPollerHostName = mainPollerHostNameProvider.GetMainPollerHostName();
            // A null or empty main poller host name counts as installation on a discovered engine,
            // and that choice selects the default workflow type stored in the session.
            var installationOnDiscoveredEngine = string.IsNullOrEmpty(mainPollerHostName);

            installationSession.InstallationWorkflowType = installerEngine.GetDefaultInstallationWorkflowType(installationOnDiscoveredEngine);
        }

        /// <summary>
        /// Creates and starts the plugins one factory at a time. An exception from Create or Start
        /// is logged as fatal and that plugin is left out of the returned list, so later disposal
        /// never reaches it; the remaining factories still run.
        /// </summary>
        private IEnumerable<IAdminPlugin> TryStartAdminPlugins(IEnumerable<IAdminPluginFactory> pluginFactories)
        {
            var newPlugins = new List<IAdminPlugin>();

            foreach (var pluginFactory in pluginFactories)
            {
                var pluginName = pluginFactory.Name;
                log.DebugFormat("Going to create '{0}'", pluginName);
                try
                {
                    var plugin = pluginFactory.Create();
                    plugin.Start();
                    newPlugins.Add(plugin);
                    log.InfoFormat("'{0}' started", pluginName);
                }
                catch (Exception ex)
                {
                    log.FatalFormat("Error when trying to start '{0}'\n{1}", pluginName, ex);
                }
            }

            return newPlugins;
        }
        
        public void StartInProcessAsService()
        {
            log.Info($"Starting (InProcess mode with AsService) on port number: {options.ServicePort}");
            // ServicePort is nullable here, and Value throws InvalidOperationException when it
            // holds no value; the single binding uses http with host "*".
            owinService.Start(new[] { new WebPortBinding("http", options.ServicePort.Value, "*") }, hostConfiguration.PortShareAddress);
        }
        
        /// <summary>
        /// Returns the OWIN application delegate for an outside host to run; unlike Start, it
        /// neither waits for the database nor starts plugins.
        /// </summary>
        public Func<IDictionary<string, object>, System.Threading.Tasks.Task> StartInProcess()
        {
            log.Info("Starting (InProcess mode)");

            return owinStartup.GetAppBuilder();
        }

        /// <summary>
        /// Stops the OWIN service first and then each admin plugin in start order, nulling each
        /// reference while the list keeps its count; the service container is cleaned up last. The
        /// disposing flag is not consulted.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            TryStopPlugin(owinService);
            owinService = null;

            for (var i = 0; i < adminPlugins.Count; i++)
            {
                TryStopPlugin(adminPlugins[i]);
                adminPlugins[i] = null;
            }

            ServiceContainer.CleanUp();
        }

        /// <summary>
        /// Logs and swallows any exception from Dispose, so one plugin that fails to stop does not
        /// keep the rest from stopping; null references are skipped.
        /// </summary>
        private void TryStopPlugin(IDisposable plugin)
        {
            if (plugin != null)
            {
                var pluginType = plugin.GetType();
                
                log.InfoFormat("Stopping plugin '{0}'", pluginType);
                try
                {
                    plugin.Dispose();   
                }
                catch (Exception ex)
                {
                    log.ErrorFormat("Error when stopping plugin '{0}'. Exception: {1}", pluginType, ex);
                }
            }
        }
    }
}
