using ValteMex.Orion.Topology.Framework.Actions.DuplicateDetectors;
using ValteMex.Orion.Topology.Framework.Engine;

namespace ValteMex.NTM.Topology.Calculation.Deduplicators.Generators
{
    /// <summary>
    /// Generates an <see cref="IpAddressNodeIdDuplicateDetector"/>.
    /// </summary>
    internal class IpNodeIdDeduplicatorGenerator : IDeduplicatorGenerator
    {
        #region Interface - IDeduplicatorGenerator
        /// <summary>
        /// Generate an <see cref="IpAddressNodeIdDuplicateDetector"/>.
        /// </summary>
        /// <returns>Generates</returns>
        public IDuplicateDetector Generate()
        {
            // A fresh detector is returned each time, so state never carries over between runs.
            return new IpAddressNodeIdDuplicateDetector();
        }

        /// <summary>
        /// Returns generator description
        /// </summary>
        public string Description
        {
            // Changing this value changes the name configurations must use to select this
            // deduplicator.
            get { return KnownTopologyDeduplicators.IpAddressNodeIdDuplicateDetector; }
        }
        #endregion
    }
}
