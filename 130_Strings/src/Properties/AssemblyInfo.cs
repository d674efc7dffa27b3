using System.Runtime.CompilerServices;

// OrionObjectStatusHelper in ValteMex.Orion.NetObjects.Models (036) reads the internal Resources class.
[assembly: InternalsVisibleTo("ValteMex.Orion.NetObjects.Models")]
