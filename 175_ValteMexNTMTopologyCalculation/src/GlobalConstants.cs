/*
 * Holds a date constant set to the largest representable DateTime.
 */
using System;

internal static class GlobalConstants
{
    public static readonly DateTime DropDeadDate = DateTime.MaxValue;
}
