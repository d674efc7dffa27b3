/*
 * Matches licenses by family identity and, when one is set, by license type, and carries a tag and
 * an application mode that the repository stores and prints. Subclasses such as
 * DeprecatedTemplateIdsLicenseFilter narrow Matches further after calling this base check.
 */
using System;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Orion.Licensing.Contract;

namespace ValteMex.Orion.Licensing.Filters
{
    class LicenseFamilyIdentityFilter : ILicenseFilter
    {
        /// <summary>
        /// Only the identity is fixed after construction; the tag, type and mode below are
        /// settable.
        /// </summary>
        public ILicenseFamilyIdentity LicenseFamilyIdentity { get; }
        public string Tag { get; set; }
        public LicenseType? LicenseType { get; set; }
        public LicenseFilterApplicationMode ApplicationMode { get; set; }

        public LicenseFamilyIdentityFilter(ILicenseFamilyIdentity licenseFamilyIdentity, string tag, LicenseType? licenseType, LicenseFilterApplicationMode applicationMode)
        {
            LicenseFamilyIdentity = licenseFamilyIdentity ?? throw new ArgumentNullException(nameof(licenseFamilyIdentity));
            Tag = tag;
            LicenseType = licenseType;
            ApplicationMode = applicationMode;
        }

        /// <summary>
        /// Shorthand for a filter with no tag, any license type and the Late application mode.
        /// </summary>
        public LicenseFamilyIdentityFilter(ILicenseFamilyIdentity licenseFamilyIdentity)
            : this(licenseFamilyIdentity, null, null, LicenseFilterApplicationMode.Late)
        {
        }

        public virtual bool Matches(ILicenseDetail licenseDetail)
        {
            // When licenseDetail is null, the null-conditional operator passes null to Equals.
            bool familyIdentityMatch = LicenseFamilyIdentity.Equals(licenseDetail?.ToFamilyIdentity());
            // With no LicenseType set, every type matches and licenseDetail is not touched here;
            // otherwise the detail's type is converted with ToContract before the comparison.
            bool licenseTypeMatch = !LicenseType.HasValue || licenseDetail.LicenseType.ToContract() == LicenseType.Value;

            return familyIdentityMatch && licenseTypeMatch;
        }

        public override string ToString()
        {
            // A missing tag or type prints as "null", in the same style as the repository's trace
            // output.
            return string.Format("[License: {0} Tag: {1} LicenseType: {2} ApplicationMode: {3}]",
                LicenseFamilyIdentity,
                Tag ?? "null",
                LicenseType?.ToString() ?? "null",
                ApplicationMode);
        }
    }
}
