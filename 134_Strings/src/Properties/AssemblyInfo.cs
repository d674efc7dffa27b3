using System.Runtime.CompilerServices;

// StatusInfo and StatusInfoData in ValteMex.Shared (002) read the internal Resources class.
[assembly: InternalsVisibleTo("ValteMex.Shared")]
