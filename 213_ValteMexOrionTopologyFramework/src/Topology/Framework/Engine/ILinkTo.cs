namespace ValteMex.Orion.Topology.Framework.Engine
{
    /// <summary>
    /// A directed link from one node to another, named by the provider that generated it.
    /// </summary>
    public interface ILinkTo
    {
        NID SourceNodeId { get; }

        NID TargetNodeId { get; }

        string Generator { get; }

        ILinkTo Copy();

        Maybe<ILinkTo> CreateInverted();
    }
}
