/*
 * Reports that connectivity is blocked by a proxy only when three checks all pass in order. The
 * installation must not be an offline bundle, the server role must not be a scalability engine,
 * and no internet connection must be detected.
 */
using System;
using System.Net;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.Installer.Session;
using ValteMex.Administration.Common.ObjectModel.Proxy;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.DataProviders.WebApi;

namespace ValteMex.Administration.SystemInfoCollector.Detectors
{
    public class WebProxyDetector : IProxyDetector
    {
        private readonly IServerRoleProvider serverRoleProvider;
        private readonly IInternetConnectionDetector internetConnectionDetector;
        private readonly IOfflineBundleDetector offlineBundleDetector;

        public WebProxyDetector(IWebApiProductCatalogProviderSettings productCatalogProviderSettings,
            IServerRoleProvider serverRoleProvider, Func<Type, ILogger> loggerFactory,
            IInternetConnectionDetector internetConnectionDetector,
            IOfflineBundleDetector offlineBundleDetector)
        {
            Require.NotNull(productCatalogProviderSettings, nameof(productCatalogProviderSettings));
            Require.NotNull(loggerFactory, nameof(loggerFactory));
            Require.NotNull(serverRoleProvider, nameof(serverRoleProvider));

            this.serverRoleProvider = serverRoleProvider;
            this.internetConnectionDetector = internetConnectionDetector;
            this.offlineBundleDetector = offlineBundleDetector;
        }

        public bool IsBlockedByProxy()
        {
            // Short-circuiting means the internet connection check runs last and only when the
            // first two checks pass. For example, on an offline bundle the method returns false
            // without probing the connection, and on a scalability engine it also returns false
            // before any probe.
            return (!offlineBundleDetector.IsOfflineBundle() &&
                    !serverRoleProvider.InstallationRole.IsScalabilityEngine &&
                    !internetConnectionDetector.HasInternetConnection(null));
        }
    }
}
