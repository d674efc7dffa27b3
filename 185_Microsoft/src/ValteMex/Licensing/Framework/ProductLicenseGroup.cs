/*
 * Groups licenses that share product name, license version and activation key and presents them as
 * a single IProductLicense. Each add, insert or replace checks the new license against the first
 * element, and the enumerable constructor checks the whole sequence. Property and feature reads go
 * through MainLicense, which is the sole element when there is one. Otherwise it is a
 * ProductLicense built from the first element with the license amounts summed, cached until a
 * member that changes the list clears it. Checkout and checkin always throw, and the static
 * helpers build grouping keys and expand groups back into their members.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace ValteMex.Licensing.Framework
{
    internal class ProductLicenseGroup : IProductLicense, IList<IProductLicense>
    {
        /// <summary>
        /// Member licenses, held to one product name, license version and activation key by the
        /// constructor check and EnsureCanAddLicense.
        /// </summary>
        private readonly List<IProductLicense> _licenses;
        /// <summary>
        /// Cached combined license; null means it is rebuilt on the next read, and each member that
        /// changes the list resets it to null.
        /// </summary>
        private IProductLicense _groupedLicense;

        public ProductLicenseGroup()
        {
            _licenses = new List<IProductLicense>();
        }

        /// <summary>
        /// Capacity only presizes the list; the group still starts empty.
        /// </summary>
        public ProductLicenseGroup(int capacity)
        {
            _licenses = new List<IProductLicense>(capacity);
        }

        /// <summary>
        /// The sequence is copied first and the copy is validated, so the source is enumerated only
        /// once.
        /// </summary>
        public ProductLicenseGroup(IEnumerable<IProductLicense> licenses)
        {
            _licenses = new List<IProductLicense>(licenses);
            if (!IsLicenseCollectionIsValid(_licenses))
            {
                // the ProductLicenseGroup should be empty but not full of incorrect data; even if the exception is caught by a client
                _licenses = new List<IProductLicense>();
                throw new ArgumentException("Licenses collection must contain licenses for the same product, version and activation key");
            }
        }

        /// <summary>
        /// The first license's key, name and version are the reference, and the check fails on the
        /// first element that differs in any of them; an empty sequence passes. String comparison
        /// is ordinal, so keys differing only in case count as different.
        /// </summary>
        private static bool IsLicenseCollectionIsValid(IEnumerable<IProductLicense> licenses)
        {
            string key = null;
            string name = null;
            int version = 0;
            foreach (var license in licenses)
            {
                if (key == null)
                {
                    key = license.ActivationKey;
                    name = license.ProductName;
                    version = license.LicenseVersion;
                }
                else if (key != license.ActivationKey || name != license.ProductName || version != license.LicenseVersion)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// With exactly one member, reads go straight to it, so its own features and values are
        /// seen unchanged; with zero or several members the combined license is used, which throws
        /// when the group is empty.
        /// </summary>
        private IProductLicense MainLicense
        {
            get
            {
                if (_licenses.Count == 1)
                {
                    return _licenses[0];
                }
                return GroupedLicense;
            }
        }

        /// <summary>
        /// Builds the combined license lazily; every field comes from the first member, and only
        /// the display name and the license amount feature reflect the others. Example: members
        /// named "Pro 5" and "Pro 10" for which GetProductLicenseAmount returns 5 and 10 give
        /// totalAmount 15 and the display name "Pro 15".
        /// </summary>
        private IProductLicense GroupedLicense
        {
            get
            {
                if (_groupedLicense != null)
                {
                    return _groupedLicense;
                }

                if (_licenses.Count == 0)
                {
                    throw new InvalidOperationException("ProductLicenseGroup does not contain any license.");
                }
                var productName = string.Empty;
                var version = 0;
                var activationKey = string.Empty;
                var displayName = string.Empty;
                var groupDisplayName = string.Empty;
                // The lazy group before the first run of digits is the prefix: for "Pro 5 Seats"
                // it captures "Pro ", and the text after the digits is dropped. Without any digit
                // the match fails and the whole display name is the prefix, so "Pro" with a total
                // of 15 becomes "Pro15".
                var pattern = new Regex(@"(.*?)\d+", RegexOptions.Compiled);
                var licenseType = LicenseType.Commercial;
                var expiration = DateTime.MaxValue;
                var features = new LicenseFeature[0];
                var daysLeft = 0;
                var upgradable = false;
                var maintenanceExpiration = DateTime.MinValue;
                uint licenseFamilyId = 0;
                var first = true;
                var totalAmount = 0;
                foreach (var license in _licenses)
                {
                    if (first)
                    {
                        productName = license.ProductName;
                        version = license.LicenseVersion;
                        displayName = license.DisplayName;
                        activationKey = license.ActivationKey;
                        licenseType = license.LicenseType;
                        expiration = license.Expiration;
                        daysLeft = license.ExpirationDaysLeft;
                        features = license.GetFeatures();
                        upgradable = license.Upgradable;
                        maintenanceExpiration = license.MaintenanceExpiration;
                        licenseFamilyId = license.LicenseFamilyId;
                        var match = pattern.Match(license.DisplayName);
                        groupDisplayName = match.Success ? match.Groups[1].Value : license.DisplayName;
                        first = false;
                    }
                    totalAmount += LicenseHelper.GetProductLicenseAmount(license);
                }
                // When the total is zero or negative, the first member's display name and features
                // are kept unchanged.
                if (totalAmount > 0)
                {
                    displayName = groupDisplayName + totalAmount;
                    // replace the "licenseAmount" feature with one representing the total number of licenses grouped together
                    LicenseFeature[] newFeatures = new LicenseFeature[features.Length];
                    for (var i = 0; i < features.Length; ++i)
                    {
                        if (features[i].Name.Equals(WellKnownFeatures.LicenseAmountFeatureName, StringComparison.OrdinalIgnoreCase))
                        {
                            // The name match ignores case, but the replacement uses the constant's
                            // spelling, and both its MaxValue and Available are the total because
                            // the LicenseFeature constructor sets both from one value.
                            newFeatures[i] = new LicenseFeature(WellKnownFeatures.LicenseAmountFeatureName, (ulong)totalAmount);
                        }
                        else
                        {
                            newFeatures[i] = features[i];
                        }
                    }
                    features = newFeatures;
                }
                // The ProductLicense constructor rejects a null product name or a version of 0 and
                // looks up installed-version data through LicenseManager, so those errors and that
                // lookup occur here on the first read after each change.
                _groupedLicense = new ProductLicense(productName, version, displayName, activationKey, licenseType,
                                                     expiration, daysLeft, features,
                                                     upgradable, maintenanceExpiration, licenseFamilyId);

                return _groupedLicense;
            }
        }

        /// <summary>
        /// Null is rejected even for an empty group; otherwise the first license added fixes the
        /// product, version and key that later ones must match. Only element 0 is compared, so
        /// replacing element 0 through the indexer is checked against the license being replaced.
        /// </summary>
        private void EnsureCanAddLicense(IProductLicense license)
        {
            if (license == null)
            {
                throw new ArgumentNullException("license");
            }
            if (_licenses.Count == 0)
            {
                return;
            }
            if (_licenses[0].ProductName != license.ProductName
                || _licenses[0].LicenseVersion != license.LicenseVersion
                || _licenses[0].ActivationKey != license.ActivationKey)
            {
                throw new ArgumentException("Licenses collection must contain licenses for the same product, version and activation key");
            }
        }

        #region IProductLicense methods/properties

        /// <summary>
        /// Every property below reads through MainLicense, so on an empty group each throws
        /// InvalidOperationException, and with several members each reports the first member's
        /// value, apart from the display name.
        /// </summary>
        public LicenseType LicenseType
        {
            get { return MainLicense.LicenseType; }
        }

        public string ProductName
        {
            get { return MainLicense.ProductName; }
        }

        [Obsolete("This property is obsolete. Use LicenseVersion property instead.")]
        public string ProductVersion
        {
            get { return MainLicense.ProductVersion; }
        }

        public int LicenseVersion
        {
            get { return MainLicense.LicenseVersion; }
        }

        public string DisplayName
        {
            get { return MainLicense.DisplayName; }
        }

        public string ActivationKey
        {
            get { return MainLicense.ActivationKey; }
        }

        public uint LicenseFamilyId
        {
            get { return MainLicense.LicenseFamilyId; }
        }

        public DateTime Expiration
        {
            get { return MainLicense.Expiration; }
        }

        public DateTime OriginalExpiration
        {
            get { return MainLicense.OriginalExpiration; }
        }

        public int ExpirationDaysLeft
        {
            get { return MainLicense.ExpirationDaysLeft; }
        }

        public bool Upgradable
        {
            get { return MainLicense.Upgradable; }
        }

        public DateTime MaintenanceExpiration
        {
            get { return MainLicense.MaintenanceExpiration; }
        }

        public string CustomerId
        {
            get { return MainLicense.CustomerId; }
        }

        public Version InstalledProductVersion
        {
            get { return MainLicense.InstalledProductVersion; }
        }

        public string InstalledProductVersionSpecification
        {
            get { return MainLicense.InstalledProductVersionSpecification; }
        }

        public bool IsTempKey
        {
            get { return MainLicense.IsTempKey; }
        }

        /// <summary>
        /// On a group with several members, feature lookups see the summed license amount rather
        /// than any one member's.
        /// </summary>
        public LicenseFeature GetFeature(string featureName)
        {
            return MainLicense.GetFeature(featureName);
        }

        public LicenseFeature[] GetFeatures()
        {
            return MainLicense.GetFeatures();
        }

        /// <summary>
        /// Always throws, whatever the group holds; neither the combined license nor any member is
        /// used for checkout or checkin.
        /// </summary>
        public ulong CheckoutFeature(string featureName, ulong instances)
        {
            throw new InvalidOperationException("ProductLicenseGroup does not support this operation");
        }

        public ulong CheckinFeature(string featureName, ulong instances)
        {
            throw new InvalidOperationException("ProductLicenseGroup does not support this operation");
        }

        public bool TryGetFeature(string featureName, out LicenseFeature feature)
        {
            return MainLicense.TryGetFeature(featureName, out feature);
        }

        public bool TryGetFeatureValue(string featureName, out ulong value)
        {
            return MainLicense.TryGetFeatureValue(featureName, out value);
        }

        #endregion

        #region IList<IProductLicense> methods/properties

        /// <summary>
        /// Validation runs before the cache is cleared, so a rejected license leaves both the list
        /// and the cached combined license as they were.
        /// </summary>
        public void Add(IProductLicense item)
        {
            EnsureCanAddLicense(item);
            _groupedLicense = null;
            _licenses.Add(item);
        }

        public void Clear()
        {
            _groupedLicense = null;
            _licenses.Clear();
        }

        public bool Contains(IProductLicense item)
        {
            return _licenses.Contains(item);
        }

        public void CopyTo(IProductLicense[] array, int arrayIndex)
        {
            _licenses.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// The cache is cleared even when the item is not found and nothing is removed.
        /// </summary>
        public bool Remove(IProductLicense item)
        {
            _groupedLicense = null;
            return _licenses.Remove(item);
        }

        public int Count
        {
            get { return _licenses.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }
        
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1062:Validate arguments of public methods", Justification = "skipping")]
        public int IndexOf(IProductLicense item)
        {
            return _licenses.IndexOf(item);
        }

        /// <summary>
        /// Same validation and cache reset as Add; inserting at index 0 makes the new license the
        /// first, whose fields and display name prefix the combined license then uses.
        /// </summary>
        public void Insert(int index, IProductLicense item)
        {
            EnsureCanAddLicense(item);
            _groupedLicense = null;
            _licenses.Insert(index, item);
        }

        public void RemoveAt(int index)
        {
            _groupedLicense = null;
            _licenses.RemoveAt(index);
        }

        public IProductLicense this[int index]
        {
            // Reading an element returns the member itself, never the combined license.
            get { return _licenses[index]; }
            set
            {
                EnsureCanAddLicense(value);
                _groupedLicense = null;
                _licenses[index] = value;
            }
        }

        #endregion
        
        #region IEnumerable<IProductLicense> methods

        /// <summary>
        /// Enumerates the underlying list directly, so changing the group during enumeration makes
        /// the List enumerator throw.
        /// </summary>
        public IEnumerator<IProductLicense> GetEnumerator()
        {
            return _licenses.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        /// <summary>
        /// Built from the same three values EnsureCanAddLicense compares, so licenses with equal
        /// keys can share a group; product "Pro", version 3 and key "ABC" give "Pro|3|ABC".
        /// </summary>
        public static string GetGroupingKey(IProductLicense license)
        {
            return String.Format("{0}|{1}|{2}", license.ProductName, license.LicenseVersion, license.ActivationKey);
        }

        /// <summary>
        /// Expands only one level: the members of each group are added in list order and other
        /// licenses are added as they are, so a group held inside a group stays a group. The result
        /// is a new list built eagerly on each call.
        /// </summary>
        public static IEnumerable<IProductLicense> FlattenProductLicenseGroups(IEnumerable<IProductLicense> licenses)
        {
            var expandedLicenses = new List<IProductLicense>();
            foreach (var license in licenses)
            {
                var group = license as ProductLicenseGroup;
                if (group != null)
                {
                    foreach (var productLicense in group)
                    {
                        expandedLicenses.Add(productLicense);
                    }
                }
                else
                {
                    expandedLicenses.Add(license);
                }
            }
            return expandedLicenses;
        }
    }

}
