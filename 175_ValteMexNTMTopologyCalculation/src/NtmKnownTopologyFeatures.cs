/*
 * Declares two integer topology feature identifiers as shared compile-time constants.
 */
using System;

namespace ValteMex.NTM.Topology.Calculation
{
    public static class NtmKnownTopologyFeatures
    {
        public const Int32 VirtualizationDevice = 341;
        public const Int32 NetworkSegment = 342;
    }
}
