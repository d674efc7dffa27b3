/*
 * Wraps a license for display. The constructor splits its raw features into numeric features and
 * "$"-prefixed name/value strings, lets BusinessData add defaults and pick a display name, and
 * then freezes both lists. Most properties pass straight through to the license. Quantities, flags
 * and the customer id are looked up by case-insensitive feature name, and Expiration guards
 * against the system clock moving backwards.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using ValteMex.Licensing.Gen4.Extensions;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Models;
using ValteMex.Licensing.Gen4.Utils;

namespace ValteMex.Licensing.Gen4.Management
{
    /// <summary>
    /// Provides public display of all license details that are pertinant to consumers.
    /// </summary>
    public class LicenseDetail : ILicenseDetail
    {
        private readonly ILicense _license;
        private readonly string _displayNameOverride;

        /// <summary>
        /// Wraps the given license, splitting its values into features and strings.
        /// </summary>
        /// <param name="license"></param>
        public LicenseDetail(ILicense license)
        {
            _license = license;
            var features = new List<LicenseFeature>();
            var strings = new List<LicenseString>();
            // A license with null Features yields no iterations, leaving only the BusinessData
            // defaults.
            for (var i = 0; i < (license.Features?.Count ?? 0); ++i)
            {
                var feature = _license.Features[i];
                // A name without a leading "$" is a numeric feature that keeps its FeatureValue. A
                // "$" name instead encodes a string in the name itself, and its numeric value is
                // ignored.
                if (!feature.Name.StartsWith("$"))
                {
                    features.Add(new LicenseFeature(feature.Name, feature.FeatureValue));
                }
                else
                {
                    // For "$Region=EU", the '=' is at index 7, so the name is the six characters
                    // after the "$", "Region", and the value is "EU". For "$Flag" there is no '=',
                    // so the name runs to the end ("Flag") and the value is empty.
                    var equalsIndex = feature.Name.IndexOf('=');
                    var toIndex = equalsIndex < 0 ? feature.Name.Length : equalsIndex;
                    var name = feature.Name.Substring(1, toIndex - 1);
                    var value = equalsIndex < 0 ? string.Empty : feature.Name.Substring(equalsIndex + 1);
                    strings.Add(new LicenseString(name, value));
                }
            }

            // For backwards compatibility, certain features/strings need defaults.
            BusinessData.AddDefaultStrings(license, strings);
            // Defaults are added after parsing, so the display name override below sees them too.
            BusinessData.AddDefaultFeatures(license, features);

            // A null override makes DisplayName fall back to the license's own display name.
            _displayNameOverride = BusinessData.GetDisplayNameOverride(license, features);

            // Copying into arrays means later changes to the working lists cannot appear in the
            // exposed collections.
            Features = new ReadOnlyCollection<LicenseFeature>(features.ToArray());
            Strings = new ReadOnlyCollection<LicenseString>(strings.ToArray());
        }

        internal ILicense Base => _license;
        /// <inheritdoc/>
        public bool IsExpired => DateTime.Now.AllowTests() >= Expiration;
        /// <inheritdoc/>
        public LicenseType LicenseType => _license.LicenseType;
        /// <inheritdoc/>
        public string ProductName => _license.ProductName;
        /// <inheritdoc/>
        public int LicenseVersion => _license.LicenseVersion;
        /// <inheritdoc/>
        public string DisplayName => _displayNameOverride ?? _license.DisplayName;
        /// <inheritdoc/>
        public string ActivationKey => _license.ActivationKey;
        /// <inheritdoc/>
        public uint LicenseFamilyId => _license.LicenseFamilyId;
        /// <inheritdoc/>
        public DateTime Expiration
        {
            get
            {
                // With a nonzero ExpirationDate and an original expiration of DateTime.MaxValue,
                // the absolute date is returned directly and the clock check below is skipped.
                if (_license.ExpirationDate != 0 && _license.OriginalAbsoluteExpirationDate == DateTime.MaxValue)
                    return _license.AbsoluteExpirationDate;

                // For example, if the instantiation date lies 30 hours after the current clock,
                // now minus one minute is returned, so IsExpired, which tests now against
                // Expiration, reports true.
                var now = DateTime.Now.AllowTests();
                // The system clock can change while the application is open, thus if the startup date
                // lies more than 24 hours after now, report the expire date as 1 minute before now.
                // This should effectively force the license back to expired.
                return now.AddHours(24) < _license.InstantiationDate
                    ? now.AddMinutes(-1)
                    : _license.AbsoluteExpirationDate;
            }
        }
        /// <inheritdoc/>
        public DateTime OriginalExpiration => _license.OriginalAbsoluteExpirationDate;
        /// <inheritdoc/>
        public DateTime MaintenanceExpiration => _license.MaintenanceExpiration;
        /// <inheritdoc/>
        public int ExpirationDaysLeft => Expiration.CalculateDaysLeft(ushort.MaxValue);
        /// <inheritdoc/>
        public bool IsTempKey => _license.LicenseType == LicenseType.Commercial && Expiration != DateTime.MaxValue && GetValue(WellKnownFeatures.IsTempKeyFeatureName).GetValueOrDefault() != 0;
        /// <inheritdoc/>
        public string CustomerId
        {
            get
            {
                // A customer id feature of 1234 yields "SW1234". When the feature is absent, the
                // result is null.
                var customerId = GetValue(WellKnownFeatures.CustomerIdFeatureName);
                return customerId.HasValue ? "SW" + customerId.Value : null;
            }
        }
        /// <inheritdoc/>
        public string Thumbprint => _license.Thumbprint;
        /// <inheritdoc/>
        public ulong? PrimaryQuantity => GetValue(WellKnownFeatures.LicenseAmountFeatureName);
        /// <inheritdoc/>
        public bool IsReleaseCandidate => GetValue(WellKnownFeatures.IsReleaseCandidateKeyFeatureName).GetValueOrDefault() != 0;

        /// <inheritdoc/>
        [NotNull]
        public ReadOnlyCollection<LicenseFeature> Features { get; }

        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        public ReadOnlyCollection<LicenseString> Strings { get; }

        /// <inheritdoc/>
        public ulong? GetValue(string name)=> Features.FirstOrDefault(x=>string.Equals(name, x.Key, StringComparison.OrdinalIgnoreCase))?.Value;
        /// <inheritdoc/>
        public string GetString(string name) => Strings.FirstOrDefault(x=>string.Equals(name, x.Key, StringComparison.OrdinalIgnoreCase))?.Value;
    }
}
