/*
 * Names of system-wide mutexes; the Global\ prefix makes each one visible across all Windows
 * sessions.
 */
namespace ValteMex.Administration.Common
{
	public static class Synchronization
	{
		public static readonly string InstallerMutexName = @"Global\ValteMex.Administration.Client";
		public static readonly string CentralizedUpgradeMutexName = @"Global\ValteMex.Administration.CentralizedUpgrade.Silent";
	}
}
