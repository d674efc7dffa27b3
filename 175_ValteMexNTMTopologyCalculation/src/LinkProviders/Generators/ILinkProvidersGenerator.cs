using System.Collections.Generic;
using ValteMex.Orion.Topology.Framework.Engine;

namespace ValteMex.NTM.Topology.Calculation.LinkProviders.Generators
{
    /// <summary>
    /// Interface for generators on whose basics link providers are generated
    /// </summary>
    public interface ILinkProvidersGenerator
    {
        /// <summary>
        /// Generates link provider
        /// </summary>
        /// <param name="collections">Collection made for generation</param>
        /// <param name="factory">Factoy of nodes</param>
        /// <param name="mappers">Generated mappers</param>
        /// <returns>Generated ILinkProvider</returns>
        ILinkProvider Generate(ICollectionsStore collections, INodeFactory factory, List<ILinkMapper> mappers);

        /// <summary>
        /// Name of link provider
        /// </summary>
        string Description { get; }
    }
}
