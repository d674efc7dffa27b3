/*
 * Builds a System.Net WebProxy from proxy settings, logging any failure during construction and
 * rethrowing it.
 */
using ValteMex.Administration.Common.ObjectModel.Proxy;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using System;
using System.Net;

namespace ValteMex.Administration.DataProviders
{
    public class WebProxyProvider : IProxyProvider
    {
        private readonly ILogger log;

        public WebProxyProvider(Func<Type, ILogger> loggerFactory)
        {
            Require.NotNull(loggerFactory, nameof(loggerFactory));
            log = loggerFactory(GetType());
        }
        /// <inheritdoc />
        public IWebProxy CreateProxy(ProxySettings settings)
        {
            try
            {
              // Passing false for bypassOnLocal and an empty bypass list sends every address,
              // local ones included, through the proxy with the settings' credentials.
              return new WebProxy(settings.Url, false, new string[]{}, settings.Credentials);
            }
            catch (Exception e)
            {
                log.Error("Failed to create proxy.", e);
                throw;
            }
        }

    }
}
