/*
 * Internal flag reporting whether an implementer supports search-all lookups.
 */
namespace ValteMex.Internationalization.Registrar
{
	internal interface ISearchAllOption
	{
		bool IsSearchAllSupported { get; }
	}
}
