/*
 * Byte-sized bit flags for a flow that combine with OR. The bit 0x04 has no member.
 */
using System;

namespace ValteMex.Netflow.Common
{
    [Flags]
    public enum NetFlowFlags : byte
    {
        None = 0x00,
        Ingress = 0x01,
        Egress = 0x02,
        DisabledApplication = 0x08,
        IsWlcFlow = 0x10
    }
}
