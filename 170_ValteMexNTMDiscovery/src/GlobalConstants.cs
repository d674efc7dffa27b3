/*
 * Holds one shared DateTime constant, DateTime.MaxValue, so no other date is later.
 */
using System;

internal static class GlobalConstants
{
    public static readonly DateTime DropDeadDate = DateTime.MaxValue;
}
