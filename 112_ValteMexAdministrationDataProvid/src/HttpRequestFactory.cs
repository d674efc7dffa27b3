/*
 * Builds HttpWebRequest objects and chooses which proxy each one uses. Inside the administration
 * service, the proxy always comes from httpProxySettings. Elsewhere, the stored proxy data is used
 * only when proxyDataStore allows it, and proxyProvider turns it into the request's proxy.
 */
using System;
using System.Net;
using ValteMex.Administration.Common.ObjectModel.Proxy;
using ValteMex.Administration.Contract;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Orion.Core.Common.Configuration;

namespace ValteMex.Administration.DataProviders
{
    public class HttpRequestFactory : IRequestFactory
    {
        private readonly IProxyProvider proxyProvider;
        private readonly IProxyDataStore proxyDataStore;
        private readonly IHostConfiguration hostConfiguration;
        private readonly IHttpProxySettings httpProxySettings;

        public HttpRequestFactory(
            IProxyProvider proxyProvider,
            IProxyDataStore proxyDataStore,
            IHostConfiguration hostConfiguration,
            IHttpProxySettings httpProxySettings)
        {
            Require.NotNull(proxyProvider, nameof(proxyProvider));
            Require.NotNull(proxyDataStore, nameof(proxyDataStore));
            Require.NotNull(hostConfiguration, nameof(hostConfiguration));
            Require.NotNull(httpProxySettings, nameof(httpProxySettings));
            
            this.proxyProvider = proxyProvider;
            this.proxyDataStore = proxyDataStore;
            this.hostConfiguration = hostConfiguration;
            this.httpProxySettings = httpProxySettings;
        }

        public HttpWebRequest CreateRequest(Uri url)
        {
            // The cast below throws InvalidCastException for URLs whose scheme does not produce an
            // HttpWebRequest, such as file URIs.
            var request = WebRequest.Create(url);
            
            // Do not use AdminSettings proxy
            if (hostConfiguration.IsAdministrationService)
            {
                // The stored proxy data and its CanUseProxy check are skipped on this path.
                request.Proxy = httpProxySettings.AsWebProxy();
                return (HttpWebRequest)request;
            }

            // When the stored settings cannot be used, the request keeps whatever proxy
            // WebRequest.Create assigned by default.
            if (this.proxyDataStore.CanUseProxy())
            {
                request.Proxy = this.proxyProvider.CreateProxy(this.proxyDataStore.GetSettings());
            }

            return (HttpWebRequest)request;
        }
    }
}
