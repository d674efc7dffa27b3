/*
 * Contract for looking up a string by resource key, registered with a registrar.
 */
namespace ValteMex.Internationalization.Registrar
{
	public interface IResourceStringResolver
	{
		string GetResourceString(string ResourceKey);
	}
}
