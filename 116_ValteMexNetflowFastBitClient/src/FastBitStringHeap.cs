/*
 * Maps strings to numeric ids by passing them to the server service and returning its array
 * unchanged.
 */
using ValteMex.Netflow.FastBit.Contract;

namespace ValteMex.Netflow.FastBit.Client
{
    public class FastBitStringHeap : FastBitConnectionClient
    {
        public FastBitStringHeap(IFastBitConnection connection)
            : base(connection)
        {
        }

        public uint[] ResolveStringIds(string[] strings)
        {
            return serverService.ResolveStringIds(strings);
        }
    }
}
