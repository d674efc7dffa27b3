
/*
 * Contract that processes macros in strings through a settable context.
 */
namespace ValteMex.Orion.Core.Reporting
{
	public interface IDataTableMacroProcessor
	{
		string ParseMacros(string input);

		bool ContainsAnyDateTimeMacro(string input);

		IMacroProcessorContext Context { get; set; }
	}
}
