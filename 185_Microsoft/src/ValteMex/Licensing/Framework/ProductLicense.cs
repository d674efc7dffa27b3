using System;
using System.Globalization;
using System.Diagnostics.CodeAnalysis;
using ValteMex.Licensing.Framework.Interfaces;

namespace ValteMex.Licensing.Framework
{
    /// <summary>
    /// Manages a product license.
    /// This class represents a single license, but information maintained by this object may span multiple underlying objects.
    /// </summary>
    public class ProductLicense : IProductLicense
    {
        #region members of ILicense

        /// <summary>
        /// Gets the product version in format major.minor
        /// </summary>
        public string ProductVersion
        {
            // Returns only the integer license version in invariant format, for example "5", not a
            // major.minor pair.
            get { return LicenseVersion.ToString(CultureInfo.InvariantCulture); }
        }

        /// <summary>
        /// Gets the license version
        /// </summary>
        public int LicenseVersion { get; private set; }

        /// <summary>
        /// Gets the license version as string.
        /// </summary>
        public string LicenseVersionString
        {
            get { return LicenseVersion.ToString(CultureInfo.InvariantCulture); }
        }

        /// <summary>
        /// Gets the product name.
        /// </summary>
        public string ProductName { get; private set; }

        /// <summary>
        /// Gets the product name to be displayed for the user.
        /// </summary>
        public string DisplayName { get; private set; }

        /// <summary>
        /// Gets the license's activation key
        /// </summary>
        public string ActivationKey { get; private set; }

        /// <summary>
        /// Gets the License Family Id.
        /// </summary>
        public uint LicenseFamilyId { get; private set; }

        /// <summary>
        /// Gets the type of license.
        /// </summary>
        public LicenseType LicenseType { get; private set; }

        /// <summary>
        /// Gets the expiration.
        /// </summary>
        /// <value>The expiration.</value>
        public DateTime Expiration { get; private set; }

        /// <summary>
        /// Gets the original absolute expiration date.
        /// </summary>
        public DateTime OriginalExpiration { get; private set; }

        /// <summary>
        /// Gets the expiration days left.
        /// </summary>
        public int ExpirationDaysLeft { get; private set; }

        /// <summary>
        /// Indicates whether a license is upgradable
        /// </summary>
        public bool Upgradable { get; private set; }

        /// <summary>
        /// Indicates whether this key is a Temporary key.
        /// </summary>
        public bool IsTempKey
        {
            // True only for a commercial license that has a finite expiration and whose temp-key
            // feature equals exactly 1. A missing feature reads as 0, so it yields false.
            get
            {
                return LicenseType == LicenseType.Commercial &&
                       Expiration < DateTime.MaxValue &&
                       GetFeatureValue(WellKnownFeatures.IsTempKeyFeatureName) == 1;
            }
        }

        /// <summary>
        /// Gets the maintenance expiration.
        /// </summary>
        /// <value>The license maintenance expiration.</value>
        public DateTime MaintenanceExpiration { get; private set; }

        /// <summary>
        /// Gets the customer id portion of the license least as string.
        /// </summary>
        /// <value>The customer id.</value>
        public string CustomerId
        {
            get
            {
                // Returns an empty string when the feature is absent. Otherwise the value is
                // prefixed, for example 1234 becomes "SW1234".
                ulong customerIdValue;
                if (!TryGetFeatureValue(WellKnownFeatures.CustomerIdFeatureName, out customerIdValue))
                {
                    return string.Empty;
                }
                return string.Concat("SW", customerIdValue);
            }
        }

        /// <summary>
        /// Gets product version, if the License's ProductVersionSpecification is set.
        /// </summary>
        public Version InstalledProductVersion { get; private set; }

        /// <summary>
        /// Get the product version from license data base. If the License's ProductVersionSpecification is set, 
        /// the ProductVersion returns the version which is in the ProductVersionSpecification; if not, the ProductVersion is empty.
        /// </summary>
        public string InstalledProductVersionSpecification { get; private set; }

        #endregion members of ILicense

        #region members of ILicenseFeature

