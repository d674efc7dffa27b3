/*
 * Declares a reader that returns a version string from EOC registry settings.
 */
namespace ValteMex.Administration.SystemInfoCollector.Detectors.InstalledProductsDetector
{
	public interface IEocRegistrySettings
	{
		string GetVersion();
	}
}
