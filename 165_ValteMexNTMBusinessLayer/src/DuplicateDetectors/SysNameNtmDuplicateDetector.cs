/*
 * Compares the SysName values of two discovered nodes, ignoring case. It gives a true or false
 * verdict when both names are present and a null verdict when either is missing.
 */
using ValteMex.NTM.BusinessLayer.DuplicateDetectors.Common;
using ValteMex.NTM.BusinessLayer.DuplicateDetectors.Interfaces;
using ValteMex.NTM.Data.Models.Discovery;
using ValteMex.Orion.Discovery.Contract.Deduplication;
using System;

namespace ValteMex.NTM.BusinessLayer.DuplicateDetectors
{
    public class SysNameNtmDuplicateDetector : INtmDuplicateDetector
    {
        public int DetectorId => KnownNtmDuplicateDetectorIds.SysNameDetectorId;

        public int Priority { get; set; }

        public DuplicateTestResult IsDuplicate(DiscoveredNodeEntry targetDiscoveredNodeEntry, DiscoveredNodeEntry sourceDiscoveredNodeEntry)
        {
            if (targetDiscoveredNodeEntry == null || sourceDiscoveredNodeEntry == null)
                return DuplicateTestResult.Unknown;

            if (!string.IsNullOrEmpty(sourceDiscoveredNodeEntry.SysName) && !string.IsNullOrEmpty(targetDiscoveredNodeEntry.SysName))
            {
                // OrdinalIgnoreCase: 'Core-SW1' and 'core-sw1' are equal, giving a result built
                // with true and no message.
                bool result = targetDiscoveredNodeEntry.SysName.Equals(sourceDiscoveredNodeEntry.SysName, StringComparison.OrdinalIgnoreCase);

                return !result
                    ? new DuplicateTestResult(result, "Compared SysNames are not equal")
                    : new DuplicateTestResult(result);
            }

            // Reached when either SysName is null or empty, and null is passed as the verdict
            // instead of true or false.
            return new DuplicateTestResult(null, "Compared SysName is not present");
        }
    }
}
