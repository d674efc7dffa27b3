/*
 * Writes license details to the log as one header line followed by one line per license. It has
 * overloads for the licensing library's license details and for this program's license models, and
 * it logs activation keys only as a prefix followed by "...".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Licensing.Gen4.Interfaces;

namespace ValteMex.Administration.SystemInfoCollector.Detectors.InstalledProductsDetector
{
	public class LicenseInfoLogger : ILicenseInfoLogger
	{
		private readonly ILogger log;

		public LicenseInfoLogger(Func<Type, ILogger> loggerFactory)
		{
			Require.NotNull(loggerFactory, "loggerFactory");
			log = loggerFactory.Invoke(GetType());
		}

		public void Log(IEnumerable<ILicenseDetail> licenses)
		{
			// With an empty sequence, only the "License information:" header and a trailing line
			// break are logged.
			string licenseDetail = string.Join(Environment.NewLine, licenses.Select(GetLicenseString));
			log.Info($"License information:{Environment.NewLine}{licenseDetail}");
		}

		public void Log(IEnumerable<LicenseDetailModel> licenses)
		{
			string licenseDetail = string.Join(Environment.NewLine, licenses.Select(GetLicenseString));
			log.Info($"License information:{Environment.NewLine}{licenseDetail}");
		}

		public void LogInfo(string message)
		{
			log.Info(message);
		}

		private string GetLicenseString(ILicenseDetail license)
		{
			// The three parts are joined into a single line, so each license stays on one log
			// line.
			string licenseDetail1 = $"ProductName: {license.ProductName}, MaintenanceExpiration: {license.MaintenanceExpiration}, ";
			string licenseDetail2 = $"Expiration: {license.Expiration}, IsExpired: {license.IsExpired}, LicenseType: {license.LicenseType}, ";
			string licenseDetail3 = $"IsTempKey: {license.IsTempKey}, ActivationKey: {FormatActivationKey(license.ActivationKey)}, Strings: {GetStrings(license)}";

			return licenseDetail1 + licenseDetail2 + licenseDetail3;
		}

		private string GetLicenseString(LicenseDetailModel license)
		{
			string licenseDetail1 = $"ProductName: {license.ProductName}, MaintenanceExpiration: {license.MaintenanceExpiration}, ";
			// This model carries no Expiration, IsExpired or Strings values, so those fields are
			// missing from its line, and IsOldBundle is logged instead.
			string licenseDetail2 = $"IsTempKey: {license.IsTempKey}, LicenseType: {license.LicenseType}, ";
			string licenseDetail3 = $"ActivationKey: {FormatActivationKey(license.ActivationKey)}, IsOldBundle: {license.IsOldBundle}";

			return licenseDetail1 + licenseDetail2 + licenseDetail3;
		}

		private string FormatActivationKey(string key)
		{
			// Keys longer than 14 characters are cut to their first 14 characters and "..." is
			// added. A null key, or one of 14 characters or fewer, becomes just "...", because
			// concatenating null gives an empty string.
			return (key != null && key.Length > 14 ? key.Substring(0, 14) : null) + "...";
		}

		private string GetStrings(ILicenseDetail license)
		{
			// A null Strings collection is logged as empty. Otherwise each pair is written as
			// "[Key: k, Value: v]", with the pairs separated by commas.
			return license.Strings == null
				? String.Empty
				: string.Join(", ",
					license.Strings.Select(x => $"[Key: {x.Key}, Value: {x.Value}]"));
		}
	}
}
