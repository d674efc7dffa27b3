/*
 * Declares a check for whether flow storage is installed on another machine.
 */
namespace ValteMex.Administration.SystemInfoCollector.Detectors
{
	public interface INetFlowStorageDetector
	{
		bool IsFlowStorageInstalledRemotely();
	}
}
