/*
 * Checks a pair of node ids and throws ArgumentException naming the offending parameter when
 * either id is zero or the two are equal; the checks run in order, so a zero id is reported before
 * equality.
 */
using System;

namespace ValteMex.Orion.TopologyDiagnostics.Helpers
{
    public static class ValidationHelper
    {
        public static void ValidateNodeIds(int sourceNodeId, int destinationNodeId)
        {
            if (sourceNodeId == 0)
            {
                throw new ArgumentException("The argument must have a value.", nameof(sourceNodeId));
            }

            if (destinationNodeId == 0)
            {
                throw new ArgumentException("The argument must have a value.", nameof(destinationNodeId));
            }

            if (destinationNodeId == sourceNodeId)
            {
                throw new ArgumentException("The destinationNodeId should be different than sourceNodeId.", nameof(destinationNodeId));
            }
        }
    }
}
