/*
 * Bundles a node's layer 2 poll outputs into one data-contract result: VLANs, layer 2 connections,
 * the port-to-interface map, CDP, spanning tree and LLDP. Read-only shortcuts unwrap each
 * sub-result's array.
 */
using ValteMex.Orion.Pollers.Framework;
using System;
using System.Linq;
using System.Runtime.Serialization;

namespace ValteMex.Topology.Pollers.Results
{
    [Serializable]
    [DataContract(Name = "Layer2TopologyResults", Namespace = "http://schemas.vendor.example/2008/Topology")]
    public class Layer2TopologyResults : PollerResultBase
    {
        [DataMember]
        public NodeVlansResult VlansResult { get; set; }

        [DataMember]
        public NodeLayer2Result Layer2Result { get; set; }

        [DataMember]
        public NodePortsMapResult PortsResult { get; set; }

        [DataMember]
        public NodeCdpResult CdpResult { get; set; }

        [DataMember]
        public SpanningTreeResult SPTreeResult { get; set; }

        [DataMember]
        public NodeLldpResult LldpResult { get; set; }

        /// <summary>
        /// Each shortcut returns null when its sub-result is null. The shortcuts carry no
        /// DataMember, so they are not serialized and are recomputed from the serialized
        /// sub-results.
        /// </summary>
        public VlanItem[] Vlans => VlansResult?.Vlans;

        public Layer2TopologyItem[] Layer2Connections => Layer2Result?.Items;

        public PortInterfaceMapItem[] NodePortInterfaceMap => PortsResult?.Map;

        public CdpTopologyItem[] CdpConnections => CdpResult?.Items;

        /// <summary>
        /// Copies every port entry and stamps it with the parent result's BridgeID, so each item
        /// carries its bridge. A new array is built on every read, so repeated reads yield distinct
        /// arrays.
        /// </summary>
        public SpanningTreePortItem[] SpanningTreePortItems => SPTreeResult?.PortInfo.Select(pf => new SpanningTreePortItem
        {
            BridgeId = SPTreeResult.BridgeID,
            Port = pf.Port,
            PortState = pf.PortState,
            PortEnable = pf.PortEnable,
            PortDesignatedRoot = pf.PortDesignatedRoot,
            PortDesignatedBridge = pf.PortDesignatedBridge,
            PortDesignatedPort = pf.PortDesignatedPort,
        }).ToArray();

        public LldpTopologyItem[] LldpEntries => LldpResult?.Items;
    }
}
