/*
 * Creates an ActiveDiagnosticsServiceProxy for a given server host, handing each one the shared
 * endpoint helper and proxy factory it received.
 */
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.WCF;

namespace ValteMex.Orion.TopologyDiagnostics.WebApi.Services
{
    public sealed class ActiveDiagnosticsServiceProxyFactory : IActiveDiagnosticsServiceProxyFactory
    {
        private readonly IWcfEndpointHelper _endpointHelper;
        private readonly IProxyFactory _proxyFactory;

        public ActiveDiagnosticsServiceProxyFactory(IWcfEndpointHelper endpointHelper, IProxyFactory proxyFactory)
        {
            Require.NotNull(endpointHelper, nameof(endpointHelper));
            Require.NotNull(proxyFactory, nameof(proxyFactory));

            _endpointHelper = endpointHelper;
            _proxyFactory = proxyFactory;
        }

        /// <summary>
        /// Returns a new proxy on every call and keeps no reference to it, so the caller must
        /// dispose it. A null host is rejected by the proxy's constructor.
        /// </summary>
        public IActiveDiagnosticsServiceProxy CreateForServer(string serverHost)
        {
            return new ActiveDiagnosticsServiceProxy(_endpointHelper, _proxyFactory, serverHost);
        }
    }
}
