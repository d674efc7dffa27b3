/*
 * Holds raw source addresses, source type and host name, and picks an address for notifications.
 */
using System;
using System.Linq;

namespace ValteMex.Orion.LogMgmt.Contract.Models
{
    public class NodeMappingInfo: INodeMappingInfo
    {
        public NodeMappingInfo(string[] rawSourceIpAddresses, string logSourceType, string nodeCaption)
        {
            RawSourceIpAddresses = rawSourceIpAddresses ?? throw new ArgumentNullException(nameof(rawSourceIpAddresses));
            LogSourceType = logSourceType ?? throw new ArgumentNullException(nameof(logSourceType));
            HostName = nodeCaption;
        }

        public string[] RawSourceIpAddresses { get; }
        public string LogSourceType { get; }
        public string HostName { get; }

        public string IpAddressForNotification()
        {
            return RawSourceIpAddresses.FirstOrDefault(ip => !ip.Contains(":")) ?? RawSourceIpAddresses.FirstOrDefault();
        }
    }
}
