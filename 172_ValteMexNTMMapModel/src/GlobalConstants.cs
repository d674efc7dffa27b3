/*
 * DropDeadDate is DateTime.MaxValue, so no DateTime can be later than it.
 */
using System;

internal static class GlobalConstants
{
    public static readonly DateTime DropDeadDate = DateTime.MaxValue;
}
