using System.Runtime.CompilerServices;

// The client's scheduled-discoveries report overrides the report providers' internal FormTable.
[assembly: InternalsVisibleTo("ValteMex.NTM.Client")]
