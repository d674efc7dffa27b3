/*
 * A License that also records the filters it was filtered by. The shorter constructors chain down,
 * supplying an empty consumer array and then a version of 0.0.
 */
using System;
using System.Collections.Generic;

using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Models;
using ValteMex.Orion.Licensing.Filters;

namespace ValteMex.Orion.Licensing
{
    public class FilteredLicense : License
    {
        public IReadOnlyCollection<ILicenseFilter> FilteredBy { get; }

        public FilteredLicense(ILicenseDetail detail, System.Version productVersion, IReadOnlyCollection<ILicenseConsumer> assignedTo, IReadOnlyCollection<ILicenseFilter> filteredBy)
            : base(detail, productVersion, assignedTo)
        {
            // Stored as passed, with no null check.
            FilteredBy = filteredBy;
        }

        public FilteredLicense(ILicenseDetail detail, System.Version productVersion, IReadOnlyCollection<ILicenseFilter> filteredBy)
            : this(detail, productVersion, new ILicenseConsumer[0], filteredBy) { }

        public FilteredLicense(ILicenseDetail detail, IReadOnlyCollection<ILicenseFilter> filteredBy)
            : this(detail, new System.Version(), filteredBy) { }
    }
}
