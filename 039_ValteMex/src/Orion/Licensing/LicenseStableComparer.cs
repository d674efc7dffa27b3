/*
 * Orders license details deterministically by a chain of keys: family identity, expiry, priority,
 * temporary-key flag, activation key and base product name, each consulted only when all earlier
 * ones tie. The priority pairs a content rank from GetOrderByContent with the SDK's LicenseOrder
 * value.
 */
using System;
using System.Collections.Generic;
using ValteMex.Licensing.Gen4.Extensions;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Models;
using ValteMex.Orion.Licensing.Equivalence;

namespace ValteMex.Orion.Licensing
{
	/// <summary>
	/// Comparer to have deterministic order on ILicenseDetail.
	/// </summary>
	public class LicenseStableComparer : LicenseComparerBase, ILicensePriorityEvaluator<ILicenseDetail>
	{
		private const int BundleLicenseOrder = 0;
		private const int VirtualLicenseOrder = 100;
		private const int BaseOrder = 1000;

		public int Compare(ILicenseDetail x, ILicenseDetail y)
		{
			if (x == null)
			{
				throw new ArgumentNullException(nameof(x));
			}

			if (y == null)
			{
				throw new ArgumentNullException(nameof(y));
			}

			// Null arguments throw, and the same instance returns 0 before any key is read.
			if (ReferenceEquals(x, y))
			{
				return 0;
			}

			int orderByLicenseFamilyIdentityCompare = CompareLicenseFamilyIdentity(x.ToFamilyIdentity(), y.ToFamilyIdentity());
			if (orderByLicenseFamilyIdentityCompare != 0)
			{
				return orderByLicenseFamilyIdentityCompare;
			}

			// bool.CompareTo puts false before true, so non-expired licenses sort ahead of expired
			// ones, and non-temporary keys ahead of temporary ones below.
			int orderByIsExpiredCompare = x.IsExpired.CompareTo(y.IsExpired);
			if (orderByIsExpiredCompare != 0)
			{
				return orderByIsExpiredCompare;
			}

			int orderByPriority = GetLicensePriority(x).CompareTo(GetLicensePriority(y));
			if (orderByPriority != 0)
			{
				return orderByPriority;
			}

			int orderByTemporality = x.IsTempKey.CompareTo(y.IsTempKey);
			if (orderByTemporality != 0)
			{
				return orderByTemporality;
			}

			int orderByActivationKeyCompare = CompareActivationKey(x.ActivationKey, y.ActivationKey);
			if (orderByActivationKeyCompare != 0)
			{
				return orderByActivationKeyCompare;
			}

			// The base product name is the last tie-breaker, read from the license strings and
			// compared with the invariant culture.
			return StringComparer.InvariantCulture.Compare(GetBaseProduct(x), GetBaseProduct(y));
		}

		private static string GetBaseProduct(ILicenseDetail license)
		{
			return license.GetString(WellKnownStrings.BaseProductNameKey);
		}

		public LicensePriority GetLicensePriority(ILicenseDetail license)
		{
			int orderByContent = GetOrderByContent(license);
			int orderByTemporality = license.LicenseOrder();
			return new LicensePriority(masterPriority: orderByContent, additionalPriority: orderByTemporality);
		}

		internal static int GetOrderByContent(ILicenseDetail license)
		{
			// Bundle is tested first, so a license that is both bundle and virtual gets 0; a
			// license that is neither gets the largest rank, 1000.
			if (license.HasBundleSingleKeyInstallFeature())
			{
				return BundleLicenseOrder;
			}

			if (license.IsVirtualLicense())
			{
				return VirtualLicenseOrder;
			}

			return BaseOrder;
		}
	}
}
