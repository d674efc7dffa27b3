/*
 * Data-access contract for TopologyDataEntry connections. They are read and deleted either by
 * data-source node or by node. They are written by bulk insert, full rewrite, insert with a given
 * id, or update.
 */
using System.Collections.Generic;
using ValteMex.NTM.Data.Models.Topology;

namespace ValteMex.NTM.Data.DAL.Topology.Contracts
{
    public interface IConnectionsDataAccessor
    {
        List<TopologyDataEntry> GetAllTopologyData();

        List<TopologyDataEntry> GetAllTopologyDataForDataSourceNode(int nodeId);

        List<TopologyDataEntry> GetTopologyDataForNode(int sourcesNodeId, List<int> destinationNodeIds);

        /// <summary>
        /// The parameter order matters here: existingNodeIds comes first and newNodeIds second.
        /// </summary>
        List<TopologyDataEntry> GetTopologyDataForNodes(List<int> existingNodeIds,
                                                        List<int> newNodeIds);

        void DeleteTopologyDataForNode(int nodeId);

        void DeleteTopologyDataForDataSourceNode(int nodeId);

        void Insert(IEnumerable<TopologyDataEntry> items);

        void RewriteTopologyData(List<TopologyDataEntry> list);

        void DeleteAllTopologyData();

        /// <summary>
        /// Custom connections are removed by passing the entry itself, while DeleteConnections
        /// takes ids.
        /// </summary>
        void DeleteCustomConnection(TopologyDataEntry connection);

        void DeleteConnections(IEnumerable<int> ids);

        void InsertWithId(TopologyDataEntry topologyData);

        void Update(TopologyDataEntry topologyData);

    }
}
