/*
 * Reports two discovered nodes as duplicates when their IPAddress values are equal. It gives
 * Unknown in every other case, including when either node or either address is null.
 */
using ValteMex.NTM.BusinessLayer.DuplicateDetectors.Common;
using ValteMex.NTM.BusinessLayer.DuplicateDetectors.Interfaces;
using ValteMex.NTM.Data.Models.Discovery;
using ValteMex.Orion.Discovery.Contract.Deduplication;

namespace ValteMex.NTM.BusinessLayer.DuplicateDetectors
{
    public class IpAddressNtmDuplicateDetector : INtmDuplicateDetector
    {
        public int DetectorId => KnownNtmDuplicateDetectorIds.IpAddressDetectorId;

        public int Priority { get; set; }

        public DuplicateTestResult IsDuplicate(DiscoveredNodeEntry targetDiscoveredNodeEntry, DiscoveredNodeEntry sourceDiscoveredNodeEntry)
        {
            if (targetDiscoveredNodeEntry == null || sourceDiscoveredNodeEntry == null || targetDiscoveredNodeEntry.IPAddress == null || sourceDiscoveredNodeEntry.IPAddress == null)
                return DuplicateTestResult.Unknown;

            if (targetDiscoveredNodeEntry.IPAddress.Equals(sourceDiscoveredNodeEntry.IPAddress))
                return DuplicateTestResult.FoundDuplicate("Identical IP addresses");

            // Different addresses yield Unknown rather than a not-duplicate verdict, so this
            // detector alone never rules a pair out.
            return DuplicateTestResult.Unknown;
        }
    }
}
