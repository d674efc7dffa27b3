using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ValteMex.Orion.Pollers.Framework;

namespace ValteMex.Orion.Core.Pollers.Node.Results
{
    /// <summary>
    /// The IP addresses of a node.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "http://schemas.valtemex.com/2008/Pollers")]
    public class IPAddressesResults : PollerResultBase
    {
        public IPAddressesResults()
        {
            NodeIPAddresses = new List<NodeIPAddress>();
        }

        [DataMember]
        public List<NodeIPAddress> NodeIPAddresses { get; set; }
    }

    [Serializable]
    [DataContract(Namespace = "http://schemas.valtemex.com/2008/Pollers")]
    public class NodeIPAddress
    {
        [DataMember]
        public string IPAddress { get; set; }
    }
}

namespace ValteMex.Orion.Core.Pollers.Node.IPAddresses.Settings
{
    /// <summary>
    /// Settings of the IP address pollers: the address the node was found on.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "http://schemas.valtemex.com/2008/Pollers")]
    public class IPAddressesPollerSettings : PollerSettingsBase
    {
        [DataMember]
        public string IpAddress { get; set; }
    }
}
