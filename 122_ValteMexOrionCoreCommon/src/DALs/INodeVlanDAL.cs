using System.Collections.Generic;
using ValteMex.Orion.Core.Common.Models;

namespace ValteMex.Orion.Core.Common.DALs
{
    /// <summary>
    /// Interface to NodeVlan Data Access Layer
    /// </summary>
    public interface INodeVlanDAL
    {
        /// <summary>
        /// Replaces every VLAN row for the given node with the given items.
        /// </summary>
        void Insert(IEnumerable<NodeVlan> items, int nodeId);
        IList<NodeVlan> GetAllNodeVlans();
        /// <summary>
        /// Returns the rows only for nodes whose EngineID matches engineId.
        /// </summary>
        IList<NodeVlan> GetNodeVlansByEngine(int engineId);
    }
}
