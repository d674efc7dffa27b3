using ValteMex.Dravonix.Core.Reporting.DataSources.Filtering;
using ValteMex.Dravonix.Core.Reporting.Filtering;
using ValteMex.Dravonix.Core.Reporting.Filtering.DataFiltering;
using ValteMex.Dravonix.Core.Reporting.Filtering.Linq;
using ValteMex.Dravonix.Core.Reporting.Filtering.Macros;
using ValteMex.Dravonix.Core.Reporting.Filtering.QueryFiltering;
using ValteMex.Dravonix.Core.Reporting.Filtering.Swis;
using ValteMex.Dravonix.Core.Reporting.Filtering.WhereClauses;
using ValteMex.Dravonix.Core.Reporting.WhereClauses;

namespace ValteMex.Dravonix.Core.Reporting
{
	public interface IDataTableMacroProcessor
	{
		/// <summary>
		/// Returns the input with its macros replaced.
		/// </summary>
		string ParseMacros(string input);

		/// <summary>
		/// Reports whether any date or time macro appears in the input.
		/// </summary>
		bool ContainsAnyDateTimeMacro(string input);

		/// <summary>
		/// Supplies the macros that ParseMacros substitutes.
		/// </summary>
		IMacroProcessorContext Context { get; set; }
	}
}
