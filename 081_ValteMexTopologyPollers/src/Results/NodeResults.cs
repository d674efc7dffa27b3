/*
 * Declares the data-contract types that carry a node's individual topology poll results. Wrapper
 * results derived from PollerResultBase each hold one array (CDP, layer 2, layer 3, LLDP, port
 * map, VLANs, spanning tree) or router subnets and routes. Item classes describe port maps,
 * spanning tree ports and VLANs. Layer2TopologyResults and Layer3TopologyResults aggregate these
 * wrappers. Every type shares one contract namespace, so the DataContract names, not the class
 * names, identify them when serialized.
 */
using ValteMex.Orion.Core.Models.Discovery;
using ValteMex.Orion.Pollers.Framework;
using System;
using System.Runtime.Serialization;
using ValteMex.Topology.Common.Models.Enums;

namespace ValteMex.Topology.Pollers.Results
{

    [Serializable]
    [DataContract(Name = "NodeCdpResult", Namespace = "http://schemas.vendor.example/2008/Topology")]
    public class NodeCdpResult : PollerResultBase
    {
        [DataMember]
        public CdpTopologyItem[] Items { get; set; }
    }

    /// <summary>
    /// The contract name NodeLayer2TopologyResult differs from the class name. Serialized data uses
    /// the contract name, so the class can be renamed without changing the wire form, but this Name
    /// must stay.
    /// </summary>
    [Serializable]
    [DataContract(Name = "NodeLayer2TopologyResult", Namespace = "http://schemas.vendor.example/2008/Topology")]
    public class NodeLayer2Result : PollerResultBase
    {
        [DataMember]
        public Layer2TopologyItem[] Items { get; set; }
    }

    [Serializable]
    [DataContract(Name = "NodeLayer3Result", Namespace = "http://schemas.vendor.example/2008/Topology")]
    public class NodeLayer3Result : PollerResultBase
    {
        [DataMember]
        public Layer3TopologyItem[] Items { get; set; }
    }


    [Serializable]
    [DataContract(Name = "NodeLldpResult", Namespace = "http://schemas.vendor.example/2008/Topology")]
    public class NodeLldpResult : PollerResultBase
    {
        [DataMember]
        public LldpTopologyItem[] Items { get; set; }
    }

    [Serializable]
    [DataContract(Name = "NodePortsMapResult", Namespace = "http://schemas.vendor.example/2008/Topology")]
    public class NodePortsMapResult : PollerResultBase
    {
        [DataMember]
        public PortInterfaceMapItem[] Map { get; set; }
    }

    /// <summary>
    /// Serialized as NodePortsMapItem. It maps a port ID to an interface index, with an optional
    /// VLAN ID and a port type.
    /// </summary>
    [Serializable]
    [DataContract(Name = "NodePortsMapItem", Namespace = "http://schemas.vendor.example/2008/Topology")]
    public class PortInterfaceMapItem
    {
        [DataMember]
        public int PortID { get; set; }
        [DataMember]
        public int IfIndex { get; set; }
        /// <summary>
        /// Nullable. ToString prints the literal text null when there is no value, for example
        /// "PortID: 5, IfIndex: 12, VlanID: null, PortType: ...".
        /// </summary>
        [DataMember]
        public int? VlanID { get; set; }
        [DataMember]
        public VlanPortType PortType { get; set; }

        public override string ToString()
        {
            return $"PortID: {PortID}, IfIndex: {IfIndex}, VlanID: {(VlanID.HasValue ? Convert.ToString(VlanID.Value) : "null")}, PortType: {PortType}";
        }
    }

    /// <summary>
    /// Backs Layer3TopologyResults.Layer3RouteResult, holding subnets and routing table rows as two
    /// separate arrays.
    /// </summary>
    [Serializable]
    [DataContract(Name = "RouterPollerResult", Namespace = "http://schemas.vendor.example/2008/Topology")]
    public class RouterPollerResult : PollerResultBase
    {
        [DataMember]
        public Subnet[] Subnets { get; set; }

        [DataMember]
        public RouteTableData[] RoutingData { get; set; }
    }

    /// <summary>
    /// Also used as the element type of SpanningTreeResult.PortInfo. Layer2TopologyResults copies
    /// each entry and sets BridgeId from the parent result's BridgeID.
    /// </summary>
    [Serializable]
    [DataContract(Name = "SpanningTreePortItem", Namespace = "http://schemas.vendor.example/2008/Topology")]
    public class SpanningTreePortItem
    {
        /// <summary>
        /// The wire name BridgeID matches SpanningTreeResult's member spelling, even though this
        /// property is spelled BridgeId.
        /// </summary>
        [DataMember(Name = "BridgeID")]
        public string BridgeId { get; set; }

        [DataMember(Name = "Port")]
        public int Port { get; set; }

        [DataMember(Name = "PortState")]
        public int PortState { get; set; }

        [DataMember(Name = "PortEnable")]
        public bool PortEnable { get; set; }

        [DataMember(Name = "PortDesignatedRoot")]
        public string PortDesignatedRoot { get; set; }

        [DataMember(Name = "PortDesignatedBridge")]
        public string PortDesignatedBridge { get; set; }

        [DataMember(Name = "PortDesignatedPort")]
        public string PortDesignatedPort { get; set; }

        public override string ToString() =>
            $"Port: {Port}, PortState: {PortState}, PortEnable: {PortEnable}, PortDesignatedRoot: {PortDesignatedRoot}, PortDesignatedBridge: {PortDesignatedBridge}, PortDesignatedPort: {PortDesignatedPort}, BridgeID: {BridgeId}";
    }

    [Serializable]
    [DataContract(Name = "SpanningTreeResult", Namespace = "http://schemas.vendor.example/2008/Topology")]
    public class SpanningTreeResult : PollerResultBase
    {
        /// <summary>
        /// Holds one bridge ID for the whole result. Layer2TopologyResults.SpanningTreePortItems
        /// copies it onto every port item.
        /// </summary>
        [DataMember(Name = "BridgeID")]
        public string BridgeID { get; set; }

        [DataMember(Name = "PortInfo")]
        public SpanningTreePortItem[] PortInfo { get; set; }
    }

    [Serializable]
    [DataContract(Name = "NodeVlansResult", Namespace = "http://schemas.vendor.example/2008/Topology")]
    public class NodeVlansResult : PollerResultBase
    {
        [DataMember]
        public VlanItem[] Vlans { get; set; }
    }

    /// <summary>
    /// Serialized as NodeVlansItem. VlanIfIndex is nullable and is printed as the text null when
    /// absent, for example "IfIndex: null".
    /// </summary>
    [Serializable]
    [DataContract(Name = "NodeVlansItem", Namespace = "http://schemas.vendor.example/2008/Topology")]
    public class VlanItem
    {
        [DataMember]
        public int VlanID { get; set; }

        [DataMember]
        public string VlanName { get; set; }

        [DataMember]
        public int? VlanIfIndex { get; set; }

        [DataMember]
        public VlanStatus VlanStatus { get; set; }

        [DataMember]
        public string VlanTag { get; set; }

        public override string ToString()
        {
            return $"VLANID: {VlanID}, Name: {VlanName}, Status: {VlanStatus}, IfIndex: {(VlanIfIndex.HasValue ? VlanIfIndex.Value.ToString() : "null")}, Tag: {VlanTag} ";
        }
    }
}
