namespace ValteMex.Orion.Topology.Common.Enums
{
    /// <summary>
    /// Kinds of calculated connections (the ConnectionType column of the stored topology data).
    /// </summary>
    public enum TopologyConnectionType
    {
        L2 = 1,
        L3 = 2,
        VM = 3,
        VirtualizationHost = VM,
        NetworkSegment = 4,
        CUSTOM = 5,
        Etherchannel = 6
    }
}

namespace ValteMex.Orion.Topology.Common.Interfaces
{
    using ValteMex.Orion.Topology.Common.Enums;

    /// <summary>
    /// A calculated connection between two nodes (and their interfaces) as the map stores it.
    /// </summary>
    public interface ITopologyConnection
    {
        int SourceNodeID { get; set; }

        int? SourceInterfaceID { get; set; }

        int MappedNodeID { get; set; }

        int? MappedInterfaceID { get; set; }

        int DataSourceNodeID { get; set; }

        int ConnectionType { get; set; }

        int PortId { get; set; }

        string MappedMacAddress { get; set; }

        /// <summary>
        /// How many calculated links stand for this connection.
        /// </summary>
        int Count { get; set; }
    }

    /// <summary>
    /// Creates the stored form of a calculated connection.
    /// </summary>
    public interface ITopologyConnectionBuilder
    {
        ITopologyConnection CreateTopologyEdge(TopologyConnectionType type, int sourceNodeId, int targetNodeId, int? sourceInterface = null,
            int? targetInterface = null, int sourcePort = 0, string targetMac = null, string subnetCidr = null, string linkType = null,
            string layerType = null, bool isSrcNodeShadow = false, bool isTargetNodeShadow = false);
    }
}
