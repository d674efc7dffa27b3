using ValteMex.Orion.Topology.Framework.Engine;

namespace ValteMex.NTM.Topology.Calculation.LinkMappers.Generators
{
    /// <summary>
    /// Interface for generators on the basics of which mappers are currently generated
    /// </summary>
    public interface ILinkMapperGenerator
    {
        /// <summary>
        /// Generate LinkMappers
        /// </summary>
        /// <param name="collections">collections from witch we may generate lnk mapper</param>
        /// <param name="factory">Factory of nodes</param>
        /// <returns>Generated link mapper</returns>
        ILinkMapper Generate(ICollectionsStore collections, INodeFactory factory);

        /// <summary>
        /// generator name safe for description
        /// </summary>
        string Description { get; }
    }
}
