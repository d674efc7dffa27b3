/*
 * Decides whether two discovered nodes are the same device by host name. A host name written as an
 * IP address is first matched against the other node's IP, in both directions. Only after that are
 * the two host names compared as plain strings, and a missing name on either side gives Unknown.
 */
using System;
using ValteMex.NTM.BusinessLayer.DuplicateDetectors.Common;
using ValteMex.NTM.BusinessLayer.DuplicateDetectors.Interfaces;
using ValteMex.NTM.Common.Helpers;
using ValteMex.NTM.Data.Models.Discovery;
using ValteMex.Orion.Discovery.Contract.Deduplication;

namespace ValteMex.NTM.BusinessLayer.DuplicateDetectors
{
    public class HostNameNtmDuplicateDetector : INtmDuplicateDetector
    {
        public int DetectorId => KnownNtmDuplicateDetectorIds.HostNameDetectorId;

        public int Priority { get; set; }

        public DuplicateTestResult IsDuplicate(DiscoveredNodeEntry targetDiscoveredNodeEntry, DiscoveredNodeEntry sourceDiscoveredNodeEntry)
        {
            if (targetDiscoveredNodeEntry == null || sourceDiscoveredNodeEntry == null)
                return DuplicateTestResult.Unknown;

            // Checked before the empty-name test, so this match still counts when the other node
            // has no host name.
            if (CompareHostNameAgainstIpAddress(targetDiscoveredNodeEntry.IP, sourceDiscoveredNodeEntry.HostName) || CompareHostNameAgainstIpAddress(sourceDiscoveredNodeEntry.IP, targetDiscoveredNodeEntry.HostName))
                return DuplicateTestResult.FoundDuplicate("Identical HostNames by IP address");

            if (string.IsNullOrEmpty(targetDiscoveredNodeEntry.HostName) || string.IsNullOrEmpty(sourceDiscoveredNodeEntry.HostName))
                return DuplicateTestResult.Unknown;

            // string.Equals here is ordinal and case-sensitive, so names differing only in letter
            // case count as not duplicate.
            if (targetDiscoveredNodeEntry.HostName.Equals(sourceDiscoveredNodeEntry.HostName))
                return DuplicateTestResult.FoundDuplicate("Identical HostNames");

            return DuplicateTestResult.FoundNotDuplicate("Host Names are not equal");
        }

        bool CompareHostNameAgainstIpAddress(string ipAddress, string hostName)
        {
            bool result = false;
            if (!string.IsNullOrEmpty(ipAddress) && !string.IsNullOrEmpty(hostName))
            {
                // Only host names that parse as IPv4 or IPv6 are compared, and ordinary names give
                // false. Case is ignored, so hex letters in IPv6 text may differ in case.
                if (ValidationHelper.ValidateIPv4(hostName) || ValidationHelper.ValidateIPv6(hostName))
                {
                    result = (string.Compare(ipAddress, hostName, StringComparison.InvariantCultureIgnoreCase) == 0);
                }
            }

            return result;
        }
    }
}
