using ValteMex.Orion.Topology.Framework.Actions.DuplicateDetectors;
using ValteMex.Orion.Topology.Framework.Engine;

namespace ValteMex.NTM.Topology.Calculation.Deduplicators.Generators
{
    /// <summary>
    /// Generates an <see cref="NetworkSegmentDeduplicator"/>.
    /// </summary>
    internal class NetworkSegmentDeduplicatorGenerator : IDeduplicatorGenerator
    {
        #region Interface - IDeduplicatorGenerator
        /// <summary>
        /// Generate an <see cref="NetworkSegmentDeduplicator"/>.
        /// </summary>
        /// <returns>Generates</returns>
        public IDuplicateDetector Generate()
        {
            // A new detector is created on every call, so no state is shared between calculations.
            return new NetworkSegmentDeduplicator();
        }

        /// <summary>
        /// Returns generator description
        /// </summary>
        public string Description
        {
            // This description is the key under which the deduplicator is looked up.
            get { return KnownTopologyDeduplicators.NetworkSegmentDeduplicator; }
        }
        #endregion
    }
}
