/*
 * Holds one shared cutoff date set to DateTime.MaxValue, which no DateTime value can exceed.
 */
using System;

internal static class GlobalConstants
{
    public static readonly DateTime DropDeadDate = DateTime.MaxValue;
}
