/*
 * Narrows LicenseFamilyIdentityFilter to licenses whose template-ID feature value is in a fixed
 * set; the filter carries the deprecated-license tag and is applied late, and OldBundleLicenses
 * creates these with literal ID lists.
 */
using System;
using System.Collections.Generic;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Models;
using ValteMex.Orion.Licensing.Contract;

namespace ValteMex.Orion.Licensing.Filters
{
    /// <summary>
    /// Matches licenses of the given family whose template ID is one of the deprecated template IDs.
    /// </summary>
    class DeprecatedTemplateIdsLicenseFilter : LicenseFamilyIdentityFilter
    {
        /// <summary>
        /// Duplicate IDs passed to the constructor collapse here, and lookups do not depend on the
        /// order the IDs were given.
        /// </summary>
        readonly HashSet<ulong>  _deprecatedTemplateIds;

        public DeprecatedTemplateIdsLicenseFilter(ILicenseFamilyIdentity licenseFamilyIdentity, params ulong[] deprecatedTemplateIds)
            : base(licenseFamilyIdentity,
                FilteringConstants.DeprecatedLicenseString,/*Deprecated license removed*/
                null, LicenseFilterApplicationMode.Late)
        {
            // Passing null explicitly for the params array throws, while calling with no IDs gives
            // an empty set that never matches.
            _deprecatedTemplateIds = new HashSet<ulong>(deprecatedTemplateIds ?? throw new ArgumentNullException(nameof(deprecatedTemplateIds)));
        }

        public override bool Matches(ILicenseDetail licenseDetail)
        {
            if (base.Matches(licenseDetail))
            {
                // A license with no template-ID value yields null and is not matched.
                var templateId = licenseDetail.GetValue(WellKnownFeatures.LicenseTemplateIdFeatureName);

                if (templateId != null && _deprecatedTemplateIds.Contains(templateId.Value))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// IDs are listed in HashSet enumeration order, which need not match the order in which
        /// they were passed.
        /// </summary>
        public override string ToString() =>
            $"[License: {LicenseFamilyIdentity}, Deprecated template IDs: {string.Join(", ", _deprecatedTemplateIds)}]";
    }
}
