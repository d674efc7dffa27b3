using System;
using ValteMex.NTM.Common.Enums.Merging;
using ValteMex.Orion.Core.Models.Discovery;
using ValteMex.Orion.Topology.Common.Interfaces;

namespace ValteMex.NTM.Data.Models.Topology
{
    /// <summary>
    /// A connection (edge) between two nodes, as a data source node reported it.
    /// </summary>
    public class TopologyDataEntry : ITopologyConnection
    {
        public int Id { get; set; }

        public int SourceNodeID { get; set; }

        public int? SourceInterfaceID { get; set; }

        public int MappedNodeID { get; set; }

        public int? MappedInterfaceID { get; set; }

        public int DataSourceNodeID { get; set; }

        public int ConnectionType { get; set; }

        public DateTime LastUpdateUtc { get; set; }

        public int PortId { get; set; }

        public string MappedMacAddress { get; set; }

        public MergedStatus MergedStatus { get; set; }

        public int EtherchannelId { get; set; }

        /// <summary>
        /// The subnet both ends share (layer 3 connections), kept as BaseCIDR.
        /// </summary>
        public Subnet BaseSubnet { get; set; }

        public int Count { get; set; }
    }
}
