/*
 * Holds a shared cutoff date set to the latest representable DateTime.
 */
using System;

internal static class GlobalConstants
{
    public static readonly DateTime DropDeadDate = DateTime.MaxValue;
}
