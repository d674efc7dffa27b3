/*
 * Holds one shared date constant, set to the largest representable DateTime.
 */
using System;

internal static class GlobalConstants
{
    /// <summary>
    /// Every other DateTime compares as earlier than or equal to this.
    /// </summary>
    public static readonly DateTime DropDeadDate = DateTime.MaxValue;
}
