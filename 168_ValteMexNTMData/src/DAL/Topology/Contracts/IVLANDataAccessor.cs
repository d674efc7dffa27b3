/*
 * Declares storage for VLAN entries with two-way lookups between node IDs and VLAN IDs, plus
 * removal of everything, one node's data or one VLAN's data.
 */
namespace ValteMex.NTM.Data.DAL.Topology.Contracts
{
    using System.Collections.Generic;
    using Models.Topology;

    public interface IVlanDataAccessor
    {
        void StoreVlansData(IEnumerable<VlanEntry> vlanEntries);

        List<VlanEntry> GetAllVlanEntries();

        List<VlanEntry> FetchAllByNodeIds(int[] ids);

        List<int> GetVlanIdsForNode(int nodeId);

        List<int> GetNodesByVlanId(int vlanId);

        void RemoveAllVlanData();

        void RemoveVlanDataByNode(int nodeId);

        void RemoveDatabyVlan(int vlanId);
    }
}
