using System.Runtime.CompilerServices;

// ParserHelper in ValteMex.Orion.MacroProcessor.DataFormatters (140) reads the internal Resources class.
[assembly: InternalsVisibleTo("ValteMex.Orion.MacroProcessor.DataFormatters")]
