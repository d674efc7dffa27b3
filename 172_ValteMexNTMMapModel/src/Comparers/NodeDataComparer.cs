using System.Collections.Generic;
using ValteMex.NTM.MapModel.DataAbstractionLayer;

namespace ValteMex.NTM.MapModel.Comparers
{
    public class NodeDataComparer : IEqualityComparer<NodeData>
    {
        /// <summary>
        /// Nodes are matched by NodeID only when both have discovery results, and by Id otherwise.
        /// Null arguments are not handled.
        /// </summary>
        public bool Equals(NodeData x, NodeData y)
        {
            if (x.DiscoveryResult != null && y.DiscoveryResult != null)
            {
                return x.DiscoveryResult.NodeID == y.DiscoveryResult.NodeID;
            }

            return x.Id == y.Id;
        }

        /// <summary>
        /// Every node hashes to the same value, because a node with a result and one without can be
        /// equal by Id while nodes with results are matched by NodeID.
        /// </summary>
        public int GetHashCode(NodeData obj)
        {
            if (obj == null)
            {
                return 0;
            }
            if (obj.DiscoveryResult != null)
            {
                return 0;
            }
            else
            {
                return 0;
            }
        }
    }
}
