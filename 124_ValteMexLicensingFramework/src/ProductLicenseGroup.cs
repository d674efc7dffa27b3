using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using ValteMex.Licensing.Framework.Diagnostic;

namespace ValteMex.Licensing.Framework
{
	/// <summary>
	/// Represents group of ProductLicense objects with the same product name, version and activation key and extends functionality of a single ProductLicense object.
	/// </summary>
	internal class ProductLicenseGroup : IProductLicense, IList<IProductLicense>
	{
		/// <summary>
		/// Invariant: every entry has the same product name, license version and activation key.
		/// The constructor and EnsureCanAddLicense enforce this.
		/// </summary>
		private readonly List<IProductLicense> _licenses;
		/// <summary>
		/// Lazily built combined license. Every method that changes _licenses must reset it to
		/// null.
		/// </summary>
		private IProductLicense _groupedLicense;

		/// <summary>
		/// Indicates type of a license. There are allways at least three license types available for each product: basic, commercial (full license), evaluation.
		/// </summary>
		public LicenseType LicenseType
		{
			// Every IProductLicense property reads MainLicense, so on an empty group each one
			// throws InvalidOperationException.
			get { return MainLicense.LicenseType; }
		}

		/// <summary>
		/// Gets product name for which the license was issued.
		/// </summary>
		public string ProductName
		{
			get { return MainLicense.ProductName; }
		}

		/// <summary>
		/// Gets product version for which the license was issued.
		/// </summary>
		/// <remarks>Specifies canonical specification in internet protocol format, for example 1.0 for ValteMex Network Performance Monitor v10.0.</remarks>
		[Obsolete("This property is obsolete. Use LicenseVersion property instead.")]
		public string ProductVersion
		{
			get { return MainLicense.ProductVersion; }
		}

		/// <summary>
		/// Gets product major version for which the license was issued.
		/// </summary>
		public int LicenseVersion
		{
			get { return MainLicense.LicenseVersion; }
		}

		/// <summary>
		/// Gets product display name under which the license was issued.
		/// </summary>
		public string DisplayName
		{
			get { return MainLicense.DisplayName; }
		}

		/// <summary>
		/// Gets activation key used to issue the license.
		/// </summary>
		public string ActivationKey
		{
			get { return MainLicense.ActivationKey; }
		}

		/// <summary>
		/// Gets token that should identify product from Valtemex product family using this license for statistical purposes.
		/// </summary>
		public uint LicenseFamilyId
		{
			get { return MainLicense.LicenseFamilyId; }
		}

		/// <summary>
		///  <para>Gets product license expiration date in UNIVERSAL TIME.</para>
		/// </summary>
		public DateTime Expiration
		{
			get { return MainLicense.Expiration; }
		}

		/// <summary>
		///  <para>Gets product license original expiration date in UNIVERSAL TIME before any extensions.</para>
		/// </summary>
		public DateTime OriginalExpiration
		{
			get { return MainLicense.OriginalExpiration; }
		}

		/// <summary>
		/// Gets number of days left till product license expiration. Note that negative number means time of license expiration has elapsed.
		/// </summary>
		public int ExpirationDaysLeft
		{
			get { return MainLicense.ExpirationDaysLeft; }
		}

		/// <summary>
		/// Gets boolean value that indicates whether later in the future (when maintenance runs out) can be easily (many times with less than 2-steps wizard) upgraded to licensed full version. Not all licenses are prepared for upgrades, property represents attribute of the license.
		/// </summary>
		public bool Upgradable
		{
			get { return MainLicense.Upgradable; }
		}

		/// <summary>
		/// Gets date of maintenance expiration in UNIVERSAL TIME.
		/// </summary>
		public DateTime MaintenanceExpiration
		{
			get { return MainLicense.MaintenanceExpiration; }
		}

		/// <summary>
		/// Gets customer id with whom this license is in relation to.
		/// </summary>
		public string CustomerId
		{
			get { return MainLicense.CustomerId; }
		}

		/// <summary>
		/// Gets version of the product this license is associated with.
		/// </summary>
		public Version InstalledProductVersion
		{
			get { return MainLicense.InstalledProductVersion; }
		}

		/// <summary>
		/// Gets specification of the product version this license is associated with.
		/// </summary>
		public string InstalledProductVersionSpecification
		{
			get { return MainLicense.InstalledProductVersionSpecification; }
		}

