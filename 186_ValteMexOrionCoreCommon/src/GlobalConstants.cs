/*
 * Holds one shared cutoff date, fixed at DateTime.MaxValue, the latest representable DateTime.
 */
using System;

internal static class GlobalConstants
{
    public static readonly DateTime DropDeadDate = DateTime.MaxValue;
}
