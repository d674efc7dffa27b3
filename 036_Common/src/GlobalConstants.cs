/*
 * Holds one shared date constant, fixed at DateTime.MaxValue, the latest representable date.
 */
using System;

internal static class GlobalConstants
{
    public static readonly DateTime DropDeadDate = DateTime.MaxValue;
}
