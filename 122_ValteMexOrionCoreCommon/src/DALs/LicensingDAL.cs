/*
 * Reads license records through a SWIS proxy and removes evaluation licenses that a related
 * non-evaluation license supersedes. GetLicenses queries Orion.Licensing.Licenses once and
 * computes a days-remaining count for each record. FilterHiddenEvalLicenses calls it, then asks
 * the module filter service which modules are evaluated and which modules relate to each one. It
 * removes entries from the caller's list in place.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using ValteMex.Orion.Common;
using ValteMex.Orion.Core.Common.Interfaces;
using ValteMex.Orion.Core.Common.Swis;

namespace ValteMex.Orion.Core.Common.DALs
{
	public class LicensingDAL : ILicensingDAL
	{
		/// <summary>
		/// Expiration dates are converted to UTC in the query, matching the DateTime.UtcNow used
		/// when counting the remaining days.
		/// </summary>
		private static readonly string getLicensesSwql =
			"SELECT LicenseName" +
			"\r\n, LicenseType" +
			"\r\n, LicenseKey" +
			"\r\n, ToUtc(LicenseExpiresOn) as LicenseExpiration" +
			"\r\n, ToUtc(MaintenanceExpiresOn) as MaintenanceExpiration " +
			"\r\n, ProductName" +
			"\r\n, IsHidden" +
			"\r\n, IsSubscription" +
			"\r\nFROM Orion.Licensing.Licenses";

		private readonly ISwisConnectionProxyCreator swisConnectionProxyCreator;
		private readonly IModuleLicenseFilterService filterService;

		public LicensingDAL(ISwisConnectionProxyCreator swisConnectionProxyCreator, IModuleLicenseFilterService filterService)
		{
			this.swisConnectionProxyCreator = swisConnectionProxyCreator ?? throw new ArgumentNullException(nameof(swisConnectionProxyCreator));
			this.filterService = filterService ?? throw new ArgumentNullException(nameof(filterService));
		}

		/// <summary>
		/// Uses the system SWIS proxy creator and the shared module filter service instance.
		/// </summary>
		public LicensingDAL()
			: this(SwisConnectionProxyPool.GetSystemCreator(), ModuleLicenseFilterService.Instance)
		{
		}

		public IEnumerable<string> DefaultLicenseFilter => new[] { "HA", "Core", "DPI" };

		public bool FilterHiddenEvalLicenses(List<LicenseInfoModel> evalLicenses)
		{
			if (evalLicenses == null)
			{
				throw new ArgumentNullException(nameof(evalLicenses));
			}

			bool filtered = false;

			LicenseInfoModel[] allLicenses = GetLicenses();

			foreach (string evalProduct in filterService.GetEvalModules())
			{
				// A product is filtered only when the list contains an expired evaluation license
				// for it and the full license set holds a non-evaluation license of a related
				// module.
				if (evalLicenses.FirstOrDefault(evalLicense => IsProductLicense(evalLicense, evalProduct) && evalLicense.IsExpired && evalLicense.IsEvaluation) != null &&
				    IsRelatedProductPresent(evalProduct, allLicenses))
				{
					filtered = true;
					// Every entry for the product is removed, not only the expired evaluation one,
					// and the caller's list is changed in place.
					evalLicenses.RemoveAll(evalLicense => IsProductLicense(evalLicense, evalProduct));
				}
			}

			return filtered;
		}

		public LicenseInfoModel[] GetLicenses()
		{
			DataTable licenses;

			using (IInformationServiceProxy2 proxy = swisConnectionProxyCreator.Create())
			{
				licenses = proxy.Query(getLicensesSwql);
			}

			LicenseInfoModel[] allLicenses = new LicenseInfoModel[licenses.Rows.Count];

			for (int i = 0; i < licenses.Rows.Count; i++)
			{
				DataRow lic = licenses.Rows[i];

				allLicenses[i] = new LicenseInfoModel
				{
					LicenseName = Convert.ToString(lic["LicenseName"]),
					IsEvaluation = string.Equals(Convert.ToString(lic["LicenseType"]), "Evaluation", StringComparison.OrdinalIgnoreCase),
					LicenseExpiration = Convert.ToDateTime(lic["LicenseExpiration"]),
					MaintenanceExpiration = Convert.ToDateTime(lic["MaintenanceExpiration"]),
					LicenseKey = Convert.ToString(lic["LicenseKey"]),
					ProductName = Convert.ToString(lic["ProductName"]),
					IsHidden = Convert.ToBoolean(lic["IsHidden"]),
					IsSubscription = Convert.ToBoolean(lic["IsSubscription"])
				};

				// Evaluations count down to the license expiration and other licenses to the
				// maintenance expiration, with partial days rounded up. For example, 36 hours left
				// gives 1.5 days and so 2, while 12 hours past gives -0.5 and so 0.
				allLicenses[i].DaysRemainingCount = allLicenses[i].IsEvaluation
					? (int)Math.Ceiling((allLicenses[i].LicenseExpiration - DateTime.UtcNow).TotalDays)
					: (int)Math.Ceiling((allLicenses[i].MaintenanceExpiration - DateTime.UtcNow).TotalDays);
			}

			return allLicenses;
		}

		private bool IsRelatedProductPresent(string productName, LicenseInfoModel[] allLicenses)
		{
			IEnumerable<string> relatedProducts = filterService.GetRelatedModules(productName);

			// The related-module name must equal ProductName exactly, with case counting, unlike
			// the case-insensitive match in IsProductLicense.
			return allLicenses.Any(relatedProductLicense =>
				relatedProducts.Any(relatedProduct => string.Equals(relatedProduct, relatedProductLicense.ProductName) && !relatedProductLicense.IsEvaluation));
		}

		private static bool IsProductLicense(LicenseInfoModel license, string productName)
		{
			return string.Equals(productName, license.ProductName, StringComparison.OrdinalIgnoreCase);
		}
	}
}
