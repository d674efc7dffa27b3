using System;
using System.Linq;

namespace ValteMex.Orion.LogMgmt.Contract.Utility
{
    /// <summary>
    /// Helper for creating hash codes from multiple properties
    /// </summary>
    internal static class HashCodeHelper
    {
        /// <summary>
        /// Gets a hash code from a list of integers (using re-entrant function)
        /// </summary>
        internal static int GetHashCode(params int[] codes)
        {
            // cannot hash nothing
            if (codes.Length < 1)
            {
                throw new ArgumentOutOfRangeException(nameof(codes));
            }

            // only a single code, no hashing necessary, returning the value itself
            if (codes.Length == 1)
            {
                return codes[0];
            }

            // only two codes, not splitting, using optimalized variant
            if (codes.Length == 2)
            {
                // Computes codes[0] * 33 XOR codes[1]; the shift and add is the multiply. Overflow
                // wraps silently in an unchecked context. Example: (2, 3) gives (64 + 2) ^ 3 = 65.
                return ((codes[0] << 5) + codes[0]) ^ codes[1];
            }

            // splitting the array in two and using recursion
            var windowSize = (int)Math.Ceiling(codes.Length / 2d);
            var firstHashCode = GetHashCode(codes.Take(windowSize).ToArray());
            var secondHashCode = GetHashCode(codes.Skip(windowSize).ToArray());
            // Order matters: swapping the halves changes the result because the two-code form is
            // not symmetric.
            return GetHashCode(firstHashCode, secondHashCode);
        }
    }
}
