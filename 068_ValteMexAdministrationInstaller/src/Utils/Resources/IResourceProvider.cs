/*
 * Declares a string resource lookup by name whose result may be null.
 */
namespace ValteMex.Administration.Installer.Utils.Resources
{
	public interface IResourceProvider
	{
		string GetStringOrNull(string resourceName);
	}
}
