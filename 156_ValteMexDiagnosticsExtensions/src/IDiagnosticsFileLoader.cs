/*
 * Contract for plugins that load a diagnostics file into an XDocument and supply string plugin
 * keys.
 */
using System.Xml.Linq;
using ValteMex.Pluggability.Contract;

namespace ValteMex.Diagnostics.Extensions
{
	public interface IDiagnosticsFileLoader : IProvidesPluginKeys<string>
	{
		XDocument Load(string diagnosticsFile);
	}
}
