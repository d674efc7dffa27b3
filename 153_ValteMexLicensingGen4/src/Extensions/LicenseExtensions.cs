/*
 * Extension helpers that classify licenses by type and feature values, convert a hex thumbprint to
 * Base64, and drive the license services to build offline keys and deactivation receipts. Feature
 * lookups match names case-insensitively. The classifiers answer false for a null license instead
 * of throwing. GetOfflineKey relies on a fixed order: initialize the license, update its product
 * version details, then ask offline management for the key.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Management;
using ValteMex.Licensing.Gen4.Models;
using ValteMex.Licensing.Gen4.Utils;

namespace ValteMex.Licensing.Gen4.Extensions
{
	public static class LicenseExtensions
	{
		/// <summary>
		/// Sorting order for licenses
		/// </summary>
		public static int LicenseOrder(this ILicenseDetail lic)
		{
			// A null license sorts with unknown types at 5, after every known type.
			if (lic == null)
				return 5;

			switch (lic.LicenseType)
			{
				case LicenseType.Commercial:
					return 0;
				case LicenseType.VolumeCommercial:
					return 1;
				case LicenseType.Evaluation:
					return 2;
				case LicenseType.EvalExtension:
					return 3;
				case LicenseType.FreeTool:
					return 4;
				default:
					return 5;
			}
		}

		internal static ulong? UpdateFrequency(this ILicense license)
		{
			// Takes the first feature whose name matches, ignoring case, and yields null when none
			// matches.
			return license.Features.Cast<IFeature>().FirstOrDefault(t => string.Compare(t.Name, WellKnownFeatures.UpdateFrequencyFeatureName, StringComparison.InvariantCultureIgnoreCase) == 0)?.FeatureValue;
		}

		internal static bool IsCumulative(this ILicense license) {
			// A null license also returns false here, because null never equals either commercial
			// type.
			if (license?.LicenseType != LicenseType.Commercial && license?.LicenseType != LicenseType.VolumeCommercial)
				return false;
			var detail = new LicenseDetail(license);
			// A license without features returns false before any feature value is read.
			if (detail.Features.Count < 1)
				return false;
			// A missing value counts as 0, so only a present non-zero value marks the license
			// cumulative.
			return detail.GetValue(WellKnownFeatures.IsCumulativeFeatureName).GetValueOrDefault() != 0;
		}

		internal static bool IsTempKey(this ILicense license)
		{
			// A temp key must be a commercial license with an explicit, finite expiration date;
			// only then is its flag feature read.
			if (license == null ||
			    license.LicenseType != LicenseType.Commercial ||
			    license.ExpirationDate != ExpirationDateType.Explicit ||
			    license.AbsoluteExpirationDate == DateTime.MaxValue)
			{
				return false;
			}

			var value = license.Features.Cast<IFeature>().FirstOrDefault(t => string.Compare(t.Name, WellKnownFeatures.IsTempKeyFeatureName, StringComparison.InvariantCultureIgnoreCase) == 0);
			return (value?.FeatureValue ?? 0) != 0;
		}

		internal static bool IsDeactivationRequest(this ILicenseDetail license)
		{
			if (license == null)
				return false;

			// An expiration of DateTime.MinValue marks a deactivation request.
			return license.Expiration == DateTime.MinValue;
		}

		internal static string ThumbprintAsBase64(this ILicense license)
		{
			var hexThumbprint = license?.Thumbprint;
			if (string.IsNullOrWhiteSpace(hexThumbprint))
				return null;

			// Each two hex characters become one byte, so "0AFF" gives {0x0A, 0xFF}, which encodes
			// as "Cv8=".
			int numberChars = hexThumbprint.Length;
			byte[] bytes = new byte[numberChars / 2];
			for (int i = 0; i < numberChars; i += 2)
				bytes[i / 2] = Convert.ToByte(hexThumbprint.Substring(i, 2), 16);
			return Convert.ToBase64String(bytes);
		}

        /// <summary>
        /// Gets the <see cref="ILicenseDetail.IsEvalExtendable"/> setting
        /// </summary>
		public static bool IsEvalExtendable(this ILicenseDetail license)
        {
            if (license == null || license.LicenseType != LicenseType.Evaluation)
                return false;

            // This one product name is always extendable while in evaluation, whatever its feature
            // says.
            if (string.Equals(license.ProductName, "Toolset", StringComparison.OrdinalIgnoreCase))
                return true;

	        var value = license.GetValue(WellKnownFeatures.IsEvalExtendableFeatureName);
	        return value != null && value != 0;
        }

        internal static IEnumerable<OfflineDeactivationReceipt> GetOfflineDeactivationReceipts(this ILicenseServices services, List<string> activationKeys)
		{
			// Activation keys match ignoring case, and ToArray builds every receipt immediately
			// rather than lazily.
			return services.GetService<ILicenseInventory>().GetLicenses().Where(x => activationKeys.Contains(x.ActivationKey, StringComparer.OrdinalIgnoreCase)).Select(lic =>
				OfflineDeactivationReceiptCalc.CreateOfflineDeactivationReceipt(services, lic)).ToArray();
		}

		public static string GetOfflineKey(this ILicenseServices licServices, string productName, int licenseVersion, Version productVersion, DateTime rtmDate)
		{
			var licenseInventory = licServices.GetService<ILicenseInventory>();
			var lic = licenseInventory.Initialize(productName, licenseVersion);
			var product = licenseInventory.ManageProductVersionDetails(lic);
			// A null version leaves the stored version unchanged, but the RTM date is always
			// assigned before the key is requested.
			if (productVersion != null)
				product.Version = productVersion;
			product.Rtm = rtmDate;
			return licServices.GetService<IOfflineManagement>().GetOfflineKey(lic);
		}
	}
}
