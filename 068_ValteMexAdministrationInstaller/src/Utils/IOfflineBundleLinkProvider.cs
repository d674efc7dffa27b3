/*
 * Declares one parameterless operation that returns an offline bundle link as a string.
 */
namespace ValteMex.Administration.Installer.Utils
{
	public interface IOfflineBundleLinkProvider
	{
		string GetLink();
	}
}
