using System.Collections.Generic;

namespace ValteMex.Orion.Topology.Framework.Engine
{
    /// <summary>
    /// A node of the calculated topology: its features and its links to other nodes.
    /// </summary>
    public interface INode
    {
        NID Id { get; }

        bool HasFeature(int featureId);

        bool HasFeature<T>() where T : IFeature;

        Maybe<T> GetFeature<T>(int featureId) where T : IFeature;

        Maybe<T> GetFeature<T>() where T : IFeature;

        void SetFeature(IFeature feature);

        IEnumerable<IFeature> GetFeatures();

        IEnumerable<ILinkTo> GetLinks();

        IEnumerable<T> GetLinksOfType<T>() where T : ILinkTo;

        bool AddLink(ILinkTo link);

        bool RemoveLink(ILinkTo link);
    }

    /// <summary>
    /// The nodes of one calculation.
    /// </summary>
    public interface INodeRepository
    {
        IEnumerable<INode> AllNodes();

        INode GetNodeById(NID id);
    }

    /// <summary>
    /// Creates the nodes of one calculation; the factory also holds them (it is the calculation's INodeRepository).
    /// </summary>
    public interface INodeFactory : INodeRepository
    {
        INode Create();

        void RemoveNode(NID id);
    }
}
