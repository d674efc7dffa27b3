using System.Collections.Generic;
using ValteMex.Orion.Core.Models.MacroParsing;

namespace ValteMex.Orion.Core.Models.Interfaces
{
	/// <summary>
	/// A macro parser plug-in (exported through MEF): resolves the placeholders "${N=PluginID;M=...}"
	/// of its own PluginID against the context it is given.
	/// </summary>
	public interface IMacroParserPlugin
	{
		string PluginID { get; }

		MacroContext Context { get; set; }

		/// <summary> Values for the given variables; a variable it can't resolve is left out. </summary>
		IEnumerable<MacroResult> ResolveMacros(IEnumerable<MacroVariable> variables);

		/// <summary> The macros the plug-in offers in the given context. </summary>
		IEnumerable<MacroDefinition> GetAvailableMacroVariables(MacroContext context);
	}

	/// <summary> Supplies the macro parser plug-ins. </summary>
	public interface IMacroParserPluginsProvider
	{
		IEnumerable<IMacroParserPlugin> GetPlugins();
	}
}
