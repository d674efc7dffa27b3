using System.Runtime.CompilerServices;

// The diagnostics engine ValteMex.Diags.exe builds the task groups and the result zip's archive.
[assembly: InternalsVisibleTo("ValteMex.Diags")]
