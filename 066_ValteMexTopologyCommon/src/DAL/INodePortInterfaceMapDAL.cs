/*
 * Declares writing port-to-interface mappings for one node, as NodePortInterfaceMapDAL implements.
 */
using System.Collections.Generic;
using ValteMex.Topology.Common.Models;

namespace ValteMex.Topology.Common.DAL
{
    public interface INodePortInterfaceMapDAL
    {
        void Insert(IEnumerable<NodePortInterfaceMap> items, int nodeId);
    }
}