        /// <summary>
        /// Gets a set of features for a license.
        /// </summary>
        /// <param name="featureName">Name of the feature.</param>
        /// <returns>instance of license feature with required name or exception if such instance doesn't exist</returns>
        public LicenseFeature GetFeature(string featureName)
        {
            // Unlike TryGetFeature, a missing or empty feature array throws instead of returning
            // false.
            if (featureName == null)
            {
                throw new ArgumentNullException("featureName");
            }
            
            // This check runs outside the lock. That is sound only because the array reference is
            // readonly; the feature values themselves change under the lock.
            if (licenseFeatures == null || licenseFeatures.Length == 0)
            {
                throw new FeatureNotAvailableException(featureName);
            }
            lock (thisLock)
            {
                foreach (LicenseFeature licenseFeature in licenseFeatures)
                {
                    // Names are compared ordinally and case-sensitively, and the first match wins
                    // if names repeat.
                    if (licenseFeature.Name == featureName)
                    {
                        return licenseFeature;
                    }
                }
            }
            throw new FeatureNotAvailableException(featureName);
        }

        /// <summary>
        /// Gets a set of features for a license.
        /// </summary>
        /// <param name="featureName">Name of the feature.</param>
        /// <param name="feature">found feature</param>
        /// <returns>True if feature found; otherwise - false</returns>
        public bool TryGetFeature(string featureName, out LicenseFeature feature)
        {
            if (featureName == null)
            {
                throw new ArgumentNullException("featureName");
            }
            feature = null;
            if (licenseFeatures == null || licenseFeatures.Length == 0)
            {
                return false;
            }
            lock (thisLock)
            {
                foreach (LicenseFeature licenseFeature in licenseFeatures)
                {
                    if (licenseFeature.Name == featureName)
                    {
                        feature = licenseFeature;
                        return true;
                    }
                }
            }
            return false;

        }

        /// <summary>
        /// Gets feature value by its name.
        /// </summary>
        /// <param name="featureName"></param>
        /// <returns>The feature value.</returns>
        public ulong GetFeatureValue(string featureName)
        {
            // A missing feature cannot be told apart from one whose value is 0. Use
            // TryGetFeatureValue when that difference matters.
            ulong val;
            TryGetFeatureValue(featureName, out val);
            return val;
        }

        /// <summary>
        /// Gets feature value by its name
        /// </summary>
        /// <param name="featureName">Name of the feature</param>
        /// <param name="value">The feature value</param>
        /// <returns>True if successfull; otherwise - false</returns>
        public bool TryGetFeatureValue(string featureName, out ulong value)
        {
            value = 0;
            LicenseFeature licenceFeature;
            if (!TryGetFeature(featureName, out licenceFeature))
            {
                return false;
            }
            // Reports the currently available amount, not MaxValue, so the value drops while
            // instances are checked out.
            value = licenceFeature.Available;
            return true;
        }

        /// <summary>
        /// Gets a set of features for a license.
        /// </summary>
        /// <returns>A copy of the array of features associated with the license; if array is empty - returns empty array</returns>
        public LicenseFeature[] GetFeatures()
        {
            lock (thisLock)
            {
                // Returns a shallow copy: the array is new but the LicenseFeature objects are
                // shared, so later checkouts show up in the copy.
                LicenseFeature[] features = (licenseFeatures == null || licenseFeatures.Length < 1
                                                 ? new LicenseFeature[0]
                                                 : (LicenseFeature[]) licenseFeatures.Clone());
                return features;
            }
        }

        /// <summary>
        /// Checks out an amount of a license instances.
        /// </summary>
        /// <param name="featureName"></param>
        /// <param name="instances"></param>
        /// <returns>The checked out amount</returns>
        public ulong CheckoutFeature(string featureName, ulong instances)
        {
            // Looks up the feature and decrements it under one lock, so concurrent checkouts
            // cannot oversubscribe.
            if (featureName == null)
            {
                throw new ArgumentNullException("featureName");
            }
            if( licenseFeatures == null || licenseFeatures.Length == 0)
            {
                throw new FeatureNotAvailableException(featureName);
            }
            LicenseFeature licenseFeature = null;
            lock (thisLock)
            {
                foreach (LicenseFeature feature in licenseFeatures)
                {
                    if (feature.Name == featureName)
                    {
                        licenseFeature = feature;
                        break;
                    }
                }
                if (licenseFeature == null)
                {
                    throw new FeatureNotAvailableException(featureName);
                }

                // Partial grant: when fewer instances are available than requested, all remaining
                // instances are taken. For example, with 3 available and 5 requested, this returns
                // 3 and leaves 0. Callers must compare the result with the request.
                if (licenseFeature.Available < instances)
                {
                    ulong available = licenseFeature.Available;
                    licenseFeature.Available = 0;
                    return available;
                }
                // This cannot underflow, because the case where Available is less than the request
                // was handled above.
                licenseFeature.Available -= instances;
                return instances;
            }
        }

