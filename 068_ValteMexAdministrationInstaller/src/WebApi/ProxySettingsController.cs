/*
 * Tests internet access with optional proxy settings, saves the settings only when the test
 * succeeds, and then refreshes the product catalog. A successful test also records the current app
 * version in the auto-update metadata and sets its IsChecked flag. isBlockedByProxy returns the
 * proxy detector's verdict. The POST result is one boolean: true only when the connection test
 * passed and the catalog refresh did not throw a WebException.
 */
using System.Net;
using System.Net.Http;
using System.Web.Http;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.ObjectModel.Proxy;
using ValteMex.Administration.Common.Refresh;
using ValteMex.Administration.Contract;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Installer.ErrorHandler;

namespace ValteMex.Administration.Installer.WebApi
{
    [RoutePrefix("api/installer/proxy")]
    public class ProxySettingsController : BaseApiController
    {
        public ProxySettingsController(IHttpResponseAdapter httpResponseAdapter, IProxyDataStore proxyDataStore,
            IProxyDetector proxyDetector, IProxyProvider proxyProvider,
            IProductCatalogRefreshService productCatalogRefreshService, IInternetConnectionDetector internetConnectionDetector,
            IHostConfiguration hostConfiguration)
            : base(httpResponseAdapter)
        {
            Require.NotNull(proxyDataStore, nameof(proxyDataStore));
            Require.NotNull(proxyDetector, nameof(proxyDetector));
            Require.NotNull(proxyProvider, nameof(proxyProvider));
            Require.NotNull(productCatalogRefreshService, nameof(productCatalogRefreshService));
            Require.NotNull(internetConnectionDetector, nameof(internetConnectionDetector));
            Require.NotNull(hostConfiguration, nameof(hostConfiguration));

            this.proxyDataStore = proxyDataStore;
            this.proxyDetector = proxyDetector;
            this.proxyProvider = proxyProvider;
            this.productCatalogRefreshService = productCatalogRefreshService;
            this.internetConnectionDetector = internetConnectionDetector;
            this.hostConfiguration = hostConfiguration;
        }

        private readonly IProxyDataStore proxyDataStore;
        private readonly IProxyDetector proxyDetector;
        private readonly IProxyProvider proxyProvider;
        private readonly IProductCatalogRefreshService productCatalogRefreshService;
        private readonly IInternetConnectionDetector internetConnectionDetector;
        private readonly IHostConfiguration hostConfiguration;

        [HttpPost, Route("settings")]
        public HttpResponseMessage TestConnectionAndSaveSettings(ProxySettings settings)
        {
            return HandleExecution(() =>
            {
                // A null body means the test runs with no proxy object. CreateProxy is skipped and
                // null is passed to HasInternetConnection.
                bool updateSettings = settings != null;
                IWebProxy proxy = null;
                if (updateSettings)
                {
                    proxy = proxyProvider.CreateProxy(settings);
                }
                bool hasInternetConnection = internetConnectionDetector.HasInternetConnection(proxy);

                // Settings are stored only after a working connection through them, so a failing
                // proxy is not persisted. With a null body, nothing is saved.
                if (hasInternetConnection && updateSettings)
                {
                    proxyDataStore.SetSettings(settings);
                }

                if (hasInternetConnection)
                {
                    // The running app version becomes the auto-update metadata version, and the
                    // IsChecked flag is set, only when a connection was found.
                    hostConfiguration.AutoUpdate.Metadata.Version = hostConfiguration.AppVersion;
                    hostConfiguration.AutoUpdate.IsChecked.Set();
                }

                // The refresh runs even without a connection. For example, if settings are given,
                // the connection fails and the refresh succeeds, nothing is saved and the response
                // is false.
                bool catalogRefreshed = RefreshCatalog();

                return Request.CreateResponse(HttpStatusCode.OK, hasInternetConnection && catalogRefreshed);
            });
        }

        private bool RefreshCatalog()
        {
            // Only a WebException is turned into false. Any other exception leaves this method and
            // reaches HandleExecution in the caller.
            try
            {
                productCatalogRefreshService.Refresh();
                return true;
            }
            catch (System.Net.WebException)
            {
                return false;
            }
        }

        [HttpGet, Route("isBlockedByProxy")]
        public HttpResponseMessage IsBlockedByProxy()
        {
            return HandleExecution(() => Request.CreateResponse(HttpStatusCode.OK, proxyDetector.IsBlockedByProxy()));
        }
    }
}
