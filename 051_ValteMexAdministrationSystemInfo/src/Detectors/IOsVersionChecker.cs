/*
 * Declares checks that compare the running OS with a version definition, including an older-than
 * test, plus an OS product type enum.
 */
namespace ValteMex.Administration.SystemInfoCollector.Detectors
{
	public interface IOsVersionChecker
	{
		bool IsOsVersionEqual(OsVersionDefinition osDefinition);
		bool IsCurrentOsOlderThanProvided(OsVersionDefinition osDefinition);
		bool IsWindowsServer2019();
	}

	public enum OsProductType
	{
		Workstation = 0,
		Server = 1
	}
}
