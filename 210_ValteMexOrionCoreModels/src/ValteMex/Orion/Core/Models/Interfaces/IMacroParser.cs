using System.Collections.Generic;
using ValteMex.Orion.Core.Models.MacroParsing;

namespace ValteMex.Orion.Core.Models.Interfaces
{
	/// <summary> Expands the macros of a message through the plug-ins and data formatters. </summary>
	public interface IMacroParser
	{
		MacroContext Context { get; set; }

		string ParseMacros(string messageWithMacros);

		IEnumerable<MacroDefinition> GetMacros(MacroContext context);

		IEnumerable<MacroPickerDefinition> GetMacroPickerDefinition(MacroContext context, bool preview);

		string FormatValue(string formatter, string value, string dataType);
	}
}
