/*
 * Holds one date constant equal to DateTime.MaxValue.
 */
using System;

internal static class GlobalConstants
{
    public static readonly DateTime DropDeadDate = DateTime.MaxValue;
}
