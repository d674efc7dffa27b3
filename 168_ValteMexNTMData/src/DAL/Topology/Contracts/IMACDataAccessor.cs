/*
 * Declares storage for per-node MAC address records, covering list storage, reads of everything or
 * by node IDs, per-node deletion and clearing.
 */
namespace ValteMex.NTM.Data.DAL.Topology.Contracts
{
    using System.Collections.Generic;
    using Models.Topology;

    public interface IMacDataAccessor
    {
        List<NodeMACAddress> GetAllNodeMacAddresses();

        void StoreMACAddresses(List<NodeMACAddress> items);

        void DeleteByNodeId(int nodeId);

        List<NodeMACAddress> FetchAllByNodeIds(int[] ids);

        void Clear();
    }
}
