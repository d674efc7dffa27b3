using System;
using ValteMex.Licensing.Framework.Interfaces;

namespace ValteMex.Licensing.Framework
{
	/// <summary>
	/// Contains arguments for license check failed event
	/// </summary>
	public class LicenseCheckFailedEventArgs : EventArgs 
	{
		/// <summary>
		/// The message is produced lazily. The delegate runs again on every ErrorMessage read.
		/// </summary>
		private readonly StringFunc errorMessageDelegate;

		/// <summary>
		/// Creates a new instance of LicenseCheckFailedEventArgs
		/// </summary>
		public LicenseCheckFailedEventArgs() 
		{
		}

		/// <summary>
		/// Creates a new instance of LicenseCheckFailedEventArgs
		/// </summary>
		/// <param name="errorMessageDelegate">Produces descriptive message why license check failed</param>
		/// <param name="license">License under which the check failed</param>
		public LicenseCheckFailedEventArgs(StringFunc errorMessageDelegate, IProductLicense license) : this () 
		{
			this.errorMessageDelegate = errorMessageDelegate;
			License = license;
		}

		/// <summary>
		/// Information about license check fail
		/// </summary>
		public string ErrorMessage 
		{
			get 
			{
				if (errorMessageDelegate == null) 
				{
					return string.Empty;
				}
				return errorMessageDelegate();
			}
		}

		/// <summary>
		/// Represents a license under which product has been tried to execute.
		/// </summary>
		public IProductLicense License
		{
			get; 
			private set;
		}
	}


	#region LicenseHelper class
	/// <summary>
	/// Contains helper methods to manage product licenses
	/// </summary>
	public static class LicenseHelper
	{
		/// <summary>
		/// Converts license type to user-friendly name.
		/// </summary>
		/// <param name="licenseType">License type.</param>
		/// <returns>User-friendly name for license type.</returns>
		public static string GetLicenseTypeDisplayName(LicenseType licenseType)
		{
			// The resource key is "LicenseType_" plus the enum name, for example
			// "LicenseType_Commercial". A missing key makes ResourceManager.GetString return null.
			return Properties.Resources.ResourceManager.GetString(string.Format("LicenseType_{0}",  licenseType.ToString()), LocaleConfiguration.SuggestUiThreadLocale());
		}

		/// <summary>
		/// Returns true for cumulative licenses.
		/// </summary>
		/// <param name="license">License to test.</param>
		public static bool IsCumulative(IProductLicense license)
		{
			// Only Commercial licenses can be cumulative. The feature name is matched ignoring
			// case.
			bool isCumulative = false;

			// test if this is an ordinary license (that has no "is cumulative" feature)
			if (license.LicenseType != LicenseType.Commercial) 
				return isCumulative;

			// The foreach casts each item to LicenseFeature, so an item of another type throws
			// InvalidCastException.
			foreach (LicenseFeature f in license.GetFeatures())
			{
				if (string.Compare(f.Name, WellKnownFeatures.IsCumulativeFeatureName, StringComparison.InvariantCultureIgnoreCase) == 0)
				{
					isCumulative = true;
					break;
				}
			}

			return isCumulative;
		}

		/// <summary>
		/// Returns whether client maintenance has expired.
		/// </summary>
		/// <param name="productName">Specifies the product name</param>
		/// <param name="productVersion">Specifies the product version</param>
		/// <obsolete>Use <see cref="PerformMaintenanceCheck(string,System.Version,string,int,System.DateTime)"/> instead.</obsolete>
		/// <returns></returns>
		[Obsolete("This method is obsolete. Use PerformMaintenanceCheck(string productName, Version productVersion, string productVersionSpecification, int licenseVersion, DateTime productRtm) instead.", false)]
		public static int PerformMaintenanceCheck(string productName, string productVersion, DateTime productRtm)
		{
			// Returns 1 only when maintenance ended before the RTM date. Any exception yields 0,
			// so a failed check reads as not expired.
			try
			{
				LicenseManager lr = new LicenseManager();
				IProductLicense pl = lr.GetLicense(productName, productVersion, false, productRtm);

				// If trial or free license do not check for expiration.
				if ((pl.LicenseType == LicenseType.Unknown)
					|| (pl.LicenseType == LicenseType.EvalExtension)
					|| (pl.LicenseType == LicenseType.FreeTool))
				{
					return 0;
				}

				DateTime me = pl.MaintenanceExpiration;
				DateTime refDate = productRtm;
				// The comparison is strict, so a maintenance expiry equal to the RTM date still
				// counts as covered.
				if (me < refDate)
				{
					return 1;
				}
				
			}
			catch (Exception)
			{
			}

			return 0;
		}

