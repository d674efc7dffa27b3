/*
 * Checks internet access by requesting the configured product catalog endpoint, optionally through
 * a caller-supplied proxy. Only an HTTP 200 reply counts as connected; every other outcome is
 * logged as an error and returns false.
 */
using System;
using System.Net;

using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.ObjectModel.Proxy;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.DataProviders.WebApi;

namespace ValteMex.Administration.SystemInfoCollector.Detectors
{
    public class InternetConnectionDetector : IInternetConnectionDetector
    {
        readonly IWebApiProductCatalogProviderSettings webApiSettings;
        readonly IRequestFactory requestFactory;
        readonly ILogger log;

        public InternetConnectionDetector(IWebApiProductCatalogProviderSettings webApiSettings, IRequestFactory requestFactory, Func<Type, ILogger> loggerFactory)
        {
            Require.NotNull(webApiSettings, nameof(webApiSettings));
            Require.NotNull(requestFactory, nameof(requestFactory));
            Require.NotNull(loggerFactory, nameof(loggerFactory));

            this.webApiSettings = webApiSettings;
            this.requestFactory = requestFactory;
            this.log = loggerFactory(GetType());
        }

        public bool HasInternetConnection(IWebProxy customProxy = null)
        {
            try
            {
                // A missing or malformed endpoint makes the Uri constructor throw, which the catch
                // reports as no connection.
                var request = requestFactory.CreateRequest(new Uri(webApiSettings.ProductCatalogEndpoint));
                // The timeout is 15000 ms, so the request gives up after 15 seconds.
                request.Timeout = 15000;
                if (customProxy != null)
                {
                    // Without a custom proxy, the request keeps whatever proxy the factory gave
                    // it.
                    request.Proxy = customProxy;
                }

                using (var response = (HttpWebResponse) request.GetResponse())
                {
                    // Only status 200 counts; any other status that reaches this point, such as
                    // 204, is logged and yields false.
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        return true;
                    }

                    log.Error($"Failed to connect to product catalog: {response}");
                }
            }
            catch (Exception e)
            {
                log.Error("Failed to connect to product catalog.", e);
            }

            return false;
        }
    }
}
