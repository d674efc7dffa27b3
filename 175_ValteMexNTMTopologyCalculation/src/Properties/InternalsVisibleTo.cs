// The calculation test does the calculation engine's part (which waits for 170) through the internal phase,
// generator and processor factories.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("NTM.Tests")]
[assembly: InternalsVisibleTo("ValteMex.Orion.TopologyDiagnostics")]
