using ValteMex.NTM.Topology.Calculation.Models;
using ValteMex.Orion.Topology.Framework.Engine;

namespace ValteMex.NTM.Topology.Calculation.FeatureProviders.Generators
{
    /// <summary>
    /// Interface for generators on the basic of which provide is generated
    /// </summary>
    public interface IFeatureProviderGenerator
    {
        /// <summary>
        /// Generates feature provider
        /// </summary>
        /// <param name="collections">Collections for witch provider is generated</param>
        /// <param name="config">Calculation configuration</param>
        /// <returns></returns>
        IFeatureProvider Generate(ICollectionsStore collections, CalculationConfiguration config);

        /// <summary>
        /// Name of generator for distinction
        /// </summary>
        string Description { get; }
    }
}
