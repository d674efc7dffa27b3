/*
 * Extension methods that turn a byte count into decimal megabytes (1 MB = 1,000,000 bytes),
 * rounding up so that any non-zero remainder counts as a whole megabyte; the int overload widens
 * to long and reuses that overload's negative check and rounding.
 */
using System;
using ValteMex.Administration.Contract.Utils;
#pragma warning disable S4136 //duplicate Methods
#pragma warning disable S927 //Parameter names should match base declaration and other partial definitions

namespace ValteMex.Administration.Common.Utils.Extensions
{
    public static class DataConversionExtensions
    {
        public static long BytesToMbytes(this long byteValue)
        {
            Require.Constraint<ArgumentException>(() => byteValue >= 0, "Negative size not supported");
            // Example: 1 gives 1, 1,000,000 gives 1, 1,000,001 gives 2, and 0 gives 0.
            return Convert.ToInt64(Math.Ceiling(byteValue / 1000000.0)); //MB = 1 000 000 B, MiB = 1 048 576 B,
        }

        public static ulong BytesToMbytes(this ulong byteValue)
        {
            return Convert.ToUInt64(Math.Ceiling(byteValue / 1000000.0)); //MB = 1 000 000 B, MiB = 1 048 576 B
        }

        public static int BytesToMbytes(this int byteValue)
        {
            return Convert.ToInt32(BytesToMbytes(Convert.ToInt64(byteValue)));
        }
    }
}
