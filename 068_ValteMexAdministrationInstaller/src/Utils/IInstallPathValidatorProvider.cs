/*
 * Declares a lookup that returns an InstallPathValidator for a given path.
 */
namespace ValteMex.Administration.Installer.Utils
{
	public interface IInstallPathValidatorProvider
	{
		InstallPathValidator GetForPath(string path);
	}
}
