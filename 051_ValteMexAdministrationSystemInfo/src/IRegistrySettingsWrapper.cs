/*
 * Declares readers for the package type, the HA backup flag, the install location and the branding
 * version.
 */
using ValteMex.Orion.Core.Common;

namespace ValteMex.Administration.SystemInfoCollector
{
	public interface IRegistrySettingsWrapper
	{
		PackageType OrionPackageType();

		bool IsHaBackup();

		string GetInstallLocation();

		string GetBrandingVersion();
	}
}
