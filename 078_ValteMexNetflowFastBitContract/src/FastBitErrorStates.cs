/*
 * Flags enum of server health states, where None is zero and StringHeapDisconnected is one.
 */
using System;

namespace ValteMex.Netflow.FastBit.Contract
{
    [Flags]
    public enum FastBitErrorStates
    {
        None,
        StringHeapDisconnected
    }
}
