/*
 * Data access contract for diagnosing topology between two nodes. Every query takes the same pair
 * of node IDs and returns a sequence of raw records; the CDP and connection record types match the
 * inputs that the diagnostic cases evaluate.
 */
using System.Collections.Generic;
using ValteMex.Orion.TopologyDiagnostics.Models;

namespace ValteMex.Orion.TopologyDiagnostics.Dals
{
    public interface ITopologyDiagnosticsDal
    {
        IEnumerable<TopologyConnection> GetConnectionBetweenNodes(int node1Id, int node2Id);

        IEnumerable<CdpTopologyDataRecord> GetCdpTopologyData(int node1Id, int node2Id);

        IEnumerable<NodeL2Connection> GetNodeL2Connections(int node1Id, int node2Id);
        
        IEnumerable<MappedNodes> GetLastUpdateTopologyInfo(int node1Id, int node2Id);
        
        IEnumerable<NodesCiscoCdpEntry> GetCdpDuplicatesInNodeCiscoCdpEntriesTable(int node1Id, int node2Id);
        
        IEnumerable<TopologyPoller> GetL2TopologyPollers(int node1Id, int node2Id);
        
        IEnumerable<TopologyPoller> GetL3TopologyPollers(int node1Id, int node2Id);
        
        IEnumerable<LldpTopologyDataRecord> GetLldpConnectionInformation(int node1Id, int node2Id);
    }
}
