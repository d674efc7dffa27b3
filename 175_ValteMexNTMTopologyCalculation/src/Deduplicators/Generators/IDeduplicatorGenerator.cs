using ValteMex.Orion.Topology.Framework.Engine;

namespace ValteMex.NTM.Topology.Calculation.Deduplicators.Generators
{
    /// <summary>
    /// Interface for deduplicator generators
    /// </summary>
    public interface IDeduplicatorGenerator
    {
        /// <summary>
        /// Generated Duplicate Detector
        /// </summary>
        /// <returns>Generated Duplicate detector</returns>
        IDuplicateDetector Generate();

        /// <summary>
        /// Provides human describing name of generator
        /// </summary>
        string Description { get;}
    }
}