		/// <summary>
		/// Returns whether client maintenance has expired (3.0 version).
		/// </summary>
		/// <param name="productName">Specifies the product name</param>
		/// <param name="productVersion">Specifies the product version</param>
		/// <param name="productVersionSpecification">Deprecated. Use <code>null</code>.</param>
		/// <param name="licenseVersion">Specifies the product license version</param>
		/// <param name="productRtm">Specifies the product RTM date</param>
		/// <returns></returns>
		public static int PerformMaintenanceCheck(string productName, Version productVersion, string productVersionSpecification, int licenseVersion, DateTime productRtm)
		{
			// Same result rules as the older overload. An empty result also gives 0.
			try
			{
				ILicenseManagerGen3 lr = LicenseManager.GetInstance();
				IProductLicense[] pls = lr.GetLicenses(productName, productVersion, productVersionSpecification, licenseVersion, productRtm, false, true);
				if (pls.Length == 0) 
				{
					return 0;
				}

				// Only the first returned license decides the result.
				IProductLicense pl = pls[0];
				// If trial or free license do not check for expiration.
				if ((pl.LicenseType == LicenseType.Unknown)
					|| (pl.LicenseType == LicenseType.EvalExtension)
					|| (pl.LicenseType == LicenseType.FreeTool))
				{
					return 0;
				}

				DateTime me = pl.MaintenanceExpiration;
				DateTime refDate = productRtm;
				if (me < refDate)
				{
					return 1;
				}
				
			}
			catch (Exception)
			{
			}

			return 0;
		}

		/// <summary>
		/// Returns a license version (license family) from product version.
		/// </summary>
		/// <param name="productVersion">Specifies the product version</param>
		/// <returns>License version.</returns>
		public static int GetLicenseVersionFromProductVersion(string productVersion)
		{
			if (productVersion == null)
				throw new ArgumentNullException("productVersion");

			// "7.1" gives 7. A non-numeric first part gives 0 because TryParse leaves v at 0 on
			// failure.
			string[] pvcomponents = productVersion.Split('.');
			if (pvcomponents.Length == 0)
				return 0;

			int v;
			int.TryParse(pvcomponents[0], out v);
			return v;
		}

		/// <summary>
		/// Parses a product version string into a <see cref="ProductVersionData"/>.
		/// </summary>
		/// <param name="productVersion"></param>
		/// <returns></returns>
		public static ProductVersionData GetProductVersionFromProductVersionString(string productVersion)
		{
			if (productVersion == null)
			{
				throw new ArgumentNullException("productVersion");
			}

			Version v;
			try
			{
				// "3.2" parses directly. "3" throws, because Version needs at least two parts, and
				// becomes 3.0. Text that is not a number becomes 0.0.
				v = new Version(productVersion);
			}
			catch (Exception)
			{
				int majorVersion;
				int.TryParse(productVersion, out majorVersion);
				v = new Version(majorVersion, 0);
			}

			return new ProductVersionData(v, string.Empty);
		}

		/// <summary>
		/// Convert product license to license archive license entry. Obsolete. Use <see cref="ProductLicenseToSWLicenseGen3"/>.
		/// 
		/// </summary>
		/// <param name="license">Specifies the product license</param>
		/// <returns>Specifies the license archive license entry</returns>
		public static LARW.SWLicense ProductLicenseToSWLicense(IProductLicense license)
		{
			// productVersion holds only the major number, and the family id is written as
			// invariant decimal text.
			return new LARW.SWLicense()
			{
				licenseType = LARW.LicenseTypes.ValteMexGen2,
				productName = license.ProductName,
				productVersion = license.LicenseVersion.ToString(System.Globalization.CultureInfo.InvariantCulture),
				uniqueIdToken1 = license.ActivationKey,
				uniqueIdToken2 = license.LicenseFamilyId.ToString(System.Globalization.CultureInfo.InvariantCulture)
			};
		}

