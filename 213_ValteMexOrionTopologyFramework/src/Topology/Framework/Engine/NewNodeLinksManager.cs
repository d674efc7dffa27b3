using System.Collections.Generic;
using System.Linq;

namespace ValteMex.Orion.Topology.Framework.Engine
{
    /// <summary>
    /// The links that the link providers of one phase proposed, per source node, before the filters run.
    /// </summary>
    public sealed class NewNodeLinksManager
    {
        private readonly Dictionary<NID, NodeLinks> links = new Dictionary<NID, NodeLinks>();

        public void Add(ILinkTo link)
        {
            NodeLinks nodeLinks;
            if (!links.TryGetValue(link.SourceNodeId, out nodeLinks))
            {
                nodeLinks = new NodeLinks(link.SourceNodeId);
                links.Add(link.SourceNodeId, nodeLinks);
            }

            nodeLinks.Links.AddLink(link);
        }

        public IEnumerable<NID> GetNodes()
        {
            return links.Keys.ToList();
        }

        public NodeLinks GetLinksForNode(NID nodeId)
        {
            NodeLinks nodeLinks;
            return links.TryGetValue(nodeId, out nodeLinks) ? nodeLinks : new NodeLinks(nodeId);
        }

        public IEnumerable<ILinkTo> AllLinks()
        {
            return links.Values.SelectMany(l => l.Links.GetLinks()).ToList();
        }
    }

    /// <summary>
    /// The new links of one node.
    /// </summary>
    public sealed class NodeLinks
    {
        public NodeLinks(NID nodeId)
        {
            NodeId = nodeId;
            Links = new LinkCollection();
        }

        public NID NodeId { get; private set; }

        public LinkCollection Links { get; private set; }
    }

    /// <summary>
    /// A set of links, each once.
    /// </summary>
    public sealed class LinkCollection
    {
        private readonly List<ILinkTo> links = new List<ILinkTo>();

        public bool AddLink(ILinkTo link)
        {
            if (link == null || links.Contains(link))
            {
                return false;
            }

            links.Add(link);
            return true;
        }

        public bool RemoveLink(ILinkTo link)
        {
            return links.Remove(link);
        }

        public IEnumerable<ILinkTo> GetLinks()
        {
            return links.ToList();
        }

        public IEnumerable<T> GetLinksOfType<T>() where T : ILinkTo
        {
            return links.OfType<T>().ToList();
        }
    }
}
