/*
 * Wraps an IP address as a discovered endpoint named by the address's text form, carrying the
 * given hop count and iteration flag; a null address gives null instead.
 */
using System.Net;
using ValteMex.Orion.Discovery.Contract;

namespace ValteMex.NTM.Discovery.PluginAdapters
{
    internal static class EndpointsHelper
    {
        public static DiscoveredEndpoint CreateEndpointFromIpAddress(IPAddress address, int hopLeftCount, bool forceNextIteration)
        {
            if (address == null)
                return null;

            return new DiscoveredEndpoint(address.ToString())
            {
                IPAddress = address,
                HopLeftCount = hopLeftCount,
                ForceNextIteration = forceNextIteration
            };
        }
    }
}
