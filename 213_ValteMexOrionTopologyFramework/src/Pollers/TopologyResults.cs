using System;
using System.Runtime.Serialization;
using ValteMex.Orion.Core.Models.Enums;
using ValteMex.Orion.Pollers.Framework;

namespace ValteMex.Orion.Core.Pollers.Topology.Results
{
    /// <summary>
    /// Bridge port to interface map of a node.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "http://schemas.valtemex.com/2008/Core/Topology")]
    public class NodePortsMapResult : PollerResultBase
    {
        [DataMember]
        public PortInterfaceMapItem[] Map { get; set; }
    }

    /// <summary>
    /// One bridge port with its interface index, its VLAN (null when read without VLAN context)
    /// and its port type.
    /// </summary>
    [Serializable]
    [DataContract(Name = "NodePortsMapItem", Namespace = "http://schemas.valtemex.com/2008/Core/Topology")]
    public class PortInterfaceMapItem
    {
        [DataMember]
        public int PortID { get; set; }

        [DataMember]
        public int IfIndex { get; set; }

        [DataMember]
        public int? VlanID { get; set; }

        [DataMember]
        public VlanPortType PortType { get; set; }
    }

    /// <summary>
    /// VLANs of a node.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "http://schemas.valtemex.com/2008/Core/Topology")]
    public class NodeVlansResult : PollerResultBase
    {
        [DataMember]
        public VlanItem[] Vlans { get; set; }
    }

    /// <summary>
    /// CDP neighbours of a node.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "http://schemas.valtemex.com/2008/Core/Topology")]
    public class NodeCdpResult : PollerResultBase
    {
        [DataMember]
        public CdpTopologyItem[] Items { get; set; }
    }

    /// <summary>
    /// One CDP cache row: the local interface and the neighbour's address, device id and port.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "http://schemas.valtemex.com/2008/Core/Topology")]
    public class CdpTopologyItem
    {
        [DataMember]
        public int IfIndex { get; set; }

        [DataMember]
        public int CacheAddressType { get; set; }

        [DataMember]
        public string IpAddress { get; set; }

        [DataMember]
        public string DeviceId { get; set; }

        [DataMember]
        public string DevicePort { get; set; }
    }

    /// <summary>
    /// LLDP neighbours of a node.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "http://schemas.valtemex.com/2008/Core/Topology")]
    public class NodeLldpResult : PollerResultBase
    {
        [DataMember]
        public LldpTopologyItem[] Items { get; set; }
    }

    /// <summary>
    /// One LLDP remote system seen on a local port.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "http://schemas.valtemex.com/2008/Core/Topology")]
    public class LldpTopologyItem
    {
        [DataMember]
        public int LocalPortNumber { get; set; }

        [DataMember]
        public string RemotePortId { get; set; }

        [DataMember]
        public string RemotePortDescription { get; set; }

        [DataMember]
        public string RemoteSystemName { get; set; }

        [DataMember]
        public string RemoteIpAddress { get; set; }

        [DataMember]
        public int RemoteIfIndex { get; set; }
    }

    /// <summary>
    /// Management address of an LLDP remote system and the interface it is reached on.
    /// </summary>
    public class LldpRemoteManAddrEntry
    {
        public int IfIndex { get; set; }

        public string IpAddress { get; set; }
    }
}