		/// <summary>
		/// Convert product license to license archive license entry version 3.
		/// </summary>
		/// <param name="license">Specifies the product license</param>
		/// <returns>Specifies the license archive license entry</returns>
		public static LARW.SWLicenseGen3 ProductLicenseToSWLicenseGen3(IProductLicense license)
		{
			return new LARW.SWLicenseGen3()
			{
				licenseType = LARW.LicenseTypes.ValteMexGen2,
				productName = license.ProductName,
				productVersion = license.LicenseVersion.ToString(System.Globalization.CultureInfo.InvariantCulture),
				uniqueIdToken1 = license.ActivationKey,
				uniqueIdToken2 = license.LicenseFamilyId.ToString(System.Globalization.CultureInfo.InvariantCulture),
				multiActivationRowId = GetProductLicenseMultiActivationRowId(license)
			};
		}

		/// <summary>
		/// Returns true if license archive for product <paramref name="productName"/> has no valid cumulative or ordinary individual
		/// licenses, so it is necessary to add an 'amount' license. This method is used by the installer.
		/// </summary>
		/// <param name="productName">Product name.</param>
		/// <param name="licenseVersion">License version.</param>
		/// <param name="rtmDate">RTM date of the product version.</param>
		/// <returns>True if at least one amount license is required.</returns>
		public static bool MustAddAmountLicense(string productName, int licenseVersion, DateTime rtmDate)
		{
			// first, try the license manager
			ILicenseManagerGen3 licenseManager = LicenseManager.GetInstance();
			IProductLicense[] licenses = licenseManager.GetLicenses(
				productName,
				new Version(),
				null,
				licenseVersion,
				rtmDate, 
				false, 
				false); // licenses collection might be empty - this is okay

			// an amount license can be added only if the product must be licensed
			// so check whether any of the returned licenses (maybe trial license) require 'amount >= 1'
			if ((licenses != null) && (licenses.Length > 0))
				return GetProductLicenseAmount(licenses[0]) > 0;

			// if the license manager has not returned a license, it means that no license for the product has
			// been found. This in turn means that the product does not have a trial license, and it has to be
			// licensed (for example the license may has expired)

			// so we have to go directly for the license archive, just to check for the existence of licenses
			ILicense[] larw_licenses = Utility.GetProductLicenses(productName, licenseVersion);
			foreach (ILicense larw_license in larw_licenses)
			{
				// Reached only when the manager returned nothing. Any archived license of Unknown
				// type carrying the amount feature means licensing is still required.
				if ((larw_license.LicenseType == LicenseType.Unknown) && 
					larw_license.Features.Contains(WellKnownFeatures.LicenseAmountFeatureName))
				{
					// at least one (individual or cumulative) license exists, thus further has to be licensed
					return true;
				}
			}

			// no license that requires an amount exist, installing a new amount license is not required
			return false;
		}

		/// <summary>
		/// Returns the amount of license of the specified <paramref name="license"/>. If the 'amount' feature
		/// cannot be located, the result is 0.
		/// </summary>
		/// <param name="license">Product license from which to retrieve the amount value.</param>
		/// <returns>Amount of license.</returns>
		public static int GetProductLicenseAmount(IProductLicense license)
		{
			ulong amount;
			license.TryGetFeatureValue(WellKnownFeatures.LicenseAmountFeatureName, out amount);
			// A missing feature leaves amount at 0. The cast is unchecked by default, so values
			// above int.MaxValue wrap.
			return (int)amount;
		}

		/// <summary>
		/// Returns the multi-activation row ID of the specified <paramref name="license"/>. If the feature
		/// cannot be located, the result is 0.
		/// </summary>
		/// <param name="license">Product license from which to retrieve the ROE value.</param>
		/// <returns>Row ID of license.</returns>
		public static int GetProductLicenseMultiActivationRowId(IProductLicense license)
		{
			ulong rowId;
			license.TryGetFeatureValue(WellKnownFeatures.MultiActivationRowIdFeatureName, out rowId);
			// Same as the amount: 0 when the feature is absent, and the cast to int is unchecked.
			return (int)rowId;
		}
	}
	#endregion LicenseHelper class
}
