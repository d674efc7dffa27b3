/*
 * Holds license data as a serializable data contract named Gen3AdapterLicense. Every
 * IProductLicense value is a settable property, and the features are kept in one array. The
 * feature lookups scan that array by name, ignoring case, and take the first match. A null array
 * counts as having no features for those lookups, while GetFeatures hands the array back as it is.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.Serialization;
using System.Security.Cryptography;

using ValteMex.Licensing.Framework.Interfaces;

namespace ValteMex.Licensing.Framework
{
    /// <summary>
    /// Implementation of <see cref="IProductLicense"/>.
    /// </summary>
    [DataContract(Name = "Gen3AdapterLicense", Namespace = "http://schemas.vendor.example/2016/Orion/Licensing")]
    public class ProductLicense : IProductLicense
    {
        #region Publicly settable members - data contract

        /// <inheritdoc />
        [DataMember]
        public LicenseType LicenseType { get; set; }

        /// <inheritdoc />
        [DataMember]
        public string ProductName { get; set; }

        /// <inheritdoc />
        [DataMember]
        public string ProductVersion { get; set; }

        /// <inheritdoc />
        [DataMember]
        public int LicenseVersion { get; set; }

        /// <inheritdoc />
        [DataMember]
        public string DisplayName { get; set; }

        /// <inheritdoc />
        [DataMember]
        public string ActivationKey { get; set; }

        /// <inheritdoc />
        [DataMember]
        public UInt32 LicenseFamilyId { get; set; }

        /// <inheritdoc />
        [DataMember]
        public DateTime Expiration { get; set; }

        /// <inheritdoc />
        [DataMember]
        public DateTime OriginalExpiration { get; set; }

        /// <inheritdoc />
        [DataMember]
        public int ExpirationDaysLeft { get; set; }

        /// <inheritdoc />
        [DataMember]
        public bool Upgradable { get; set; }

        /// <inheritdoc />
        [DataMember]
        public bool IsTempKey { get; set; }

        /// <inheritdoc />
        [DataMember]
        public DateTime MaintenanceExpiration { get; set; }

        /// <inheritdoc />
        [DataMember]
        public string CustomerId { get; set; }

        /// <inheritdoc />
        [DataMember]
        public Version InstalledProductVersion { get; set; }

        /// <inheritdoc />
        [DataMember]
        public string InstalledProductVersionSpecification { get; set; }

        /// <inheritdoc />
        [DataMember]
        public LicenseFeature[] Features { get; set; }

        #endregion
        #region Publicly settable members - for internal use

        /// <inheritdoc />
        public LicenseFeature GetFeature(string featureName)
        {
            // Delegates to TryGetFeature, so a missing name and a null Features array both come
            // back as null.
            return TryGetFeature(featureName, out var feature) ? feature : null;
        }

        /// <inheritdoc />
        public LicenseFeature[] GetFeatures()
        {
            // Returns the stored array reference itself rather than a copy, so it is null when
            // Features was never set.
            return Features;
        }

        /// <inheritdoc />
        public bool TryGetFeature(string featureName, out LicenseFeature feature)
        {
            // The out value must be set on every path, and null is what stays when nothing
            // matches.
            feature = null;
            // The null-conditional turns a null Features array into a null result instead of an
            // exception. When names repeat, the first in array order wins; a search for "NODES"
            // matches a feature named "nodes".
            var featureResult = Features?
                .FirstOrDefault(x => string.Equals(featureName, x.Name, StringComparison.OrdinalIgnoreCase));

            if (featureResult != null)
            {
                feature = featureResult;
            }

            return featureResult != null;
        }

        /// <inheritdoc />
        public bool TryGetFeatureValue(string featureName, out ulong value)
        {
            // Zero is left when the feature is missing, so callers need the return value to tell a
            // missing feature apart from one with zero available.
            value = 0;
            // Repeats the case-insensitive, first-match search of TryGetFeature inline instead of
            // calling it.
            var feature = Features?
                .FirstOrDefault(x => string.Equals(featureName, x.Name, StringComparison.OrdinalIgnoreCase));

            if (feature != null)
            {
                // The value reported is the feature's Available count; a feature whose Available
                // is 3 yields 3, whatever its maximum is.
                value = feature.Available;
                return true;
            }

            return false;
        }

        /// <inheritdoc />
        public ulong CheckoutFeature(string featureName, ulong instances)
        {
            throw new NotImplementedException();
        }

        /// <inheritdoc />
        public ulong CheckinFeature(string featureName, ulong instances)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
