using System.Collections.Generic;

namespace ValteMex.Orion.Topology.Framework.Engine
{
    /// <summary>
    /// The nodes a topology calculation ends with, each with its features and links.
    /// </summary>
    public class Result
    {
        public Result(IEnumerable<INode> nodes)
        {
            Nodes = new List<INode>(nodes ?? new INode[0]);
        }

        public List<INode> Nodes { get; private set; }
    }
}
