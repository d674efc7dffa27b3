namespace ValteMex.Orion.LogMgmt.Contract.Models
{
    public interface INodeMappingInfo
    {
        string[] RawSourceIpAddresses { get; }
        string LogSourceType { get; }
        string HostName { get; }

        /// <summary>
        /// IP address specified in configuration, potentially containing DNS name, or one of the source IP addresses
        /// </summary>
        string IpAddressForNotification();
    }
}
