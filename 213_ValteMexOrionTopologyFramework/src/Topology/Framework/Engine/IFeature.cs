namespace ValteMex.Orion.Topology.Framework.Engine
{
    /// <summary>
    /// A fact about a node (its id, addresses, name, ...); a node holds one feature per feature id.
    /// </summary>
    public interface IFeature
    {
        int FeatureID { get; }
    }

    /// <summary>
    /// A feature whose hash is used to find nodes that share it.
    /// </summary>
    public interface IGetHash
    {
        int GetHash();
    }

    /// <summary>
    /// A feature that merges itself from a duplicate node into the node kept; true when the kept node changed.
    /// </summary>
    public interface IFeatureMerge
    {
        bool Merge(INode existingNode, INode duplicate);
    }
}
