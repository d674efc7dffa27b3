/*
 * Declares a single action that writes cached installer information to the log.
 */
namespace ValteMex.Administration.SystemInfoCollector
{
	public interface ICachedInstallersLogger
	{
		void LogInstallers();
	}
}
