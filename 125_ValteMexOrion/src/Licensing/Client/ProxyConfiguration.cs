/*
 * Builds WCF channel proxies for the licensing service. The host comes from a database query for
 * the primary engine, defaulting to localhost, and is combined with a fixed net.tcp port and path.
 * CreateProxy<T> pairs one shared NetTcpBinding with a channel-factory delegate given to
 * WcfLicensingChannelFactory. For the ILicenseServer contract, that delegate re-reads the host
 * each time it runs, so a new channel follows a change of primary server. The proxy is built with
 * retryCount 3 and RetryDelayMilliseconds 2000.
 */
using System;
using System.Data.SqlClient;
using System.ServiceModel;
using ValteMex.Logging;
using ValteMex.Orion.Channels.Security;
using ValteMex.Data.SQL;
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.Licensing.Contract;

namespace ValteMex.Orion.Licensing.Client
{
    public static class ProxyConfiguration
    {
	    private static readonly Log Log = new Log();

        internal static ChannelProxy<ILicenseServer> CreateProxy()
        {
            return CreateProxy<ILicenseServer>(GetLicenseServiceUri());
        }

        private static Uri GetLicenseServiceUri()
        {
            // Only a null name falls back to localhost; an empty string is formatted into the URI
            // unchanged.
            string server = LoadLicenseServerHostName() ?? "localhost";
            const int netTcpPort = 17777;
            return new Uri(string.Format("net.tcp://{0}:{1}/orion/licensing/licenseserver", server, netTcpPort));
        }

        public static ChannelProxy<TServiceContract> CreateProxy<TServiceContract>(Uri uri) where TServiceContract : class
        {
            var binding = GetDefaultBinding();

            return new ChannelProxy<TServiceContract>(
                new WcfLicensingChannelFactory<TServiceContract>(() =>
                {
                    // True when TServiceContract is ILicenseServer or a type it inherits from;
                    // other contracts keep the uri they were given.
                    if (typeof(TServiceContract).IsAssignableFrom(typeof(ILicenseServer)))
                    {
                        var realUri = GetLicenseServiceUri();

                        if (realUri.OriginalString != uri.OriginalString)
                        {
                            Log.Debug($"Updated License Server Uri from '{uri.OriginalString}' to '{realUri.OriginalString}'.");
                            // Assigning the captured parameter changes the closure's state, so
                            // later runs of the delegate compare against and reuse the updated
                            // address.
                            uri = realUri;
                        }
                    }
                    // The endpoint identity is computed from the same possibly updated uri, so it
                    // always matches the address being dialed.
                    var factory = new ChannelFactory<TServiceContract>(binding,
                        new EndpointAddress(uri, OrionEndpointIdentityProvider.GetIdentity(uri)));
                    var credentials = factory.Credentials;
                    // With no credentials object there is nothing to configure, and the factory is
                    // returned without certificate setup.
                    if (credentials == null)
                    {
                        return factory;
                    }
                    credentials.ConfigureCertificateAuthentication();

                    return factory;
                }), retryCount: 3)
            {
                RetryDelayMilliseconds = 2 * 1000
            };
        }

        /// <summary>
        /// Every size limit and reader quota is raised to int.MaxValue so large messages are not
        /// rejected by default WCF limits; sends time out after five minutes, and transport
        /// security uses client certificates.
        /// </summary>
        private static NetTcpBinding GetDefaultBinding()
        {
            return new NetTcpBinding
            {
                PortSharingEnabled = true,
                MaxBufferSize = int.MaxValue,
                MaxReceivedMessageSize = int.MaxValue,
                ReaderQuotas =
                {
                    MaxArrayLength = int.MaxValue,
                    MaxStringContentLength = int.MaxValue,
                    MaxBytesPerRead = int.MaxValue,
                    MaxDepth = int.MaxValue
                },
                SendTimeout = TimeSpan.FromMinutes(5),
                Security = new NetTcpSecurity
                {
                    Mode = SecurityMode.Transport,
                    Transport = { ClientCredentialType = TcpClientCredentialType.Certificate }
                }
            };
        }

        public static string LoadLicenseServerHostName()
        {
            // Picks the Primary engine with the most recent KeepAlive, reading under NOLOCK so the
            // query does not wait on locks held by writers.
            using (var command = SqlHelper.GetTextCommand("SELECT TOP 1 ServerName FROM dbo.Engines WITH (NOLOCK) WHERE ServerType = 'Primary' ORDER BY KeepAlive DESC"))
            {
                // A null scalar becomes null through ?., which GetLicenseServiceUri then replaces
                // with localhost.
                var primaryServer = SqlHelper.ExecuteScalar(command)?.ToString();

                Log.Debug($"Loaded License Server name '{primaryServer}'.");

                return primaryServer;
            }
        }
    }
}
