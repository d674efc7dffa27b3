using System;
using ValteMex.NTM.Topology.Calculation.LinkMappers.Generators;

namespace ValteMex.NTM.Topology.Calculation
{
    /// <summary>
    /// Factory for link mapper generators
    /// </summary>
    internal interface ILinkMappersFactory
    {
        /// <summary>
        /// Creation of link mapper generator on the basics of supplied name
        /// </summary>
        /// <param name="description">Name of generator type</param>
        /// <returns>Created generator instance</returns>
        ILinkMapperGenerator Create(string description);

        /// <summary>
        /// Returns generator type on the basics of supplied name
        /// </summary>
        /// <param name="description">Name of generator type</param>
        /// <returns>Generator type</returns>
        Type GetTypeByDescription(string description);
    }
}
