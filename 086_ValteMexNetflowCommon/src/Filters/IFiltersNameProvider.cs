/*
 * Lookups that turn filter codes and IDs into display names for applications, countries, hosts, IP
 * groups, protocols, types of service, autonomous systems, access points, nodes and interfaces,
 * plus hostname-to-address resolution.
 */
using System.Net;

namespace ValteMex.Netflow.Common.Filters
{
    public interface IFiltersNameProvider
    {
        string GetApplicationName(string appId);
        string GetAdvancedApplicationName(string appId);
        string GetCountryName(string countryCode);
        string GetHostname(NetflowIPAddress ipAddress);
        string GetIPAddressGroupName(int groupID);
        string GetProtocolName(int protocol);
        string GetTypeOfServiceName(int tosID);
        string GetAutonomousSystemName(int asID);
        string GetAccessPointName(int apId);
        string LookupNodeName(long NodeID);
        string LookupInterfaceName(long interfaceID);
        /// <summary>
        /// Maps an interface ID to the ID of its node.
        /// </summary>
        long LookupNodeIDFromInterfaceID(long interfaceID);
        bool TryGetIPAddress(string hostname, out IPAddress ipAddr);
    }
}
