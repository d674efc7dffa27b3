/*
 * Exposes one shared date, set to the latest value DateTime can represent.
 */
using System;

internal static class GlobalConstants
{
    /// <summary>
    /// Static readonly because a C# const cannot hold a DateTime.
    /// </summary>
    public static readonly DateTime DropDeadDate = DateTime.MaxValue;
}
