/*
 * Custom detector that hands the detected modules, the ids "VMAN" and "VIM", and the expired-VMAN
 * detector to the shared common detector, which finds the virtual products.
 */
using System.Collections.Generic;
using System.Linq;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.ProductCatalog.Model;

namespace ValteMex.Administration.SystemInfoCollector.Detectors.InstalledProductsDetector
{
	public class InstalledVmanDetector : IInstalledProductCustomDetector
	{
		private readonly IExpiredVmanDetector expiredVmanDetector;
		private readonly ICommonInstalledProductDetector commonInstalledProductDetector;

		public InstalledVmanDetector(IExpiredVmanDetector expiredVmanDetector, ICommonInstalledProductDetector commonInstalledProductDetector)
		{
			Require.NotNull(expiredVmanDetector, "expiredVmanDetector");
			Require.NotNull(commonInstalledProductDetector, "commonInstalledProductDetector");
			this.expiredVmanDetector = expiredVmanDetector;
			this.commonInstalledProductDetector = commonInstalledProductDetector;
		}

		public IEnumerable<ProductModel> GetCustomProducts(IEnumerable<ProductModel> detectedValidModules)
		{
			// ToList evaluates the common detector's result once per call, so the caller's
			// SelectMany does not run it again when the result is enumerated.
			return commonInstalledProductDetector.GetCustomProducts(detectedValidModules, "VMAN", "VIM", expiredVmanDetector).ToList();
		}
	}
}
