using System;
using ValteMex.NTM.Topology.Calculation.FeatureProviders.Generators;

namespace ValteMex.NTM.Topology.Calculation
{
    /// <summary>
    /// Factory for feature provider generators
    /// </summary>
    internal interface IFeatureProviderGeneratorsFactory
    {
        /// <summary>
        /// Creation of feature provider generator on the basics of supplied name
        /// </summary>
        /// <param name="description">Name of generator type</param>
        /// <returns>Created generator instance</returns>
        IFeatureProviderGenerator Create(string description);

        /// <summary>
        /// Returns generator type on the basics of supplied name
        /// </summary>
        /// <param name="description">Name of generator type</param>
        /// <returns>Generator type</returns>
        Type GetTypeByDescription(string description);
    }
}
