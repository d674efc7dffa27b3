/*
 * Filters and classifies license details from the licensing SDK. Store queries keep commercial,
 * unexpired Dravonix-family licenses, and per-license predicates read feature values or strings to
 * mark a license as cumulative, observability, scalability or network collector. The Where helpers
 * narrow sequences through the equality of the identity types, and WhereEffective hands selection
 * to EffectiveLicensesFilter. No method keeps state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Licensing.Gen4.Extensions;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Models;
using ValteMex.Orion.Licensing.Equivalence;

namespace ValteMex.Orion.Licensing
{
	/// <summary>
	/// Collection of extensions for the ValteMex license entities.
	/// </summary>
	internal static class LicenseExtensions
	{
		/// <summary>
		/// Returns the licenses of the given app and version that are commercial or commercial
		/// trial, not expired and of the Dravonix product family. The query is lazy and runs
		/// against the store each time it is enumerated.
		/// </summary>
		public static IEnumerable<ILicenseDetail> GetLicensesFromStore(
			this ILicenseServices services,
			string appName = null, int? licenseVersion = null)
		{
			// The license type is filtered inside the inventory call through IsCommercialLicense,
			// while expiry and product family are checked afterwards by LINQ over what GetLicenses
			// returns.
			return services
				.GetService<ILicenseInventory>()
				.GetLicenses(appName, licenseVersion,
					licenseType => IsCommercialLicense(licenseType))
				.Where(x => !x.IsExpired && IsOrionLicense(x));
		}

		public static bool IsCommercialLicense(this LicenseType licenseType)
		{
			return licenseType == LicenseType.Commercial
				|| licenseType == LicenseType.CommercialTrial;
		}

		public static bool IsCumulative(this ILicenseDetail license)
		{
			// A null license also returns false here, because its lifted LicenseType is null and
			// so differs from both commercial types; the dereference below is therefore reached
			// only for a non-null license.
			if (license?.LicenseType != LicenseType.Commercial
				&& license?.LicenseType != LicenseType.CommercialTrial)
			{
				return false;
			}

			if (license?.Features?.Count == 0)
			{
				return false;
			}

			// Any nonzero cumulative value counts, and a missing value defaults to 0 and gives
			// false; the observability, scalability and collector checks below instead accept only
			// a value of exactly 1.
			return license.GetValue(WellKnownFeatures.IsCumulativeFeatureName).GetValueOrDefault() != 0;
		}

		public static bool IsOrionLicense(this ILicenseDetail license)
		{
			// A null license or one without the product family string yields false; the match
			// ignores case, so "DRAVONIX" also qualifies.
			var productFamilyName = license?.GetString(WellKnownStrings.ProductFamilyNameKey);

			if (productFamilyName == null)
			{
				return false;
			}

			var scoped = StringComparison.OrdinalIgnoreCase;
			return "Dravonix".Equals(productFamilyName, scoped);
		}

		public static bool IsObservabilityLicense(this ILicenseDetail license)
		{
			if (license == null)
			{
				return false;
			}

			var productName = license.ProductName;
			return productName.Equals("Observability", StringComparison.InvariantCultureIgnoreCase);
		}

		public static bool IsObservabilityAdvancedLicense(this ILicenseDetail license)
		{
			if (license == null)
			{
				return false;
			}

			return license.GetValue("Core.FeatureManager.Features.Observability.Advanced") == 1UL;
		}

		public static bool IsObservabilityEssentialsLicense(this ILicenseDetail license)
		{
			if (license == null)
			{
				return false;
			}

			return license.GetValue("Core.FeatureManager.Features.Observability.Essentials") == 1UL;
		}

		public static bool IsScalabilityLicense(this ILicenseDetail license)
		{
			if (license == null)
			{
				return false;
			}

			return license.GetValue("ValteMex.Dravonix.Module.HA") == 1UL;
		}

		public static bool IsObservabilityNetworkCollectorLicense(this ILicenseDetail license)
		{
			if (license == null)
			{
				return false;
			}

			return license.GetValue("Core.FeatureManager.Features.SOC") == 1UL;
		}

		public static int CalculateMaintenanceDaysLeft(this ILicenseDetail license)
		{
			// The day count comes from the SDK's CalculateDaysLeft on the maintenance expiration,
			// with 65535 passed as its fixed argument.
			return license.MaintenanceExpiration.CalculateDaysLeft(65535);
		}

		public static IEnumerable<T> WhereMatchesIdentity<T>(
			this IEnumerable<T> licenses, IEnumerable<ILicenseIdentity> identities = null)
			where T : ILicenseIdentity
		{
			// This null check runs at call time because the method is not an iterator, while the
			// Where filter stays deferred; null identities means no filter, whereas an empty list
			// yields no licenses.
			if (licenses == null)
			{
				throw new ArgumentNullException(nameof(licenses));
			}

			if (identities == null)
			{
				return licenses;
			}

			return licenses.Where(license => MatchesIdentity(license, identities));
		}

		public static IEnumerable<T> WhereMatchesFamilyIdentity<T>(
			this IEnumerable<T> licenses, IEnumerable<ILicenseFamilyIdentity> familyIdentities = null)
			where T : ILicenseDetail
		{
			if (licenses == null)
			{
				throw new ArgumentNullException(nameof(licenses));
			}

			if (familyIdentities == null)
			{
				return licenses;
			}

			// Contains relies on the equality of the family identity objects; for
			// LicenseFamilyIdentity that is license version plus product name ignoring case.
			return licenses.Where(
				license => familyIdentities.Contains(license.ToFamilyIdentity()));
		}

		public static bool MatchesIdentity(
			this ILicenseIdentity license, IEnumerable<ILicenseIdentity> identities)
		{
			// Unlike the Where helpers, a null identities argument throws here instead of meaning
			// no filter.
			if (license == null)
			{
				throw new ArgumentNullException(nameof(license));
			}

			if (identities == null)
			{
				throw new ArgumentNullException(nameof(identities));
			}

			// We need to tell Gen4 SDK implementation `.Equals`
			// because license.AmountToActivate can have different value.
			return identities.Contains(license);
		}

		public static IEnumerable<T> WhereEffective<T>(
			this IEnumerable<T> licenses,
			ILicensePriorityEvaluator<T> comparer,
			ILicenseLikenessComparer likenessComparer)
			where T : ILicenseDetail
		{
			if (licenses == null)
			{
				throw new ArgumentNullException(nameof(licenses));
			}

			// Only the sequence is checked for null; both comparers go unchecked to
			// EffectiveLicensesFilter.
			return new EffectiveLicensesFilter<T>(comparer, likenessComparer)
				.Filter(licenses);
		}
	}
}
