using System;
using ValteMex.NTM.Topology.Calculation.LinkProviders.Generators;

namespace ValteMex.NTM.Topology.Calculation
{
    /// <summary>
    /// Factory for link provider generators
    /// </summary>
    internal interface ILinkProvidersFactory
    {
        /// <summary>
        /// Creation of link provider generator on the basics of supplied name
        /// </summary>
        /// <param name="description">Name of generator type</param>
        /// <returns>Created generator instance</returns>
        ILinkProvidersGenerator Create(string description);

        /// <summary>
        /// Returns generator type on the basics of supplied name
        /// </summary>
        /// <param name="description">Name of generator type</param>
        /// <returns>Generator type</returns>
        Type GetTypeByDescription(string description);
    }
}
