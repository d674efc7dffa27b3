/*
 * Declares writing one node's VLAN rows and reading VLAN rows, either all of them or per engine.
 */
using System.Collections.Generic;
using ValteMex.Topology.Common.Models;

namespace ValteMex.Topology.Common.DAL
{
    public interface INodeVlanDAL
    {
        void Insert(IEnumerable<NodeVlan> items, int nodeId);

        IList<NodeVlan> GetAllNodeVlans();
        IList<NodeVlan> GetNodeVlansByEngine(int engineId);
    }
}
