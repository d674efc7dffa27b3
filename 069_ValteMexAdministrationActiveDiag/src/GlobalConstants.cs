/*
 * Holds DateTime.MaxValue as DropDeadDate, so no DateTime ever falls after it.
 */
using System;

internal static class GlobalConstants
{
    public static readonly DateTime DropDeadDate = DateTime.MaxValue;
}
