/*
 * Declares logging for two kinds of license collections, ILicenseDetail and LicenseDetailModel,
 * plus a plain information message.
 */
using System.Collections.Generic;

using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Administration.Contract.ObjectModel;

namespace ValteMex.Administration.SystemInfoCollector.Detectors.InstalledProductsDetector
{
	public interface ILicenseInfoLogger
	{
		void Log(IEnumerable<ILicenseDetail> licenses);

		void Log(IEnumerable<LicenseDetailModel> licenses);

		void LogInfo(string message);
	}
}