        /// <summary>
        /// Checks in an amount of a license instances.
        /// </summary>
        /// <param name="featureName"></param>
        /// <param name="instances"></param>
        /// <returns>The checked in amount</returns>
        public ulong CheckinFeature(string featureName, ulong instances)
        {
            // Throws on a null name before any other work, matching the explicit check in
            // CheckoutFeature.
            Utility.GetHashCode(featureName);

            if (licenseFeatures == null || licenseFeatures.Length == 0)
            {
                throw new FeatureNotAvailableException(featureName);
            }
            LicenseFeature licenseFeature = null;
            lock (thisLock)
            {
                foreach (LicenseFeature feature in licenseFeatures)
                {
                    if (feature.Name == featureName)
                    {
                        licenseFeature = feature;
                        break;
                    }
                }
                if (licenseFeature == null)
                {
                    throw new FeatureNotAvailableException(featureName);
                }
                // Checkin is capped at MaxValue, so returning more than was checked out cannot
                // inflate the count. For example, with max 10, 7 available and 5 returned,
                // Available becomes 10 and the method returns 3.
                ulong difference = licenseFeature.MaxValue - licenseFeature.Available;
                if (instances >= difference)
                {
                    licenseFeature.Available = licenseFeature.MaxValue;
                    return difference;
                }
                licenseFeature.Available += instances;
                return instances;
            }

        }

        #endregion members of ILicenseFeature

        #region Constructors and helpers

