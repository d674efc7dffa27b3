using ValteMex.NTM.Data.Models.Discovery;
using ValteMex.Orion.Discovery.Contract.Deduplication;

namespace ValteMex.NTM.BusinessLayer.DuplicateDetectors.Interfaces
{
    /// <summary>
    /// Detectors are compared by Priority and identified by DetectorId.
    /// </summary>
    public interface INtmDuplicateDetector
    {
        int DetectorId { get; }
        /// <summary>
        /// Priority is settable because generators create detectors without arguments, so it can
        /// only be set afterwards.
        /// </summary>
        int Priority { get; set; }

        /// <summary>
        /// Tests to see if the source node is a duplicate of the target node
        /// </summary>
        DuplicateTestResult IsDuplicate(DiscoveredNodeEntry targetDiscoveredNodeEntry,
            DiscoveredNodeEntry sourceDiscoveredNodeEntry);
    }
}
