/*
 * Decides whether a discovered node matches a merging filter. It compares one node property,
 * chosen by the filter's GroupBy, against the filter's option strings, ignoring case.
 */
using System;
using System.Linq;
using ValteMex.NTM.Data.Models;
using ValteMex.NTM.Data.Models.Discovery;

namespace ValteMex.NTM.Client.Helpers
{
    public static class MergingFiltersHelper
    {
        public static bool IsSatisfied(DiscoveredNodeEntry nodeEntry, MergingFilter filter)
        {
            switch (filter.GroupBy)
            {
                case MergeFilterGroupBy.Vendor:
                    return filter.Options.Any(s => s.Equals(nodeEntry.Vendor, StringComparison.OrdinalIgnoreCase));

                case MergeFilterGroupBy.MachineType:
                    return filter.Options.Any(s => s.Equals(nodeEntry.MachineType, StringComparison.OrdinalIgnoreCase));

                case MergeFilterGroupBy.Location:
                    return filter.Options.Any(s => s.Equals(nodeEntry.Location, StringComparison.OrdinalIgnoreCase));

                case MergeFilterGroupBy.Role:
                    // Only the first role after SortRoles is compared, in its string form.
                    return filter.Options.Any(s => s.Equals(nodeEntry.SortRoles().FirstOrDefault().ToString(), StringComparison.OrdinalIgnoreCase));

                // The exact-match groupings never satisfy the filter here, and any GroupBy value
                // not listed throws.
                case MergeFilterGroupBy.MachineTypeExactly:
                case MergeFilterGroupBy.VendorExactly:
                case MergeFilterGroupBy.LocationExactly:
                    return false;

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
