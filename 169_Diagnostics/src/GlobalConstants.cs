/*
 * Exposes one shared date value, fixed at the largest value DateTime can hold.
 */
using System;

internal static class GlobalConstants
    {
        public static readonly DateTime DropDeadDate = DateTime.MaxValue;
    }
