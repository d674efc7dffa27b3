using ValteMex.Orion.Topology.Framework.Engine;

namespace ValteMex.NTM.Topology.Calculation.Filters.Generators
{
    /// <summary>
    /// Interface for generators on the basics of which Filters are currently generated
    /// </summary>
    public interface IFilterGenerator
    {
        /// <summary>
        /// Generates filter
        /// </summary>
        /// <param name="factory">Factory of nodes</param>
        /// <returns>Filter if it generatable, null if not</returns>
        INewLinksFilter Generate(INodeFactory factory);

        /// <summary>
        /// Filter name safe for description
        /// </summary>
        string Description { get; }
    }
}
