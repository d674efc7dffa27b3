/*
 * Declares a check for whether this host belongs to an HA pool.
 */
namespace ValteMex.Administration.SystemInfoCollector.Detectors
{
	public interface IPoolMemberChecker
	{
		bool IsHostInHaPool();
	}
}
