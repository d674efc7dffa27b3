/*
 * Declares a check for whether software with a given name is installed.
 */
namespace ValteMex.Administration.SystemInfoCollector.Detectors
{
	public interface ISoftwareDetector
	{
		bool IsSoftwareInstalled(string softwareName);
	}
}
