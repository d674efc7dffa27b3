/*
 * Holds the XML namespace strings for the Core and NPM service contracts.
 */
namespace ValteMex.Orion.Core.Common
{
	public static class CoreSettings
	{
		public const string CoreServiceNamespace = "http://schemas.valtemex.com/2008/Core";
		public const string NpmServiceNamespace = "http://schemas.valtemex.com/2008/NPM";
	}
}
