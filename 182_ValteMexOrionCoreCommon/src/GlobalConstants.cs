/*
 * Holds DropDeadDate, set to DateTime.MaxValue, a moment no other DateTime value can exceed.
 */
using System;

internal static class GlobalConstants
{
    public static readonly DateTime DropDeadDate = DateTime.MaxValue;
}
