using System.Collections.Generic;

namespace ValteMex.Orion.Topology.Framework.Engine
{
    /// <summary>
    /// Something a topology phase runs (link provider, link filter, ...).
    /// </summary>
    public interface ITopologyPhaseAction
    {
    }

    /// <summary>
    /// Adds features to a node from the polled data; true when the node changed.
    /// </summary>
    public interface IFeatureProvider
    {
        bool AddFeatures(INode node);
    }

    /// <summary>
    /// Proposes links from a node to the nodes known so far, and may create new nodes.
    /// </summary>
    public interface ILinkProvider
    {
        /// <summary>
        /// Called for every node the calculation adds or changes.
        /// </summary>
        void Actualize(INode nodeInfo);

        IEnumerable<ILinkTo> GetLinksToCurrentNodes(INode nodeInfo);

        Maybe<INode> GetNewNode(INode nodeInfo);

        void RejectDuplicate(INode existingNode, INode duplicate);

        bool CanGenerateNodes { get; }
    }

    /// <summary>
    /// Turns a node-level link into the links it stands for (for example, links between the ports that the
    /// polled neighbour tables name).
    /// </summary>
    public interface ILinkMapper
    {
        IEnumerable<ILinkTo> Map(ILinkTo link);
    }

    /// <summary>
    /// Finds the node that a new node duplicates.
    /// </summary>
    public interface IDuplicateDetector
    {
        Maybe<NID> DetectDuplicate(INode testedNode);

        void Actualize(INode node);
    }

    /// <summary>
    /// Removes or moves the links that the phase's link providers proposed.
    /// </summary>
    public interface INewLinksFilter
    {
        void Filter(INodeRepository nodeRepository, NewNodeLinksManager newLinksManager);
    }
}