        /// <summary>
        /// A default constructor.
        /// Needed for deserialization of objects of this class
        /// </summary>
        public ProductLicense()
        {}
        /// <summary>
        /// Initializes a new instance of the <see cref="ProductLicense"/> class. 
        /// For testing purposes only.
        /// </summary>
        /// <param name="licenseType">Type of the license.</param>
        /// <param name="expirationDate">The expiration date.</param>
        /// <param name="expirationInDays">The expiration in days.</param>
        /// <param name="licenseFeatures">The license features.</param>
        /// <param name="upgradable">Upgradeable flag</param>
        /// <param name="maintenanceExpiration">The customer's maintenance expiration date</param>
        protected internal ProductLicense(LicenseType licenseType, DateTime expirationDate, int expirationInDays,
                                  LicenseFeature[] licenseFeatures, bool upgradable, DateTime maintenanceExpiration)
        {
            // This constructor leaves ProductName null, so FillAdditionalData returns early and
            // the installed version stays 0.0.0.0.
            LicenseType = licenseType;
            Expiration = expirationDate;
            ExpirationDaysLeft = expirationInDays;
            this.licenseFeatures = licenseFeatures;
            Upgradable = upgradable;
            MaintenanceExpiration = maintenanceExpiration;
            OriginalExpiration = expirationDate;
            FillAdditionalData();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProductLicense"/> class.
        /// </summary>
        /// <param name="productName">Name of the product.</param>
        /// <param name="licenseVersion">License version.</param>
        /// <param name="displayName">Display name of the product.</param>
        /// <param name="activationKey">The activation key.</param>
        /// <param name="licenseType">Type of the license.</param>
        /// <param name="expirationDate">The expiration date.</param>
        /// <param name="expirationInDays">The expiration in days.</param>
        /// <param name="licenseFeature">The license feature.</param>
        /// <param name="upgradable">The upgrade status</param>
        /// <param name="maintenanceExpiration">The maintenance expiration date</param>
        /// <param name="licenseFamilyId">License Family Id</param>
        protected internal ProductLicense(string productName, int licenseVersion, string displayName, 
            string activationKey, LicenseType licenseType, DateTime expirationDate, int expirationInDays, 
            LicenseFeature[] licenseFeature, bool upgradable, DateTime maintenanceExpiration, uint licenseFamilyId)
        {
            if (productName == null)
            {
                throw new ArgumentNullException("productName");
            }
            // Only zero is rejected; negative versions are accepted even though the message asks
            // for a value greater than zero.
            if(licenseVersion == 0)
            {
                throw new ArgumentException("License version must be greater than zero", "licenseVersion");
            }
            LicenseVersion = licenseVersion;
            ProductName = productName;
            // An empty display name falls back to the product name, and a null key becomes an
            // empty string, so neither property is null afterwards.
            DisplayName = String.IsNullOrEmpty(displayName) ? productName : displayName;
            ActivationKey = String.IsNullOrEmpty(activationKey) ? String.Empty : activationKey;
            LicenseType = licenseType;
            Expiration = expirationDate;
            ExpirationDaysLeft = expirationInDays;
            // The array is stored, not copied. Checkouts therefore change the caller's
            // LicenseFeature objects.
            licenseFeatures = licenseFeature;
            Upgradable = upgradable;
            MaintenanceExpiration = maintenanceExpiration;
            LicenseFamilyId = licenseFamilyId;
            OriginalExpiration = expirationDate;
            FillAdditionalData();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProductLicense"/> class.
        /// </summary>
        /// <param name="validCommercialLicense">valid commercial license</param>
        internal ProductLicense(ILicense validCommercialLicense)
            :this(validCommercialLicense, Utility.GetValidLicenseFeatures(validCommercialLicense))
        {}

        /// <summary>
        /// Initializes a new instance of the <see cref="ProductLicense"/> class.
        /// </summary>
        /// <param name="validCommercialLicense">valid commercial license</param>
        /// <param name="validFeatures">array of valid features</param>
        internal ProductLicense(ILicense validCommercialLicense, LicenseFeature[] validFeatures)
        {
            // No null check here: a null license throws a NullReferenceException.
            LicenseVersion = validCommercialLicense.LicenseVersion;
            ProductName = validCommercialLicense.ProductName;
            DisplayName = validCommercialLicense.DisplayName;
            LicenseType = validCommercialLicense.LicenseType;
            Expiration = validCommercialLicense.AbsoluteExpirationDate;
            ExpirationDaysLeft = validCommercialLicense.ExpirationDateInDays;
            licenseFeatures = validFeatures;
            ActivationKey = validCommercialLicense.ActivationKey;
            LicenseFamilyId = validCommercialLicense.LicenseFamilyId;
            Upgradable = validCommercialLicense.Upgradable;
            MaintenanceExpiration = validCommercialLicense.MaintenanceExpiration;
            OriginalExpiration = validCommercialLicense.OriginalAbsoluteExpirationDate;
            FillAdditionalData();
        }

        /// <summary>
        /// Readonly keeps the array reference fixed, which the unlocked null and length checks rely
        /// on. The elements are still mutable.
        /// </summary>
        private readonly LicenseFeature[] licenseFeatures;
        private readonly object thisLock = new object();

        /// <summary>
        /// Fills the additional data.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void FillAdditionalData()
        {
            // Fill the additional data about the installed product or its version
            InstalledProductVersion = new Version(0, 0, 0, 0);
            InstalledProductVersionSpecification = string.Empty;
            if (String.IsNullOrEmpty(ProductName)) return;

            // Every constructor that sets a product name reaches the LicenseManager singleton, so
            // building a license has a side effect on that dependency.
            LicenseManager manager = LicenseManager.GetInstanceInternal();
            AdditionalLicenseData productLicenseData = manager.GetAdditionalLicenseData(ProductName, LicenseVersion);
            if (productLicenseData != null)
            {
                // This throws if the returned data has a null ProductVersion.
                InstalledProductVersion = productLicenseData.ProductVersion.Version;
                InstalledProductVersionSpecification = productLicenseData.ProductVersion.VersionSpecification;
            }
        }
        #endregion Constructors and helpers
    }
}
