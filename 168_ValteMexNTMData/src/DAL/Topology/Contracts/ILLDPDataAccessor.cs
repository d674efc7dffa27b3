/*
 * Declares storage for LLDP connection entries, covering list storage, reads of everything or by
 * node IDs, per-node deletion and clearing.
 */
namespace ValteMex.NTM.Data.DAL.Topology.Contracts
{
    using System.Collections.Generic;
    using ValteMex.NTM.Data.Models.Topology;

    public interface ILldpDataAccessor
    {
        List<LldpEntry> GetAllNodeLldpConnections();

        void StoreConnections(List<LldpEntry> items);

        List<LldpEntry> FetchAllByNodeIds(int[] ids);

        void DeleteByNodeId(int nodeId);

        void Clear();
    }
}
