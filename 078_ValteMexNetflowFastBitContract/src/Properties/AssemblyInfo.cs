using System.Runtime.CompilerServices;

// FastBitRemoteConnection and FastBitConnectionClient in ValteMex.Netflow.FastBit.Client (116) build and read the internal service wrapper.
[assembly: InternalsVisibleTo("ValteMex.Netflow.FastBit.Client")]
