/*
 * Decides whether the machine is online by first sending a request to the configured product
 * catalog endpoint and then returning the host configuration's HasInternetConnection flag. Only
 * NotSupportedException and WebException from that request are swallowed; any other exception
 * leaves CheckConnection. The response is never read, only disposed.
 */
using System;
using System.Net;
using ValteMex.Administration.Contract;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;

namespace ValteMex.Administration.DataProviders.WebApi
{
    public class InternetConnectionChecker : IInternetConnectionChecker
    {
        private readonly ILogger logger;
        private readonly IHostConfiguration hostConfiguration;
        private readonly IWebApiProductCatalogProviderSettings webApiSettings;
        private readonly IWebApiCommunicationHandler webApiCommunicationHandler;

        public InternetConnectionChecker(
            Func<Type, ILogger> loggerFactory,
            IHostConfiguration hostConfiguration,
            IWebApiProductCatalogProviderSettings webApiSettings,
            IWebApiCommunicationHandler webApiCommunicationHandler)
        {
            Require.NotNull(webApiCommunicationHandler, nameof(webApiCommunicationHandler));
            Require.NotNull(webApiSettings, nameof(webApiSettings));
            Require.NotNull(hostConfiguration, nameof(hostConfiguration));
            Require.NotNull(loggerFactory, nameof(loggerFactory));

            this.hostConfiguration = hostConfiguration;
            this.webApiSettings = webApiSettings;
            this.webApiCommunicationHandler = webApiCommunicationHandler;
            this.logger = loggerFactory(GetType());
        }

        public bool CheckConnection()
        {
            // Yes, all that hoops are there only for checking if ProductCatalog endpoint returns something and if so, machine is online.
            try
            {
                var endpoint = webApiSettings.ProductCatalogEndpoint;
                logger.Info("Pinging product catalog endpoint " + endpoint + " to check if internet connection exists.");
                PingCatalogVersionEndpoint(endpoint);
            }
            catch (Exception e) when (e is NotSupportedException || e is WebException)
            {
                // catched only because PingCatalogVersionEndpoint can fail but we do not have to use except this info
            }

            // The value returned is read from hostConfiguration after the ping, whether the ping
            // completed or threw one of the two caught exception types.
            return hostConfiguration.HasInternetConnection;
        }

        private void PingCatalogVersionEndpoint(string endpoint)
        {
            // Only making the request matters here; the response is disposed at once so its
            // connection is released without the body being read.
            webApiCommunicationHandler.GetResponseFromServer(endpoint).Dispose();
        }
    }
}