		/// <summary>
		/// Gets boolean value that indicates whether the activation key of this license is non-permanent and permanent activation key is required to activate the license.
		/// </summary>
		public bool IsTempKey
		{
			get { return MainLicense.IsTempKey; }
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ProductLicenseGroup"/> class.
		/// </summary>
		public ProductLicenseGroup()
		{
			_licenses = new List<IProductLicense>();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ProductLicenseGroup"/> class.
		/// </summary>
		/// <param name="capacity">The initial capacity of collection.</param>
		public ProductLicenseGroup(int capacity)
		{
			_licenses = new List<IProductLicense>(capacity);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ProductLicenseGroup"/> class.
		/// </summary>
		/// <param name="licenses">The collection of licenses to be added to collection.</param>
		public ProductLicenseGroup(IEnumerable<IProductLicense> licenses)
		{
			// The input is copied before validation so later changes to the caller's sequence do
			// not affect the group. An empty sequence is accepted.
			_licenses = new List<IProductLicense>(licenses);

			if (!IsLicenseCollectionIsValid(_licenses))
			{
				_licenses = new List<IProductLicense>();
				throw new ArgumentException("Licenses collection must contain licenses for the same product, version and activation key");
			}
		}

		private static bool IsLicenseCollectionIsValid(IEnumerable<IProductLicense> licenses)
		{
			// A null key marks that no reference license has been taken yet; the first license
			// supplies the values the others must match.
			var activationKey = (string)null;
			var productName = (string)null;
			var licenseVersion = 0;

			foreach (var license in licenses)
			{
				if (activationKey == null)
				{
					activationKey = license.ActivationKey;
					productName = license.ProductName;
					licenseVersion = license.LicenseVersion;
				}
				else if (activationKey != license.ActivationKey || productName != license.ProductName || licenseVersion != license.LicenseVersion)
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Gets the license that should be used as the main license unless more concrete license can be found in group. The main license is the single license in group or new license whith grouped feature value.
		/// </summary>
		private IProductLicense MainLicense
		{
			get
			{
				// A single license is returned itself, not a synthesized copy, so its own feature
				// values and checkout state apply.
				if (_licenses.Count == 1) return _licenses[0];
				return GroupedLicense;
			}
		}

		private IProductLicense GroupedLicense
		{
			get
			{
				// The combined license is built once and reused until the group is modified.
				if (_groupedLicense != null) return _groupedLicense;

				if (_licenses.Count == 0)
					throw new InvalidOperationException("ProductLicenseGroup does not contain any license.");

				// The following variables are just placeholders holding grouped value
				string productName = string.Empty;
				int productVersion = 0;
				string productDisplayName = string.Empty;
				string activationKey = string.Empty;
				string productDisplayNamePref = string.Empty;

				// The lazy group takes the text before the first run of digits. For example, "Pack
				// 50 nodes" gives "Pack ". A name with no digits is used whole.
				var displayNameRegex = new Regex(@"(.*?)\d+", RegexOptions.Compiled);

				// Generic placeholders for all possible features
				LicenseType licenseType = LicenseType.Commercial;
				DateTime licenseExpiration = DateTime.MaxValue;
				LicenseFeature[] licenseFeatures = new LicenseFeature[] { };
				int licenseExpirationDaysLeft = 0;
				bool licenseUpgradable = false;
				DateTime licenseMaintenanceExpiration = DateTime.MinValue;
				uint licenseFamilyId = 0;

				var firstLicense = true;
				int licenseAmount = 0;

				// Every value except the amount comes from the first license only. Expirations and
				// features of later licenses are ignored.
				foreach (var license in _licenses)
				{
					if (firstLicense)
					{
						productName = license.ProductName;
						productVersion = license.LicenseVersion;
						productDisplayName = license.DisplayName;
						activationKey = license.ActivationKey;
						licenseType = license.LicenseType;
						licenseExpiration = license.Expiration;
						licenseExpirationDaysLeft = license.ExpirationDaysLeft;
						licenseFeatures = license.GetFeatures();
						licenseUpgradable = license.Upgradable;
						licenseMaintenanceExpiration = license.MaintenanceExpiration;
						licenseFamilyId = license.LicenseFamilyId;

						Match match = displayNameRegex.Match(license.DisplayName);
						productDisplayNamePref = match.Success ? match.Groups[1].Value : license.DisplayName;

						firstLicense = false;
					}

					// The amounts of all licenses are summed, including the first.
					licenseAmount += LicenseHelper.GetProductLicenseAmount(license);
				}

				// If the total is zero, the first license's display name and features are kept
				// unchanged.
				if (licenseAmount > 0)
				{
					// For example, amounts 50 and 25 with the prefix "Pack " give the display name
					// "Pack 75".
					productDisplayName = productDisplayNamePref + licenseAmount;
					// A new array is built so the first license's feature array is not changed.
					var groupedFeatures = new LicenseFeature[licenseFeatures.Length];
					for (int i = 0; i < licenseFeatures.Length; i++)
					{
						// The name match ignores case. If no amount feature exists, the sum
						// appears only in the display name.
						if (licenseFeatures[i].Name.Equals(WellKnownFeatures.LicenseAmountFeatureName, StringComparison.OrdinalIgnoreCase))
							groupedFeatures[i] = new LicenseFeature(WellKnownFeatures.LicenseAmountFeatureName, (ulong)licenseAmount);
						else
							groupedFeatures[i] = licenseFeatures[i];
					}
					licenseFeatures = groupedFeatures;
				}

				// The expiration days left is the value from the first license at the time of the
				// build; it is cached and not recomputed.
				_groupedLicense = new ProductLicense(productName, productVersion, productDisplayName,
					  activationKey, licenseType, licenseExpiration,
					  licenseExpirationDaysLeft, licenseFeatures, licenseUpgradable, licenseMaintenanceExpiration, licenseFamilyId);

				return _groupedLicense;
			}
		}

		private void EnsureCanAddLicense(IProductLicense license)
		{
			if (license == null) throw new ArgumentNullException("license");
			// An empty group accepts any non-null license, which then becomes the reference for
			// later additions.
			if (_licenses.Count == 0) return;
			if (_licenses[0].ProductName != license.ProductName
				|| _licenses[0].LicenseVersion != license.LicenseVersion
				|| _licenses[0].ActivationKey != license.ActivationKey
				)
			{
				throw new ArgumentException("Licenses collection must contain licenses for the same product, version and activation key");
			}
		}

		/// <summary>
		/// Gets the grouping key for specified license. The key is string composed from license product name, its major version number and activation key connected together by '|'.
		/// </summary>
		/// <param name="license">The license whose key is requested.</param>
		/// <returns>The grouping key for specified license.</returns>
		public static string GetGroupingKey(IProductLicense license)
		{
			// For example, product "Tool", version 3 and key "K1" give "Tool|3|K1".
			return string.Format("{0}|{1}|{2}", license.ProductName, license.LicenseVersion, license.ActivationKey);
		}

		/// <summary>
		/// Expands functionality extending features of all product licenses groups to individual licenses using reference to themselves 
		/// </summary>
		/// <param name="licenses">Collection of licenses to be flattened</param>
		/// <returns>Collection of flattened licenses</returns>
		public static IEnumerable<IProductLicense> FlattenProductLicenseGroups(IEnumerable<IProductLicense> licenses)
		{
			var newLicenses = new List<IProductLicense>();
			foreach (var license in licenses)
			{
				// Only one level is expanded; a group held inside a group is returned as a group.
				if (license is ProductLicenseGroup)
				{
					foreach (var groupedLicense in (ProductLicenseGroup)license)
					{
						newLicenses.Add(groupedLicense);
					}
				}
				else
				{
					newLicenses.Add(license);
				}
			}
			return newLicenses;
		}

		#region IProductLicense members

		/// <summary>
		/// Gets notification why an error ocurred and why unable to retrieve feature value.
		/// </summary>
		/// <param name="featureName">The name of requested feature.</param>
		/// <returns>The license feature specified by its name.</returns>
		public LicenseFeature GetFeature(string featureName)
		{
			return MainLicense.GetFeature(featureName);
		}

		/// <summary>
		/// Gets array of all license features.
		/// </summary>
		/// <returns>The array of all existing license features.</returns>
		public LicenseFeature[] GetFeatures()
		{
			return MainLicense.GetFeatures();
		}

		/// <summary>
		/// Checks out instances of new license features granted by this license.
		/// </summary>
		/// <param name="featureName">License feature name that needs to be checked out.</param>
		/// <param name="instances">Instances of feature to be checked out.</param>
		/// <returns>Number of feature instances that were checked out.</returns>
		public ulong CheckoutFeature(string featureName, ulong instances)
		{
			// A group always throws here; check out features on the individual licenses instead.
			throw new InvalidOperationException("ProductLicenseGroup does not support this operation");
		}

		/// <summary>
		/// Checks in instances of previously checked out license features granted by this license.
		/// </summary>
		/// <param name="featureName">License feature name that needs to be checked out.</param>
		/// <param name="instances">Instances of feature to be checked in.</param>
		/// <returns>Number of feature instances that were checked in.</returns>
		public ulong CheckinFeature(string featureName, ulong instances)
		{
			throw new InvalidOperationException("ProductLicenseGroup does not support this operation");
		}

		/// <summary>
		/// Method for receiving a license feature by its name.
		/// </summary>
		/// <param name="featureName">The name of requested feature.</param>
		/// <param name="feature">Feature value if its retrieving succeeds.</param>
		/// <returns><c>true</c> if it succeeds; otherwise, <c>false</c>.</returns>
		public bool TryGetFeature(string featureName, out LicenseFeature feature)
		{
			return MainLicense.TryGetFeature(featureName, out feature);
		}

		/// <summary>
		/// Method for receiving a license feature value by its name.
		/// </summary>
		/// <param name="featureName">License feature name.</param>
		/// <param name="value">When this method returns, contains the value of tested license feature if retrieving succeeds.</param>
		/// <returns><c>true</c> if it succeeds; otherwise, <c>false</c>.</returns>
		public bool TryGetFeatureValue(string featureName, out ulong value)
		{
			return MainLicense.TryGetFeatureValue(featureName, out value);
		}
		#endregion

		#region IList<IProductLicense> members

		/// <summary>
		/// Adds an item to the collection.
		/// </summary>
		/// <param name="item">The license to add to collection.</param>
		public void Add(IProductLicense item)
		{
			EnsureCanAddLicense(item);
			// The cache is cleared so the next property read rebuilds the combined license with
			// the new amount.
			_groupedLicense = null;
			_licenses.Add(item);
		}

		/// <summary>
		/// Removes all items from the collection.
		/// </summary>
		public void Clear()
		{
			_groupedLicense = null;
			_licenses.Clear();
		}

		/// <summary>
		/// Determines whether the collection contains a specific license.
		/// </summary>
		/// <param name="item">The licence to test.</param>
		/// <returns>True if the collection contains the license; otherwise false.</returns>
		public bool Contains(IProductLicense item)
		{
			return _licenses.Contains(item);
		}

		/// <summary>
		/// Copies collection elements to an array.
		/// </summary>
		/// <param name="array">The destination array.</param>
		/// <param name="arrayIndex">The zero-based index in the array at which copying begins.</param>
		public void CopyTo(IProductLicense[] array, int arrayIndex)
		{
			_licenses.CopyTo(array, arrayIndex);
		}

		/// <summary>
		/// Removes the first occurrence of a specific license from the collection.
		/// </summary>
		/// <param name="item">The license to remove.</param>
		/// <returns>True if the object was removed successfully; otherwise False.</returns>
		public bool Remove(IProductLicense item)
		{
			// The cache is cleared even when the item is not found and nothing is removed.
			_groupedLicense = null;
			return _licenses.Remove(item);
		}

		/// <summary>
		/// Gets the number of elements actually contained in the collection.
		/// </summary>
		public int Count
		{
			get { return _licenses.Count; }
		}

		/// <summary>
		/// Gets a value indicating whether the list is read-only.
		/// </summary>
		public bool IsReadOnly
		{
			get { return false; }
		}

		/// <summary>
		/// Returns the zero-based index of the first occurrence of a license in the collection.
		/// </summary>
		/// <param name="item">The license to locate in the collection.</param>
		/// <returns>The zero-based index of the first occurrence of item in the entire collection, if found; otherwise, –1.</returns>
		public int IndexOf(IProductLicense item)
		{
			return _licenses.IndexOf(item);
		}

		/// <summary>
		/// Inserts an item to the collection at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index at which item should be inserted.</param>
		/// <param name="item">The license to insert into the collection.</param>
		public void Insert(int index, IProductLicense item)
		{
			EnsureCanAddLicense(item);
			_groupedLicense = null;
			_licenses.Insert(index, item);
		}

		/// <summary>
		/// Removes the collection item at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index of the license in the collection to remove.</param>
		public void RemoveAt(int index)
		{
			_groupedLicense = null;
			_licenses.RemoveAt(index);
		}

		/// <summary>
		/// Gets license at specified index.
		/// </summary>
		/// <param name="index">The zero-based index of the collection item to determine.</param>
		/// <returns>The license at the specified index.</returns>
		public IProductLicense this[int index]
		{
			get
			{
				return _licenses[index];
			}
			set
			{
				// The new value is checked against element 0, including when index 0 is the one
				// being replaced. A single-license group therefore cannot switch to another key
				// this way.
				EnsureCanAddLicense(value);
				_groupedLicense = null;
				_licenses[index] = value;
			}
		}
		#endregion

		#region IEnumerable<IProductLicense> members

		/// <summary>
		/// Returns an enumerator that iterates through the collection.
		/// </summary>
		/// <returns>The enumerator that iterates through the collection.</returns>
		public IEnumerator<IProductLicense> GetEnumerator()
		{
			// The underlying list's enumerator is returned, so changing the group during
			// enumeration throws InvalidOperationException.
			return _licenses.GetEnumerator();
		}
		#endregion

		#region IEnumerable members

		/// <summary>
		/// Returns an enumerator that iterates through the collection.
		/// </summary>
		/// <returns>The enumerator that iterates through the collection.</returns>
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
		#endregion
	}
}
