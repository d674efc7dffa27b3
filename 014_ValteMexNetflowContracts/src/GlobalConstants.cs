/*
 * DropDeadDate is DateTime.MaxValue, later than every other DateTime value.
 */
using System;

internal static class GlobalConstants
{
    public static readonly DateTime DropDeadDate = DateTime.MaxValue;
}
