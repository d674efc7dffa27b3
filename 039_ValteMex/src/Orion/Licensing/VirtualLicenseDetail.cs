/*
 * Presents an existing license detail with a different version, product name, feature list and
 * string list, while every other property reads through to the wrapped detail. Lookups by name
 * search only the replaced collections, so a feature that exists only in the base detail is not
 * found. The shorter constructor reuses the base detail's strings, or an empty collection when
 * those are null.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Models;

namespace ValteMex.Orion.Licensing
{
    internal class VirtualLicenseDetail :
        ILicenseDetail
    {
        /// <summary>
        /// The forwarded properties read this on each access rather than copying values at
        /// construction.
        /// </summary>
        private readonly ILicenseDetail _baseDetail;
        
        /// <summary>
        /// Reuses baseDetail.Strings, or an empty read-only collection when that is null, so the
        /// full constructor's strings check does not fail for a base detail without strings.
        /// </summary>
        public VirtualLicenseDetail(
            ILicenseDetail baseDetail,
            int licenseVersion,
            string productName,
            ReadOnlyCollection<LicenseFeature> features)
            : this(baseDetail, licenseVersion, productName, features, baseDetail.Strings ?? new ReadOnlyCollection<LicenseString>(new LicenseString[0]))
        {
        }

        /// <summary>
        /// Every reference argument must be non-null; licenseVersion is stored as given, with no
        /// range check.
        /// </summary>
        public VirtualLicenseDetail(
            ILicenseDetail baseDetail,
            int licenseVersion,
            string productName,
            ReadOnlyCollection<LicenseFeature> features,
            ReadOnlyCollection<LicenseString> strings)
        {
            if (baseDetail == null)
            {
                throw new ArgumentNullException("baseDetail");
            }

            if (productName == null)
            {
                throw new ArgumentNullException("productName");
            }

            if (features == null)
            {
                throw new ArgumentNullException("features");
            }

            if (strings == null)
            {
                throw new ArgumentNullException("strings");
            }

            _baseDetail = baseDetail;
            LicenseVersion = licenseVersion;
            ProductName = productName;
            Features = features;
            Strings = strings;
        }

        /// <summary>
        /// Returns the Value of the first feature whose Key equals name ignoring case, or null when
        /// none matches; for example, a feature with Key "A" is found by GetValue("a"). When keys
        /// differ only by case, the earliest one wins.
        /// </summary>
        public ulong? GetValue(string name)
        {
            return
                Features
                    .FirstOrDefault(x => string.Equals(name, x.Key, StringComparison.OrdinalIgnoreCase))
                    ?.Value;
        }

        /// <summary>
        /// Applies the same case-insensitive, first-match rule over Strings and returns null when
        /// no key matches.
        /// </summary>
        public string GetString(string name)
        {
            return
                Strings
                    .FirstOrDefault(x => string.Equals(name, x.Key, StringComparison.OrdinalIgnoreCase))
                    ?.Value;
        }

        public int LicenseVersion { get; }

        public string ProductName { get; }

        public ReadOnlyCollection<LicenseFeature> Features { get; }

        public ReadOnlyCollection<LicenseString> Strings { get; }

        /// <summary>
        /// From here on, each property returns the wrapped detail's value. Expiration dates,
        /// quantity and flags such as IsExpired therefore come from the base detail, not from the
        /// replaced features.
        /// </summary>
        public string DisplayName
        {
            get { return _baseDetail.DisplayName; }
        }

        public string ActivationKey
        {
            get { return _baseDetail.ActivationKey; }
        }

        public uint LicenseFamilyId
        {
            get { return _baseDetail.LicenseFamilyId; }
        }

        public DateTime Expiration
        {
            get { return _baseDetail.Expiration; }
        }

        public DateTime OriginalExpiration
        {
            get { return _baseDetail.OriginalExpiration; }
        }

        public DateTime MaintenanceExpiration
        {
            get { return _baseDetail.MaintenanceExpiration; }
        }

        public int ExpirationDaysLeft
        {
            get { return _baseDetail.ExpirationDaysLeft; }
        }

        public string CustomerId
        {
            get { return _baseDetail.CustomerId; }
        }

        public string Thumbprint
        {
            get { return _baseDetail.Thumbprint; }
        }

        public ulong? PrimaryQuantity
        {
            get { return _baseDetail.PrimaryQuantity; }
        }

        public LicenseType LicenseType
        {
            get { return _baseDetail.LicenseType; }
        }

        public bool IsTempKey
        {
            get { return _baseDetail.IsTempKey; }
        }

        public bool IsReleaseCandidate
        {
            get { return _baseDetail.IsReleaseCandidate; }
        }

        public bool IsExpired
        {
            get { return _baseDetail.IsExpired; }
        }
    }
}
