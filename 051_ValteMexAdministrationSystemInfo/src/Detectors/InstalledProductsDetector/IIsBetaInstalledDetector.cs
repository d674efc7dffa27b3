/*
 * Declares a check that reports whether a beta installation is present.
 */
namespace ValteMex.Administration.SystemInfoCollector.Detectors.InstalledProductsDetector
{
	public interface IIsBetaInstalledDetector
	{
		bool IsBetaInstalled();
	}
}
