using System;
using ValteMex.NTM.Topology.Calculation.Filters.Generators;

namespace ValteMex.NTM.Topology.Calculation
{
    /// <summary>
    /// Factory for filter generators
    /// </summary>
    internal interface IFiltersFactory
    {
        /// <summary>
        /// Creation of filter generator on the basics of supplied name
        /// </summary>
        /// <param name="description">Name of generator type</param>
        /// <returns>Created generator instance</returns>
        IFilterGenerator Create(string description);

        /// <summary>
        /// Returns generator type on the basics of supplied name
        /// </summary>
        /// <param name="description">Name of generator type</param>
        /// <returns>Generator type</returns>
        Type GetTypeByDescription(string description);
    }
}
