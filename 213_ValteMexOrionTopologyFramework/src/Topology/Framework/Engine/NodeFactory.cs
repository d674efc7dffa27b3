using System.Collections.Generic;
using System.Linq;

namespace ValteMex.Orion.Topology.Framework.Engine
{
    /// <summary>
    /// Creates and holds the nodes of one calculation, numbering them from 1.
    /// </summary>
    public sealed class NodeFactory : INodeFactory, INodeRepository
    {
        private readonly Dictionary<NID, INode> nodes = new Dictionary<NID, INode>();
        private int lastId;

        private NodeFactory()
        {
        }

        public static NodeFactory Create()
        {
            return new NodeFactory();
        }

        INode INodeFactory.Create()
        {
            var node = new Node(new NID(++lastId));
            nodes.Add(node.Id, node);
            return node;
        }

        /// <summary>
        /// Removes the node and every link of other nodes that points at it.
        /// </summary>
        public void RemoveNode(NID id)
        {
            if (!nodes.Remove(id))
            {
                return;
            }

            foreach (var node in nodes.Values)
            {
                foreach (var link in node.GetLinks().Where(l => id.Equals(l.TargetNodeId)))
                {
                    node.RemoveLink(link);
                }
            }
        }

        public IEnumerable<INode> AllNodes()
        {
            return nodes.Values.ToList();
        }

        /// <summary>
        /// Null when no node has the id.
        /// </summary>
        public INode GetNodeById(NID id)
        {
            INode node;
            return id != null && nodes.TryGetValue(id, out node) ? node : null;
        }
    }
}
